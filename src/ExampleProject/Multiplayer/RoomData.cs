/*
 * Serializable container for a multiplayer room's settings: capacity, current player count,
 * selected map index, room identifier and game mode, all set together through the constructor.
 */
using ExampleProject.Enums;

namespace ExampleProject.Multiplayer
{
    [System.Serializable]
    internal class RoomData
    {
        internal int MaxPlayerNumbers;
        internal int CurrentPlayerNumbers;
        internal int CurrentMapIndex;
        internal string RoomId;
        internal GameModes GameMode;


        /// <summary>
        /// The parameters share the field names, so this. is required to assign the fields rather
        /// than the parameters themselves.
        /// </summary>
        public RoomData(int MaxPlayerNumbers, int CurrentPlayerNumbers, int CurrentMapIndex, string RoomId, GameModes GameMode)
        {
            this.MaxPlayerNumbers = MaxPlayerNumbers;
            this.CurrentPlayerNumbers = CurrentPlayerNumbers;
            this.CurrentMapIndex = CurrentMapIndex;
            this.RoomId = RoomId;
            this.GameMode = GameMode;
        }
    }
}
