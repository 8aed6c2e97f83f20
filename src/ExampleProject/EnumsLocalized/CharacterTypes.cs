namespace ExampleProject.EnumsLocalized
{
    /// <summary>
    /// Supporting class to make localization easier. Using this enum as ES3LocalizIds for character types.
    /// </summary>
    public enum CharacterTypes : byte
    {
        /// <summary>
        /// Values 10, 20 and 30 differ from the ImageIDs character icons 240 to 242.
        /// </summary>
        Warrior = 10,
        Scout = 20,
        Berserk = 30
    }
}
