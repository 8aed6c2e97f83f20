using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// Fixed values of the game that are not tuned in GameSettings.
    /// </summary>
    internal static class Defaults
    {
        /// <summary>
        /// The languages shipped in Resources/Localizations.
        /// </summary>
        internal static readonly SystemLanguage[] AvailableLanguages = { SystemLanguage.English, SystemLanguage.Russian };

        /// <summary>
        /// Where the camera stands while the menus are shown.
        /// </summary>
        internal static readonly Vector3 VRCameraPositionForUI = new Vector3(0f, 1.6f, 0f);

        /// <summary>
        /// The third person camera keeps this world offset from the player, plus the rotatable
        /// offset turned with the player.
        /// </summary>
        internal static readonly Vector3 ThirdPersonCameraDistance = new Vector3(0f, 5f, 0f);
        internal static readonly Vector3 ThirdPersonCameraRotatableOffset = new Vector3(0f, 0f, -5f);

        /// <summary>
        /// "PlayerXXXXXXXXXX.json", where XXXXXXXXXX is the player id.
        /// </summary>
        internal static string FileName_Player(uint playerId)
        {
            return "Player" + playerId.ToString("D10") + ".json";
        }

        /// <summary>
        /// Player shots hit enemies and obstacles; enemy shots hit players and obstacles.
        /// </summary>
        internal static int GetHitMask(ProjectilesController.ProjectileSource source)
        {
            var target = source == ProjectilesController.ProjectileSource.Player ? LayerNames.Enemy : LayerNames.Player;
            return (1 << (int)target) | (1 << (int)LayerNames.Obstacle);
        }
    }
}
