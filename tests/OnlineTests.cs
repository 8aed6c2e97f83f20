/*
 * Drives online play through Game together with PhotonNetwork and PhotonServer: rooms are seeded
 * with AddRoom, the server's reachability is switched off, and the tests check the connection
 * label, the level markers and the room properties. Connecting turns the level map into a room
 * list, a level click creates or joins a room, and finishing a level leaves the room. The last
 * three tests build PlayerController, TimeController and EnemiesController by hand. TimeController
 * and EnemiesController are handed a dictionary keyed by OpCodes, and the tests call its entries
 * with packet bytes to deliver packets; the PlayerController test calls the player's methods
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExampleProject;
using ExampleProject.DTO.Packets;
using ExampleProject.Enums;
using ExampleProject.EntityControllers;
using ExampleProject.Misc;
using ExampleProject.UIForms;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Tests
{
    /// <summary>Online rooms on the Photon stand-in, each job through the host's scene as a user clicks.</summary>
    public class OnlineTests
    {
        [Fact]
        public void MultiplayerConnectsAndShowsTheRoomsSinglePlayerAndAFailedConnectLeaveItOffline()
        {
            using var game = new Game();
            game.Start();
            // Other players hold a room of level 1; the first poll of the room list shows it.
            AddRoom(0, 2);

            // Look followed by Submit clicks at once, without a dwell, so the label reads
            // Connecting straight away.
            game.Session.Look("MultiplayerConnect");
            game.Session.Execute("press Submit");
            Assert.Contains("ConnectionStateCapture: Connecting...", game.Screen);
            // Looking away first keeps a dwell from clicking again during the 0.8 wait.
            game.Session.Look(null);
            game.Session.Wait(0.8f);
            Assert.Contains("ConnectionStateCapture: Connected", game.Screen);
            // Once connected, the first marker shows the seeded room's player count in place of
            // the level name.
            Assert.Contains("[LevelButtons1] Players: 2", game.Screen);
            Assert.Contains("[SinglePlayer] Single player\n", game.Screen);
            Assert.Equal("MultiplayerBattleJoin", Marker());

            game.Click("SinglePlayer");
            Assert.Contains("ConnectionStateCapture: Disconnected", game.Screen);
            Assert.Contains("[LevelButtons1] Level 1", game.Screen);
            Assert.Equal("SingleBattle", Marker());
            // Single player disconnects and switches Photon to offline mode.
            Assert.True(PhotonNetwork.offlineMode);

            // With the server unreachable the connect fails, the Multiplayer button stays enabled,
            // and play stays offline.
            PhotonServer.Reachable = false;
            game.Click("MultiplayerConnect");
            Assert.Contains("ConnectionStateCapture: Connection failed", game.Screen);
            Assert.Contains("[MultiplayerConnect] Multiplayer\n", game.Screen);
            Assert.True(PhotonNetwork.offlineMode);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void ALostConnectionTakesTheMapOffline()
        {
            using var game = new Game();
            game.Start();
            game.Click("MultiplayerConnect");
            // With no rooms seeded, the first marker shows Players: 0.
            Assert.Contains("[LevelButtons1] Players: 0", game.Screen);

            // Losing the server while connected is noticed within 0.2 and brings the offline map
            // back.
            PhotonServer.Reachable = false;
            game.Session.Wait(0.2f);
            Assert.Contains("ConnectionStateCapture: Disconnected", game.Screen);
            Assert.Contains("[LevelButtons1] Level 1", game.Screen);
            Assert.Contains("[MultiplayerConnect] Multiplayer\n", game.Screen);
            Assert.True(PhotonNetwork.offlineMode);
        }

        [Fact]
        public void ALevelClickWhileConnectedCreatesItsRoomOrJoinsTheOneTheMapShows()
        {
            using var game = new Game();
            game.Start();
            game.Click("MultiplayerConnect");
            game.Click("LevelButtons1");
            game.Until(() => game.Screen.Contains("Enemy1_"));
            // A new room of level 1 on the server, this client its first player; the level's clock
            // and enemies came through the synchronizer and the server.
            Assert.Equal(0, PhotonNetwork.room.customProperties["map"]);
            Assert.Equal(1, PhotonNetwork.room.customProperties["mode"]);
            Assert.Equal(1, PhotonServer.Rooms().Single().playerCount);
            // The synchronizer's PhotonView is owned by actor 1, this client.
            Assert.Equal(1, Object.FindObjectOfType<GameSynchronizer>().GetComponent<PhotonView>().owner.ID);
            Assert.Contains("PlayerIndicators1 <ActiveAvatarImage>", game.Screen);

            // A second start in the same Game, this time with a room seeded before connecting.
            game.Start();
            AddRoom(0, 2);
            game.Click("MultiplayerConnect");
            game.Click("LevelButtons1");
            game.Until(() => game.Screen.Contains("PlayerIndicators1"));
            // The click joins the seeded room, theirs; after its two players this client becomes
            // actor 3.
            Assert.Equal("theirs", PhotonNetwork.room.name);
            Assert.Equal(3, PhotonNetwork.networkingPeer.mLocalActor.ID);
            Assert.Contains("PlayerIndicators1 <ActiveAvatarImage>", game.Screen);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void TheEndOfAnOnlineLevelLeavesTheRoomAndNextLevelGoesToTheNextRoom()
        {
            using var game = new Game();
            game.Start();
            game.Click("MultiplayerConnect");
            game.Click("LevelButtons1");
            game.Until(() => game.Screen.Contains("Enemy1_"));
            var room = PhotonNetwork.room.name;
            // Pause is for single player only.
            game.Session.Execute("key Escape");
            game.Session.Wait(0.5f);
            Assert.DoesNotContain("Pause", game.Screen);

            // Fights for up to 60 until the InGame results screen appears.
            game.Fight(() => game.Screen.Contains("\nInGame\n"), 60f);
            Assert.Contains("[PlayAgainButton] Next level", game.Screen);
            // Leaving at the end closes the room on the client, and the server is left with none.
            Assert.Null(PhotonNetwork.room);
            Assert.Empty(PhotonServer.Rooms());

            game.Click("PlayAgainButton");
            game.Until(() => PhotonNetwork.room != null);
            // Here the next room's name is the previous name with _1 appended, map 1 is set, and
            // scene Level2 is loaded.
            Assert.Equal(room + "_1", PhotonNetwork.room.name);
            Assert.Equal(1, PhotonNetwork.room.customProperties["map"]);
            game.Until(() => game.Screen.Contains("Enemy1_"));
            Assert.Equal("Level2", Application.loadedLevelName);
            Assert.Empty(game.Errors);
        }

        [Fact]
        public void APlayerShownFromPacketsInterpolatesBetweenThemAndStandsOnTheLastAtItsTimeAndShootsWhenAShotsTimeComes()
        {
            var player = new GameObject("Player").AddComponent<PlayerController>();
            var animator = player.gameObject.AddComponent<Animator>();
            // Moves to x 0 at time 1 and x 4 at time 2; at 1.5, halfway between them, the position
            // is x 2.
            player.Move(new PlayerMoved { NewPositionX = 0f, TimeStamp = 1f });
            player.Move(new PlayerMoved { NewPositionX = 4f, TimeStamp = 2f });
            player.UpdateSessionTime(1.5f, 0.02f);
            Assert.Equal(new Vector3(2f, 0f, 0f), player.transform.position);
            // At the last packet's time the player stands on its position.
            player.UpdateSessionTime(2f, 0.02f);
            Assert.Equal(new Vector3(4f, 0f, 0f), player.transform.position);

            // The shot is scheduled for time 3 with the Fire trigger.
            player.Fire(new ProjectileStart { StartFlightTime = 3f, PlayerFireAnimation = "Fire", LaunchAngles = new short[] { 0 } });
            player.UpdateSessionTime(2.5f, 0.02f);
            // At 2.5 the shot is not yet due, so the last trigger is still Run.
            Assert.Equal("Run", animator.LastTrigger);
            player.UpdateSessionTime(3f, 0.02f);
            Assert.Equal("Fire", animator.LastTrigger);
        }

        [Fact]
        public void AClockWithNoTimeOfItsOwnLeavesASyncRequestUnansweredUntilARestartGivesItOne()
        {
            var gate = new Dictionary<OpCodes, Action<byte[]>>();
            var answers = new List<TimeSynchronize>();
            // The constructor puts its packet handlers into gate; answers collects every reply it
            // sends.
            new TimeController(gate, answers.Add);
            var request = new TimeSynchronize { SynchroznierID = 5 }.GetAsStream();
            // Before a Restart the clock has no time of its own, so the request gets no reply.
            gate[OpCodes.TimeSynchronize](request);
            Assert.Empty(answers);

            // After Restart the same request gets one reply, carrying the asker's ID 5 and
            // IsAnswer set.
            gate[OpCodes.Restart](new Restart().GetAsStream());
            gate[OpCodes.TimeSynchronize](request);
            Assert.Equal((5, true), (answers.Single().SynchroznierID, answers.Single().IsAnswer));
        }

        [Fact]
        public void AnEnemyWhoseDeathCameBeforeItSpawnedDiesAtOnceAndTakesNoOthersState()
        {
            using var game = new Game();
            game.Start();
            var gate = new Dictionary<OpCodes, Action<byte[]>>();
            // A controller with no-op callbacks and its own TimeController, both registering on
            // the same gate.
            var enemies = new EnemiesController(FlowController.Instance.DefaultGameSettingsKeeper.GameSettings,
                (point, damage, multiplier) => { }, shot => { }, bomb => { }, count => { }, (boss, point, mine) => { }, null,
                hit => { }, owner => { }, list => { }, death => { }, list => { }, new TimeController(gate, answer => { }), 1, true, gate);
            // A device joining a room: the room's state list, then a death, arrive before those enemies spawn here.
            var state = new Dictionary<uint, EnemyState> { { 7, new EnemyState { positionX = 5f, positionZ = 5f, lives = 12 } } };
            // The state list and the death of enemy 7 arrive before any enemy exists here.
            gate[OpCodes.EnemyStateList](new EnemyStateList { IsAnswer = true, list = state }.GetAsStream());
            gate[OpCodes.EnemyDeath](new EnemyDeath { number = 7 }.GetAsStream());
            var area = new GameObject("area").AddComponent<BoxCollider>();
            var prefab = FlowController.Instance.EnemiesPrefabs[0];
            // Enemies 3 and 7 spawn afterwards; 7 dies at once, leaving a count of 1.
            enemies.CreateEnemy(prefab, area, 3, out _);
            enemies.CreateEnemy(prefab, area, 7, out _);

            Assert.Equal(1, enemies.EnemiesCount);
            // Enemy 3 keeps the prefab's full health instead of the 12 lives listed for 7.
            Assert.Equal(prefab.HealthPoints, Object.FindObjectsOfType(typeof(EnemyController)).Cast<EnemyController>().Single(e => e.number == 3).HealthPoints);
        }

        /// <summary>A room of other players for the level index, in normal mode, with the properties NetworkNode gives a room.</summary>
        private static void AddRoom(int map, int players)
        {
            // The room is always named theirs, the name the join test checks.
            PhotonServer.AddRemoteRoom("theirs", players, new Hashtable { { "map", map }, { "mode", 1 }, { "seed", 7 } }, new[] { "map", "mode" });
        }

        /// <summary>The sprite of the first level's marker on the map.</summary>
        private static string Marker()
        {
            // This sprite is the one that switches between the single-player and multiplayer
            // markers in these tests.
            return Object.FindObjectOfType<SelectLevel>().LevelButtons[0].GetComponent<Image>().sprite.name;
        }
    }
}
