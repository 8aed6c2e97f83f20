/*
 * Stands in for the game's Unity scenes and resources. Register loads the settings from the
 * GameSettings text asset, registers a prefab for every NetworkPrefabsList value under "Prefabs/",
 * and hands the engine one builder per scene index. The prefabs the menus share are built once, up
 * front, and captured in a closure that BuildMainScene applies to each new FlowController. The
 * settings field is read by several builders, so Register must set it before any scene is built;
 * WithAssets adds its Unity objects to that same object in place.
 */
using System;
using System.Collections.Generic;
using ExampleProject;
using ExampleProject.AttackLibrary;
using ExampleProject.DTO;
using ExampleProject.EntityControllers;
using ExampleProject.Enums;
using ExampleProject.Misc;
using ExampleProject.MoveLibrary;
using ExampleProject.UI;
using ExampleProject.UIForms;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game's scenes and prefabs, as the Unity project held them: what each scene file creates,
    /// and the prefabs registered by name with Resources.
    /// </summary>
    internal static class Scenes
    {
        /// <summary>
        /// Scene build indices: the empty scene is 0, the main scene 1, and level i (0-based in
        /// GameLevels) gets 2 + i, so no two scenes share an index.
        /// </summary>
        internal const int MainScene = 1;
        internal const int EmptyScene = 0;

        private static GameSettings settings;

        internal static void Register()
        {
            // Loaded first because BuildFlowControllerPrefabs reads GameLevels and WithAssets
            // fills this same object.
            settings = fastJSON.JSON.ToObject<GameSettings>(Resources.Load<TextAsset>("GameSettings").text);
            RegisterNetworkPrefabs();

            var flow = BuildFlowControllerPrefabs();
            Engine.RegisterScene("Main", MainScene, () => BuildMainScene(flow));
            Engine.RegisterScene(settings.EmptySceneName, EmptyScene, BuildEmptyScene);
            // Level 0 gets index 2, level 1 index 3, and so on; every level runs the same
            // BuildLevelScene, so the levels differ here only by name.
            for (int i = 0; i < settings.GameLevels.Length; i++)
                Engine.RegisterScene(settings.GameLevels[i].SceneName, EmptyScene + 2 + i, BuildLevelScene);
        }

        /// <summary>
        /// A scene object, not a prefab: it is made outside Prefabs.Build, so
        /// Engine.BuildingPrefabs is left as it is and its references are not filled.
        /// </summary>
        private static T Scene<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        #region Main scene
        /// <summary>The FlowController's references: prefabs and assets, made once per start.</summary>
        private static Action<FlowController> BuildFlowControllerPrefabs()
        {
            // Each form is named after its type; lengths set how many array elements Prefabs
            // makes, e.g. one level button per GameLevels entry, three UpdatedLevels and four
            // PlayerIndicators.
            var forms = new Base[]
            {
                Form<SelectCharacter>(UIFormTypes.Screen),
                Form<SelectLevel>(UIFormTypes.OnlyGraphicRaycastIsActive, SelectLevelButtons, new Dictionary<string, int> { { "LevelButtons", settings.GameLevels.Length } }),
                Form<UpgradePlayer>(UIFormTypes.OnlyGraphicRaycastIsActive, form => form.BuyUpgrade.gameObject.AddComponent<FillImageButton>(), new Dictionary<string, int> { { "UpdatedLevels", 3 } }),
                Form<ChangeLanguage>(UIFormTypes.OnlyGraphicRaycastIsActive),
                Form<Popup>(UIFormTypes.Popup),
                Form<VRHUD>(UIFormTypes.VR_HUD, null, new Dictionary<string, int> { { "PlayerIndicators", 4 } }),
                Form<InGame>(UIFormTypes.OnlyGraphicRaycastIsActive, form => Prefabs.Child<Text>(form.descriptionPanel, "Text")),
                Form<WinGame>(UIFormTypes.OnlyGraphicRaycastIsActive),
                Form<Pause>(UIFormTypes.OnlyGraphicRaycastIsActive)
            };
            var eventSystem = Prefabs.Build<EventSystem>("EventSystem", es => es.gameObject.AddComponent<VRInputModule>());
            // WithAssets runs inside this Build while BuildingPrefabs is set; the nested
            // Prefabs.Build calls it makes restore the flag to true when they end, so it stays set
            // until this Build ends.
            var keeper = Prefabs.Build<GameSettingsKeeper>("GameSettingsKeeper", k => k.GameSettings = WithAssets(settings));
            var vrCamera = Prefabs.Build<VRCamera>("VRCamera", VRCameraRig);
            // One sprite per ImageIDs value, named after it; Session.IsArt recognises a sprite
            // whose name parses as an ImageIDs value when it captions a button by its picture.
            var imagesBank = Prefabs.Build<ImagesBank>("ImagesBank", bank => bank.Images = Array.ConvertAll(
                (ImageIDs[])Enum.GetValues(typeof(ImageIDs)),
                id => new ImagesBank.ImageItem { ID = id, Image = new Sprite { name = id.ToString() } }));
            // One entry per AudioIDs value, each holding a single blank clip named after its ID.
            var audioBank = Prefabs.Build<AudioBank>("AudioBank", bank => bank.Audios = Array.ConvertAll(
                (AudioIDs[])Enum.GetValues(typeof(AudioIDs)),
                id => new AudioBank.AudioEntry { ID = id, Items = new List<AudioItem> { new AudioItem { clip = new AudioClip { name = id.ToString() } } } }));
            var bonus = Prefabs.Build<BonusController>("Bonus");
            // One enemy prefab per EnemyTypes value, in the enum's order.
            var enemies = Array.ConvertAll((EnemyTypes[])Enum.GetValues(typeof(EnemyTypes)), Enemy);

            // Only assigns: nothing is rebuilt, so every FlowController made by BuildMainScene
            // gets the same prefab objects.
            return flow =>
            {
                flow.UIFormsPrefabs = forms;
                flow.EventSystemPrefab = eventSystem;
                flow.DefaultGameSettingsKeeper = keeper;
                flow.VRCameraPrefab = vrCamera;
                flow.EnemiesPrefabs = enemies;
                flow.ImagesBank = imagesBank;
                flow.BonusPrefab = bonus;
                flow.AudioBank = audioBank;
            };
        }

        private static T Form<T>(UIFormTypes formType, Action<T> setup = null, Dictionary<string, int> lengths = null) where T : Base
        {
            // Prefabs.Build runs this setup after filling the form's references, so a
            // form-specific setup can already use them (SelectLevelButtons walks LevelButtons, the
            // InGame setup adds to descriptionPanel).
            return Prefabs.Build<T>(typeof(T).Name, form =>
            {
                form.FormType = formType;
                form.gameObject.AddComponent<GraphicRaycaster>();
                setup?.Invoke(form);
            }, lengths);
        }

        /// <summary>
        /// The map's markers and toggles are fill-image buttons with their fill and captions. The
        /// markers past the trial's free part (levels 1 and 2) are locked until the game is bought.
        /// </summary>
        private static void SelectLevelButtons(SelectLevel form)
        {
            // LevelButtons has one element per level, from the length given in
            // BuildFlowControllerPrefabs; i < 2 leaves the first two markers Default and marks
            // every later one Locked.
            for (int i = 0; i < form.LevelButtons.Length; i++)
            {
                var marker = form.LevelButtons[i];
                marker.gameObject.AddComponent<FillImageButton>().ButtonType = i < 2 ? SimpleButtonView.ButtonTrialType.Default : SimpleButtonView.ButtonTrialType.Locked;
                Prefabs.Child<Image>(marker, "FillImage");
                Prefabs.Child<RectTransform>(marker, "TextStatic");
            }
            form.SurvivalModeButton.gameObject.AddComponent<FillImageButton>();
            Prefabs.Child<Image>(form.SurvivalModeButton, "FillImage");
            form.MultiplayerConnect.gameObject.AddComponent<FillImageButton>();
            form.SinglePlayer.gameObject.AddComponent<FillImageButton>();
            // Prefabs.Make gives a Button field a "Text" label child; it is removed here and
            // BuyText moved under Buy in its place, so BuyText is the button's caption.
            // DestroyImmediate removes it at once, during the build. If Buy has no such child,
            // Find returns null and this line throws.
            UnityEngine.Object.DestroyImmediate(form.Buy.transform.Find("Text").gameObject);
            form.BuyText.transform.SetParent(form.Buy.transform, false);
        }

        /// <summary>The VR camera rig: its eyes and the UI camera that SDKMigrationHelper looks for.</summary>
        private static void VRCameraRig(VRCamera rig)
        {
            var controller = rig.gameObject.AddComponent<VR_canvasUIcontroller>();
            controller.defaultProgressBarTex = new Sprite { name = "progressBar" };
            controller.defaultPointerTex = new Texture { name = "pointer" };
            // The eyes and the UI camera sit under a head child, not on the rig itself:
            // Session.FollowWithHead turns the parent of SDKMigrationHelper's cameraForUI, which
            // for this dummy camera is this head.
            var head = Prefabs.Child<Transform>(rig, "VRCamera");
            Prefabs.Child<Camera>(head, "LCamera");
            Prefabs.Child<Camera>(head, "RCamera");
            var uiCamera = Prefabs.Child<Camera>(head, "VR_UI_dummyCamera");
            uiCamera.clearFlags = CameraClearFlags.SolidColor;
            uiCamera.depth = -100;
        }

        private static void BuildMainScene(Action<FlowController> flowReferences)
        {
            // The FlowController is made after these objects, so the helper, trial and
            // purchase-check objects it is given below already exist.
            var sdkHelper = Scene<SDKMigrationHelper>("SDKMigrationHelper");
            var trial = Scene<SyranexTrial2>("SyranexTrial");
            TrialScene.Build(trial);
            Scene<GameManager>("GameManager").BasePrefab = Prefabs.Blank("Base");
            Scene<DebugDevice>("DebugDevice");
            var purchaseCheck = Scene<PurchaseCheck>("PurchaseCheck");
            Scene<GUIuserScript>("GUIuserScript");

            var flow = Scene<FlowController>("FlowController");
            // Prefab references first, then the three that point at objects of this scene.
            flowReferences(flow);
            flow.SDKMHelper = sdkHelper;
            flow.PurchaseCheck = purchaseCheck.gameObject;
            flow.LocalizationFreemium = trial.gameObject;
        }
        #endregion

        private static void BuildEmptyScene()
        {
            var menu = Scene<GeometryMainMenu>("GeometryMainMenu");
            // One spawn point per CharactersSettings entry, so the number of menu character slots
            // follows the settings file.
            menu.UICharacterSpawnPoints = new Transform[settings.CharactersSettings.Length];
            for (int i = 0; i < menu.UICharacterSpawnPoints.Length; i++)
            {
                var point = new GameObject("UICharacterSpawnPoint" + (i + 1)).transform;
                point.SetParent(menu.transform);
                // Points are 2 units apart starting at x = -2: with three characters they sit at
                // -2, 0 and 2, four units ahead (z = 4).
                point.localPosition = new Vector3(2f * i - 2f, 0f, 4f);
                menu.UICharacterSpawnPoints[i] = point;
            }
        }

        #region Levels
        /// <summary>
        /// The settings' Unity objects, which the settings file cannot hold: the hit effects, the
        /// weapon bonus material and the weapons' models.
        /// </summary>
        private static GameSettings WithAssets(GameSettings gameSettings)
        {
            // Each hit entry gets its own blank effect prefab, named "Hit" followed by the entry's
            // EnemyType.
            foreach (var hit in gameSettings.EnemyHitParticlesPerHitType)
                hit.Prefab = Prefabs.Blank("Hit" + hit.EnemyType).transform;
            gameSettings.EnemyHitParticlesPoison = Prefabs.Blank("HitPoison").transform;
            gameSettings.EnemyHitParticlesFire = Prefabs.Blank("HitFire").transform;
            gameSettings.VFX_Weapon_Material = new Material { name = "VFX_Weapon" };
            // Each weapon gets a GunControl prefab named after its WeaponID, with a particleFX
            // child assigned in the setup.
            foreach (var weapon in gameSettings.Weapons)
                weapon.WeaponPrefab = Prefabs.Build<GunControl>(weapon.WeaponID.ToString(), gun => gun.particleFX = Prefabs.Child<ParticleSystem>(gun, "particleFX"));
            return gameSettings;
        }

        /// <summary>
        /// An enemy of a type: the last of a group (EnemyN_3) is a boss. The first of a group
        /// fights hand to hand, the others shoot.
        /// </summary>
        private static EnemyController Enemy(EnemyTypes type)
        {
            // Tier comes from the offset to Enemy1_1: Enemy1_1 itself gives 0 % 5 + 1 = 1, the
            // value two above it 2 % 5 + 1 = 3. Tier picks health (30, 60 or 150), the boss flag
            // (tier 3 only), complexity points and a basic attack of 4 × tier, e.g. 12 at tier 3.
            int tier = ((int)type - (int)EnemyTypes.Enemy1_1) % 5 + 1;
            return Prefabs.Build<EnemyController>(type.ToString(), enemy =>
            {
                enemy.EnemyType = type;
                enemy.HealthPoints = new[] { 30, 60, 150 }[tier - 1];
                enemy.IsBoss = tier == 3;
                enemy.ComplexityPoints = tier;
                enemy.EnemyHitType = HitParticleTypes.RedBlood;
                enemy.ResistanceProfile = new ResistanceProfile();
                enemy.DamageProfile = new DamageProfile { BasicAttack = (byte)(4 * tier) };
                // The capsule Body adds is also how Session.Screen tells a living enemy: it lists
                // an EnemyController only while the object has a Collider.
                Body(enemy, LayerNames.Enemy);
                var move = enemy.gameObject.AddComponent<MoveConstantly>();
                move.speed = 2f;
                move.EnemyRotateSpeedMax = 360f;
                // Tier 1 attacks up close (range 2.5, timeout 1); higher tiers shoot from range 10
                // with timeout 2, tier 2 with the yellow projectile and the others with the red
                // one, both prefabs registered by name in RegisterNetworkPrefabs.
                if (tier == 1)
                {
                    var melee = enemy.gameObject.AddComponent<SimplyDpsAttack>();
                    melee.EnemyFireRange = 2.5f;
                    melee.AttackTimeout = 1f;
                    melee.damagePerTime = 5;
                }
                else
                {
                    var gun = enemy.gameObject.AddComponent<SimplyRangeAttack>();
                    gun.EnemyFireRange = 10f;
                    gun.AttackTimeout = 2f;
                    gun.ProjectilePrefabName = tier == 2 ? NetworkPrefabsList.ProjectileEnemy01Yellow : NetworkPrefabsList.ProjectileEnemy03Red;
                }
            });
        }

        /// <summary>A figure's body: a capsule on its layer, and its animator.</summary>
        private static void Body(Component figure, LayerNames layer)
        {
            figure.gameObject.layer = (int)layer;
            var body = figure.gameObject.AddComponent<CapsuleCollider>();
            // Center y = 1 with height 2 makes the capsule span y = 0 to 2, so a figure standing
            // on the ground has its feet at its origin.
            body.center = new Vector3(0f, 1f, 0f);
            body.height = 2f;
            body.radius = 0.5f;
            figure.gameObject.AddComponent<Animator>();
        }

        /// <summary>A character as it fights: its gun in hand, the aim marker and its label facing the camera.</summary>
        private static GameObject BattleCharacter(string name)
        {
            return Prefabs.Build<PlayerController>(name, player =>
            {
                Body(player, LayerNames.Player);
                // GunContainer and ProjectileSpawnPoint are children Prefabs.Build made from the
                // player's fields; the spawn point lies 0.2 units ahead of the gun, at the same
                // height.
                player.GunContainer.localPosition = new Vector3(0.3f, 1.2f, 0.3f);
                player.ProjectileSpawnPoint.localPosition = new Vector3(0.3f, 1.2f, 0.5f);
                player.GhostGraphicRoot.gameObject.SetActive(false);
                // Prefabs.Add fills the indicator's references as Build would, starting one level
                // deeper.
                Prefabs.Add<FireRangeIndicatorController>(player);
                Prefabs.Child<RotateToCamera>(player, "Label");
            }).gameObject;
        }

        /// <summary>
        /// A level: the flat ground (y = 0) walled in, the player's spawn point, two spawn areas,
        /// the camera points and the canvas in the level.
        /// </summary>
        private static void BuildLevelScene()
        {
            var level = Scene<GeometryLevelController>("GeometryLevelController");
            // The player spawns at the origin; both spawn areas lie 12 units ahead of it, 8 to
            // either side.
            level.PlayerSpawnTransform = Point(level, "PlayerSpawn", Vector3.zero);
            level.SpawnAreas = new[] { Area(level, "SpawnArea1", new Vector3(-8f, 0f, 12f)), Area(level, "SpawnArea2", new Vector3(8f, 0f, 12f)) };
            level.CameraEndLevelPoint = Point(level, "CameraEndLevelPoint", new Vector3(0f, 8f, -10f));
            level.FixedCameraPosition = Point(level, "FixedCameraPosition", new Vector3(0f, 12f, -12f));
            level.FixedCameraPositionsSet = new[] { Point(level, "FixedCamera1", new Vector3(-12f, 10f, -8f)), Point(level, "FixedCamera2", new Vector3(12f, 10f, -8f)) };
            // Empty arrays rather than null, so a loop over either simply does nothing.
            level.TransformsToRotateToCamera = new Transform[0];
            level.TransformsToRotateFromCamera = new Transform[0];
            level.InteractableCanvas = new GameObject("InteractableCanvas").AddComponent<Canvas>();
            level.InteractableCanvas.transform.SetParent(level.transform);
            // The four walls close a 50 × 50 square around the origin: each sits 25 units out on
            // its axis, 50 long across it and 1 thick along it; e.g. forward gives position (0, 0,
            // 25) and size (50, 4, 1).
            foreach (var side in new[] { Vector3.forward, Vector3.back, Vector3.left, Vector3.right })
            {
                var wall = new GameObject("Wall").AddComponent<BoxCollider>();
                wall.gameObject.layer = (int)LayerNames.Obstacle;
                wall.transform.SetParent(level.transform);
                wall.transform.position = side * 25f;
                wall.size = new Vector3(side.x == 0f ? 50f : 1f, 4f, side.z == 0f ? 50f : 1f);
            }
        }

        private static Transform Point(Component parent, string name, Vector3 position)
        {
            var point = new GameObject(name).transform;
            // SetParent keeps the world position and position is then set in world space, so the
            // point lands at the given coordinates whatever the parent's transform.
            point.SetParent(parent.transform);
            point.position = position;
            return point;
        }

        private static BoxCollider Area(Component parent, string name, Vector3 position)
        {
            var area = Point(parent, name, position).gameObject.AddComponent<BoxCollider>();
            // Zero height: the area is a flat 6 × 4 rectangle on the ground around its point.
            area.size = new Vector3(6f, 0f, 4f);
            return area;
        }
        #endregion

        #region Prefabs by name
        /// <summary>Registers the prefabs the scripts load by name ("Prefabs/" + NetworkPrefabsList name).</summary>
        private static void RegisterNetworkPrefabs()
        {
            foreach (NetworkPrefabsList id in Enum.GetValues(typeof(NetworkPrefabsList)))
            {
                GameObject prefab;
                // These checks rely on the enum's order: the menu characters and the battle
                // characters are each a contiguous run of values; any value not matched below
                // becomes a blank prefab.
                if (id >= NetworkPrefabsList.CharacterTestUi1 && id <= NetworkPrefabsList.CharacterTestUi3)
                    prefab = CharacterView(id.ToString());
                else if (id >= NetworkPrefabsList.CharacterMale2set_Net && id <= NetworkPrefabsList.CharacterTank_Net)
                    prefab = BattleCharacter(id.ToString());
                else if (id == NetworkPrefabsList.GameSynchronizer)
                    prefab = Prefabs.Build<GameSynchronizer>(id.ToString()).gameObject;
                else if (id == NetworkPrefabsList.BombWaveEffect)
                    prefab = Prefabs.Build<BombWaveEffect>(id.ToString()).gameObject;
                else
                    prefab = Prefabs.Blank(id.ToString());
                // Registered as e.g. "Prefabs/GameSynchronizer", the name the scripts load it by.
                Resources.Register("Prefabs/" + id, prefab);
            }
        }

        /// <summary>A character as the menu shows it: a caption panel over the figure.</summary>
        private static GameObject CharacterView(string name)
        {
            return Prefabs.Build<Transform>(name, view =>
            {
                // A Canvas child holds a Panel with the four labels, so Session.Screen lists an
                // active instance as a canvas with its texts.
                var panel = Prefabs.Child<RectTransform>(Prefabs.Child<Canvas>(view, "Canvas"), "Panel");
                foreach (var label in new[] { "Caption", "Desc", "TextCollect", "TextGems" })
                    Prefabs.Child<Text>(panel, label);
            }).gameObject;
        }
        #endregion
    }
}
