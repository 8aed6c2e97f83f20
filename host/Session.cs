using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// One run of the game: starts the engine on the main scene and carries out the typed
    /// commands (see README). Tests drive the game through the same class.
    /// </summary>
    public class Session
    {
        private const float FrameSeconds = 1f / 60f;

        private GameObject watched;

        public Session(string dataPath)
        {
            Engine.Reset();
            PhotonServer.Reset();
            Application.persistentDataPath = dataPath;
            Scenes.Register();
            Application.LoadLevel(Scenes.MainScene);
            Engine.Frame();
        }

        /// <summary>Runs frames in real time, about sixty a second.</summary>
        public void Wait(float seconds)
        {
            var clock = Stopwatch.StartNew();
            do
            {
                var frameStart = clock.Elapsed.TotalSeconds;
                FollowWithHead();
                Engine.Frame();
                var rest = FrameSeconds - (clock.Elapsed.TotalSeconds - frameStart);
                if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
            while (clock.Elapsed.TotalSeconds < seconds);
        }

        /// <summary>Carries out one command line; false once the session should end.</summary>
        public bool Execute(string line)
        {
            var words = line.Trim().Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            string argument = words.Length > 1 ? string.Join(" ", words, 1, words.Length - 1) : null;
            switch (words[0])
            {
                case "wait": Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
                case "press": Press(argument); break;
                case "key": Press(((KeyCode)Enum.Parse(typeof(KeyCode), argument, true)).ToString()); break;
                case "hold": Input.Set(argument, true); break;
                case "release": Input.Set(argument, false); break;
                case "axis": Input.SetAxis(words[1], float.Parse(words[2], CultureInfo.InvariantCulture)); break;
                case "look": Look(argument); break;
                case "type": Type(words[1], words.Length > 2 ? words[2] : ""); break;
                case "screen": Console.Out.Write(Screen()); break;
                case "server": Server(argument); break;
                case "quit": return false;
                default: Console.Error.WriteLine("unknown command: " + line); break;
            }
            return true;
        }

        /// <summary>
        /// The user looks at the active object of that name (none: looks away). "A/B" is the
        /// object B inside an object named A; "B#2" the second active object named B.
        /// </summary>
        public void Look(string name)
        {
            var target = name == null ? null : Find(name);
            if (name != null && target == null) Console.Error.WriteLine("nothing named " + name + " is in view");
            // The gaze point is on a form or canvas; anything else in the world the user turns
            // the head to, and keeps following.
            bool onCanvas = target != null && target.GetComponentInParent<Canvas>() != null;
            EventSystem.GazeTarget = onCanvas ? target : null;
            watched = onCanvas ? null : target;
        }

        /// <summary>The head (the UI camera's rig) turns to the watched object, a little above its feet.</summary>
        private void FollowWithHead()
        {
            if (watched == null || !watched.activeInHierarchy || SDKMigrationHelper.Instance == null || SDKMigrationHelper.Instance.cameraForUI == null) return;
            SDKMigrationHelper.Instance.cameraForUI.transform.parent.LookAt(watched.transform.position + Vector3.up);
        }

        /// <summary>
        /// The game server and the other players, whom no second machine plays. "server down" /
        /// "server up": the server can't be reached (connecting fails, a connection is lost) / can
        /// again. "server room LEVEL MODE PLAYERS": that many other players hold a room of level
        /// LEVEL (1 is the first) in game mode MODE (Normal, Survival), as NetworkNode makes them.
        /// "server rooms": prints the rooms the server holds and where the user's client is.
        /// </summary>
        public void Server(string argument)
        {
            var words = (argument ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 1 && (words[0] == "down" || words[0] == "up"))
                PhotonServer.Reachable = words[0] == "up";
            else if (words.Length == 4 && words[0] == "room")
                PhotonServer.AddRemoteRoom(null, int.Parse(words[3]), new ExitGames.Client.Photon.Hashtable
                {
                    { "map", int.Parse(words[1]) - 1 },
                    { "mode", (int)Enum.Parse(typeof(ExampleProject.Enums.GameModes), words[2], true) },
                    { "seed", 1 }
                }, new[] { "map", "mode" });
            else if (words.Length == 1 && words[0] == "rooms")
            {
                Console.WriteLine("Server");
                foreach (var room in PhotonServer.Rooms())
                    Console.WriteLine("  room " + room.name + ": " + room.playerCount + " players; " + string.Join(" ", room.customProperties.Select(p => p.Key + "=" + p.Value)));
                Console.WriteLine("  you: " + (PhotonNetwork.offlineMode ? "offline" : PhotonNetwork.connectionStateDetailed.ToString())
                    + (PhotonNetwork.room == null ? "" : " in room " + PhotonNetwork.room.name + " as player " + PhotonNetwork.networkingPeer.mLocalActor.ID));
            }
            else Console.Error.WriteLine("usage: server down | server up | server room LEVEL MODE PLAYERS | server rooms");
        }

        /// <summary>The user types the text into the active InputField of that name (named as for Look).</summary>
        public void Type(string name, string text)
        {
            var input = Find(name)?.GetComponent<InputField>();
            if (input == null) Console.Error.WriteLine("no input field named " + name + " is in view");
            else input.text = text;
        }

        /// <summary>Every active form and canvas: its name, its texts and its buttons.</summary>
        public string Screen()
        {
            var text = new System.Text.StringBuilder();
            var objects = ActiveObjects();
            var forms = objects.Where(go => go.GetComponent<ExampleProject.UIForms.Base>() != null
                || go.GetComponent<SyranexCenterPanelScript>() != null || go.GetComponent<BuyPanelScript>() != null).ToList();
            var canvases = objects.Where(go => go.GetComponent<Canvas>() != null
                && !forms.Any(f => go.transform.IsChildOf(f.transform) || f.transform.IsChildOf(go.transform))).ToList();
            // The living enemies (a dead one has lost its collider) and the bonuses lying about.
            var figures = objects.Where(go => (go.GetComponent<ExampleProject.EntityControllers.EnemyController>() != null && go.GetComponent<Collider>() != null)
                || go.GetComponent<ExampleProject.Misc.BonusController>() != null).ToList();
            var self = objects.FirstOrDefault(go => go.GetComponent<ExampleProject.EntityControllers.PlayerController>() != null);
            var camera = objects.FirstOrDefault(go => go.GetComponent<ExampleProject.Misc.CameraFollow>() != null);
            if (self != null)
                text.AppendLine("World").AppendLine("  you at " + self.transform.position + (camera != null ? "; camera at " + camera.transform.position : "") + (figures.Count > 0 ? "; " : "")
                    + string.Join("; ", figures.Select(go => Handle(go, objects) + " at " + go.transform.position)));
            foreach (var root in forms.Concat(canvases.Where(c => !canvases.Any(o => o != c && c.transform.IsChildOf(o.transform)))))
            {
                text.AppendLine(forms.Contains(root) ? Plain(root.name) : Plain(root.transform.root.name) + (root.transform.parent == null ? "" : "/" + root.name));
                Describe(root.transform, objects, text, true);
            }
            return text.ToString();
        }

        private static void Describe(Transform node, List<GameObject> objects, System.Text.StringBuilder text, bool top)
        {
            foreach (Transform child in node)
            {
                var go = child.gameObject;
                if (!go.activeInHierarchy) continue;
                var button = go.GetComponent<Button>();
                var label = go.GetComponent<Text>();
                var image = go.GetComponent<Image>();
                var input = go.GetComponent<InputField>();
                if (button != null)
                {
                    var view = go.GetComponent<ExampleProject.UI.SimpleButtonView>();
                    bool off = !button.interactable || (view != null && (view.OFF || view.ButtonType == ExampleProject.UI.SimpleButtonView.ButtonTrialType.Locked));
                    var caption = string.Join(" ", go.GetComponentsInChildren<Text>().Where(t => t.enabled && t.text != "").Select(t => t.text));
                    // A button without a caption is told by its picture, or by the picture of the tile it sits on.
                    if (caption == "") caption = string.Join(" ", (top ? child : node).GetComponentsInChildren<Image>().Where(i => i.enabled && IsArt(i.sprite)).Select(i => "<" + i.sprite.name + ">"));
                    text.AppendLine("  [" + Handle(go, objects) + "] " + caption + (off ? " (off)" : ""));
                    continue;
                }
                if (input != null) text.AppendLine("  {" + Handle(go, objects) + "} " + input.text);
                else if (label != null && label.enabled && label.text != "") text.AppendLine("  " + Handle(go, objects) + ": " + label.text.Replace("\n", "\n    "));
                else if (image != null && image.enabled && image.sprite != null && image.color.a > 0f) text.AppendLine("  " + Handle(go, objects) + " <" + image.sprite.name + ">");
                Describe(child, objects, text, false);
            }
        }

        /// <summary>A sprite from the game's images bank, named after its ImageIDs.</summary>
        private static bool IsArt(Sprite sprite)
        {
            ExampleProject.Enums.ImageIDs id;
            return sprite != null && Enum.TryParse(sprite.name, out id);
        }

        private static string Plain(string name)
        {
            return name.EndsWith("(Clone)") ? name.Substring(0, name.Length - 7) : name;
        }

        /// <summary>The name to look at: "#n" is added when several active objects share the name.</summary>
        private static string Handle(GameObject go, List<GameObject> objects)
        {
            var same = objects.Where(o => o.name == go.name).ToList();
            return same.Count > 1 ? go.name + "#" + (same.IndexOf(go) + 1) : go.name;
        }

        private static GameObject Find(string name)
        {
            var objects = ActiveObjects();
            var slash = name.IndexOf('/');
            if (slash > 0)
            {
                var outer = name.Substring(0, slash);
                objects = objects.Where(go => objects.Any(o => Plain(o.name) == outer && go.transform.IsChildOf(o.transform) && o != go)).ToList();
                name = name.Substring(slash + 1);
            }
            int index = 1;
            var hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
            return objects.Where(go => go.name == name).Skip(index - 1).FirstOrDefault();
        }

        /// <summary>The active objects, roots in the order they were made, each followed by its children.</summary>
        private static List<GameObject> ActiveObjects()
        {
            var result = new List<GameObject>();
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType(typeof(Transform)))
                if (t.parent == null) Collect(t, result);
            return result;
        }

        private static void Collect(Transform node, List<GameObject> result)
        {
            if (!node.gameObject.activeInHierarchy) return;
            result.Add(node.gameObject);
            foreach (Transform child in node) Collect(child, result);
        }

        /// <summary>A key or button down for one frame, then up.</summary>
        private void Press(string keyOrButton)
        {
            Input.Set(keyOrButton, true);
            Wait(0);
            Input.Set(keyOrButton, false);
        }
    }
}
