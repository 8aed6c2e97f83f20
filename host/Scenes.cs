using System;
using System.Collections.Generic;
using ExampleProject;
using ExampleProject.DTO;
using ExampleProject.Enums;
using ExampleProject.Misc;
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
        internal const int MainScene = 1;
        internal const int EmptyScene = 0;

        private static GameSettings settings;

        internal static void Register()
        {
            settings = fastJSON.JSON.ToObject<GameSettings>(Resources.Load<TextAsset>("GameSettings").text);
            RegisterNetworkPrefabs();

            var flow = BuildFlowControllerPrefabs();
            Engine.RegisterScene("Main", MainScene, () => BuildMainScene(flow));
            Engine.RegisterScene(settings.EmptySceneName, EmptyScene, BuildEmptyScene);
        }

        private static T Scene<T>(string name) where T : Component
        {
            return new GameObject(name).AddComponent<T>();
        }

        #region Main scene
        /// <summary>The FlowController's references: prefabs and assets, made once per start.</summary>
        private static Action<FlowController> BuildFlowControllerPrefabs()
        {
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
            var keeper = Prefabs.Build<GameSettingsKeeper>("GameSettingsKeeper", k => k.GameSettings = settings);
            var vrCamera = Prefabs.Build<VRCamera>("VRCamera", VRCameraRig);
            var imagesBank = Prefabs.Build<ImagesBank>("ImagesBank", bank => bank.Images = Array.ConvertAll(
                (ImageIDs[])Enum.GetValues(typeof(ImageIDs)),
                id => new ImagesBank.ImageItem { ID = id, Image = new Sprite { name = id.ToString() } }));
            var audioBank = Prefabs.Build<AudioBank>("AudioBank", bank => bank.Audios = Array.ConvertAll(
                (AudioIDs[])Enum.GetValues(typeof(AudioIDs)),
                id => new AudioBank.AudioEntry { ID = id, Items = new List<AudioItem> { new AudioItem { clip = new AudioClip { name = id.ToString() } } } }));
            var bonus = Prefabs.Build<BonusController>("Bonus");

            return flow =>
            {
                flow.UIFormsPrefabs = forms;
                flow.EventSystemPrefab = eventSystem;
                flow.DefaultGameSettingsKeeper = keeper;
                flow.VRCameraPrefab = vrCamera;
                flow.EnemiesPrefabs = new ExampleProject.EntityControllers.EnemyController[0];
                flow.ImagesBank = imagesBank;
                flow.BonusPrefab = bonus;
                flow.AudioBank = audioBank;
            };
        }

        private static T Form<T>(UIFormTypes formType, Action<T> setup = null, Dictionary<string, int> lengths = null) where T : Base
        {
            return Prefabs.Build<T>(typeof(T).Name, form =>
            {
                form.FormType = formType;
                form.gameObject.AddComponent<GraphicRaycaster>();
                setup?.Invoke(form);
            }, lengths);
        }

        /// <summary>The map's markers and toggles are fill-image buttons with their fill and captions.</summary>
        private static void SelectLevelButtons(SelectLevel form)
        {
            foreach (var marker in form.LevelButtons)
            {
                marker.gameObject.AddComponent<FillImageButton>();
                Prefabs.Child<Image>(marker, "FillImage");
                Prefabs.Child<RectTransform>(marker, "TextStatic");
            }
            form.SurvivalModeButton.gameObject.AddComponent<FillImageButton>();
            Prefabs.Child<Image>(form.SurvivalModeButton, "FillImage");
            form.MultiplayerConnect.gameObject.AddComponent<FillImageButton>();
            form.SinglePlayer.gameObject.AddComponent<FillImageButton>();
            UnityEngine.Object.DestroyImmediate(form.Buy.transform.Find("Text").gameObject);
            form.BuyText.transform.SetParent(form.Buy.transform, false);
        }

        /// <summary>The VR camera rig: its eyes and the UI camera that SDKMigrationHelper looks for.</summary>
        private static void VRCameraRig(VRCamera rig)
        {
            var controller = rig.gameObject.AddComponent<VR_canvasUIcontroller>();
            controller.defaultProgressBarTex = new Sprite { name = "progressBar" };
            controller.defaultPointerTex = new Texture { name = "pointer" };
            var head = Prefabs.Child<Transform>(rig, "VRCamera");
            Prefabs.Child<Camera>(head, "LCamera");
            Prefabs.Child<Camera>(head, "RCamera");
            var uiCamera = Prefabs.Child<Camera>(head, "VR_UI_dummyCamera");
            uiCamera.clearFlags = CameraClearFlags.SolidColor;
            uiCamera.depth = -100;
        }

        private static void BuildMainScene(Action<FlowController> flowReferences)
        {
            var sdkHelper = Scene<SDKMigrationHelper>("SDKMigrationHelper");
            var trial = Scene<SyranexTrial2>("SyranexTrial");
            TrialScene.Build(trial);
            Scene<GameManager>("GameManager").BasePrefab = Prefabs.Blank("Base");
            Scene<DebugDevice>("DebugDevice");
            var purchaseCheck = Scene<PurchaseCheck>("PurchaseCheck");
            Scene<GUIuserScript>("GUIuserScript");

            var flow = Scene<FlowController>("FlowController");
            flowReferences(flow);
            flow.SDKMHelper = sdkHelper;
            flow.PurchaseCheck = purchaseCheck.gameObject;
            flow.LocalizationFreemium = trial.gameObject;
        }
        #endregion

        private static void BuildEmptyScene()
        {
            var menu = Scene<GeometryMainMenu>("GeometryMainMenu");
            menu.UICharacterSpawnPoints = new Transform[settings.CharactersSettings.Length];
            for (int i = 0; i < menu.UICharacterSpawnPoints.Length; i++)
            {
                var point = new GameObject("UICharacterSpawnPoint" + (i + 1)).transform;
                point.SetParent(menu.transform);
                point.localPosition = new Vector3(2f * i - 2f, 0f, 4f);
                menu.UICharacterSpawnPoints[i] = point;
            }
        }

        #region Prefabs by name
        /// <summary>Registers the prefabs the scripts load by name ("Prefabs/" + NetworkPrefabsList name).</summary>
        private static void RegisterNetworkPrefabs()
        {
            foreach (NetworkPrefabsList id in Enum.GetValues(typeof(NetworkPrefabsList)))
            {
                GameObject prefab;
                if (id >= NetworkPrefabsList.CharacterTestUi1 && id <= NetworkPrefabsList.CharacterTestUi3)
                    prefab = CharacterView(id.ToString());
                else
                    prefab = Prefabs.Blank(id.ToString());
                Resources.Register("Prefabs/" + id, prefab);
            }
        }

        /// <summary>A character as the menu shows it: a caption panel over the figure.</summary>
        private static GameObject CharacterView(string name)
        {
            return Prefabs.Build<Transform>(name, view =>
            {
                var panel = Prefabs.Child<RectTransform>(Prefabs.Child<Canvas>(view, "Canvas"), "Panel");
                foreach (var label in new[] { "Caption", "Desc", "TextCollect", "TextGems" })
                    Prefabs.Child<Text>(panel, label);
            }).gameObject;
        }
        #endregion
    }
}
