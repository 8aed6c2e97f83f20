/*
 * Manages the game's uGUI forms: it finds form prefabs by type, instantiates them under
 * MainCanvas, tracks which are open and which are closing, and sends user choices out through
 * callback properties that other code assigns. Setup order matters: ApplySettings must come before
 * RegisterGeometryMainMenu and before the readiness check can pass, and Initialize creates the
 * event system and VR camera and hands them to SDKMigrationHelper. Every show or hide closes the
 * forms it conflicts with, then a coroutine waits until all closing forms have finished before
 * running the next step. After each change, raycasting is switched so that an open popup alone
 * takes input.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using ExampleProject.DTO;
using ExampleProject.Interfaces;
using ExampleProject.UIForms;
using ExampleProject.Enums;

using ExampleProject.Misc;

namespace ExampleProject.Nodes
{
    public partial class UI : EasyStartPack.NodeSystem.NodeBase
    {
        /// <summary>
        /// Null until ApplySettings runs. The readiness check waits for it, and
        /// RegisterGeometryMainMenu, OnGameSessionEnded and the level and perk forms dereference
        /// it.
        /// </summary>
        GameSettings currentGameSettings = null;


        /// <summary>
        /// ShowUGUI searches these in array order and takes the first element that casts to the
        /// requested type, so an earlier prefab wins over a later one of the same type.
        /// </summary>
        internal UIForms.Base[] AllUIFormsPrefabs { private get; set; }
        internal UnityEngine.EventSystems.EventSystem UIEventSystemPrefab { private get; set; }
        internal Interfaces.iLocalizator Localizator { private get; set; }
        internal VRCamera VRCameraPrefab { private get; set; }
        /// <summary>
        /// Created in Initialize, so OnGameSceneClosed must not run before Initialize.
        /// </summary>
        internal VRCamera VRCameraInstance { get; private set; }
        internal Misc.ImagesBank ImagesBank { private get; set; }

        /// <summary>
        /// The Action argument is a continuation the receiver runs once the player is created. This
        /// class uses it to open menus only after creation.
        /// </summary>
        internal Action<EnumsLocalized.CharacterTypes, Action> onCreatePlayer { private get; set; }
        internal Action onStartSurvivalMode { private get; set; }
        internal Action<int> onStartNormalMode { private get; set; }
        internal Action<bool> onPlayAgain { private get; set; }
        internal Action onMainMenu { private get; set; }
        /// <summary>
        /// Providers like this and the next one answer through the callback passed in. The form
        /// that depends on the answer opens only when the callback is invoked.
        /// </summary>
        internal Action<Action<SystemLanguage[]>> onAvailableLanguagesNeeded { private get; set; }
        internal Action<Action<Data.PlayerStateFreshDataPack>> onPlayerStateFreshDataPackNeeded { private get; set; }
        internal Action<SystemLanguage> onLanguageChanged { private get; set; }
        internal Action<PerkIDs> onPerkBuy { private get; set; }
        internal Action<EnumsLocalized.CharacterTypes> onCharacterChange { private get; set; }
        internal Action<VRCamera> onVRCameraInitialized { private get; set; }
        /// <summary>
        /// Read asynchronously with Get(this, callback) in OnGameSessionEnded, and also handed on
        /// to the InGame and SelectLevel forms.
        /// </summary>
        internal EasyStartPack.HelperClasses.Fresh<Enums.ConnectState> MultiplayerConnectState { private get; set; }
        /// <summary>
        /// When false, ShowCharacterLevelMenu first creates a default Warrior player.
        /// </summary>
        internal bool SavedGameExists { private get; set; }

        Misc.GeometryMainMenu geometryMainMenu = null;
        Misc.GeometryLevelController geometryLevelController = null;

        /// <summary>
        /// A copy of the marker's position taken at registration. Vector3 is a struct, so later
        /// movement of that transform does not change it.
        /// </summary>
        Vector3 CameraEndLevelPoint;
        /// <summary>
        /// One spawned UI character per settings slot, passed to SelectCharacter together with the
        /// spawn points. Slots with no matching spawn point stay null.
        /// </summary>
        GameObject[] characteUiInteractive;

        /// <summary>
        /// Forms treated as open. CloseForm moves a form from this list to currentlyClosingForms,
        /// and it stays there until the form reports that its close has finished.
        /// </summary>
        List<UIForms.Base> currentlyInstantiatedForms = new List<UIForms.Base>();
        List<UIForms.Base> currentlyClosingForms = new List<UIForms.Base>();


        internal Action<string> onSelectRoom { private get; set; }
        internal Action onToggleMultiPlayer { private get; set; }
        internal Action<Action<Multiplayer.RoomData[]>> GetRooms { private get; set; }
        internal Action onBuyButton { private get; set; }

        public UI()
            : base()
        {
        }



        /// <summary>
        /// Requires ApplySettings first. Slot i pairs CharactersSettings[i] with
        /// UICharacterSpawnPoints[i]; the array is sized by the settings, and only the slots that
        /// have both are filled.
        /// </summary>
        internal void RegisterGeometryMainMenu(Misc.GeometryMainMenu geometryMainMenu)
        {
            this.geometryMainMenu = geometryMainMenu;

            // With no CharactersSettings, characteUiInteractive keeps its earlier value, which is
            // null on first use.
            if (currentGameSettings.CharactersSettings != null)
            {
                characteUiInteractive = new GameObject[currentGameSettings.CharactersSettings.Length];

                // Example: 4 character settings and 3 spawn points give an array of length 4 with
                // indices 0 to 2 filled and index 3 left null.
                for (int i = 0; i < geometryMainMenu.UICharacterSpawnPoints.Length && i < characteUiInteractive.Length; i++)
                {
                    // The UI prefab is looked up in NetworkPrefabsCache using the slot's
                    // PrefabForUI entry.
                    characteUiInteractive[i] = UnityEngine.Object.Instantiate(Misc.NetworkPrefabsCache.Get(currentGameSettings.CharactersSettings[i].PrefabForUI)) as GameObject;
                    characteUiInteractive[i].transform.position = geometryMainMenu.UICharacterSpawnPoints[i].position;
                    characteUiInteractive[i].transform.rotation = geometryMainMenu.UICharacterSpawnPoints[i].rotation;
                }
            }
        }

        internal void RegisterGeometryLevel(Misc.GeometryLevelController geometryLevelController)
        {
            this.geometryLevelController = geometryLevelController;
            CameraEndLevelPoint = geometryLevelController.CameraEndLevelPoint.position;
        }

        /// <summary>
        /// Show a popup with question and responses, call in callback chosen response
        /// </summary>
        /// <param name="localizedText">
        /// <para>EnumsLocalized.Texts -> GameCompleted |</para>
        /// <para>MsgRemoveFromFriends |</para>
        /// <para>MsgCallToBuyAmmo |</para>
        /// <para>BulletsAreOver |</para>
        /// <para>AreUSureAbotDisconnect |</para>
        /// <para>YouAreDeadWannaPlayAgain |</para>
        /// <para>MsgOpponentLeave |</para>
        /// <para>MsgNotEnoughCash;</para>
        /// </param>
        /// <param name="popupButtons">
        /// <para>EnumsLocalized.PopupButtons -> PlayAgain |</para>
        /// <para>Add |</para>
        /// <para>CallToBuy |</para>
        /// <para>Yes |</para>
        /// <para>No |</para>
        /// <para>MainMenu|</para>
        /// <para>Next;</para>
        /// </param>
        /// <param name="onPopupButton">EnumsLocalized.PopupButtons button</param>
     
        internal void ShowPopup(EnumsLocalized.Texts localizedText, EnumsLocalized.PopupButtons[] popupButtons, Action<EnumsLocalized.PopupButtons> onPopupButton)
        {
            // Delegates to ShowPopup_int, which closes any other popup before showing this one.
            ShowPopup_int(localizedText, popupButtons, onPopupButton);
        }

        internal void ApplySettings(DTO.GameSettings currentGameSettings)
        {
            this.currentGameSettings = currentGameSettings;
        }

        internal void OnGameSessionStarted(iGameProgressAggregator gameProgressAggregator)
        {
            // The HUD is created only after every open form has closed completely.
            HideAllUGUI(() =>
            {
                ShowVRHUD(gameProgressAggregator);
            });
        }

        internal void OnGameSessionEnded(iGameProgressAggregator gameProgressAggregator)
        {
          
            // The HUD close is started but not waited for; the game result is fetched at the same
            // time.
            HideUGUI<VRHUD>(() => { });
            gameProgressAggregator.GetCurrentGameResult().Get(this, result =>
            {
                
                // True only when the loaded scene is the last entry of GameLevels. With 5 levels
                // it compares against GameLevels[4].SceneName, so GameLevels must not be empty.
                bool savingOn = Application.loadedLevelName == currentGameSettings.GameLevels[currentGameSettings.GameLevels.Length - 1].SceneName;

                // For the final level: Connected shows InGame, Disconnect shows WinGame, and any
                // other connect state shows nothing. Any other result or level shows InGame.
                if (result == GameResults.LevelCompleted && savingOn)
                {
                    MultiplayerConnectState.Get(this, state =>
                    {
                        if (state == Enums.ConnectState.Connected)
                        {
                            ShowInGame(gameProgressAggregator);
                            
                        }

                        else if (state == Enums.ConnectState.Disconnect)
                        {
                            ShowWinGame();
                        }
                
                    });
                }
                else
                {
                    ShowInGame(gameProgressAggregator);
                }
                
            });
            
        }
        private void ShowWinGame()
        {
            ShowUGUI<WinGame>(form =>
            {
                form.Init(
                    Localizator,
                    onMainMenu
                );
            });
        }

        internal void OnPause(bool pauseEnabled, Action onPlay, Action leaveRoom)
        {
            // Pausing opens Pause with the resume and leave-room actions. Unpausing closes any
            // open Pause form.
            if (pauseEnabled)
                ShowPause(onPlay,leaveRoom);
            else
                HideUGUI<Pause>(() => { });
        }

        internal void OnGameSceneClosed()
        {
            HideUGUI<VRHUD>(() => { });
            // The camera returns to its UI position before the main-menu forms open.
            VRCameraInstance.GetComponent<Misc.CameraFollow>().SetTarget(Misc.Defaults.VRCameraPositionForUI);
            // SelectLevel and SelectCharacter are different types, so one closes the other only if
            // their FormTypes conflict as defined in ShowUGUI.
            ShowSelectLevel();
            ShowSelectCharacter();
            Data.TriggerEvent.MainMenuLoaded();
               
        }


        /// <summary>
        /// One flag per dependency. Initialize also uses VRCameraPrefab and onVRCameraInitialized,
        /// so those must be set by then as well.
        /// </summary>
        protected override bool[] EverythingIsReadyForInit()
        {
            return new bool[]{
                AllUIFormsPrefabs != null,
                UIEventSystemPrefab != null,
                Localizator != null,
                currentGameSettings != null,
                ImagesBank != null
            };
        }

        protected override void Initialize()
        {
            var uiEventSystem = (UnityEngine.Object.Instantiate(UIEventSystemPrefab) as UnityEngine.EventSystems.EventSystem);
            // The event system is kept across scene loads.
            UnityEngine.Object.DontDestroyOnLoad(uiEventSystem.gameObject);
            
            Debug.Log("UINode initialized");

            // The VR camera must exist before SDKMigrationHelper.Init, because Init finds it with
            // FindObjectOfType and SetEventSystem reads components from it.
            // SDKMigrationHelper.Instance must already have run Awake.
            VRCameraInstance = UnityEngine.Object.Instantiate(VRCameraPrefab) as VRCamera;
            Debug.Log(SDKMigrationHelper.Instance != null);
            SDKMigrationHelper.Instance.Init();
            SDKMigrationHelper.Instance.SetEventSystem(uiEventSystem.gameObject);

            CameraFollow cameraFollow = VRCameraInstance.gameObject.AddComponent<Misc.CameraFollow>();
            // Transform.Find returns null when a path is missing, which would leave that
            // CameraFollow field unset.
            cameraFollow.LeftCameraTransform = VRCameraInstance.transform.Find("VRCamera/LCamera");
            cameraFollow.RightCameraTransform = VRCameraInstance.transform.Find("VRCamera/RCamera");
            cameraFollow.UIDummyCameraTransform = VRCameraInstance.transform.Find("VRCamera/VR_UI_dummyCamera");
            
            VRCameraInstance.GetComponent<Misc.CameraFollow>().SetTarget(Misc.Defaults.VRCameraPositionForUI);
            // Listeners receive the camera only after it has been placed at the UI position.
            onVRCameraInitialized.Invoke(VRCameraInstance);

            ExampleProject.Data.TriggerEvent.MainMenuLoaded();
  
        }

        internal void ShowCharacterLevelMenu()
        {
            // With no saved game, a default Warrior is created and the menus open from the
            // creation callback.
            if (!SavedGameExists)
            {
                onCreatePlayer.Invoke(EnumsLocalized.CharacterTypes.Warrior, () =>
                {
                    ShowSelectCharacter();
                    ShowSelectLevel();
                });             
            }
            else
            {
                ShowSelectCharacter();
                ShowSelectLevel();
            }
        }

        /// <summary>
        /// Searching UIForm prefab by T.
        /// In choosed form initialized parameter set by onInitCallback.
        /// </summary>
        /// <typeparam name="T">SelectCharacter...</typeparam>
        /// <param name="onInitCallback">(T form).Init(...)</param>
        void ShowUGUI<T>(Action<T> onInitCallback) where T : UIForms.Base
        {
            T prefab = null;
            // Linear search that stops at the first prefab castable to T.
            for (int i = 0; prefab == null && AllUIFormsPrefabs.Length > i; i++)
            {
                prefab = AllUIFormsPrefabs[i] as T;
            }
            // When no prefab matches, an error is logged and onInitCallback is never called.
            if (!prefab)
            {
                Debug.LogError(string.Format("UI form of type " + typeof(T).ToString() + " not found", typeof(T)));
                return;
            }

            // Closes open forms of exactly type T, plus any conflict by FormType: VR_HUD replaces
            // VR_HUD, Popup replaces Popup, and OnlyGraphicRaycastIsActive replaces both itself
            // and any Popup. Example: showing a Popup while SelectLevel is open leaves SelectLevel
            // alone.
            currentlyInstantiatedForms.FindAll(x => typeof(T) == x.GetType() || (prefab.FormType == UIFormTypes.VR_HUD && x.FormType == UIFormTypes.VR_HUD) || (prefab.FormType == UIFormTypes.Popup && x.FormType == UIFormTypes.Popup) || (prefab.FormType == UIFormTypes.OnlyGraphicRaycastIsActive && x.FormType == UIFormTypes.OnlyGraphicRaycastIsActive) || (prefab.FormType == UIFormTypes.OnlyGraphicRaycastIsActive && x.FormType == UIFormTypes.Popup)).ForEach(x =>
            {
                CloseForm(x);
            });
            // Waits for every closing form, including ones closed by other calls, so one slow
            // close delays every pending show.
            WaitForClosingFormsAndRun(() =>
            {
                T form = (UnityEngine.Object.Instantiate(prefab) as T);
                currentlyInstantiatedForms.Add(form);
                // worldPositionStays is false so the form keeps its prefab layout under the
                // canvas; the world position is then reset to zero.
                form.transform.SetParent(MainCanvas.transform, false);
                form.transform.position = Vector3.zero;
                form.OnInstantiated();

                Data.TriggerEvent.InterfaceWindowOpened(form.FormType);
                // Raycasting is refreshed after the new form is registered and before Init runs.
                OnlyOneUGUIWindowShouldBeActive();
                onInitCallback(form);
            });
        }
        void HideUGUI<T>(Action onClosedCallback) where T : UIForms.Base
        {
            // Matches the exact runtime type only, so subclasses of T are not closed.
            currentlyInstantiatedForms.FindAll(x => typeof(T) == x.GetType()).ForEach(x =>
            {
                CloseForm(x);
            });
            // Raycasting is refreshed at once, without waiting for the close to finish.
            OnlyOneUGUIWindowShouldBeActive();
            WaitForClosingFormsAndRun(onClosedCallback);
        }
        void HideAllUGUI(Action onDone)
        {
            // A copy is iterated because CloseForm removes entries from the live list.
            var currentlyInstantiatedFormsArray = currentlyInstantiatedForms.ToArray();
            for (int i = 0; i < currentlyInstantiatedFormsArray.Length; i++)
            {
                CloseForm(currentlyInstantiatedFormsArray[i]);
            }
            OnlyOneUGUIWindowShouldBeActive();
            WaitForClosingFormsAndRun(onDone);
        }


        /// <summary>
        /// The form leaves the open list before the close request, so re-entrant show or hide calls
        /// no longer see it. If the form never invokes the close callback, it stays in
        /// currentlyClosingForms and every pending wait stalls.
        /// </summary>
        void CloseForm(UIForms.Base form)
        {
            currentlyInstantiatedForms.Remove(form);
            currentlyClosingForms.Add(form);
            form.OnCloseRequest(() =>
            {
                currentlyClosingForms.Remove(form);
                GameObject.Destroy(form.gameObject);
            });
            // The closed event fires when the close is requested, not when the object is
            // destroyed.
            Data.TriggerEvent.InterfaceWindowClosed(form.FormType);
        }
        void WaitForClosingFormsAndRun(Action whatToRun)
        {
            // StartCoroutine runs the coroutine up to its first yield, so when nothing is closing,
            // whatToRun runs before this call returns.
            StartCoroutine(WaitForClosingFormsAndRun_Coroutine(whatToRun));
        }

        IEnumerator WaitForClosingFormsAndRun_Coroutine(Action whatToRun)
        {
            while (currentlyClosingForms.Count > 0)
            {
                yield return null;
            }
            whatToRun();
        }

        /// <summary>
        /// Set raycast of every instantiated window to true when no popup is opened.
        /// If popup is opened only its raycast is true, other to false
        /// </summary>
        void OnlyOneUGUIWindowShouldBeActive()
        {
            // Find returns the first popup or null.
            var activePopup = currentlyInstantiatedForms.Find(x => { return x.FormType == UIFormTypes.Popup; });
            currentlyInstantiatedForms.ForEach(x =>
            {
                var currentGraphicForm = x;
                // Example: with a popup over SelectLevel, only the popup raycasts and gets sorting
                // order 1 while SelectLevel gets 0. With no popup, every form gets true and 1.
                bool currentGraphicFormShouldBeActive = x == activePopup || activePopup == null;

                SwitchGraphicRaycasterRecursively(currentGraphicForm.transform, currentGraphicFormShouldBeActive);
                currentGraphicForm.MainCanvas.sortingOrder = currentGraphicFormShouldBeActive ? 1 : 0;
            });
        }

        void SwitchGraphicRaycasterRecursively(Transform target, bool newState)
        {
            var currentGraphic = target.GetComponent<UnityEngine.UI.GraphicRaycaster>();
            if (currentGraphic)
            {
                currentGraphic.enabled = newState;
            }
            // Enumerating a Transform includes inactive children, so their raycasters are switched
            // as well.
            foreach (Transform child in target)
            {
                SwitchGraphicRaycasterRecursively(child, newState);
            }
        }

        /// <summary>
        /// Calls the callback for each open form of exactly type T. Forms already closing are not
        /// included.
        /// </summary>
        void ExecuteOnFormIsExists<T>(Action<T> onExistsCallback)
            where T : UIForms.Base
        {
            currentlyInstantiatedForms.FindAll(x => typeof(T) == x.GetType()).ForEach(x =>
            {
                onExistsCallback(x as T);
            });
        }


        void ShowPopup_int(EnumsLocalized.Texts localizedText, EnumsLocalized.PopupButtons[] popupButtons, Action<EnumsLocalized.PopupButtons> onPopupButton)
        {
            ShowUGUI<Popup>(form =>
            {
                form.Init(
                    Localizator,
                    localizedText,
                    popupButtons,
                    button =>
                    {
                        // The popup is fully closed before the chosen button is passed on.
                        HideUGUI<Popup>(() =>
                        {
                            onPopupButton(button);
                        });
                    }
                );
            });
        }
        void ShowCreateNewPlayer(Action onCancel)
        {
            ShowUGUI<CreateNewPlayer>(form =>
            {
                form.Init(
                    Localizator,
                    characterType =>
                    {
                        // After the player is created, the Player form opens.
                        onCreatePlayer(characterType, () => { ShowPlayer(); });
                    },
                    onCancel
                );
            });
        }
        void ShowSelectCharacter()
        {
            // Fresh player data is fetched every time, so the form shows current state.
            onPlayerStateFreshDataPackNeeded(freshDataPack =>
            {
                ShowUGUI<SelectCharacter>(form =>
                {
                    form.Init(
                    Localizator,
                    freshDataPack,
                    onCharacterChange,
                    () =>
                    {
                        // Closing the perk panel returns to SelectLevel.
                        ShowUpradePerkPanel(() => { ShowSelectLevel(); });
                    },
                    () =>
                    {
                        // The language form replaces both menus. When it closes, they reopen and
                        // the language form is hidden.
                        ShowChangeLanguage(() => { ShowSelectCharacter(); ShowSelectLevel(); HideUGUI<ChangeLanguage>(() => { }); });
                        HideUGUI<SelectCharacter>(() => { });
                        HideUGUI<SelectLevel>(() => { });
                    },
                    () =>
                    {
                       ShowSelectLevel();
                    },
                    characteUiInteractive,
                    geometryMainMenu.UICharacterSpawnPoints
                    );
                });
            });
        }
        internal void ShowInGame(iGameProgressAggregator gameProgressAggregator)
        {
            // Survival start is wrapped in a lambda, so the property is read when clicked.
            // onPlayAgain and onMainMenu are passed as their values at this moment.
            ShowUGUI<InGame>(form =>
                form.Init(
                    Localizator,
                    currentGameSettings,
                    gameProgressAggregator,
                    ImagesBank,
                    onPlayAgain,
                    onMainMenu,
                    ()=> { onStartSurvivalMode();}, MultiplayerConnectState
                )
            );
        }
        void ShowPause(Action onPlay, Action LeaveRoom )
        {
            ShowUGUI<Pause>(form =>
                form.Init(
                    Localizator,
                    () => { LeaveRoom(); onPlayAgain(false);},
                    () => { LeaveRoom(); onMainMenu(); },
                    onPlay
                )
            );
        }

        void ShowLoadGame(bool savedGameExist)
        {
            ShowUGUI<LoadGame>(form =>
                form.Init(
                    Localizator,
                    () =>
                    {
                        ShowSelectLevel();
                        ShowSelectCharacter();
                    },
                    characterType =>
                    {
                        // SelectLevel opens after creation completes, while SelectCharacter opens
                        // right away.
                        onCreatePlayer(characterType, () => { ShowSelectLevel(); });

                        ShowSelectCharacter();
                    },
                    () =>
                    {
                        // After the language change, LoadGame reopens with the same saved-game
                        // flag.
                        ShowChangeLanguage(() => { ShowLoadGame(savedGameExist); });
                    }, savedGameExist
                )
            );
        }
        void ShowPlayer()
        {
            onPlayerStateFreshDataPackNeeded(freshDataPack =>
                ShowUGUI<Player>(form =>
                    form.Init(
                        Localizator,
                        freshDataPack,
                        () =>
                        {
                            ShowSelectLevel();
                        },
                        () =>
                        {
                            // Closing the perk panel reopens this Player form.
                            ShowUpradePerkPanel(ShowPlayer);
                        }
                     )
                 )
             );
        }
        void ShowSelectLevel()
        {
            onPlayerStateFreshDataPackNeeded(freshDataPack =>
                ShowUGUI<SelectLevel>(form =>
                    form.Init(
                       Localizator,
                       freshDataPack,
                       currentGameSettings.GameLevels,
                       currentGameSettings.SurvivalLevelAvailableAfterLevel,
                       lvlIndex =>
                       {
                           // Starting a level, survival or a room first closes SelectCharacter and
                           // forwards the choice only after that close is done.
                           HideUGUI<SelectCharacter>(() =>
                           {

                               onStartNormalMode(lvlIndex);

                               
                           });
                       },
                       () =>
                       {
                           HideUGUI<SelectCharacter>(() =>
                           {
                               onStartSurvivalMode();
                           });
                       }, () =>
                       {
                           onToggleMultiPlayer();
                       }, 
                   (roomID) => {
                       HideUGUI<SelectCharacter>(() =>
                       {
                          
                           onSelectRoom(roomID);
                       });
                   },
                   MultiplayerConnectState, 
                   callback =>
                   {
                       // GetRooms is read at call time, so it can be assigned after the form
                       // opens.
                       GetRooms(callback);
                   },
                   ()=> { onBuyButton(); }
            )));
                    
        }
        void ShowChangeLanguage(Action onClose)
        {
            ShowUGUI<ChangeLanguage>(form =>
            {
                form.Init(
                    Localizator,
                    language =>
                    {
                        // The language change is forwarded as soon as one is picked. Closing is
                        // left to onClose.
                        onLanguageChanged(language);
                    },
                    onClose
                );
                // The available languages are requested after Init. A null or empty answer leaves
                // the form's list as it is.
                onAvailableLanguagesNeeded(result =>
                {
                    if (result != null && result.Length > 0)
                    {
                        form.ShowAvailableLanguages(result);
                    }
                });
            });
        }
        void ShowVRHUD(iGameProgressAggregator gameProgressAggregator)
        {
            ShowUGUI<VRHUD>(form =>
            {
                form.Init(Localizator, currentGameSettings, gameProgressAggregator, ImagesBank);
            });
        }

        void ShowUpradePerkPanel(Action onClose)
        {
            onPlayerStateFreshDataPackNeeded(freshDataPack =>
            {
                ShowUGUI<UpgradePlayer>(form =>
                {
                    form.Init(
                        Localizator,
                        ImagesBank,
                        freshDataPack,
                        currentGameSettings,
                        BP =>
                        {
                            // Each purchase is forwarded with the chosen perk ID.
                            onPerkBuy(BP);
                        },
                        onClose
                    );
                });
            });
        }
    }
}
