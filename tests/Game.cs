using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ExampleProject.DTO;
using Host;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// A fresh data folder, the errors logged meanwhile, and the host's session started on it.
    /// Disposing deletes the folder.
    /// </summary>
    internal sealed class Game : IDisposable
    {
        internal readonly string Data = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
        internal readonly List<string> Errors = new List<string>();
        internal readonly List<string> Messages = new List<string>();
        internal Session Session;

        internal Game()
        {
            Directory.CreateDirectory(Data);
            Application.logMessageReceived += Log;
        }

        /// <summary>The shipped settings, read as the host reads them.</summary>
        internal static GameSettings Settings()
        {
            return fastJSON.JSON.ToObject<GameSettings>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameSettings.json")));
        }

        /// <summary>A new session on the folder, run until the map is open.</summary>
        internal Session Start()
        {
            Session = new Session(Data);
            Until(() => Screen.Contains("SelectLevelHeader"));
            return Session;
        }

        internal string Screen => Session.Screen();

        /// <summary>Looks at the button, presses Submit, looks away and lets the forms settle.</summary>
        internal void Click(string name)
        {
            Session.Look(name);
            Session.Execute("press Submit");
            Session.Look(null);
            Session.Wait(0.8f);
        }

        /// <summary>Runs frames until the condition holds, five seconds at most.</summary>
        internal void Until(Func<bool> condition)
        {
            for (int i = 0; i < 50 && !condition(); i++) Session.Wait(0.1f);
        }

        /// <summary>Clicks a level marker and waits for the level's HUD.</summary>
        internal void Play(string marker)
        {
            Click(marker);
            Until(() => Screen.Contains("VRHUD"));
        }

        /// <summary>
        /// Holds Fire1 while turning the head to the nearest living enemy, until the condition holds
        /// or the seconds run out; true when the condition held.
        /// </summary>
        internal bool Fight(Func<bool> until, float seconds)
        {
            Session.Execute("hold Fire1");
            for (float t = 0; t < seconds && !until(); t += 0.3f)
            {
                var world = World();
                var enemy = world.Where(x => x.Key.StartsWith("Enemy")).OrderBy(x => (x.Value - world["you"]).sqrMagnitude).FirstOrDefault();
                if (enemy.Key != null) Session.Look(enemy.Key);
                Session.Wait(0.3f);
            }
            Session.Execute("release Fire1");
            return until();
        }

        /// <summary>What screen's World line shows: the player ("you"), the camera, the living enemies and the bonuses, by handle.</summary>
        internal Dictionary<string, Vector3> World()
        {
            var line = Screen.Split('\n').SkipWhile(l => l != "World").Skip(1).FirstOrDefault() ?? "";
            return Regex.Matches(line, @"(\S+) at \((\S+), (\S+), (\S+)\)").ToDictionary(m => m.Groups[1].Value,
                m => new Vector3(Number(m.Groups[2].Value), Number(m.Groups[3].Value), Number(m.Groups[4].Value)));
        }

        private static float Number(string text)
        {
            return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The text of a screen line that starts with the given name.</summary>
        internal string Shown(string name)
        {
            var prefix = name + ": ";
            return Screen.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith(prefix))?.Substring(prefix.Length);
        }

        /// <summary>Rewrites the saved player, as a later session would have left it.</summary>
        internal void Save(Action<PlayerStateSnapshot> change)
        {
            var player = Player();
            change(player);
            File.WriteAllText(PlayerFile(), fastJSON.JSON.ToJSON(player));
        }

        /// <summary>The one saved player, as written in the data folder.</summary>
        internal PlayerStateSnapshot Player()
        {
            return fastJSON.JSON.ToObject<PlayerStateSnapshot>(File.ReadAllText(PlayerFile()));
        }

        internal string PlayerFile()
        {
            return Directory.GetFiles(Data, "Player*.json").Single(f => Regex.IsMatch(Path.GetFileName(f), @"^Player\d{10}\.json$"));
        }

        private void Log(string message, string stackTrace, LogType type)
        {
            Messages.Add(message);
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(message);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
        }
    }
}
