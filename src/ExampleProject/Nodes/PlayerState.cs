/*
 * Keeps the player's state as a node and forwards each game event to the inner PlayerStateData,
 * then calls onTimeToSavePlayer after every change. Initialization waits for both game settings
 * and a first snapshot. Snapshots that arrive later are applied at once. Saving pulls a snapshot
 * through PlayerStateNeedToSave, and fresh-data requests go through ExecuteAfterInitialization.
 */
using System;

using EasyStartPack.HelperClasses;
using EasyStartPack.NodeSystem;

using ExampleProject.Data;
using ExampleProject.DTO;
using ExampleProject.Enums;
using ExampleProject.EnumsLocalized;


namespace ExampleProject.Nodes
{
    public partial class PlayerState : NodeBase
    {
        /// <summary>
        /// Invoked at the end of Initialize and after each state change without a null check, so it
        /// must be assigned before either runs.
        /// </summary>
        internal Action onTimeToSavePlayer;

        



        private GameSettings currentGameSettings;
        private PlayerStateSnapshot initPlayerData;

        private PlayerStateData playerStateData;
        

        /// <summary>
        /// Reports readiness as flags: game settings received and initial snapshot received.
        /// </summary>
        protected override bool[] EverythingIsReadyForInit()
        {
            return new bool[]
            {
                currentGameSettings != null,
                initPlayerData != null
            };
        }

        protected override void Initialize()
        {
            if(playerStateData == null)
            {
                playerStateData = new PlayerStateData(currentGameSettings);
            }
            playerStateData.ApplyDataFromSnapshot(initPlayerData);
            // The pending snapshot is needed only once, since later loads go straight to
            // playerStateData.
            initPlayerData = null;
            onTimeToSavePlayer();
        }

        /// <summary>
        /// Before initialization the settings are only stored, and Initialize later passes them to
        /// the constructor.
        /// </summary>
        internal void ApplySettings( GameSettings currentGameSettings )
        {
            this.currentGameSettings = currentGameSettings;
            if(IsInitialized)
            {
                playerStateData.ApplyGameSettings(currentGameSettings);
            }
        }

        internal void OnGameLevelCompleted( GameProgressAggregator gameLevelCompletedData )
        {
            playerStateData.OnGameLevelCompleted(gameLevelCompletedData);
            onTimeToSavePlayer();
        }

        internal void OnBuyPerk( PerkIDs perkID )
        {
            playerStateData.BuyPerk(perkID);
            onTimeToSavePlayer();
        }

        internal void LoadPlayerFromSnapshot( PlayerStateSnapshot snapshot )
        {
            if(IsInitialized)
            {
                playerStateData.ApplyDataFromSnapshot(snapshot);
            }
            else
            {
                initPlayerData = snapshot;
            }
        }

        internal void ChangeName( string newName )
        {
            playerStateData.SetNewName(newName);
            onTimeToSavePlayer();
        }

        internal void NewLanguageApplied( UnityEngine.SystemLanguage newLanguage )
        {
            playerStateData.SetNewLanguage(newLanguage);
            onTimeToSavePlayer();
        }

        /// <summary>
        /// Unlike the other handlers, this neither changes state nor triggers a save.
        /// </summary>
        internal void PlayerStateNeedToSave( Action<PlayerStateSnapshot> callback )
        {
            callback(playerStateData.TakeSnapshot());
        }

        internal void GetPlayerStateFreshDataPackNeeded( Action<PlayerStateFreshDataPack> onReady )
        {
            ExecuteAfterInitialization(() =>
            {
                onReady(playerStateData.GetFreshDataPack());
            });
        }

        internal void OnChangeCharacter( CharacterTypes character )
        {
            playerStateData.SetNewCharacter(character);
            onTimeToSavePlayer();
        }
    }
}
