/*
 * Drives a Host Session through text commands such as look, press, type, key and wait, and checks
 * the text of its Screen for button labels and messages on the trial purchase and account panels.
 * Each test gets a new session on a fresh temporary path. Engine log messages go into a
 * StringBuilder through the static Application.logMessageReceived event, and the handler is
 * removed again in Dispose. Some tests reach into the game nodes through NodesController to report
 * completed levels or the end of a session directly, and then check what the menus show.
 */
using System;
using System.IO;
using System.Text;
using EasyStartPack.NodeSystem;
using ExampleProject.Data;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Nodes;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The trial wall: the buy and account panels over the licence and store stand-ins, which never unlock.</summary>
    public class TrialTests : IDisposable
    {
        private readonly StringBuilder log = new StringBuilder();
        private readonly Session session;

        public TrialTests()
        {
            Application.logMessageReceived += Log;
            // A GUID makes the path unique to this test instance.
            session = new Session(Path.Combine(Path.GetTempPath(), "trial-" + Guid.NewGuid().ToString("N")));
            // Advances three seconds before any test runs; the first test checks the map screen
            // with no further wait.
            Do("wait 3");
        }

        public void Dispose()
        {
            // The event is static, so without this, earlier test instances would keep writing into
            // their own logs.
            Application.logMessageReceived -= Log;
        }

        private void Log(string message, string stackTrace, LogType type)
        {
            // Lines read like "Log: ..." or "Error: ...", which is the form the tests search for.
            log.AppendLine(type + ": " + message);
        }

        private string Do(params string[] commands)
        {
            foreach (var command in commands) session.Execute(command);
            // Only the screen after the last command is returned.
            return session.Screen();
        }

        [Fact]
        public void BuyOnTheMapShowsThePriceAndBuyingOrRestoringEndsUnpaid()
        {
            Assert.Contains("[Buy] Buy full version", session.Screen());

            // Look selects an element by name, and press Submit activates it.
            var screen = Do("look Buy", "press Submit", "wait 1");
            Assert.Contains("[RegisterButton] Register", screen);
            Assert.Contains("[buyButton] $4.99", screen);
            Assert.Contains("prebuyText: You can unlock the unlimited version of the game right now.", screen);

            screen = Do("look buyButton", "press Submit", "wait 0.2");
            Assert.Contains("Log: Purchase failed", log.ToString());
            // Carriage returns are removed so the line break between the two buttons matches on
            // any platform.
            Assert.Contains("[buyButton] $4.99\n  [restoreButton] Restore purchases", screen.Replace("\r", ""));

            screen = Do("look restoreButton", "press Submit", "wait 0.2");
            Assert.Contains("[buyButton] $4.99\n  [restoreButton] Restore purchases", screen.Replace("\r", ""));
            Assert.DoesNotContain("Loading...", screen);
        }

        [Fact]
        public void AccountPanelShowsEachPageAndTheLicenceServersRefusals()
        {
            Do("look Buy", "press Submit", "wait 0.5");

            // An address with no dot in its domain is refused before anything is sent.
            var screen = Do("type emailInput someone@mail", "look RegisterButton", "press Submit");
            Assert.Contains("errorText: Check please e-mail writting, it seems to be wrong.", screen);
            screen = Do("look TryAgainButton", "press Submit", "type emailInput someone@mail.com", "look RegisterButton", "press Submit");
            Assert.Contains("WaitText: Please wait...", screen);
            // After a second, the server's refusal replaces the wait text.
            Assert.Contains("errorText: " + SyranexTrial2.RefusalText, Do("wait 1"));

            screen = Do("look TryAgainButton", "press Submit", "type memberCodeInput ABCD-1234", "look JoinButton", "press Submit");
            // A nine-character code is refused locally; codes need the 14-character XXXX-XXXX-XXXX
            // form.
            Assert.Contains("errorText: Invalide code. Please enter 14 symbols, like XXXX-XXXX-XXXX.", screen);
            screen = Do("look TryAgainButton", "press Submit", "type memberCodeInput ABCD-1234-EFGH", "look JoinButton", "press Submit", "wait 4");
            Assert.Contains("errorText: Invalid Syranex Code, please try again", screen);

            // An account registered earlier and not confirmed yet.
            PlayerPrefs.SetString("FibT_acc", "unconfirmed");
            // The saved account under this key makes the panel open on the unconfirmed account
            // page after Try again.
            Assert.Contains("[CheckActivationButton] Check activation", Do("look TryAgainButton", "press Submit"));
            Assert.Contains("[SendAgainButton] Send again", Do("look ResendButton", "press Submit"));
            Assert.Contains("[ResendButton] Resend e-mail", Do("look CancelButton", "press Submit"));
            Assert.Contains("errorText: ERROR: " + SyranexTrial2.RefusalText, Do("look CheckActivationButton", "press Submit", "wait 1"));
        }

        [Fact]
        public void AfterLevelsOneAndTwoLevelThreeStaysLockedOnTheMapAndNextLevelShowsTheTrialPanels()
        {
            // Levels 1 and 2 completed, as the game play node reports them to the player state.
            GameProgressAggregator progress = null;
            // A byte counter, since level numbers are bytes; this reports levels 1 and 2.
            for (byte number = 1; number <= 2; number++)
            {
                progress = new GameProgressAggregator(CharacterTypes.Warrior, number, GameModes.Normal);
                progress.CurrentGameResult.Value = GameResults.LevelCompleted;
                NodesController.GetExistingNode<PlayerState>().OnGameLevelCompleted(progress);
            }
            // The scene name is kept to show later that no level scene was loaded.
            var level = Application.loadedLevelName;
            Assert.Contains("[LevelButtons3] Level 3 (off)", Do("wait 0.5"));
            Assert.DoesNotContain("VRHUD", Do("look LevelButtons3", "wait 2.5", "press Submit", "look", "wait 1"));
            Assert.Equal(level, Application.loadedLevelName);

            // The end of level 2, as the game play node reports it to the UI node.
            NodesController.GetExistingNodeOrCreateNew<GamePlayNode>().LevelNumber = 2;
            // Reports the end of level 2 using the aggregator from the last pass of the loop.
            NodesController.GetExistingNode<UI>().OnGameSessionEnded(progress);

            Assert.Contains("[PlayAgainButton] Next level", Do("wait 1"));
            var screen = Do("look PlayAgainButton", "press Submit", "wait 1");
            Assert.Contains("[buyButton] $4.99", screen);
            Assert.Contains("[RegisterButton] Register", screen);
            Assert.Equal(level, Application.loadedLevelName);
        }

        [Fact]
        public void SpaceReloadsTheSceneWhoseComponentsStartAgainAndTheMenusOpenAndALevelStarts()
        {
            // DontDestroyOnLoad keeps the watcher alive through the reload.
            var watch = new GameObject("BaseWatch").AddComponent<BaseWatch>();
            UnityEngine.Object.DontDestroyOnLoad(watch);

            var screen = Do("key Space", "wait 3");
            Assert.Contains("[Buy] Buy full version", screen);
            Assert.Contains("[NextButton] Next", screen);
            Assert.Equal(Vector3.zero, watch.BasePosition);
            // Splitting on the DeviceID line and subtracting one counts how often it was logged:
            // once at startup and once after the reload.
            Assert.Equal(2, log.ToString().Split("Log: DeviceID: " + SystemInfo.deviceUniqueIdentifier).Length - 1);
            Assert.Contains("VRHUD", Do("look LevelButtons1", "press Submit", "look", "wait 3"));
            Assert.Equal("Level1", Application.loadedLevelName);
            Assert.DoesNotContain("Error: ", log.ToString());
            Assert.DoesNotContain("Exception: ", log.ToString());
        }

        /// <summary>Sees the base GameManager places, which lives until the menu scene loads at the end of that frame.</summary>
        private class BaseWatch : MonoBehaviour
        {
            /// <summary>
            /// Nullable, so it stays null until the base has been seen.
            /// </summary>
            internal Vector3? BasePosition;

            private void LateUpdate()
            {
                // The engine names an instantiated copy of a prefab by adding "(Clone)" to the
                // prefab's name.
                var placed = GameObject.Find("Base(Clone)");
                if (placed != null) BasePosition = placed.transform.position;
            }
        }
    }
}
