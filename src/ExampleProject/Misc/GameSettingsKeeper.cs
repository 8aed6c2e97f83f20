using ExampleProject.DTO;
using UnityEngine;

namespace ExampleProject.Misc
{
    /// <summary>
    /// Holds the default game settings that ship with the game.
    /// </summary>
    public class GameSettingsKeeper : MonoBehaviour
    {
        public GameSettings GameSettings;
    }
}
