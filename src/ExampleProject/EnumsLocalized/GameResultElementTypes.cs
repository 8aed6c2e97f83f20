using ExampleProject.Enums;

namespace ExampleProject.EnumsLocalized
{
    /// <summary>
    /// Supporting class to make localization easier. Using this enum as ES3LocalizIds for game result data elements.
    /// </summary>
    public enum GameResultElementTypes
    {
        /// <summary>
        /// The first four names match the ImageIDs reward icons 65 to 68; GemsCollected has no icon
        /// there.
        /// </summary>
        KillsNormal,

        KillsBosses,

        CurrencyCollected,

        LevelFinishedBonus,

        GemsCollected
    }
}
