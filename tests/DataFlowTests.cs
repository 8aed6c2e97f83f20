/*
 * Tests the DataFlow node, which creates, lists, saves and loads players as files in a fresh
 * temporary folder per test. Each test makes a Game for that folder, then Node points
 * persistentDataPath at it and fetches the node. The Create, Load and List helpers capture the
 * node's callback results in locals and read them as soon as the call returns, so they rely on the
 * callbacks having run by then; a later callback would leave default or null in what they return.
 */
using System.Collections.Generic;
using System.IO;
using EasyStartPack.NodeSystem;
using ExampleProject.DTO;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;
using ExampleProject.Nodes;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The DataFlow node keeping players in a temporary persistentDataPath.</summary>
    public class DataFlowTests
    {
        private static DataFlow Node(Game game)
        {
            Engine.Reset();
            // The path is set before the node is fetched, so a node created here reads and writes
            // the test's folder.
            Application.persistentDataPath = game.Data;
            return NodesController.GetExistingNodeOrCreateNew<DataFlow>();
        }

        private static (CreatePlayerResults, uint?) Create(DataFlow node, string name, bool confirmOverwrite)
        {
            (CreatePlayerResults, uint?) result = default;
            // Every player made here is a Scout, which is what the load check in the second test
            // expects.
            node.CreateNewPlayer(CharacterTypes.Scout, name, Game.Settings(), confirmOverwrite, (r, id) => result = (r, id));
            return result;
        }

        private static (LoadPlayerResults result, PlayerStateSnapshot player) Load(DataFlow node, uint id)
        {
            (LoadPlayerResults, PlayerStateSnapshot) result = default;
            node.LoadPlayer(id, (r, player) => result = (r, player));
            return result;
        }

        private static Dictionary<uint, string> List(DataFlow node)
        {
            // Stays null if the callback never runs, and Assert.Empty then fails on the null.
            Dictionary<uint, string> players = null;
            node.GetPlayersList(list => players = list.Players);
            return players;
        }

        [Fact]
        public void OnAFirstRunTheListIsEmptyAndSavingAnUnlistedPlayerReportsFalse()
        {
            using var game = new Game();
            var node = Node(game);
            Assert.Empty(List(node));
            bool? saved = null;
            // Id 12345 was never created, so the save is refused and no file appears in the
            // folder.
            node.SavePlayer(PlayerStateSnapshot.GetDefaultSnapshot(12345, "Ann", CharacterTypes.Warrior, Game.Settings()), ok => saved = ok);
            Assert.False(saved);
            Assert.Empty(Directory.GetFiles(game.Data));
        }

        [Fact]
        public void CreatesSavesAndLoadsAPlayer()
        {
            using var game = new Game();
            var node = Node(game);

            var (created, id) = Create(node, "Ann", false);
            Assert.Equal(CreatePlayerResults.OK, created);
            Assert.Equal(new Dictionary<uint, string> { { id.Value, "Ann" } }, List(node));
            var (loaded, player) = Load(node, id.Value);
            Assert.Equal(LoadPlayerResults.OK, loaded);
            // A new Scout starts in English with one unlocked level and 100 silver coins; the test
            // pins these starting values.
            Assert.Equal(("Ann", CharacterTypes.Scout, SystemLanguage.English, (byte)1, 100u),
                (player.Name, player.CurrentCharacter, player.Language, player.UnlockedLevelsCount, player.CurrencyOwned[CurrencyTypes.CoinsSilver]));

            // Three fields change and are saved, then reloaded from the file to show each one
            // persisted.
            player.CurrentCharacter = CharacterTypes.Berserk;
            player.CurrencyOwned[CurrencyTypes.CoinsSilver] = 7;
            player.PerksBought[PerkIDs.Sprinter] = 2;
            bool saved = false;
            node.SavePlayer(player, ok => saved = ok);
            Assert.True(saved);
            player = Load(node, id.Value).player;
            Assert.Equal((CharacterTypes.Berserk, 7u, (byte)2),
                (player.CurrentCharacter, player.CurrencyOwned[CurrencyTypes.CoinsSilver], player.PerksBought[PerkIDs.Sprinter]));
        }

        [Fact]
        public void ATakenNameIsBusyUnlessOverwrittenAndAGonePlayerIsNotFoundNorSaved()
        {
            using var game = new Game();
            var node = Node(game);
            var first = Create(node, "Ann", false).Item2.Value;
            var bob = Create(node, "Bob", false).Item2.Value;

            // A taken name without overwrite gives RequestedPlayerNameIsBusy with a null id and
            // leaves the list unchanged.
            Assert.Equal((CreatePlayerResults.RequestedPlayerNameIsBusy, (uint?)null), Create(node, "Ann", false));
            Assert.Equal(new Dictionary<uint, string> { { first, "Ann" }, { bob, "Bob" } }, List(node));
            Assert.Equal(LoadPlayerResults.OK, Load(node, first).result);

            // Overwriting issues a new id, drops the old one from the list and deletes its file.
            var (created, second) = Create(node, "Ann", true);
            Assert.Equal(CreatePlayerResults.OK, created);
            Assert.NotEqual(first, second.Value);
            Assert.Equal(new Dictionary<uint, string> { { second.Value, "Ann" }, { bob, "Bob" } }, List(node));
            Assert.Equal((LoadPlayerResults.PlayerNotFound, (PlayerStateSnapshot)null), Load(node, first));
            Assert.False(File.Exists(Path.Combine(game.Data, Defaults.FileName_Player(first))));

            bool? saved = null;
            // Saving under the removed id is refused and does not bring the player back.
            node.SavePlayer(PlayerStateSnapshot.GetDefaultSnapshot(first, "Ann", CharacterTypes.Warrior, Game.Settings()), ok => saved = ok);
            Assert.False(saved);
            Assert.Equal(LoadPlayerResults.PlayerNotFound, Load(node, first).result);
        }
    }
}
