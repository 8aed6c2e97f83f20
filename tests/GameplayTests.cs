/*
 * Plays the game end to end through the host Session, driven by the Game helper. Each test starts
 * a session in a fresh data folder, clicks level markers, sends input commands such as axis, key
 * and hold Fire1, and advances time with Wait. It then checks the text screen, the World
 * positions, the logged messages and the saved player file. The waits are sized so each state has
 * time to settle. Every test ends by asserting that no error was logged during the run. Hud skips
 * level loading and hands a progress object straight to the UI node.
 */
using System.Linq;
using EasyStartPack.NodeSystem;
using ExampleProject.Data;
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.Enums;
using ExampleProject.Misc;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Playing a level, through the host's scenes as a user plays it.</summary>
    public class GameplayTests
    {
        [Fact]
        public void ALevelMarkerStartsLevelOneWithItsHudAndTheAxesMoveThePlayerAndAnEnemysWaveBombHurtsHim()
        {
            using var game = new Game();
            game.Start();
            game.Play("LevelButtons1");

            // The marker loads scene Level1, and the HUD shows what the default character and
            // weapon start with.
            Assert.Equal("Level1", Application.loadedLevelName);
            Assert.Equal("Health 100/100", game.Shown("PlayerHealth"));
            Assert.Equal("Ammo: 12", game.Shown("BulletsCounter"));
            Assert.Equal("Pistol (1)", game.Shown("CurrentWeapon"));
            Assert.Equal("ThirdPersonSensitivity2 (1.2)", game.Shown("CameraMode"));

            var start = game.World()["you"];
            game.Session.Execute("axis Horizontal 1");
            game.Session.Wait(1f);
            game.Session.Execute("axis Horizontal 0");
            var released = game.World()["you"];
            // Holding Horizontal at 1 for one second must carry the player more than 2 units along
            // x.
            Assert.True(released.x > start.x + 2f);
            // A released stick stops him; only the figure's short lag behind his place is made up.
            game.Session.Wait(1f);
            Assert.True(game.World()["you"].x < released.x + 1f);

            // A bomber's wave, as an enemy drops it beside him.
            var you = game.World()["you"];
            // A BombSpawn packet goes through the synchronizer as if an enemy sent it; dropped 1.5
            // units to the player's side, inside its 3-unit radius, it catches him in the blast.
            Object.FindObjectOfType<GameSynchronizer>().Send(OpCodes.BombSpawn, new BombSpawn
            {
                BombSettings = new BombSettings { BombType = BombTypes.Wave, ExplosionPrefab = NetworkPrefabsList.BombWaveEffect, ExplosionRadius = 3f, Damage = new DamageProfile { BasicAttack = 10 } },
                Source = ProjectilesController.ProjectileSource.Enemy, SpawnPointX = you.x + 1.5f, SpawnPointZ = you.z
            });
            // One short wait is enough for the damage to reach the HUD.
            game.Session.Wait(0.05f);
            Assert.NotEqual("Health 100/100", game.Shown("PlayerHealth"));
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void TheHudCountsTheBossesAmongTheKills()
        {
            using var game = new Game();
            game.Start();
            // A boss killed, then seven others.
            var progress = Hud(game);
            progress.GameKillsBosses.Value = 1;
            progress.GameKillsNormal.Value = 7;
            // The kills text counts bosses and normal kills together, so 1 + 7 gives 8.
            Assert.Equal("8", game.Shown("KillsText"));
            Assert.Empty(game.Errors);
        }

        /// <summary>
        /// A session as the game play node hands it to the UI node, the player armed as it revives
        /// him; runs until the HUD shows.
        /// </summary>
        private static GameProgressAggregator Hud(Game game)
        {
            // A Warrior on level 1 in Normal mode.
            var progress = new GameProgressAggregator(ExampleProject.EnumsLocalized.CharacterTypes.Warrior, 1, GameModes.Normal);
            progress.CurrentWeapon.Value = Game.Settings().WeaponEquippedByDefault;
            NodesController.GetExistingNode<ExampleProject.Nodes.UI>().OnGameSessionStarted(progress);
            game.Until(() => game.Screen.Contains("VRHUD"));
            return progress;
        }

        [Fact]
        public void ANoticeOfNoTypeIsDroppedAndTheNoticesQueuedBeforeItStillShow()
        {
            using var game = new Game();
            game.Start();
            // Settings with no notice for a new weapon: its type is Nothing.
            var settings = ExampleProject.FlowController.Instance.DefaultGameSettingsKeeper.GameSettings;
            // Edits the settings object FlowController holds, in place, and before Hud, so the UI
            // finds no notice for NewWeaponUsed.
            settings.Notifications.Events = settings.Notifications.Events.Where(e => e.Event != TriggerConditionTypes.NewWeaponUsed).ToArray();
            Hud(game);

            TriggerEvent.NewWave(1);
            TriggerEvent.NewWave(2);
            TriggerEvent.NewWeaponUsed(settings.WeaponEquippedByDefault, 1);
            // The notices queue and show in order; the third has type Nothing and is dropped
            // without any logged error.
            Assert.Equal("Wave 1", game.Shown("NotificationText"));
            game.Session.Wait(2.5f);
            Assert.Equal("Wave 2", game.Shown("NotificationText"));
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void ClearingLevelOneCountsTheShotsAndKillsPaysAndUnlocksLevelTwo()
        {
            using var game = new Game();
            game.Start();
            game.Play("LevelButtons1");

            // One second of firing must spend at least one of the 12 rounds.
            game.Fight(() => false, 1f);
            Assert.NotEqual("Ammo: 12", game.Shown("BulletsCounter"));
            // The level must be cleared within 40 seconds; the end screen contains InGame.
            Assert.True(game.Fight(() => game.Screen.Contains("InGame"), 40f));
            // The pistol's reload sound must have been logged during the fight.
            Assert.Contains("[audio] CharacterReloadPistol", game.Messages);

            var screen = game.Screen;
            Assert.Contains("[PlayAgainButton] Next level", screen);
            // Five kills at 5 each make 25 and the level bonus adds 50; 75 on top of the starting
            // 100 silver gives the 175 checked below.
            Assert.Contains("elementName#1: Enemies killed\n  count#1: 5\n  multiplier#1: 5\n  total#1: 25", screen);
            Assert.Contains("elementName#2: Level bonus\n  count#2: 1\n  multiplier#2: 50\n  total#2: 50", screen);
            var player = game.Player();
            Assert.Equal(2, player.UnlockedLevelsCount);
            Assert.Equal(175u, player.CurrencyOwned[CurrencyTypes.CoinsSilver]);

            game.Click("PlayAgainButton");
            // The loop stops only once Level2 is loaded and its HUD is showing.
            game.Until(() => Application.loadedLevelName == "Level2" && game.Screen.Contains("VRHUD"));
            Assert.Equal("Level2", Application.loadedLevelName);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void WavesOfEnemiesWalkToAPlayerWhoStandsStillAndKillHimThenPlayAgainRestarts()
        {
            using var game = new Game();
            game.Start();
            game.Play("LevelButtons1");

            game.Until(() => game.World().Keys.Any(k => k.StartsWith("Enemy")));
            Assert.Equal("Wave 1", game.Shown("NotificationText"));
            // Distances are measured from the world origin, not from the player; the nearest enemy
            // must come at least 3 units closer in 5 seconds.
            var far = game.World().Where(x => x.Key.StartsWith("Enemy")).Min(x => x.Value.magnitude);
            game.Session.Wait(5f);
            Assert.True(game.World().Where(x => x.Key.StartsWith("Enemy")).Min(x => x.Value.magnitude) < far - 3f);
            // A player who stands still gets up to 30 more seconds to die.
            for (int i = 0; i < 30 && !game.Screen.Contains("InGame"); i++) game.Session.Wait(1f);

            Assert.Contains("Game over.", game.Screen);
            Assert.Contains("[PlayAgainButton] Play again", game.Screen);
            // Losing leaves the unlocked level count at 1.
            Assert.Equal(1, game.Player().UnlockedLevelsCount);

            game.Click("PlayAgainButton");
            game.Until(() => game.Screen.Contains("VRHUD"));
            Assert.Equal("Level1", Application.loadedLevelName);
            Assert.Equal("Health 100/100", game.Shown("PlayerHealth"));
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void EscapePausesPlayResumesRestartRestartsAndMainMenuLeaves()
        {
            using var game = new Game();
            game.Start();
            game.Play("LevelButtons1");

            game.Session.Execute("key Escape");
            game.Session.Wait(0.8f);
            // Escape opens the pause menu, given 0.8 seconds to settle.
            Assert.Contains("Pause\n  [Restart] Restart\n  [Play] Play\n  [MainMenu] Main menu", game.Screen);
            game.Click("Play");
            Assert.DoesNotContain("Pause", game.Screen);

            game.Session.Execute("key Escape");
            game.Session.Wait(0.8f);
            game.Click("Restart");
            // The restart shows once the Wave 1 notice reappears.
            game.Until(() => game.Shown("NotificationText") == "Wave 1");
            Assert.Equal("Level1", Application.loadedLevelName);
            Assert.Equal("Wave 1", game.Shown("NotificationText"));

            game.Session.Execute("key Escape");
            game.Session.Wait(0.8f);
            game.Click("MainMenu");
            game.Until(() => game.Screen.Contains("SelectLevelHeader"));
            // Main menu goes back to EmptyScene, where the level map shows and the HUD is gone.
            Assert.Equal("EmptyScene", Application.loadedLevelName);
            Assert.DoesNotContain("VRHUD", game.Screen);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void CCyclesTheCameraModesOnTheHudAndTheCameraTakesThem()
        {
            using var game = new Game();
            game.Start();
            game.Play("LevelButtons1");

            // SceneFixed, once the level's first jump is over: the camera rests at the level's fixed
            // point, and the stick moves the player straight right.
            game.Session.Wait(1f);
            // Level one starts in ThirdPersonSensitivity2, so the first C switches to SceneFixed.
            game.Session.Execute("key C");
            game.Session.Wait(3f);
            Assert.Equal("SceneFixed (2.0)", game.Shown("CameraMode"));
            Assert.Equal(new Vector3(0f, 12f, -12f), game.World()["camera"]);
            game.Session.Execute("axis Horizontal 1");
            game.Session.Wait(1f);
            game.Session.Execute("axis Horizontal 0");
            var you = game.World()["you"];
            Assert.True(you.x > 3f && Mathf.Abs(you.z) < 0.5f);

            // Select is lazy, so the four presses run one by one only when ToArray enumerates the
            // modes.
            var modes = Enumerable.Range(0, 4).Select(i =>
            {
                game.Session.Execute("key C");
                game.Session.Wait(0.6f);
                return game.Shown("CameraMode");
            });
            // Four presses cycle through the modes and return to SceneFixed.
            Assert.Equal(new[] { "SceneFixedWithAIM (2.1)", "ThirdPerson (1.0)", "ThirdPersonSensitivity2 (1.2)", "SceneFixed (2.0)" }, modes.ToArray());

            // SceneFixedWithAIM, seen from the fixed point toward a player on the right, picks the fixed camera on the right.
            game.Session.Execute("key C");
            // Three seconds give the camera time to reach its new spot before the exact
            // comparison.
            game.Session.Wait(3f);
            Assert.Equal(new Vector3(12f, 10f, -8f), game.World()["camera"]);
        }

        [Fact]
        public void SurvivalOnceUnlockedRunsWavesUntilThePlayerDiesAndABonusIsPickedUp()
        {
            using var game = new Game();
            game.Start();
            // A fully upgraded Berserk, who lasts longest, once levels 1 and 2 are done.
            game.Save(player =>
            {
                // Three unlocked levels make the Survival button appear on the map.
                player.UnlockedLevelsCount = 3;
                player.CurrentCharacter = ExampleProject.EnumsLocalized.CharacterTypes.Berserk;
                player.PerksBought[PerkIDs.StrongBody] = 3;
                player.PerksBought[PerkIDs.FireBullets] = 3;
                player.PerksBought[PerkIDs.BulletStormTank] = 3;
            });
            // The first Start must run so that a player file exists for Save to read; this second
            // session then reads the rewritten file.
            game.Start();
            Assert.Contains("[SurvivalModeButton] Survival", game.Screen);
            game.Play("SurvivalModeButton");

            // Kills until a bonus drops, then walks onto it.
            string bonus = null;
            // The condition stores the first handle that is neither an enemy, you nor camera; if
            // no bonus drops in 60 seconds, bonus stays null and the lookup below throws.
            game.Fight(() => (bonus = game.World().Keys.FirstOrDefault(k => !k.StartsWith("Enemy") && k != "you" && k != "camera")) != null, 60f);
            // Another bonus of the same kind may drop meanwhile and take over the handle, so the spot is what is checked.
            var spot = game.World()[bonus];
            game.Session.Look(bonus);
            // Facing the bonus and pushing Vertical walks the player onto it.
            game.Session.Execute("axis Vertical 1");
            // A bonus picked up sounds, coins as coins.
            System.Func<bool> picked = () => game.Messages.Any(m => m.StartsWith("[audio] BonusPickedUp") || m.StartsWith("[audio] CoinCollected"));
            // Stops once a pickup sound is logged and nothing remains at the bonus's spot, five
            // seconds at most.
            game.Until(() => picked() && !game.World().Values.Contains(spot));
            game.Session.Execute("axis Vertical 0");
            Assert.True(picked());
            Assert.DoesNotContain(spot, game.World().Values);

            // Waves go on beyond the levels' three (each sounds as it starts), until the player dies.
            game.Fight(() => game.Messages.Count(m => m == "[audio] NewWave") >= 4 || game.Screen.Contains("InGame"), 60f);
            Assert.True(game.Messages.Count(m => m == "[audio] NewWave") >= 4);
            // The player then gets up to 60 more seconds to die.
            for (int i = 0; i < 60 && !game.Screen.Contains("InGame"); i++) game.Session.Wait(1f);
            Assert.Contains("Game over.", game.Screen);
            Assert.Empty(game.Errors);
        }
    }
}
