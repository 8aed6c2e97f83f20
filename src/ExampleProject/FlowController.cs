/*
 * Acts as the persistent hub of the game: on start it obtains the data, localization, UI,
 * player-state, audio and network nodes and connects them by handing out prefabs and callback
 * delegates, so the nodes reach each other through this class. Game settings arrive asynchronously
 * and are cached in currentGameSettings, which later steps read. A ready room leads to StartGame,
 * which switches to the GameSession state and configures a gameplay node. PlayAgain and
 * ShowMainMenu undo this through the UIOnly state, an empty-scene load and an asset unload.
 */
using System.Collections;
using EasyStartPack.NodeSystem;
using ExampleProject.EntityControllers;
using ExampleProject.DTO;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;
using ExampleProject.Nodes;
using ExampleProject.Enums;
using ExampleProject.UIForms;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ExampleProject
{
	public class FlowController : MonoBehaviour
	{
		public UIForms.Base[] UIFormsPrefabs;
		public EventSystem EventSystemPrefab;
		public GameSettingsKeeper DefaultGameSettingsKeeper;
		public VRCamera VRCameraPrefab;
		public SDKMigrationHelper SDKMHelper;
		public EnemyController[] EnemiesPrefabs;
		public ImagesBank ImagesBank;
		public BonusController BonusPrefab;
		public AudioBank AudioBank;

		public static FlowController Instance;

		/// <summary>
		/// Set only in HandleGameSettings. CreatePlayer, LoadEmptyScene, StartGame and the survival
		/// level picker all read it, so each of them depends on the settings callback in Start
		/// having run first.
		/// </summary>
		private GameSettings currentGameSettings;

		public GameObject PurchaseCheck;
        public GameObject LocalizationFreemium;

        private void Awake()
		{
			// Turns off fastJSON's type-extension and global-type output before any node
			// serializes data.
			fastJSON.JSON.Parameters.UseExtensions = false;
			fastJSON.JSON.Parameters.UsingGlobalTypes = false;
			
			// Keeps this object alive across the scene loads started by LoadEmptyScene and Update,
			// so the delegates wired in Start stay valid.
			DontDestroyOnLoad(gameObject);
		}

        private void Start()
		{
			Instance = gameObject.GetComponent<FlowController>();
			
			var nodeDataFlow = NodesController.GetExistingNodeOrCreateNew<DataFlow>();
			var nodeLocalization = NodesController.GetExistingNodeOrCreateNew<Nodes.Localization>();
			var nodeUI = NodesController.GetExistingNodeOrCreateNew<Nodes.UI>();
			var nodePlayerState = NodesController.GetExistingNodeOrCreateNew<PlayerState>();
			var nodeAudio = NodesController.GetExistingNodeOrCreateNew<AudioNode>();
			var nodeNetwork = NodesController.GetExistingNodeOrCreateNew<NetworkNode>();

			nodeUI.AllUIFormsPrefabs = UIFormsPrefabs;
			nodeUI.UIEventSystemPrefab = EventSystemPrefab;
			nodeUI.Localizator = nodeLocalization;
			nodeUI.VRCameraPrefab = VRCameraPrefab;
			nodeUI.ImagesBank = ImagesBank;

			nodeLocalization.onLocalizationDataNeeded = nodeDataFlow.GetLocalizationData;

			// The UI's callback runs as soon as LoadPlayer returns, without waiting on
			// LoadPlayer's own callbacks.
			nodeUI.onCreatePlayer = (characterType, callback) =>
			{
				CreatePlayer(characterType);
				LoadPlayer();
				callback();
			};
			nodeUI.onPlayAgain = PlayAgain;
			nodeUI.onMainMenu = ShowMainMenu;
			nodeUI.onPlayerStateFreshDataPackNeeded = nodePlayerState.GetPlayerStateFreshDataPackNeeded;
			nodeUI.onAvailableLanguagesNeeded = callback => callback(Defaults.AvailableLanguages);
			nodeUI.onLanguageChanged = ChangeLanguage;
			nodeUI.onPerkBuy = nodePlayerState.OnBuyPerk;
			nodeUI.onCharacterChange = nodePlayerState.OnChangeCharacter;
			nodeUI.onVRCameraInitialized = vrCamera => nodeAudio.UICamera = vrCamera.transform;
			nodeUI.onToggleMultiPlayer = nodeNetwork.SetOfflineMode;
			nodeUI.GetRooms = nodeNetwork.ListRoom;
			nodeUI.onBuyButton = () => SyranexTrial2.instance.TriLast(false, false);
			// Each new game gets a seed from the int overload of Random.Range, whose upper bound
			// is exclusive, so int.MaxValue itself is never drawn.
			nodeUI.onStartNormalMode = lvlIndex => nodeNetwork.CreateGame(GameModes.Normal, lvlIndex, Random.Range(int.MinValue, int.MaxValue));
			nodeUI.onStartSurvivalMode = () => nodeNetwork.CreateGame(GameModes.Survival, GetRandomLevelIndexForSurvivalMode(), Random.Range(int.MinValue, int.MaxValue));
			nodeUI.onSelectRoom = nodeNetwork.JoinRoom;
			nodeUI.MultiplayerConnectState = nodeNetwork.GetConnectFreshState();

			nodePlayerState.onTimeToSavePlayer = SavePlayer;

			nodeDataFlow.onDefaultGameSettingsNeeded = onDone => onDone(DefaultGameSettingsKeeper.GameSettings);
			nodeAudio.AudioBank = AudioBank;

			nodeNetwork.onRoomReadyToStartLevel = StartGame;

			// GetExistingNode can give no gameplay node, for example before StartGame has created
			// one; the Unity object check then skips the notification.
			nodeNetwork.onPlayerDisconnected = playerID =>
			{
				var nodeGameplay = NodesController.GetExistingNode<GamePlayNode>();
				if(nodeGameplay) nodeGameplay.PlayerDisconnected(playerID);
			};
			
			// Settings must be cached before the empty scene loads, because LoadEmptyScene reads
			// the scene name from currentGameSettings. The character and level menu appears only
			// after that load and the asset unload.
			nodeDataFlow.LoadGameSettings(settings =>
			{
				HandleGameSettings(settings);
				LoadEmptyScene(() => nodeUI.ShowCharacterLevelMenu());
				LoadPlayer();
			});
		}

		/// <summary>
		/// The player is created under a fixed name, and LoadPlayer later finds it by that same
		/// name.
		/// </summary>
		private void CreatePlayer(EnumsLocalized.CharacterTypes characterType)
		{
			var nodeDataFlow = NodesController.GetExistingNode<DataFlow>();
			nodeDataFlow.CreateNewPlayer(characterType, "Putin", currentGameSettings, true, (x, y) => {/*game needs no reaction*/});
		}

		private void LoadPlayer()
		{
			var nodeDataFlow = NodesController.GetExistingNode<DataFlow>();
			// Loads every stored entry whose name matches the fixed name used by CreatePlayer. A
			// null Players collection loads nothing and leaves SavedGameExists unchanged.
			nodeDataFlow.GetPlayersList(playersList =>
			{
				if(playersList.Players != null) {
					foreach (var kvPair in playersList.Players) {
						if (kvPair.Value == "Putin") {
							nodeDataFlow.LoadPlayer(kvPair.Key, (loadPlayerResult, snapshot) =>
							{
								if (loadPlayerResult == LoadPlayerResults.OK) {
									NodesController.GetExistingNode<PlayerState>().LoadPlayerFromSnapshot(snapshot);
									NodesController.GetExistingNode<Nodes.Localization>().SetLanguage(snapshot.Language, ok =>
									{
										// A failed language switch is only logged, and the saved
										// game is still marked as existing.
										if (!ok) Debug.LogError("localization '" + snapshot.Language + "' apply fail");
									});
									NodesController.GetExistingNode<Nodes.UI>().SavedGameExists = true;
								}
							});
						}
					}
				}
			});
		}

		private void SavePlayer()
		{
			// Saving takes two asynchronous steps: PlayerState supplies a snapshot, then DataFlow
			// stores it; a failure is only logged.
			NodesController.GetExistingNode<PlayerState>().PlayerStateNeedToSave(snapshot =>
			{
				NodesController.GetExistingNode<DataFlow>().SavePlayer(snapshot, ok =>
				{
					if(!ok) Debug.LogError("save player command failed");
				});
			});
		}
		
		private void HandleGameSettings(GameSettings settings)
		{
			currentGameSettings = settings;
			NodesController.GetExistingNode<PlayerState>().ApplySettings(settings);
			NodesController.GetExistingNode<Nodes.UI>().ApplySettings(settings);
		}

		private void ChangeLanguage(SystemLanguage newLanguage)
		{
			// PlayerState records the new language only on success. Otherwise the UI shows a popup
			// with a one-element button array, and any button press is ignored.
			NodesController.GetExistingNode<Nodes.Localization>().SetLanguage(newLanguage, success =>
			{
				if (success)
				{
					NodesController.GetExistingNode<PlayerState>().NewLanguageApplied(newLanguage);
				}
				else
				{
					NodesController.GetExistingNode<Nodes.UI>().ShowPopup(Texts.ApplyNewLanguageFailed, new PopupButtons[1], button => {/*ok all fine*/});
				}
			});
		}

		private int GetRandomLevelIndexForSurvivalMode()
		{
			// The int overload excludes the upper bound: with 5 levels this returns 0 to 4. An
			// empty GameLevels array gives Range(0, 0), which returns 0.
			return Random.Range(0, currentGameSettings.GameLevels.Length);
		}

		private void StartGame(bool roomJustCreated, bool multiplayerGame, int gameSeed, GameModes gameMode, int levelIndex)
		{
			NodesController.SetStateAndCloseAllOptionalNodes(NodesControllerStates.GameSession);
						
			var nodeGamePlay = NodesController.GetExistingNodeOrCreateNew<GamePlayNode>();
			var nodeNetwork = NodesController.GetExistingNode<NetworkNode>();
			var nodeUI = NodesController.GetExistingNode<Nodes.UI>();
			var nodePlayerState = NodesController.GetExistingNode<PlayerState>();
			
			nodeGamePlay.VRCameraInstance = nodeUI.VRCameraInstance;
			nodeGamePlay.MultiplayerGame = multiplayerGame;
			nodeGamePlay.GameSeed = gameSeed;
			nodeGamePlay.GameMode = gameMode;
			// Converts the zero-based index to a one-based byte level number: index 0 becomes 1,
			// and index 2 becomes 3. Because the cast is unchecked by default, indexes above 254
			// wrap.
			nodeGamePlay.LevelNumber = (byte)(levelIndex + 1);
			nodeGamePlay.RoomJustCreated = roomJustCreated;
			
			nodeGamePlay.GameSettings = currentGameSettings;
			nodeGamePlay.EnemiesPrefabs = EnemiesPrefabs;
			nodeGamePlay.BonusPrefab = BonusPrefab;
			nodeGamePlay.LoadLevel = nodeNetwork.NetworkLoadLevel;
			nodeGamePlay.NetworkInstantiate = nodeNetwork.NetworkInstantiate;
			nodeGamePlay.NetworkPlayerID = nodeNetwork.GetLocalNetworkID();
			
			nodeGamePlay.onGameSessionStarted = gameProgressAggregator => nodeUI.OnGameSessionStarted(gameProgressAggregator);
			// At the end of a session the result goes to PlayerState first, then to the UI, and
			// the room is left last.
			nodeGamePlay.onGameSessionEnded = gameProgressAggregator =>
			{
				nodePlayerState.OnGameLevelCompleted(gameProgressAggregator);
				nodeUI.OnGameSessionEnded(gameProgressAggregator);
				nodeNetwork.LeaveRoom();
			};
			nodeGamePlay.onPlayerStateFreshDataPackNeeded = callback => nodePlayerState.GetPlayerStateFreshDataPackNeeded(callback);
			nodeGamePlay.onPause = (pauseEnabled, onPlay) => nodeUI.OnPause(pauseEnabled, onPlay, nodeNetwork.LeaveRoom);
		}

		public void PlayAgain(bool nextLevel)
		{
			var nodeGamePlay = NodesController.GetExistingNode<GamePlayNode>();
			// Waits for the gameplay node to finish closing before switching to UIOnly and loading
			// the empty scene. It then leaves the room and asks for the next room or a restart
			// with a fresh seed, which can lead back to StartGame through onRoomReadyToStartLevel.
			nodeGamePlay.PrepareToCloseScene(() =>
			{
				NodesController.SetStateAndCloseAllOptionalNodes(NodesControllerStates.UIOnly);
				
				LoadEmptyScene(() =>
				{
					var nodeNetwork = NodesController.GetExistingNode<NetworkNode>();
					nodeNetwork.LeaveRoom();
					nodeNetwork.JoinNextRoomOrRestartCurrent(nextLevel, Random.Range(int.MinValue, int.MaxValue));
				});
			});
		}
		
		public void ShowMainMenu()
		{
			var nodeGamePlay = NodesController.GetExistingNode<GamePlayNode>();
			nodeGamePlay.PrepareToCloseScene(() =>
			{
				NodesController.SetStateAndCloseAllOptionalNodes(NodesControllerStates.UIOnly);

				LoadEmptyScene(() => NodesController.GetExistingNode<Nodes.UI>().OnGameSceneClosed());
			});
		}
		
		/// <summary>
		/// Only starts the load; onDone runs later from a coroutine on this persistent object.
		/// </summary>
		private void LoadEmptyScene(System.Action onDone)
		{
			Application.LoadLevel(currentGameSettings.EmptySceneName);
			StartCoroutine(SoftRestartCoroutine(onDone));
		}

		private IEnumerator SoftRestartCoroutine(System.Action onDone)
		{
			// Waiting one frame lets the requested scene load take effect before unused assets are
			// unloaded.
			yield return null;
			yield return Resources.UnloadUnusedAssets();
			onDone();
		}

        void Update()
        {
          	// Space tears down the node system and the other persistent objects, then loads the
          	// scene at build index 1.
          	if (Input.GetKeyDown(KeyCode.Space) )
			{
		
				SyranexTrial2.DestroySceneObjects();
				DestroyScene();
				Application.LoadLevel(1);
		

			}

        }

        public static void DestroyScene()
        {
            // Raised for the whole teardown and lowered afterwards, so the node system can tell
            // these destructions apart from normal ones.
            NodesController.IsQuittingNodeSystem = true;
			Debug.Log( FindObjectOfType<NodesController>());
            DestroyImmediate(FindObjectOfType<NodesController>());
			SyranexTrial2.DestroySceneObjects();
			if (FindObjectOfType<SyranexTrial2>() != null)
			{
				DestroyImmediate(FindObjectOfType<SyranexTrial2>());
			}
			if (FindObjectOfType<SyranexCenterPanelScript>() != null)
			{
				DestroyImmediate(FindObjectOfType<SyranexCenterPanelScript>());
			}
				
				if (FindObjectOfType<GameCenterPanelScript>() != null)
				{
					DestroyImmediate(FindObjectOfType<GameCenterPanelScript>());
				}
			// The VR camera rig that SDKMigrationHelper kept across loads, so that the reloaded
			// game makes and keeps its own.
			if (SDKMigrationHelper.Instance != null && SDKMigrationHelper.Instance.VRCam != null)
			{
				DestroyImmediate(SDKMigrationHelper.Instance.VRCam.gameObject);
			}

            NodesController.IsQuittingNodeSystem = false;

        }


    }
}
