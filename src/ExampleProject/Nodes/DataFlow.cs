using System;
using System.IO;
using fastJSON;
using UnityEngine;
using System.Collections.Generic;
using EasyStartPack.NodeSystem;
using ExampleProject.DTO;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;
using ExampleProject.Misc;

// DataFlow is the Node responsible for all data handling (Json data, game settings, player data):
//     Save / Load / Delete requests from all other classes
//     Offline storage management




namespace ExampleProject.Nodes
{
    public class DataFlow : NodeBase
    {
        // This delegate only exists because GameSettingsNode isn't accessing DataFlow directly;
        // ExampleHandler is bridging methods between both nodes, keeping the requested default GameSettings
        internal Action<Action<GameSettings>> onDefaultGameSettingsNeeded;

        public DataFlow()
        {
            // Empty because Node's constructors shouldn't be used; use Initialize instead
        }



        protected override void Initialize()
        {
            // This method is called when the Node is added
        }



        protected override bool[] EverythingIsReadyForInit()
        {
            // An empty array means this node waits on no other nodes before initialization.
            return new bool[] { };
        }
        


        #region PlayersList and Players API
        internal void SavePlayer(PlayerStateSnapshot player, Action<bool> onDone)
        {
            GetPlayersList(delegate(PlayersList playersList)
            {
                // A player can only be saved once its id is registered in PlayersList.json.
                if (playersList.Players.ContainsKey(player.Id))
                {
                    // Saved players are identified as "PlayerXXXXXXXXXX.json", where "XXXXXXXXXX" is the Player Id
                    SaveFile(Defaults.FileName_Player(player.Id), JSON.ToJSON(player), true, delegate(bool savePlayerOk)
                    {
                        onDone(savePlayerOk);
                    });
                }
                else
                {
                    // If player isn't in the list, an error is returned
                    onDone(false);
                }
            });
        }



        /// <summary>
        /// Reports success whether or not the file existed, and does not touch PlayersList.json;
        /// callers that remove a player must update the list themselves.
        /// </summary>
        internal void DeletePlayer(uint playerId, Action<bool> onDone)
        {
            DeleteFile(Defaults.FileName_Player(playerId), delegate
            {
                onDone(true);
            });
        }



        internal void GetPlayersList(Action<PlayersList> onDone)
        {
            LoadFile("PlayersList.json", delegate(LoadFileResults loadFileResult, string json)
            {
                // A missing list gives an empty list.
                onDone(loadFileResult == LoadFileResults.OK ? JSON.ToObject<PlayersList>(json) : new PlayersList { Players = new Dictionary<uint, string>() });
            });
        }



        internal void LoadPlayer(uint playerId, Action<LoadPlayerResults, PlayerStateSnapshot> onDone)
        {
            LoadFile(Defaults.FileName_Player(playerId), delegate(LoadFileResults loadResult, string json)
            {
                switch (loadResult)
                {
                    case LoadFileResults.FileNotFound: onDone(LoadPlayerResults.PlayerNotFound, null); break;
                    case LoadFileResults.OK: onDone(LoadPlayerResults.OK, JSON.ToObject<PlayerStateSnapshot>(json)); break;

                    // LoadFile currently returns only OK or FileNotFound, so this branch covers
                    // any result added later.
                    default: onDone(LoadPlayerResults.UnknownError, null); break;
                }
            });
        }



        internal void CreateNewPlayer(CharacterTypes characterType, string playerName, GameSettings gameSettings, bool confirmOverwrite, Action<CreatePlayerResults, uint?> onDone)
        {
            // Firstly gets the current player list to check if the requested player name isn't taken yet...
            GetPlayersList(delegate(PlayersList playersList)
            {
                // GetPlayersList passes an empty list when PlayersList.json is missing; only a
                // list loaded with a null Players dictionary is repaired here.
                if (playersList.Players == null)
                {
                    // ...if the list is null, a new empty list is created
                    // Note: This shouldn't happen, but it is just another layer of protection
                    playersList.Players = new Dictionary<uint, string>();
                }

                // Now it goes through the list of players...
                foreach (KeyValuePair<uint, string> playerIdToPlayerName in playersList.Players)
                {
                    // ...and identifies if there is any Id linked to the given player name
                    if (playerIdToPlayerName.Value == playerName)
                    {
                        // Removing from the dictionary while enumerating it is only allowed
                        // because the loop breaks right after; removing without the break would
                        // make the next MoveNext throw.
                        if (confirmOverwrite)
                        {
                            // If positive but the creation request has "confirmOverwrite" enabled, the current player is overwritten

                            // 1. Removes current player from the list
                            playersList.Players.Remove(playerIdToPlayerName.Key);

                            // 2. Deletes current player file
                            DeletePlayer(playerIdToPlayerName.Key, delegate(bool isOK)
                            {
                                // DeleteFile always reports completion and DeletePlayer always
                                // passes true, so this error branch never runs as the code stands.
                                if (!isOK)
                                    onDone(CreatePlayerResults.SaveToLocalStorageError, null);
                            });
                        }
                        else
                        {
                            // If positive but the creation request has "confirmOverwrite" disabled,
                            // the method is interrupted and a warning result is returned
                            onDone(CreatePlayerResults.RequestedPlayerNameIsBusy, null);
                            // Returning here leaves PlayersList.json untouched; nothing has been
                            // written yet.
                            return;
                        }

                        // Here the "foreach" loop is also stopped
                        break;
                    }
                }

                // The new Player Id is a 32-bit unsigned integer (from 0 to 4,294,967,295)
                // built from two random 16-bit halves
                // Note: 0 is a default integer value in C#, so Player Ids can't be zero
                uint playerId = 0;


                // 1. A new random Id is generated until it is not zero and not already
                // contained in the current players list
                while (playerId == 0 || playersList.Players.ContainsKey(playerId))
                {
                    // Each Range(0, 65536) call yields 0..65535, a 16-bit half; the first is
                    // shifted into the high 16 bits and OR-ed with the second. Example: 0x1234 and
                    // 0xABCD give 0x1234ABCD (305441741). The shift happens on an int, so a high
                    // half of 0x8000 or more makes it negative, and the uint cast turns it back
                    // into the full 32-bit value.
                    playerId = (uint)((UnityEngine.Random.Range(0, 65536) << 16) | UnityEngine.Random.Range(0, 65536));
                }


                // 2. Once the unrepeatable Id is created, it is added to the current Players list
                playersList.Players.Add(playerId, playerName);


                // The list is written before the player file, so if the player save fails
                // afterwards the new id stays in the list without a matching Player file.
                SaveFile("PlayersList.json", JSON.ToJSON(playersList), true, delegate(bool saveListOk)
                {
                    if (saveListOk)
                    {
                        // If the Players List is updated, the new player snapshot is created and saved
                        PlayerStateSnapshot newPlayerData = PlayerStateSnapshot.GetDefaultSnapshot(playerId, playerName, characterType, gameSettings);
                        // SavePlayer reloads PlayersList.json and only writes when the id is
                        // present, which holds because the list containing this id was just saved.
                        SavePlayer(newPlayerData, delegate(bool savePlayerOk)
                        {
                            if (savePlayerOk)
                                onDone(CreatePlayerResults.OK, playerId);
                            else
                                onDone(CreatePlayerResults.SaveToLocalStorageError, null);
                        });
                    }
                    else
                        onDone(CreatePlayerResults.SaveToLocalStorageError, null);
                });
            });
        }
        #endregion PlayersList and Players API



        #region Saving, Loading and Deleting offline files
        private void LoadFile(string fileName, Action<LoadFileResults, string> onDone)
        {
            // All file names are relative to the platform's persistent data folder, which survives
            // app updates.
            fileName = Path.Combine(Application.persistentDataPath, fileName);

            if (File.Exists(fileName))
            {
                // this file exists so load it and return its content

                string content = File.ReadAllText(fileName);
                // ReadAllText and WriteAllText exceptions are not caught here, so I/O errors reach
                // the caller instead of becoming a result code.
                onDone(LoadFileResults.OK, content);
                return;
            }
            else
            {
                // no data
                onDone(LoadFileResults.FileNotFound, null);
                return;
            }
        }



        private void SaveFile(string fileName, string fileContent, bool allowOverwrite, Action<bool> onDone)
        {
            fileName = Path.Combine(Application.persistentDataPath, fileName);

            // With allowOverwrite false, an existing file is left as is and the call reports
            // false.
            if (File.Exists(fileName) && !allowOverwrite)
            {
                onDone(false);
                return;
            }

            File.WriteAllText(fileName, fileContent);
            onDone(true);
            return;
        }



        private void DeleteFile(string fileName, Action onDone)
        {
            fileName = Path.Combine(Application.persistentDataPath, fileName);

            if (File.Exists(fileName))
                File.Delete(fileName);

            onDone();
        }
        #endregion Saving, Loading and Deleting offline files



        internal void GetLocalizationData(SystemLanguage language, Action<string> onDone)
        {
            // The TextAsset must sit under Resources/Localizations and be named after the
            // SystemLanguage enum name, e.g. "English".
            TextAsset localizationFile = Resources.Load<TextAsset>("Localizations/" + language);

            // A missing asset compares false through UnityEngine.Object's bool conversion, so the
            // caller gets null.
            onDone(localizationFile ? localizationFile.text : null);
        }



        internal void LoadGameSettings(Action<GameSettings> onDone)
        {
            LoadFile("GameSettings.json", delegate(LoadFileResults loadFileResult, string content)
            { 
                switch (loadFileResult)
                {
                    // If the file isn't found, means there isn't Game Settings saved yet, so the default
                    // Game Settings are requested via the ExampleHandler delegate
                    case LoadFileResults.FileNotFound:
                        // Requires onDefaultGameSettingsNeeded to be assigned before the first
                        // load, otherwise invoking the null delegate throws.
                        onDefaultGameSettingsNeeded(
                            delegate(GameSettings defaultGameSettings)
                            {
                                onDone(defaultGameSettings);
                            });
                        break;

                    case LoadFileResults.OK:
                        // Settings saved to disk take precedence; defaults are only requested when
                        // no usable file is found.
                        onDone(JSON.ToObject<GameSettings>(content));
                        break;

                    default:
                        // Since a problem occur here, the default Game Settings will be used
                        onDefaultGameSettingsNeeded(onDone);
                        break;
                }
            });
        }
    }
}
