/*
 * Runs one level's gameplay session as a Unity node. It takes its inputs and callbacks from the
 * caller, then loads the level scene once the character type is known. When the scene's
 * GeometryLevelController registers, it creates a network GameSynchronizer and builds the time,
 * enemy, bonus, projectile and wave controllers around it. Outgoing events go through
 * gameSynchronizer.Send. Incoming packets are routed by opcode through gateHandler, and the
 * synchronizer is told the node is ready only after RestartGame opens the gate. A
 * GameProgressAggregator holds the per-session state; it is replaced on restart and set to null by
 * EndGame, and most handlers test it to ignore late events. LateUpdate drives time, input,
 * controllers, waves and the revive countdown each frame, and all camera moves go through a single
 * CameraTeleportController at a time.
 */
using ExampleProject.Data;
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.EntityControllers;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;
using ExampleProject.Misc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ExampleProject.Nodes
{
  public class GamePlayNode : EasyStartPack.NodeSystem.NodeBase {
    #region CameraModeEnum
    /// <summary>
    /// ConsolidateInputs cycles camera modes in the order Enum.GetValues returns them, which is
    /// ascending value (ThirdPerson, ThirdPersonSensitivity2, SceneFixed, SceneFixedWithAIM),
    /// wrapping back to the first; new members change that cycle by their value.
    /// </summary>
    public enum CameraModes : byte {
      ThirdPerson = 10,
      ThirdPersonSensitivity2 = 12,
      SceneFixed = 20,
      SceneFixedWithAIM = 21
    }
    #endregion

    /// <summary>
    /// In SceneFixedWithAIM the camera follows the player until more than this many seconds have
    /// passed since Fire1 was last held, and it then switches to a fixed point. Crossing this
    /// threshold in either direction repositions the camera.
    /// </summary>
    private const float secondsAfterFireToKeepAim = 3;

    #region inputs
    /// <summary>
    /// These inputs have private getters, so the caller can only assign them;
    /// EverythingIsReadyForInit checks several of them before Initialize runs.
    /// </summary>
    internal VRCamera VRCameraInstance { private get; set; }
    internal bool MultiplayerGame { private get; set; }
    internal int GameSeed { private get; set; }
    internal bool RoomJustCreated { private get; set; }
    #endregion
    #region params
    /// <summary>
    /// LevelNumber is 1-based: every lookup reads GameSettings.GameLevels[LevelNumber - 1], so
    /// level 1 is element 0.
    /// </summary>
    internal byte LevelNumber { get; set; }
    internal GameModes GameMode { private get; set; }
    internal GameSettings GameSettings { private get; set; }
    internal EnemyController[] EnemiesPrefabs{ private get; set; }
    internal BonusController BonusPrefab { private get; set; }
    #endregion
    #region actions
    internal Action<iGameProgressAggregator> onGameSessionStarted { private get; set; }
    internal Action<GameProgressAggregator> onGameSessionEnded { private get; set; }
    /// <summary>
    /// Receives the new pause state and a continuation; when CheckPauseButton pauses, that
    /// continuation is SwitchPause(false), so invoking it resumes the game.
    /// </summary>
    internal Action<bool, Action> onPause { private get; set; } 
    /// <summary>
    /// Asks the owner for the player's stored data pack; the values inside are read through Get
    /// calls whose callbacks apply them to this node.
    /// </summary>
    internal Action<Action<PlayerStateFreshDataPack>> onPlayerStateFreshDataPackNeeded { private get; set; }
    internal Action<string> LoadLevel;
    /// <summary>
    /// Identifies the local player: the key of its entry in playersInstances and
    /// PlayersRespawnTimes, and the PlayerID in every packet this node sends about itself.
    /// </summary>
    internal int NetworkPlayerID;
    internal Func<NetworkPrefabsList, Vector3, Quaternion, int, GameObject> NetworkInstantiate;
    #endregion

    #region internal
    /// <summary>
    /// Created in RegisterMe(GeometryLevelController); the controllers' send lambdas read this
    /// field at call time, not at construction.
    /// </summary>
    private GameSynchronizer gameSynchronizer;
    private CharacterSettings currentCharacterSettings;
    private GeometryLevelController geometryLevelController;
    /// <summary>
    /// Keyed by network player ID and holding the local and remote player controllers; entries are
    /// added in SpawnPlayer and removed in PlayerDisconnected.
    /// </summary>
    private Dictionary<int, PlayerController> playersInstances;
    private PlayerInputController playerInputController;
    private ProjectilesController projectilesController;
    private WavesController wavesController;
    private EnemiesController enemiesController;
    /// <summary>
    /// Null before the first RestartGame and again after EndGame; handlers check it to drop hits,
    /// kills and deaths that arrive outside a running session.
    /// </summary>
    internal GameProgressAggregator gameProgressAggregator;
    private PlayerStateFreshDataPack playerStateFreshDataPack;
    private CameraModes currentCameraMode = CameraModes.ThirdPersonSensitivity2;
    private CameraTeleportController cameraTeleportController;
    private Dictionary<EnemyTypes, EnemyController> enemiesPrefabsDictionary;
    private BonusesController bonusesController;
    private TimeController timeController;
    #endregion

    #region gateHandler
    /// <summary>
    /// Reported to the synchronizer as its ready state: false from
    /// RegisterMe(GeometryLevelController) until RestartGame sets it true.
    /// </summary>
    private bool gateOpened = false;
    /// <summary>
    /// Shared with the TimeController, EnemiesController, BonusesController and
    /// ProjectilesController constructors as well as filled here. Dictionary.Add throws on a
    /// repeated opcode, so each opcode can be registered only once per node.
    /// </summary>
    private Dictionary<OpCodes, Action<Byte[]>> gateHandler = new Dictionary<OpCodes, Action<byte[]>>();
    private Dictionary<PerkIDs, byte> playerOwnedPerks;
    #endregion

    internal void SetCurrentGameResults(GameResults result) {
      CurrentGameResult = result;
    }

    /// <summary>
    /// One flag per required input, in the order listed; each is true when that input has been
    /// assigned.
    /// </summary>
    protected override bool[] EverythingIsReadyForInit() {
      return new bool[] { VRCameraInstance != null, GameSettings != null, EnemiesPrefabs != null, onGameSessionEnded != null, onGameSessionStarted != null, onPlayerStateFreshDataPackNeeded != null };
    }

    /// <summary>
    /// Builds the enemy prefab lookup, then asks for the data pack and starts the scene load from
    /// inside the character callback.
    /// </summary>
    protected override void Initialize() {

      playersInstances = new Dictionary<int, PlayerController>();

      // Dictionary.Add throws if two prefabs share an EnemyType, so each type may appear only once
      // in EnemiesPrefabs.
      enemiesPrefabsDictionary = new Dictionary<EnemyTypes, EnemyController>();
      for (int i = 0; i < EnemiesPrefabs.Length; i++)
        enemiesPrefabsDictionary.Add(EnemiesPrefabs[i].EnemyType, EnemiesPrefabs[i]);

      onPlayerStateFreshDataPackNeeded(pack => pack.CurrentCharacter.Get(this, charType => {
        // Stays null if no entry in CharactersSettings has this type, and later code reads its
        // prefab ID, type and resistance profile without a check.
        currentCharacterSettings = Array.Find(GameSettings.CharactersSettings, x => x.Type == charType);

        // Called only after currentCharacterSettings is assigned, so the character is known before
        // the level's scene begins to load.
        LoadLevel(GameSettings.GameLevels[LevelNumber - 1].SceneName);

      }));
    }

    /// <summary>
    /// Removing the player's respawn entry also takes them out of the all-dead check in the
    /// PlayerDead handler, so the remaining players alone decide game over.
    /// </summary>
    internal void PlayerDisconnected(int playerID) {
      if (playersInstances.ContainsKey(playerID)) {
        UnityEngine.Object.Destroy(playersInstances[playerID].gameObject);
        playersInstances.Remove(playerID);
      }

      if (gameProgressAggregator != null)
        if (gameProgressAggregator.PlayersRespawnTimes.ContainsKey(playerID))
          gameProgressAggregator.PlayersRespawnTimes.Remove(playerID);
    }

    /// <summary>
    /// Runs when the level's geometry registers. It sets up the synchronizer, time and perk data,
    /// the camera-facing transforms, the enemy, bonus and projectile controllers, and the player
    /// packet handlers. RestartGame comes last so every handler and controller exists before the
    /// gate opens.
    /// </summary>
    internal void RegisterMe(GeometryLevelController geometryLevelController) {

      this.geometryLevelController = geometryLevelController;
      // Saved for SetCameraPosition, which moves the camera here whenever there is no running,
      // unpaused session.
      CameraEndLevelPoint = geometryLevelController.CameraEndLevelPoint.position;

      gameSynchronizer = NetworkInstantiate(NetworkPrefabsList.GameSynchronizer, Vector3.zero, Quaternion.identity, 0).GetComponent<GameSynchronizer>();
      // Closes the gate again so the synchronizer reports not ready until RestartGame at the end
      // of this method.
      gateOpened = false;
      // Time sync packets go out through the synchronizer, and the controller's replies come back
      // through the same gateHandler.
      timeController = new TimeController(
        gateHandler,
        pkt => gameSynchronizer.Send(OpCodes.TimeSynchronize, pkt)
      );

      onPlayerStateFreshDataPackNeeded(pack => {

        // Rebuilt on every delivery of the pack; if a perk's level arrives again, the newer level
        // replaces the older one.
        playerOwnedPerks = new Dictionary<PerkIDs, byte>();
        foreach (var pair in pack.PerksBought)
          pair.Value.Get(
            this,
            level => {
              var perkID = pair.Key;
              if (playerOwnedPerks.ContainsKey(perkID))
                playerOwnedPerks[perkID] = level;
              else
                playerOwnedPerks.Add(pair.Key, level);
            }
          );
      });

      // The flag becomes ForwardLookAtCamera: true turns the first list's z axis toward the
      // camera, and false is used for the second list.
      MakeRotateToCamera(geometryLevelController.TransformsToRotateToCamera, true);
      MakeRotateToCamera(geometryLevelController.TransformsToRotateFromCamera, false);

      // The level's interactable canvas is drawn in world space using the UI camera.
      geometryLevelController.InteractableCanvas.worldCamera = SDKMigrationHelper.Instance.cameraForUI;
      geometryLevelController.InteractableCanvas.renderMode = RenderMode.WorldSpace;

      // Enemy events become packets through the synchronizer. The state-list and death-list
      // replies are marked IsAnswer = true, which distinguishes them from the empty request
      // versions that RegisterMe(GameSynchronizer) sends when joining an existing room.
      enemiesController = new EnemiesController(
        GameSettings,
        PlayerHitted,
        projectileStartData => gameSynchronizer.Send(OpCodes.ProjectileStart, projectileStartData),
        bombSpawnData => gameSynchronizer.Send(OpCodes.BombSpawn, bombSpawnData),
        EnemiesCountChanged,
        EnemyKilled,
        NetworkInstantiate,
        hitData => gameSynchronizer.Send(OpCodes.EnemyHit, hitData),
        packetOwnerData => gameSynchronizer.Send(OpCodes.EnemyOwner, packetOwnerData),
        arrayData => gameSynchronizer.Send(OpCodes.EnemyStateList, new EnemyStateList() { IsAnswer = true, list = arrayData }),
        packetOwnerData => gameSynchronizer.Send(OpCodes.EnemyDeath, packetOwnerData),
        arrayData => gameSynchronizer.Send(OpCodes.EnemyDeathList, new EnemyDeathList() { IsAnswer = true, deadlist = arrayData }),
        timeController,
        NetworkPlayerID,
        !RoomJustCreated,
        gateHandler
      );

      // Only Normal and Survival have bonus lists per level; any other mode passes an empty array,
      // so no bonus type is available.
      BonusTypes[] availableBonuses;
      switch (GameMode) {
        case GameModes.Normal:
          availableBonuses = GameSettings.GameLevels[LevelNumber - 1].BonusesAvailableInNormalMode;
          break;
        case GameModes.Survival:
          availableBonuses = GameSettings.GameLevels[LevelNumber - 1].BonusesAvailableInSurvivalMode;
          break;
        default:
          availableBonuses = new BonusTypes[0];
          break;
      }
      bonusesController = new BonusesController(
        GameSettings.GameLevels[LevelNumber - 1],
        BonusPrefab,
        SDKMigrationHelper.Instance.cameraForUI.transform,
        collider => playersInstances.ContainsKey(NetworkPlayerID) && playersInstances[NetworkPlayerID].collider == collider && gameProgressAggregator.PlayersRespawnTimes[NetworkPlayerID] == null,
        availableBonuses,
        GameSettings.MinDistanceBetweenBonuses,
        GameSettings.VFX_Weapon_Material,
        GameSettings.MinDistanceFromBonusToPlayer,
        BonusCollected,
        gateHandler
      );

      // Damage to enemies is scaled down by the number of players: with multiplier 1 and two
      // players, OnEnemyHitted receives 0.5.
      projectilesController = new ProjectilesController(
        PlayerHitted,
        (hitInfo, damage, multiplier) => enemiesController.OnEnemyHitted(hitInfo, damage, multiplier / playersInstances.Count),
        GameSettings,
        explosionData => gameSynchronizer.Send(OpCodes.BombSpawn, explosionData),
        projectileFireData => {
          // Fire packets from a player ID that has no instance here are ignored.
          if (playersInstances.ContainsKey(projectileFireData.SourcePlayerID))
            playersInstances[projectileFireData.SourcePlayerID].Fire(projectileFireData);
        },
        gateHandler
      );

      // Spawns the joining player; SpawnPlayer also answers non-answer joins.
      gateHandler.Add(OpCodes.PlayerJoined,
        data => SpawnPlayer(new PlayerJoined().FillFromStream(data) as PlayerJoined)
      );

      gateHandler.Add(OpCodes.PlayerMoved, data => {
        var pkt = new PlayerMoved().FillFromStream(data) as PlayerMoved;
        if (playersInstances.ContainsKey(pkt.PlayerID))
          playersInstances[pkt.PlayerID].Move(pkt);
      });

      // A null respawn time marks the player alive again, both for bonus pickup and for the
      // game-over check.
      gateHandler.Add(OpCodes.PlayerRevived, data => {
        var pkt = new PlayerRevived().FillFromStream(data) as PlayerRevived;
        if (gameProgressAggregator != null)
          if (gameProgressAggregator.PlayersRespawnTimes.ContainsKey(pkt.PlayerID))
            gameProgressAggregator.PlayersRespawnTimes[pkt.PlayerID] = null;
        if (playersInstances.ContainsKey(pkt.PlayerID)) {
          playersInstances[pkt.PlayerID].SetGhostMode(false);
        }
        if (pkt.PlayerID == NetworkPlayerID)
          playerInputController.SetGhostMode(false);
      });

      // Stores the revive time from the packet, switches the player, and the local input if it is
      // ours, into ghost mode.
      gateHandler.Add(OpCodes.PlayerDead, data => {
        var pkt = new PlayerDead().FillFromStream(data) as PlayerDead;
        if (gameProgressAggregator != null)
          if (gameProgressAggregator.PlayersRespawnTimes.ContainsKey(pkt.PlayerID))
            gameProgressAggregator.PlayersRespawnTimes[pkt.PlayerID] = pkt.ReviveTime;
        if (playersInstances.ContainsKey(pkt.PlayerID)) {
          playersInstances[pkt.PlayerID].SetGhostMode(true);
        }
        if (pkt.PlayerID == NetworkPlayerID)
          playerInputController.SetGhostMode(true);

        // A death that comes after the game ended changes nothing more.
        if (gameProgressAggregator == null) return;
        // The flag is set on the first respawn time that is null, so EndGame runs only when
        // every tracked player has a non-null respawn time; an empty dictionary ends the game as
        // well.
        var anyPlayerAlive = false;
        foreach (var respTime in gameProgressAggregator.PlayersRespawnTimes.Values)
          if (respTime == null) {
            anyPlayerAlive = true;
            break;
          }

        if (!anyPlayerAlive)
          EndGame(GameResults.GameOver);
      });

      // Applies the weapon and level to the player's model, and to the input controller when the
      // packet is about the local player.
      gateHandler.Add(OpCodes.PlayerWeaponChanged, data => {
        var pkt = new PlayerWeaponChanged().FillFromStream(data) as PlayerWeaponChanged;
        if (playersInstances.ContainsKey(pkt.PlayerID))
          playersInstances[pkt.PlayerID].SetCurrentWeapon(pkt.WeaponID, pkt.WeaponLevel);
        if (pkt.PlayerID == NetworkPlayerID)
          playerInputController.SetCurrentWeapon(pkt.WeaponID, pkt.WeaponLevel);
      });

      // Restarts the session without a user command. This creates the first aggregator, builds the
      // waves and opens the gate.
      TriggerEvent.LevelLoaded(LevelNumber);
      RestartGame(false);
    }

    /// <summary>
    /// Creates each player ID only once; a repeated join skips creation. Any join not marked
    /// IsAnswer is answered with our own join, ghost status and weapon so the newcomer learns our
    /// state. Answers trigger no reply, which stops the exchange after one round. Replying reads
    /// our own instance, so the local player must already exist.
    /// </summary>
    private void SpawnPlayer(PlayerJoined player) {
      if (!playersInstances.ContainsKey(player.PlayerID)) {

        // Players are placed on the ground plane: only x and z travel in the packet, and y is
        // fixed at 0.
        var pos = new Vector3(player.PositionX, 0, player.PositionZ);
        playersInstances.Add(player.PlayerID, (Instantiate(NetworkPrefabsCache.Get(player.CharacterPrefabID), pos, Quaternion.identity) as GameObject).GetComponent<PlayerController>());
        playersInstances[player.PlayerID].GetComponentInChildren<RotateToCamera>().targetCamera = SDKMigrationHelper.Instance.cameraForUI.transform;
        // A newly spawned player starts alive, which is a null respawn time, and takes part in the
        // game-over check.
        gameProgressAggregator.PlayersRespawnTimes.Add(player.PlayerID, null);
        playersInstances[player.PlayerID].GameSettings = GameSettings;
        if (player.PlayerID == NetworkPlayerID) {
          // Only the local player gets the input controller and stat setup; every other instance
          // is switched to remote mode.
          SpawnPlayerMine(pos);
        }
        else playersInstances[player.PlayerID].EnableRemoteMode();
      }

      if (!player.IsAnswer) {
        gameSynchronizer.Send(OpCodes.PlayerJoined,
          new PlayerJoined() {
            IsAnswer = true,
            PlayerID = NetworkPlayerID,
            PositionX = playersInstances[NetworkPlayerID].transform.position.x,
            PositionZ = playersInstances[NetworkPlayerID].transform.position.z,
            CharacterPrefabID = currentCharacterSettings.PrefabForBattle
          }
        );
        SendMyGhostStatus();
        SendMyWeapon();
      }
    }

    private void SpawnPlayerMine(Vector3 initPosition) {
      // Captures the current session. actualityChecker compares it with the live field and turns
      // false once RestartGame or EndGame replaces the aggregator; it is passed to every stat Get
      // below.
      var cureentGameProgressAggregator = gameProgressAggregator;
      Func<bool> actualityChecker = () => cureentGameProgressAggregator == gameProgressAggregator;

      playerInputController = new PlayerInputController(initPosition);
      playerInputController.OnTriggerEventMove = () =>
        TriggerEvent.CharacterRun(currentCharacterSettings.Type, playersInstances[NetworkPlayerID].transform.position);
      playerInputController.OnTriggerEventIdle = () =>
        TriggerEvent.CharacterIdle(currentCharacterSettings.Type, playersInstances[NetworkPlayerID].transform.position);
      // Regeneration ticks that come while no session is running are dropped.
      playerInputController.OnHealthRegenerationEvent = healthPoints => {
        if (gameProgressAggregator != null)
          HealPlayer(healthPoints);
      };
      // The carousel bomb spawns at the local player's x and z. Random.Range with int bounds
      // excludes 256, so the seed is 0 to 255 and fits the byte cast.
      playerInputController.OnBombSpawnTime = bombSettings => {
        var bombSpawnData = new BombSpawn() {
          BombSettings = bombSettings,
          SpawnPointX = playersInstances[NetworkPlayerID].transform.position.x,
          SpawnPointZ = playersInstances[NetworkPlayerID].transform.position.z,
          Seed = (byte)UnityEngine.Random.Range(0, 256),
          IsCharacterBombCaruselExplosion = true,
          BombCaruselCharacterType = currentCharacterSettings.Type
        };
        gameSynchronizer.Send(OpCodes.BombSpawn, bombSpawnData);
      };
      playerInputController.OnReloadingProgressChanged = reloadingProgress => {
        // A null progress is shown as 1, a full bar, in the aggregator, while the player's own
        // indicator receives the raw value.
        if (gameProgressAggregator != null) gameProgressAggregator.CurrentReloadingProgress.Value = reloadingProgress ?? 1;
        playersInstances[NetworkPlayerID].UpdateReloadIndicator(reloadingProgress);
      };
      playerInputController.OnBulletsCountChanged = bulletsCount => {
        if (gameProgressAggregator != null) gameProgressAggregator.BulletsCount.Value = bulletsCount;
      };
      playerInputController.OnFire = projectileLaunchData => gameSynchronizer.Send(OpCodes.ProjectileStart, projectileLaunchData);
      // The view follows the player's rotation around the aim point only in ThirdPerson mode.
      playerInputController.OnPlayerRotatedAroundAIM = angle => {
        if (currentCameraMode == CameraModes.ThirdPerson)
          SDKMigrationHelper.Instance.AddYRotation(angle);
      };
      playerInputController.OnAimTargetChanged = aimTarget => playersInstances[NetworkPlayerID].UpdateAIMPosition(aimTarget, SDKMigrationHelper.Instance.cameraForUI.transform.position);

      playerInputController.AimingCamera = SDKMigrationHelper.Instance.cameraForUI;
      playerInputController.GameSettings = GameSettings;
      playerInputController.LocalProjectileSpawnPointOffset = playersInstances[NetworkPlayerID].ProjectileSpawnPointLocalOffset;

      onPlayerStateFreshDataPackNeeded(freshDataPack => {
        playerStateFreshDataPack = freshDataPack;

        // Each stat pair starts at 1 and is recomputed whenever either part arrives, with the
        // product truncated by the cast. Example: base 100 gives 100, and a later multiplier of
        // 1.5 gives 150.
        float healthBase = 1;
        float healthMultiplier = 1;
        Action setHealth = () => gameProgressAggregator.PlayerHealthMax.Value = (UInt32)(healthBase * healthMultiplier);
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Value_HealthPoints].Get(actualityChecker, value => {
          healthBase = value;
          setHealth();
        });
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Multiplier_HealthPoints].Get(actualityChecker, value => {
          healthMultiplier = value;
          setHealth();
        });

        float moveSpeedBase = 1;
        float moveSpeedMultiplier = 1;
        Action setMoveSpeed = () => playerInputController.PlayerMoveSpeed = (UInt32)(moveSpeedBase * moveSpeedMultiplier);
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Value_MoveSpeed].Get(actualityChecker, value => {
          moveSpeedBase = value;
          setMoveSpeed();
        });
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Multiplier_MoveSpeed].Get(actualityChecker, value => {
          moveSpeedMultiplier = value;
          setMoveSpeed();
        });

        float healthRegenerationBase = 1;
        float healthRegenerationMultiplier = 1;
        Action setHealthRegeneration = () => playerInputController.HealthRegenerationPerSecond = (Int32)(healthRegenerationBase * healthRegenerationMultiplier);
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Value_HealthRegenerationPerSecond].Get(actualityChecker, value => {
          healthRegenerationBase = value;
          setHealthRegeneration();
        });
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Multiplier_HealthRegenerationPerSecond].Get(actualityChecker, value => {
          healthRegenerationMultiplier = value;
          setHealthRegeneration();
        });

        // These flags track which of the two perks has applied a positive value, so an error is
        // logged when both do.
        var bombCaruselSet = false;
        var voltageCaruselSet = false;
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Value_BombCaruselCoolDownTime].Get(actualityChecker, value => {
          if (value > 0) {
            playerInputController.BombCaruselCooldownTime = value;
            playerInputController.BombCaruselSettings = currentCharacterSettings.BombCaruselSettings;
            bombCaruselSet = true;
            if (voltageCaruselSet)
              Debug.LogError("currently 'bomb carusel' perk and 'voltage' perk can't work at the same time. not implemented.");
          }
        });

        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Value_ProbabilityOfVoltage].Get(actualityChecker, value => {
          if (value > 0) {
            playerInputController.BombCaruselCooldownTime = value;
            playerInputController.BombCaruselSettings = currentCharacterSettings.BombCaruselSettings;
            voltageCaruselSet = true;
            if (bombCaruselSet)
              Debug.LogError("currently 'bomb carusel' perk and 'voltage' perk can't work at the same time. not implemented.");
          }
        });

        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Multiplier_BulletsSpeed].Get(actualityChecker, value => playerInputController.Multiplier_BulletsSpeed = value);
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Multiplier_FireRate].Get(actualityChecker, value => playerInputController.Multiplier_FireRate = value);
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Multiplier_ReloadTime].Get(actualityChecker, value => playerInputController.Multiplier_ReloadTime = value);
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Multiplier_FireAccuracy].Get(actualityChecker, value => playerInputController.Multiplier_FireAccuracy = value);
        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Multiplier_MagazineSize].Get(actualityChecker, value => playerInputController.Multiplier_MagazineSize = value);

        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Value_PoisonInBulletPerSecond].Get(actualityChecker, value => playerInputController.PoisonAttack = value);

        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Value_FirePower].Get(actualityChecker, value => playerInputController.FireAttack = value);

        freshDataPack.CurrentCharacterStats[CharacterStatTypes.Value_DoubleHangGunType].Get(actualityChecker, value => {
        });
      });

      // RevivePlayer sets the weapon, state and full health before the camera is placed and the
      // session is announced to the caller.
      RevivePlayer();
      SetCameraPosition();

      onGameSessionStarted(gameProgressAggregator);
    }

    /// <summary>
    /// Connects a synchronizer's receive and ready callbacks to the gate. For the owning instance,
    /// it also sends the room-entry packets and our join at the level's spawn point.
    /// </summary>
    internal void RegisterMe(GameSynchronizer synchronizer) {
      synchronizer.OnDataReceived = (opCode, data) => {
        // An opcode with no registered handler is logged and dropped.
        if (gateHandler.ContainsKey(opCode)) gateHandler[opCode](data);
        else Debug.LogError("gate handler for " + opCode + " event doesn't registered");
      };
      synchronizer.OnDataReceiverReadyStateNeeded = () => {
        return gateOpened;
      };

      if (synchronizer.IsMine) {

        // The room creator announces a Restart. A joiner starts time synchronization and sends
        // empty, non-answer death-list and state-list packets.
        if (RoomJustCreated)
          synchronizer.Send(OpCodes.Restart, new Restart());
        else {
          synchronizer.Send(OpCodes.TimeSynchronize, timeController.StartSynchronization());
          synchronizer.Send(OpCodes.EnemyDeathList, new EnemyDeathList() { deadlist = new uint[0] });
          synchronizer.Send(OpCodes.EnemyStateList, new EnemyStateList() { list = new Dictionary<uint, EnemyState>() });
        }

        var playerSpawnPoint = geometryLevelController.PlayerSpawnTransform;
        synchronizer.Send(OpCodes.PlayerJoined,
          new PlayerJoined() {
            PlayerID = NetworkPlayerID,
            PositionX = playerSpawnPoint.position.x,
            PositionZ = playerSpawnPoint.position.z,
            CharacterPrefabID = currentCharacterSettings.PrefabForBattle
          }
        );
        // The spawn marker is destroyed after its position has been sent.
        UnityEngine.Object.Destroy(playerSpawnPoint.gameObject);
      }
    }

    /// <summary>
    /// In single-player it clears enemies, projectiles and bonuses, and sends Restart only when the
    /// user asked for it. Every call starts a fresh aggregator and wave controller and opens the
    /// gate.
    /// </summary>
    internal void RestartGame(bool userCommand) {
      if (!MultiplayerGame) {
        if (userCommand)
          gameSynchronizer.Send(OpCodes.Restart, new Restart());
        enemiesController.ClearEnemies();
        projectilesController.Clear();
        bonusesController.Clear();
      }

      gameProgressAggregator = new GameProgressAggregator(currentCharacterSettings.Type, LevelNumber, GameMode);

      // Normal uses either the level's fixed waves or a generator capped by the level's
      // WavesLimit; Survival uses a generator with a null limit. Other modes get no waves and log
      // an error.
      IEnumerator<WaveConfiguration> wavesList = null;
      switch (GameMode) {
        case GameModes.Normal:
          var curLevel = GameSettings.GameLevels[LevelNumber - 1];
          switch (GameSettings.UseWavesGeneratorForNormalGame) {
            case false:
              // The fixed waves are copied into a List only to get an enumerator over them.
              wavesList = new List<WaveConfiguration>(curLevel.Waves).GetEnumerator();
              break;
            case true:
              wavesList = new WavesGenerator(GameSettings, geometryLevelController.SpawnAreas.Length, GameSeed, curLevel.WavesLimit, curLevel.WaveGeneratorSettings, EnemiesPrefabs);
              break;
          }
          break;
        case GameModes.Survival:
          wavesList = new WavesGenerator(GameSettings, geometryLevelController.SpawnAreas.Length, GameSeed, null, GameSettings.SurvivalWaveGeneratorSettings, EnemiesPrefabs);
          break;
      }
      if (wavesList != null)
        wavesController = new WavesController(
          GameSettings,
          wavesList,
          (areaIndex, enemyType, enemyNumber) => {
            Vector3 enemyPosition;
            enemiesController.CreateEnemy(
              enemiesPrefabsDictionary[enemyType],
              geometryLevelController.SpawnAreas[areaIndex],
              enemyNumber,
              out enemyPosition
            );
            TriggerEvent.EnemySpawn(enemyType, enemyPosition);
          },
          newWaveNumber => {
            gameProgressAggregator.CurrentWaveNumber.Value = newWaveNumber;
            TriggerEvent.NewWave(newWaveNumber);
          }
        );
      else Debug.LogError("failed to generate waves for wave controller");

      gateOpened = true;
    }

    /// <summary>
    /// Nothing needs to finish before the scene closes, so onDone runs immediately.
    /// </summary>
    internal void PrepareToCloseScene(Action onDone) {
      onDone();
    }

    /// <summary>
    /// Resets the local player to the default weapon at upgrade level 1 and marks them InProgress,
    /// then broadcasts revive and weapon. Health is set last, to whatever PlayerHealthMax holds at
    /// that moment.
    /// </summary>
    private void RevivePlayer() {
      gameProgressAggregator.CurrentWeapon.Value = GameSettings.WeaponEquippedByDefault;
      gameProgressAggregator.WeaponUpgradeLevels = new Dictionary<WeaponIDs, EasyStartPack.HelperClasses.FreshKeeper<byte>>();
      gameProgressAggregator.WeaponUpgradeLevels.Add(GameSettings.WeaponEquippedByDefault, new EasyStartPack.HelperClasses.FreshKeeper<byte>(1));
      gameProgressAggregator.CurrentGameState.Value = GameStates.InProgress;
      SendMyGhostStatus();
      var currenWeapon = Array.Find(GameSettings.Weapons, x => x.WeaponID == GameSettings.WeaponEquippedByDefault);
      playersInstances[NetworkPlayerID].Reset();
      playersInstances[NetworkPlayerID].AimActive = true;
      playerInputController.Reset();
      SendMyWeapon();
      gameProgressAggregator.PlayerHealth.Value = gameProgressAggregator.PlayerHealthMax.Value;
    }

    /// <summary>
    /// Reuses an existing RotateToCamera on each transform, or adds one, then points it at the UI
    /// camera.
    /// </summary>
    private void MakeRotateToCamera(Transform[] targets, bool zAxisLooksAtCamera) {
      for (int i = 0; i < targets.Length; i++) {
        var findedRotationTransformer = targets[i].GetComponent<RotateToCamera>();
        if (!findedRotationTransformer) findedRotationTransformer = targets[i].gameObject.AddComponent<RotateToCamera>();
        findedRotationTransformer.targetCamera = SDKMigrationHelper.Instance.cameraForUI.transform;
        findedRotationTransformer.ForwardLookAtCamera = zAxisLooksAtCamera;
      }
    }

    private void PlayerHitted(RaycastHit hit, DamageProfile damageProfile, float multiplier) {
      PlayerHitted(hit.point, damageProfile, multiplier);
    }

    private void PlayerHitted(Vector3 hitWorldPosition, DamageProfile damageProfile, float multiplier) {
      if (gameProgressAggregator == null || gameProgressAggregator.CurrentGameState.Value != GameStates.InProgress) return; //игрок готовится к смене сцены или уже убит

      // The resistance profile turns the raw damage into a final amount, truncated to uint.
      // Example: 30 damage against 30 health kills, while against 31 health it leaves 1.
      var totalDamage = (uint)currentCharacterSettings.ResistanceProfile.CalculateFinalDamage(damageProfile, multiplier);
      if (gameProgressAggregator.PlayerHealth.Value <= totalDamage) {
        TriggerEvent.CharacterDied(currentCharacterSettings.Type, hitWorldPosition);

        gameProgressAggregator.PlayerHealth.Value = 0;
        gameProgressAggregator.CurrentGameState.Value = GameStates.InProgressGhostlyPlayer;

        gameProgressAggregator.DeathCount.Value++;
        // The revive wait grows with each death: with an increment of 5 seconds, the third death
        // waits 15.
        gameProgressAggregator.DeathCooldownCountdown.Value = gameProgressAggregator.DeathCount.Value * GameSettings.PlayerReviveIncrementalCooldown;

        SendMyGhostStatus();
      }
      else {
        TriggerEvent.CharacterHitted(totalDamage, currentCharacterSettings.Type, hitWorldPosition);

        gameProgressAggregator.PlayerHealth.Value -= totalDamage;
      }
    }

    /// <summary>
    /// While dead, the packet carries the absolute session time of revival, the current time plus
    /// the remaining cooldown. In other states, such as Paused or Finished, nothing is sent.
    /// </summary>
    private void SendMyGhostStatus() {
      switch (gameProgressAggregator.CurrentGameState.Value) {
        case GameStates.InProgressGhostlyPlayer:
          gameSynchronizer.Send(OpCodes.PlayerDead, new PlayerDead() { PlayerID = NetworkPlayerID, ReviveTime = timeController.SessionTime + gameProgressAggregator.DeathCooldownCountdown.Value });
          break;
        case GameStates.InProgress:
          gameSynchronizer.Send(OpCodes.PlayerRevived, new PlayerRevived() { PlayerID = NetworkPlayerID });
          break;
      }
    }

    /// <summary>
    /// Requires an upgrade entry for the current weapon; RevivePlayer and BonusCollected both add
    /// one before calling.
    /// </summary>
    private void SendMyWeapon() {
      gameSynchronizer.Send(OpCodes.PlayerWeaponChanged, new PlayerWeaponChanged() { PlayerID = NetworkPlayerID, WeaponID = gameProgressAggregator.CurrentWeapon.Value, WeaponLevel = gameProgressAggregator.WeaponUpgradeLevels[gameProgressAggregator.CurrentWeapon.Value].Value });
    }

    /// <summary>
    /// Kills are counted on every client, but only the enemy's owner rolls a bonus, so at most one
    /// client spawns a bonus for each kill.
    /// </summary>
    private void EnemyKilled(bool enemyIsBoss, Vector3 deathPosition, bool isOwner) {
      if (gameProgressAggregator == null) return;

      if (enemyIsBoss)
        gameProgressAggregator.GameKillsBosses.Value++;
      else
        gameProgressAggregator.GameKillsNormal.Value++;

      if (isOwner) {
        var newBonus = bonusesController.RollBonusOnEnemyKilled(deathPosition, playersInstances[NetworkPlayerID].transform.position, timeController.SessionTime);
        if (newBonus != null)
          gameSynchronizer.Send(OpCodes.BonusSpawn, newBonus);
      }
    }

    /// <summary>
    /// At zero enemies the level ends only once waves are exhausted, meaning LateUpdate cleared
    /// wavesController after JobFinished; otherwise it only marks the wave completed.
    /// </summary>
    private void EnemiesCountChanged(uint newCount) {
      if (gameProgressAggregator == null) return;

      gameProgressAggregator.EnemiesLeft.Value = newCount;

      if (newCount == 0)
        if (wavesController == null)
          EndGame(GameResults.LevelCompleted);
        else TriggerEvent.WaveCompleted(gameProgressAggregator.CurrentWaveNumber.Value);

    }

    /// <summary>
    /// The removal is broadcast first. Weapon bonuses are matched before bomb bonuses, and only
    /// then are the fixed types handled.
    /// </summary>
    private void BonusCollected(uint bonusID, BonusTypes bonusType, Vector3 bonusPosition) {
      gameSynchronizer.Send(OpCodes.BonusRemove, new BonusRemove() { BonusID = bonusID });

      if (Array.Exists(GameSettings.Weapons, x => x.BonusActivator == bonusType)) {
        var weapInfo = Array.Find(GameSettings.Weapons, x => x.BonusActivator == bonusType);

        // A new weapon starts at level 1. An owned one goes up by one until it reaches
        // UpgradeLevels.Length; with three levels it goes 1, 2, 3 and then stays at 3.
        if (!gameProgressAggregator.WeaponUpgradeLevels.ContainsKey(weapInfo.WeaponID))
          gameProgressAggregator.WeaponUpgradeLevels.Add(weapInfo.WeaponID, new EasyStartPack.HelperClasses.FreshKeeper<byte>(1));
        else if (gameProgressAggregator.WeaponUpgradeLevels[weapInfo.WeaponID].Value < weapInfo.UpgradeLevels.Length)
          gameProgressAggregator.WeaponUpgradeLevels[weapInfo.WeaponID].Value++;

        gameProgressAggregator.CurrentWeapon.Value = weapInfo.WeaponID;
        TriggerEvent.NewWeaponUsed(weapInfo.WeaponID, gameProgressAggregator.WeaponUpgradeLevels[weapInfo.WeaponID].Value);
        SendMyWeapon();
      }
      else if (Array.Exists(GameSettings.BombInBonusSettings, x => x.BonusActivator == bonusType)) {
        // The bomb spawns where the bonus lay, with a random seed from 0 to 255.
        var bombSpawnData = new BombSpawn() {
          BombSettings = Array.Find(GameSettings.BombInBonusSettings, x => x.BonusActivator == bonusType).BombSettings,
          SpawnPointX = bonusPosition.x,
          SpawnPointZ = bonusPosition.z,
          Seed = (byte)UnityEngine.Random.Range(0, 256)

        };
        gameSynchronizer.Send(OpCodes.BombSpawn, bombSpawnData);
      }
      else {
        switch (bonusType) {
          case BonusTypes.Health:
            HealPlayer(GameSettings.HealthBonusValue);
            break;

          case BonusTypes.CurrencySimple:
            gameProgressAggregator.CurrencyPacksSimpleCollected.Value++;
            TriggerEvent.CoinCollected(CurrencyTypes.CoinsSilver, bonusPosition);
            break;

          case BonusTypes.CurrencySpecial:
            gameProgressAggregator.CurrencyPacksSpecialCollected.Value++;
            TriggerEvent.CoinCollected(currentCharacterSettings.SpecialCurrencyType, bonusPosition);
            break;

          default:
            Debug.LogError(string.Format("bonus {0} collected, but it's effect not implemented", bonusType));
            break;
        }
      }
    }

    /// <summary>
    /// Adds the points and clamps the result to the maximum. Example: 80 health, max 100 and +30
    /// gives 100.
    /// </summary>
    private void HealPlayer(int healthPointsAddon) {
      var newHealth = gameProgressAggregator.PlayerHealth.Value;
      newHealth += (uint)healthPointsAddon;

      if (newHealth > gameProgressAggregator.PlayerHealthMax.Value)
        newHealth = gameProgressAggregator.PlayerHealthMax.Value;

      gameProgressAggregator.PlayerHealth.Value = newHealth;
    }

    internal GameResults CurrentGameResult;

    /// <summary>
    /// Marks the session Finished and raises the result event, then stops aiming and movement. The
    /// camera moves to the end point because the state is Finished. Finally the caller gets the
    /// aggregator, and the field is nulled so later events are ignored.
    /// </summary>
    private void EndGame(GameResults gameResult) {
      gameProgressAggregator.CurrentGameState.Value = GameStates.Finished;
      switch (gameResult) {
        case GameResults.GameOver:
          TriggerEvent.GameOver();

          break;
        case GameResults.LevelCompleted:

          TriggerEvent.LevelFinished();

          break;
      }

      playersInstances[NetworkPlayerID].AimActive = false;
      playerInputController.HandleInputs_Move(null);

      SetCameraPosition();
      gameProgressAggregator.CurrentGameResult.Value = gameResult;

      onGameSessionEnded(gameProgressAggregator);
      gameProgressAggregator = null;
    }

    /// <summary>
    /// Game logic runs only during a session whose clock is synchronized, but the camera teleport
    /// is updated every frame regardless.
    /// </summary>
    void LateUpdate() {
      if (gameProgressAggregator != null && timeController.Synchronized) {
        CheckPauseButton();

        timeController.Update();

        // Input is read in both live states, but fire is allowed only while alive.
        if (gameProgressAggregator.CurrentGameState.Value == GameStates.InProgress)
          ConsolidateInputs(true);
        if (gameProgressAggregator.CurrentGameState.Value == GameStates.InProgressGhostlyPlayer)
          ConsolidateInputs(false);

        // While time is frozen these updates stop. Remote players and projectiles run
        // GlobalTimeDelay behind session time, and the local input and enemies run on current
        // time.
        if (!timeController.IsFreezed) {
          playerInputController.UpdateSessionTime(timeController.SessionTime, Time.deltaTime);

          foreach (var p in playersInstances.Values)
            p.UpdateSessionTime(timeController.SessionTime - GameSettings.GlobalTimeDelay, Time.deltaTime);

          projectilesController.Update(timeController.SessionTime - GameSettings.GlobalTimeDelay, Time.deltaTime);

          // Enemies are updated only once the local player exists, since the update is given the
          // local player ID.
          if (playersInstances.ContainsKey(NetworkPlayerID))
            enemiesController.Update(
              playersInstances,
              gameProgressAggregator.PlayersRespawnTimes,
              NetworkPlayerID,
              timeController.SessionTime, Time.deltaTime
            );

          bonusesController.Update(timeController.SessionTime);
        }

        if (wavesController != null) {
          // The wave controller is told whether the enemy count has reached MaxEnemiesCount.
          wavesController.SetTime(timeController.SessionTime, enemiesController.EnemiesCount >= GameSettings.MaxEnemiesCount);
          if (wavesController.JobFinished)
            wavesController = null;
        }

        //revive processing
        if (gameProgressAggregator.CurrentGameState.Value == GameStates.InProgressGhostlyPlayer) {
          // The countdown uses frame time and sits outside the freeze check. On reaching zero it
          // is clamped to 0 and the player revives.
          gameProgressAggregator.DeathCooldownCountdown.Value -= Time.deltaTime;
          if (gameProgressAggregator.DeathCooldownCountdown.Value <= 0) {
            gameProgressAggregator.DeathCooldownCountdown.Value = 0;
            RevivePlayer();
          }
        }
      }

      if (cameraTeleportController != null)
        cameraTeleportController.Update(Time.deltaTime);
    }

    /// <summary>
    /// The teleport effect is drawn only during the Repaint pass of OnGUI.
    /// </summary>
    void OnGUI() {
      if (cameraTeleportController != null && Event.current.type == EventType.Repaint)
        cameraTeleportController.TimeToDraw();
    }

    private Vector3 CameraEndLevelPoint;
    private void SetCameraPosition() {
      // Live, unpaused sessions aim the camera by mode. Paused, Finished or no session send it to
      // the end-of-level point.
      if (gameProgressAggregator != null && gameProgressAggregator.CurrentGameState.Value != GameStates.Paused && gameProgressAggregator.CurrentGameState.Value != GameStates.Finished) {

        // The third-person modes differ only in the follow values passed to SetTarget; the
        // teleport lands behind the player and facing the player's forward direction.
        var playerInstance = playersInstances[NetworkPlayerID];

        switch (currentCameraMode) {
          case CameraModes.ThirdPerson:
            JumpCamera(playerInstance.transform.position + Defaults.ThirdPersonCameraDistance + playerInstance.transform.rotation * Defaults.ThirdPersonCameraRotatableOffset,
              playerInstance.transform.forward,
              () => VRCameraInstance.GetComponent<CameraFollow>().SetTarget(playerInstance.transform, Defaults.ThirdPersonCameraDistance, Defaults.ThirdPersonCameraRotatableOffset, 1f, null));
            break;

          case CameraModes.ThirdPersonSensitivity2:
            JumpCamera(playerInstance.transform.position + Defaults.ThirdPersonCameraDistance + playerInstance.transform.rotation * Defaults.ThirdPersonCameraRotatableOffset,
              playerInstance.transform.forward,
              () => VRCameraInstance.GetComponent<CameraFollow>().SetTarget(playerInstance.transform, Defaults.ThirdPersonCameraDistance, Defaults.ThirdPersonCameraRotatableOffset, 2.5f, 0.4f));
            break;

          case CameraModes.SceneFixed:
            JumpCamera(geometryLevelController.FixedCameraPosition.position, playerInstance.transform.position - geometryLevelController.FixedCameraPosition.position,
              () => { });
            break;

          case CameraModes.SceneFixedWithAIM:
            // After the aim hold time, the fixed point closest to the current view is chosen,
            // meaning the smallest angle between the camera's forward and the direction to that
            // point. Otherwise the camera follows the player.
            if (lastFireTimeSecondsAgo > secondsAfterFireToKeepAim && geometryLevelController.FixedCameraPositionsSet != null && geometryLevelController.FixedCameraPositionsSet.Length > 0) {
              var minAngle = float.MaxValue;
              var minAngleCameraIndex = 0;
              for (int i = 0; i < geometryLevelController.FixedCameraPositionsSet.Length; i++) {
                var angle = Vector3.Angle(VRCameraInstance.transform.forward, geometryLevelController.FixedCameraPositionsSet[i].position - VRCameraInstance.transform.position);
                if (angle < minAngle) {
                  minAngle = angle;
                  minAngleCameraIndex = i;
                }
              }
              VRCameraInstance.GetComponent<CameraFollow>().SetTarget(geometryLevelController.FixedCameraPositionsSet[minAngleCameraIndex].position);
            }
            else
              VRCameraInstance.GetComponent<CameraFollow>().SetTarget(playerInstance.transform, Defaults.ThirdPersonCameraDistance, Defaults.ThirdPersonCameraRotatableOffset, 1.7f, 0.3f);
            break;
        }

        gameProgressAggregator.CurrentCameraMode.Value = currentCameraMode;
      }
      else {
        JumpCamera(CameraEndLevelPoint, VRCameraInstance.transform.forward,
          () => VRCameraInstance.GetComponent<CameraFollow>().SetTarget(CameraEndLevelPoint));
      }
    }

    private float lastFireTimeSecondsAgo = 5;
    private float lastTimePlayerMovePacketSent;
    private float lastPositionXInPlayerMovePacket;
    private float lastPositionZInPlayerMovePacket;
    private void ConsolidateInputs(bool allowFire) {
      //for PC & other VR hardware's analogue stick
      var newMoveDir = Input.GetAxis("Horizontal") * Vector3.right +
        Input.GetAxis("Vertical") * Vector3.forward +
        Input.GetAxis("Axis5") * Vector3.right +
        Input.GetAxis("Axis6") * Vector3.forward;

      //for Cardboard and other trigger-only controlled cameras (actually cameras, not physical controllers)
      var prevLastFireTimeSecondsAgo = lastFireTimeSecondsAgo;
      // The timer grows by frame time and resets to 0 while Fire1 is held.
      lastFireTimeSecondsAgo += Time.deltaTime;
      if (Input.GetButton("Fire1"))
        lastFireTimeSecondsAgo = 0;
      var nextLastFireTimeSecondsAgo = lastFireTimeSecondsAgo;
      // The XOR is true only when the hold threshold was crossed this frame, either by firing
      // after a long pause or by the time running past it, so the camera is repositioned once per
      // crossing.
      if (currentCameraMode == CameraModes.SceneFixedWithAIM && ((prevLastFireTimeSecondsAgo > secondsAfterFireToKeepAim) ^ (nextLastFireTimeSecondsAgo > secondsAfterFireToKeepAim)))
        SetCameraPosition();

      //for Cardboard
      var lookForward = SDKMigrationHelper.Instance.cameraForUI.transform.forward;
      var lookUp = SDKMigrationHelper.Instance.cameraForUI.transform.up;
      // Both vectors are flattened onto the ground. When looking straight down, forward shrinks
      // below length 0.1, a squared length of 0.01, so the flattened up vector gives the heading
      // instead.
      lookForward.y = 0;
      lookUp.y = 0;
      var cameraDir = lookForward.sqrMagnitude > 0.01f ? lookForward : lookUp;
      // Stick input is rotated into the camera's heading, so pushing forward moves the player
      // where the camera faces.
      newMoveDir = Quaternion.LookRotation(cameraDir, Vector3.up) * newMoveDir;
      var currentCameraRotationY = Vector3.Angle(Vector3.forward, cameraDir) * Mathf.Sign(cameraDir.x);

      playerInputController.HandleInputs_Move(newMoveDir);
      playerInputController.HandleInputs_Fire(allowFire && Input.GetButton("Fire1"), NetworkPlayerID);
      if (GameSettings.CanChangeCamera) {
        if (Input.GetButtonDown("Fire3") || Input.GetKeyDown(KeyCode.C)) {
          // Fire3 or C steps to the next mode in ascending enum order, wrapping from the last to
          // the first, and then repositions the camera.
          var allCameraModes = (CameraModes[])Enum.GetValues(typeof(CameraModes));
          var currentIndex = Array.IndexOf(allCameraModes, currentCameraMode);
          var nextIndex = currentIndex + 1;
          if (nextIndex >= allCameraModes.Length)
            nextIndex = 0;

          currentCameraMode = allCameraModes[nextIndex];
          SetCameraPosition();
        }
      }
      // G jumps the camera to the level's end point and direction.
      if (Input.GetKeyDown(KeyCode.G))
        JumpCamera(geometryLevelController.CameraEndLevelPoint.position, geometryLevelController.CameraEndLevelPoint.forward, () => { });

      // Move packets are throttled to one per 0.1 seconds of session time, at most about ten per
      // second.
      if (timeController.SessionTime - lastTimePlayerMovePacketSent > 0.1f) {
        var packet = playerInputController.GetMovePacket(NetworkPlayerID);
        gameSynchronizer.Send(OpCodes.PlayerMoved, packet);
        lastTimePlayerMovePacketSent = timeController.SessionTime;
        lastPositionXInPlayerMovePacket = packet.NewPositionX;
        lastPositionZInPlayerMovePacket = packet.NewPositionZ;
      }
    }

    private void CheckPauseButton() {
      // Pause works only in single-player; pressing it while paused resumes.
      if (Input.GetKeyDown(KeyCode.Escape) && !MultiplayerGame) {
        if (gameProgressAggregator.CurrentGameState.Value == GameStates.InProgress)
          SwitchPause(true, () => SwitchPause(false, () => { }));
        else if (gameProgressAggregator.CurrentGameState.Value == GameStates.Paused)
          SwitchPause(false, () => { });
      }
    }

    /// <summary>
    /// Applies only to a running single-player session. The clock is updated first and then paused
    /// or resumed to match the application.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
      if (gameProgressAggregator != null && gameProgressAggregator.CurrentGameState.Value == GameStates.InProgress && !MultiplayerGame) {
        timeController.Update();
        timeController.SetPauseState(pauseStatus);
      }
    }

    /// <summary>
    /// Sets the state, and freezes the clock only in single-player. SetCameraPosition then sends a
    /// paused camera to the end point and returns it to the player when resumed.
    /// </summary>
    private void SwitchPause(bool pauseState, Action onDone) {
      gameProgressAggregator.CurrentGameState.Value = pauseState ? GameStates.Paused : GameStates.InProgress;
      timeController.SetPauseState(pauseState && !MultiplayerGame);
      SetCameraPosition();
      onPause(pauseState, onDone);
    }

    /// <summary>
    /// Ignored while a teleport is already running. The first lambda moves the camera and turns it
    /// toward newForward, and the second clears the controller before calling onDone. Example yaw:
    /// forward (1,0,1) gives +45 degrees and (-1,0,1) gives -45.
    /// </summary>
    private void JumpCamera(Vector3 newPosition, Vector3 newForward, Action onDone) {
      if (cameraTeleportController != null) return;

      cameraTeleportController = new CameraTeleportController(
        () => {
          // The target yaw is the heading on the ground, signed by the x side, so a forward
          // pointing to the right gives a positive angle; the rotation added is the difference
          // from the current yaw.
          var newYAngle = Vector3.Angle(new Vector3(newForward.x, 0f, newForward.z), Vector3.forward) * Mathf.Sign(newForward.x);
          VRCameraInstance.GetComponent<CameraFollow>().Jump(newPosition);
          SDKMigrationHelper.Instance.AddYRotation(newYAngle - SDKMigrationHelper.Instance.GetYRotation());
        },
        () => {
          cameraTeleportController = null;
          onDone();
        }
      );
    }
  }
}
