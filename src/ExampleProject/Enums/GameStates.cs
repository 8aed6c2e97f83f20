namespace ExampleProject.Enums
{
    /// <summary>
    /// Bytes as "30340" is to make any error with incorrect byte value clearer
    /// </summary>
    internal enum GameStates : byte
    {
        /// <summary>
        /// Zero, the byte default, is no state, so an unset value never reads as Paused.
        /// </summary>
        Paused = 20,
        InProgress = 30,

        /// <summary>
        /// InProggress mode for multiplayer character, after he died. He still can attack zombies, but is in ghostly form without any collisions
        /// </summary>
        InProgressGhostlyPlayer = 40,

        Finished = 50
    }
}
