namespace ExampleProject.EnumsLocalized
{
    /// <summary>
    /// Supporting class to make localization easier. Using this enum as ES3LocalizIds for buttons. Subclass of LocalizationIds class.
    /// </summary>
    public enum CharacterStatNames
    {
        /// <summary>
        /// Values 0 to 2 follow the same order as the ImageIDs HUD icons 1 to 3.
        /// </summary>
        Health,
        Speed,
        Regeneration
    }
}
