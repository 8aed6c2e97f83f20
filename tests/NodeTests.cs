/*
 * Exercises the node system directly instead of through clicks: GetExistingNodeOrCreateNew and
 * SetStateAndCloseAllOptionalNodes decide which nodes exist, and the GamePlayNode and Localization
 * tests show a node holding back its work until every delegate it needs is assigned. The tests
 * wire those delegates by hand, record what they receive, and step time with session.Wait or
 * Engine.Frame to see when the node acts. The player test checks that perks the settings lack are
 * left out of a saved snapshot and added back at 0. The last test round-trips a BombSpawn through
 * GetAsStream and FillFromStream and checks the one optional byte.
 */
using System.Collections.Generic;
using EasyStartPack.NodeSystem;
using ExampleProject;
using ExampleProject.DTO;
using ExampleProject.DTO.Packets;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Interfaces;
using ExampleProject.Misc;
using ExampleProject.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    using Nodes = ExampleProject.Nodes;

    /// <summary>The node lifecycle through the game's nodes, and a packet through RawStream.</summary>
    public class NodeTests
    {
        [Fact]
        public void GamePlayNodeWaitsForItsInputsStartsTheLevelOnceAndUIOnlyClosesIt()
        {
            using var game = new Game();
            var session = game.Start();
            // The nodes expected to survive the session, captured first so the exact instances can
            // be compared after the switch back.
            var kept = new NodeBase[]
            {
                NodesController.GetExistingNode<DataFlow>(), NodesController.GetExistingNode<Nodes.Localization>(),
                NodesController.GetExistingNode<ExampleProject.Nodes.UI>(), NodesController.GetExistingNode<PlayerState>(),
                NodesController.GetExistingNode<AudioNode>(), NodesController.GetExistingNode<NetworkNode>()
            };

            // As FlowController.StartGame does, with the level load recorded.
            NodesController.SetStateAndCloseAllOptionalNodes(NodesControllerStates.GameSession);
            // GameSession state allows a GamePlayNode; LoadLevel is wired to record scene names
            // instead of loading them.
            var node = NodesController.GetExistingNodeOrCreateNew<GamePlayNode>();
            var loads = new List<string>();
            node.VRCameraInstance = NodesController.GetExistingNode<ExampleProject.Nodes.UI>().VRCameraInstance;
            node.LevelNumber = 2;
            node.GameSettings = FlowController.Instance.DefaultGameSettingsKeeper.GameSettings;
            node.EnemiesPrefabs = FlowController.Instance.EnemiesPrefabs;
            node.LoadLevel = loads.Add;
            node.onGameSessionStarted = aggregator => { };
            node.onGameSessionEnded = aggregator => { };
            // With onPlayerStateFreshDataPackNeeded still unset, 0.1 of running loads nothing,
            // because the node waits for all of its inputs.
            session.Wait(0.1f);
            Assert.Empty(loads);

            // Once that last input is set, the level loads exactly once, named Level plus
            // LevelNumber: here Level2.
            node.onPlayerStateFreshDataPackNeeded = NodesController.GetExistingNode<PlayerState>().GetPlayerStateFreshDataPackNeeded;
            session.Wait(0.2f);
            Assert.Equal(new[] { "Level2" }, loads);
            // A second request returns the same node and creates no new one.
            Assert.Same(node, NodesController.GetExistingNodeOrCreateNew<GamePlayNode>());

            // UIOnly destroys the optional GamePlayNode; node == null uses Unity's overloaded
            // equality, which is true for a destroyed object.
            NodesController.SetStateAndCloseAllOptionalNodes(NodesControllerStates.UIOnly);
            Assert.Null(NodesController.GetExistingNode<GamePlayNode>());
            Assert.True(node == null);
            // The kept nodes are the very same instances, in the same order, as before the
            // session.
            Assert.Equal(kept, new NodeBase[]
            {
                NodesController.GetExistingNode<DataFlow>(), NodesController.GetExistingNode<Nodes.Localization>(),
                NodesController.GetExistingNode<ExampleProject.Nodes.UI>(), NodesController.GetExistingNode<PlayerState>(),
                NodesController.GetExistingNode<AudioNode>(), NodesController.GetExistingNode<NetworkNode>()
            });
            session.Wait(0.2f);
            Assert.Contains("SelectLevelHeader: Select level", game.Screen);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void LocalizationAsksForDataOnlyOnceWiredAndRunsAnEarlierSetLanguageAfterItsOwnStart()
        {
            // Starts from a reset engine and creates both nodes by hand, so no delegate is wired
            // yet.
            Engine.Reset();
            var dataFlow = NodesController.GetExistingNodeOrCreateNew<DataFlow>();
            var localization = NodesController.GetExistingNodeOrCreateNew<Nodes.Localization>();
            var label = new GameObject("label").AddComponent<Text>();
            ((iLocalizator)localization).Localize(label, Texts.SelectLevelHeader);
            var done = new List<bool>();
            // SetLanguage is called before any data delegate exists; done records each completion
            // result.
            localization.SetLanguage(SystemLanguage.Russian, done.Add);
            // Two frames pass without data: nothing completes and the label stays empty.
            Engine.Frame();
            Engine.Frame();
            Assert.Empty(done);
            Assert.Equal("", label.text);

            // As FlowController wires it, with the requests recorded.
            var asked = new List<SystemLanguage>();
            // The delegate records each requested language and then forwards the request to
            // DataFlow.
            localization.onLocalizationDataNeeded = (language, onDone) => { asked.Add(language); dataFlow.GetLocalizationData(language, onDone); };
            Engine.Frame();
            Engine.Frame();
            // English is asked for first, by the node's own start, and the earlier Russian request
            // runs after it.
            Assert.Equal(new[] { SystemLanguage.English, SystemLanguage.Russian }, asked);
            // The early SetLanguage completes once with true, and the label gets the Russian
            // header.
            Assert.Equal(new[] { true }, done);
            Assert.Equal("Выбор уровня", label.text);
        }

        [Fact]
        public void APlayerLoadsUnderSettingsWithoutAPerkAndChangesCharacterOnceTheSettingsBringItBack()
        {
            using var game = new Game();
            Engine.Reset();
            // A copy of the settings whose perk array leaves out BombCarusel.
            var fewer = Game.Settings();
            fewer.Perks = System.Array.FindAll(fewer.Perks, p => p.PerkID != PerkIDs.BombCarusel);
            var node = NodesController.GetExistingNodeOrCreateNew<PlayerState>();
            node.onTimeToSavePlayer = () => { };
            node.ApplySettings(fewer);
            // Player 1's default snapshot, built under the reduced settings and starting as
            // Berserk.
            node.LoadPlayerFromSnapshot(PlayerStateSnapshot.GetDefaultSnapshot(1, "Ann", CharacterTypes.Berserk, fewer));
            Engine.Frame();
            PlayerStateSnapshot saved = null;
            // The callback runs before PlayerStateNeedToSave returns, so saved is already set on
            // the next line.
            node.PlayerStateNeedToSave(snapshot => saved = snapshot);
            // A perk missing from the settings is not kept in the saved perk list.
            Assert.DoesNotContain(PerkIDs.BombCarusel, saved.PerksBought.Keys);

            node.ApplySettings(Game.Settings());
            node.OnChangeCharacter(CharacterTypes.Warrior);
            node.PlayerStateNeedToSave(snapshot => saved = snapshot);
            // Under the full settings again, a character change saves Warrior and lists
            // BombCarusel with 0 bought.
            Assert.Equal((CharacterTypes.Warrior, (byte)0), (saved.CurrentCharacter, saved.PerksBought[PerkIDs.BombCarusel]));
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void ABombSpawnCrossesRawStreamWithEveryField()
        {
            // Every field is set away from its default, with edge values such as a count above
            // 65535, a negative speed, a damage of 255 and a negative parent ID, so any field that
            // is shortened or dropped would fail a check.
            var sent = new BombSpawn
            {
                BombSettings = new BombSettings
                {
                    BombType = BombTypes.ParticlesSpiral, ExplosionPrefab = NetworkPrefabsList.BombEffect,
                    ExplosionRadius = 7.5f, ExplosionDuration = 0.25f, ProjectilePrefabName = NetworkPrefabsList.Projectile04BombYellow,
                    ProjectilesCount = 70000, ProjectilesSpeed = -18.5f, ProjectileIsPiercing = true, RotationSpeed = 90.5f,
                    SpiralArmsCount = 3, EmissionPulsesCount = 250,
                    Damage = new DamageProfile { BasicAttack = 1, PhysicsAttack = 2, FireAttack = 3, ColdAttack = 4, PoisonAttack = 5, LightningAttack = 255 }
                },
                Source = ProjectilesController.ProjectileSource.Enemy,
                SpawnPointX = -3.25f, SpawnPointZ = 12.125f, Seed = 201, IsProjectileExplosion = true, ParentProjectileID = -123456789,
                IsCharacterBombCaruselExplosion = true, BombCaruselCharacterType = CharacterTypes.Berserk
            };

            var withType = sent.GetAsStream();
            // The bytes from GetAsStream are read into a fresh packet, and the result is cast back
            // to BombSpawn.
            var got = (BombSpawn)new BombSpawn().FillFromStream(withType);

            // The nested settings are compared as JSON text, which covers every one of their
            // fields in one check.
            Assert.Equal(fastJSON.JSON.ToJSON(sent.BombSettings), fastJSON.JSON.ToJSON(got.BombSettings));
            Assert.Equal((sent.Source, sent.SpawnPointX, sent.SpawnPointZ, sent.Seed, sent.IsProjectileExplosion, sent.ParentProjectileID),
                (got.Source, got.SpawnPointX, got.SpawnPointZ, got.Seed, got.IsProjectileExplosion, got.ParentProjectileID));
            Assert.True(got.IsCharacterBombCaruselExplosion);
            Assert.Equal(CharacterTypes.Berserk, got.BombCaruselCharacterType);

            // Without the carousel flag the type does not travel.
            sent.IsCharacterBombCaruselExplosion = false;
            var bytes = sent.GetAsStream();
            // Clearing the flag makes the stream one byte shorter: the character type takes
            // exactly one byte and is written only with the flag.
            Assert.Equal(withType.Length - 1, bytes.Length);
            got = (BombSpawn)new BombSpawn().FillFromStream(bytes);
            Assert.False(got.IsCharacterBombCaruselExplosion);
            // With no type byte in the stream, the type reads back as null.
            Assert.Null(got.BombCaruselCharacterType);
        }
    }
}
