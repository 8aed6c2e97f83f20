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
            if (type == LogType.Error || type == LogType.Exception) Errors.Add(message);
        }

        public void Dispose()
        {
            Application.logMessageReceived -= Log;
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
        }
    }
}
