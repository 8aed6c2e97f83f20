using System.Collections.Generic;
using System.Linq;
using ExampleProject.Enums;
using ExampleProject.DTO;

namespace ExampleProject.Interfaces
{
    /// <summary>
    /// "iGameProgressUIAggregator" nominal interface. This interface represents all data that UI allowed to take from logic, including data uploading to rewardscreen data object - DTO -> GameResultElement
    /// </summary>
    internal interface iGameProgressAggregator
    {
        /// <summary>
        /// game over results data
        /// </summary>
        EasyStartPack.HelperClasses.Fresh<uint> GetGameKillsNormal();

        /// <summary>
        /// game over results data
        /// </summary>
        EasyStartPack.HelperClasses.Fresh<uint> GetGameKillsBosses();

        EasyStartPack.HelperClasses.Fresh<uint> GetEnemiesLeft();

        EasyStartPack.HelperClasses.Fresh<uint> GetPlayerHealth();

        /// <summary>
        /// Pair this with GetPlayerHealth for a health ratio. For example, 30 of 120 is a quarter.
        /// </summary>
        EasyStartPack.HelperClasses.Fresh<uint> GetPlayerHealthMax();

        /// <summary>
        /// value should be 0 if player is dead
        /// </summary>
        EasyStartPack.HelperClasses.Fresh<uint> GetBulletsCount();

        EasyStartPack.HelperClasses.Fresh<Nodes.GamePlayNode.CameraModes> GetCurrentCameraMode();

        EasyStartPack.HelperClasses.Fresh<WeaponIDs> GetCurrentWeapon();

        EasyStartPack.HelperClasses.Fresh<GameStates> GetCurrentGameState();

        EasyStartPack.HelperClasses.Fresh<GameResults> GetCurrentGameResult();

        /// <summary>
        /// The level is returned per weapon and fits a byte, 0 to 255.
        /// </summary>
        EasyStartPack.HelperClasses.Fresh<byte> GetWeaponUpgradeLevel(WeaponIDs weaponID);

        EasyStartPack.HelperClasses.Fresh<float> GetCurrentReloadingProgress();

        /// <summary>
        /// Get if Character is alive - if so, get float.min
        /// </summary>
        EasyStartPack.HelperClasses.Fresh<float> GetDeathCooldownCountdown();

        /// <summary>
        /// game over results data
        /// </summary>
        EasyStartPack.HelperClasses.Fresh<uint> GetCurrentWaveNumber();

        /// <summary>
        /// game over results data
        /// </summary>
        EasyStartPack.HelperClasses.Fresh<uint> GetCurrencyPacksSimpleCollected();

        /// <summary>
        /// game over results data
        /// </summary>
        EasyStartPack.HelperClasses.Fresh<uint> GetCurrencyPacksSpecialCollected();
        /// <summary>
        /// Builds the reward-screen rows from the given settings. Unlike the getters above, it
        /// returns a plain array, not Fresh.
        /// </summary>
        GameResultElement[] GetGameResult(GameSettings gameSettings);

        /// <summary>
        /// Keyed by int; a null float means that key has no respawn time.
        /// </summary>
        Dictionary<int, float?> GetPlayersRespawnTimes();
    }
}
