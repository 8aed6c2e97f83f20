using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// One run of the game: starts the engine on the main scene and carries out the typed
    /// commands (see README). Tests drive the game through the same class.
    /// </summary>
    public class Session
    {
        private const float FrameSeconds = 1f / 60f;

        public Session(string dataPath)
        {
            Engine.Reset();
            Application.persistentDataPath = dataPath;
            Application.LoadLevel(1);
            Engine.Frame();
        }

        /// <summary>Runs frames in real time, about sixty a second.</summary>
        public void Wait(float seconds)
        {
            var clock = Stopwatch.StartNew();
            do
            {
                var frameStart = clock.Elapsed.TotalSeconds;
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
                case "quit": return false;
                default: Console.Error.WriteLine("unknown command: " + line); break;
            }
            return true;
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
