namespace ExampleProject.Enums
{
    /// <summary>
    /// Starts at 1, so a default zero value matches no mode.
    /// </summary>
    internal enum GameModes
    {
        //without icons in reward screen
        Normal = 1,

        Survival = 2
    }
}
