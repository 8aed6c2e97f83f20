/*
 * Drives the main menu end to end through one Game per test: each test starts a session, clicks
 * buttons by name, and checks the text in game.Screen, the saved player and the error list. The
 * screen text shows buttons as [Name] Label, with an " (off)" suffix when the button is disabled,
 * and shows texts as Name: Text, so the checks match fragments of that layout. A second game.Start
 * inside the same Game reads the files the first start wrote, which is how the saving tests see a
 * later session. Balances pulls the silver amounts off the perk shop for exact comparison.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using EasyStartPack.NodeSystem;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Nodes;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The main menu's jobs, each through the host's scene as a user clicks.</summary>
    public class MenuTests
    {
        [Fact]
        public void FirstStartOpensTheCharacterAndLevelMenusInEnglish()
        {
            using var game = new Game();
            // Runs the started session one more second before the screen is read; the other tests
            // read it right after Start.
            game.Start().Wait(1f);

            var screen = game.Screen;
            // The newline straight after Next checks that the label is exactly Next, with no (off)
            // suffix, so the button is enabled.
            Assert.Contains("SelectCharacter\n  [NextButton] Next\n", screen);
            Assert.Contains("[BackButton] Main menu", screen);
            Assert.Contains("SelectLevel\n", screen);
            Assert.Contains("SelectLevelHeader: Select level", screen);
            Assert.Contains("[LevelButtons1] Level 1", screen);
            Assert.Contains("Caption: Warrior", screen);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void TheFirstStartSavesANewPlayerAndTheNextStartLoadsIt()
        {
            using var game = new Game();
            game.Start();
            // The players list is read before anything changes, so it can be compared whole after
            // the second start.
            var list = File.ReadAllText(Path.Combine(game.Data, "PlayersList.json"));
            var player = game.Player();
            Assert.Contains(player.Id.ToString(), list);
            Assert.Equal(CharacterTypes.Warrior, player.CurrentCharacter);
            // A fresh player starts as Warrior with 100 silver, the figures the perk shop test
            // spends from.
            Assert.Equal(100u, player.CurrencyOwned[CurrencyTypes.CoinsSilver]);

            // What a later session would have saved: another character and balance.
            player.CurrentCharacter = CharacterTypes.Berserk;
            player.CurrencyOwned[CurrencyTypes.CoinsSilver] = 321;
            // Overwrites the player's own save file, so the next Start loads this edited snapshot.
            File.WriteAllText(game.PlayerFile(), fastJSON.JSON.ToJSON(player));

            game.Start();
            Assert.Contains("Caption: Berserk", game.Screen);
            game.Click("UpgradesButton");
            // The first amount on the shop screen is the balance, so 321 proves the edited file
            // was loaded.
            Assert.Equal("321", Balances(game.Screen)[0]);
            // An unchanged list and the same Id show that the saved player was reused and no new
            // one was added.
            Assert.Equal(list, File.ReadAllText(Path.Combine(game.Data, "PlayersList.json")));
            Assert.Equal(player.Id, game.Player().Id);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void NextAndPreviousTurnTheCharacterAroundAndSaveIt()
        {
            using var game = new Game();
            game.Start();

            // These steps fix the character order as Berserk, Warrior, Scout: Previous from
            // Warrior gives Berserk, and two Next presses reach Scout.
            game.Click("PreviousButton");
            Assert.Contains("Caption: Berserk", game.Screen);
            Assert.Equal(CharacterTypes.Berserk, game.Player().CurrentCharacter);

            game.Click("NextButton");
            Assert.Contains("Caption: Warrior", game.Screen);
            Assert.Equal(CharacterTypes.Warrior, game.Player().CurrentCharacter);

            game.Click("NextButton");
            Assert.Contains("Caption: Scout", game.Screen);
            // Only the current character's caption is on screen, so the old one must be gone.
            Assert.DoesNotContain("Caption: Warrior", game.Screen);
            Assert.Equal(CharacterTypes.Scout, game.Player().CurrentCharacter);
        }

        [Fact]
        public void ThePerkShopSellsWhatTheBalanceCoversAndGoesBackToTheMap()
        {
            using var game = new Game();
            game.Start();
            game.Click("UpgradesButton");
            Assert.Contains("UpgradePlayer", game.Screen);
            Assert.DoesNotContain("SelectLevelHeader", game.Screen);

            // The Warrior's first perk, FastBullets: 50 of the 100 silver.
            game.Click("Button#1");
            Assert.Contains("CostCapture: Cost", game.Screen);
            // Balances returns the balance first and the selected perk's price second, so here the
            // balance is 100 and the price is 50.
            Assert.Equal(new[] { "100", "50" }, Balances(game.Screen));
            Assert.Contains("[BuyUpgrade] BuyUpgrade\n", game.Screen);

            game.Click("BuyUpgrade");
            // 100 minus 50 leaves 50, and the price shown for the same perk is now 120.
            Assert.Equal(new[] { "50", "120" }, Balances(game.Screen));
            var player = game.Player();
            Assert.Equal(1, player.PerksBought[PerkIDs.FastBullets]);
            Assert.Equal(50u, player.CurrencyOwned[CurrencyTypes.CoinsSilver]);

            // FastReloadWarrior costs 150: Buy stays off and a press buys nothing.
            game.Click("Button#2");
            Assert.Equal(new[] { "50", "150" }, Balances(game.Screen));
            // A price of 150 against a balance of 50 disables Buy, shown by the (off) suffix.
            Assert.Contains("[BuyUpgrade] BuyUpgrade (off)", game.Screen);
            game.Click("BuyUpgrade");
            player = game.Player();
            // The perk stays at 0 bought and the balance at 50, so a click on the disabled button
            // changes nothing.
            Assert.Equal(0, player.PerksBought[PerkIDs.FastReloadWarrior]);
            Assert.Equal(50u, player.CurrencyOwned[CurrencyTypes.CoinsSilver]);

            // Done closes the shop and brings back the level selection it replaced.
            game.Click("Done");
            Assert.DoesNotContain("UpgradePlayer", game.Screen);
            Assert.Contains("SelectLevelHeader: Select level", game.Screen);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void RussianRelabelsTheMenusIsSavedAndCancelGoesBack()
        {
            using var game = new Game();
            game.Start();
            // The Main menu back button replaces the level map with the language choice.
            game.Click("BackButton");
            var screen = game.Screen;
            Assert.Contains("ChangeLanguageHeader: Choose language", screen);
            Assert.DoesNotContain("SelectLevel", screen);

            // The Russian button's name is read from the screen: the regex captures the bracketed
            // name on the line whose label is Russian.
            game.Click(Regex.Match(screen, @"\[(\S+)\] Russian").Groups[1].Value);
            Assert.Contains("ChangeLanguageHeader: Выберите язык", game.Screen);
            Assert.Contains("Caption: Воин", game.Screen);
            // Choosing a language relabels the open menus at once and stores it on the player.
            Assert.Equal(SystemLanguage.Russian, game.Player().Language);

            game.Click("CancelButton");
            Assert.DoesNotContain("ChangeLanguage", game.Screen);
            Assert.Contains("[BackButton] Главное меню", game.Screen);
            Assert.Contains("SelectLevelHeader: Выбор уровня", game.Screen);

            // After a restart the menus are still in Russian, so the choice was saved.
            game.Start();
            Assert.Contains("SelectLevelHeader: Выбор уровня", game.Screen);
            Assert.Contains("[NextButton] Далее", game.Screen);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void AGazeDwellOrASubmitClicksOnceButALockedLevelMarkerGivesNoClick()
        {
            using var game = new Game();
            var session = game.Start();
            // A VR camera with no progress bar picture: the bar is made transparent.
            Object.FindObjectOfType<VRInputExtensions>().SetProgressBarTexture(null);

            // A gaze held on Next for 2.5 makes one dwell click, turning Warrior to Scout.
            session.Look("NextButton");
            session.Wait(2.5f);
            Assert.Contains("Caption: Scout", game.Screen);

            // Submit clicks before the dwell ends, and the dwell starts over: no second click.
            session.Look("PreviousButton");
            // 1.5 is shorter than the dwell, so the Submit press makes the click; if the dwell
            // kept running, the wait of 1 after it would click Previous a second time and give
            // Berserk, not Warrior.
            session.Wait(1.5f);
            session.Execute("press Submit");
            session.Wait(1f);
            Assert.Contains("Caption: Warrior", game.Screen);
            // A gaze that leaves for nothing hides the progress bar.
            session.Look(null);
            session.Wait(0.5f);
            Assert.DoesNotContain("VRprogressBar", game.Screen);

            // Level 2 is locked: its marker has an empty label and (off), and neither a dwell nor
            // Submit starts a GamePlayNode.
            session.Look("LevelButtons2");
            session.Wait(2.5f);
            session.Execute("press Submit");
            session.Wait(1f);
            Assert.Null(NodesController.GetExistingNode<GamePlayNode>());
            Assert.Contains("[LevelButtons2]  (off)", game.Screen);
            Assert.Contains("SelectLevelHeader", game.Screen);
            Assert.Empty(game.Errors);
        }

        /// <summary>The silver amounts on the perk shop: the balance, then the selected perk's price.</summary>
        private static string[] Balances(string screen)
        {
            // Each match is a CoinsSilver object followed on the next line by an indented numbered
            // Text holding digits; the values come back in screen order.
            return Regex.Matches(screen, @"<CoinsSilver>\n\s+Text#\d+: (\d+)").Select(m => m.Groups[1].Value).ToArray();
        }
    }
}
