namespace ExampleProject.EnumsLocalized
{
    /// <summary>
    /// Supporting class to make localization easier. Using this enum as ES3LocalizIds for ui texts. Subclass of EnumsLocalized class.
    /// </summary>
    public enum Texts
    {
        /// <summary>
        /// Main menu panel header
        /// </summary>
        QuestsHeader,
        /// <summary>
        /// Implicit values from zero in declaration order; adding a member mid-list shifts every
        /// later value.
        /// </summary>
        PlayerNameLabel,
        PlayerExperienceLabel,

        /// <summary>
        /// Main menu panel header
        /// </summary>
        CreatePlayerHeader,
        PlayerNameCannotBeEmpty,
        PlayerSessionKills,

        /// <summary>
        /// Main menu panel header
        /// </summary>
        LoadGameHeader,
        SplashScreenText,
        PlayerNameExists,
        SaveToLocalStorageError,

        /// <summary>
        /// Main menu panel header
        /// </summary>
        ChangeLanguageHeader,
        ApplyNewLanguageFailed,

        /// <summary>
        /// Headers are spread among other texts, so their values are not contiguous.
        /// </summary>
        EnemiesLeft,
        PlayerHealth,

        /// <summary>
        /// Main menu panel header
        /// </summary>
        SelectLevelHeader,
        PlayerCoinsLabel,

        /// <summary>
        /// Main menu panel header
        /// </summary>
        WeaponShopHeader,
        WeaponSpecification,
        PlayerBulletsLabel,
        NotImplemented,
        NewWave,
        ChoseGame,
        NoGameAvailable,

        Caption,
        Count,
        Multiplier,
        Total,

        Pause,

        GameOverWin,
        GameOverLoose,

        /// <summary>
        /// Captions and descriptions list Berserk, Warrior, Scout, unlike the CharacterTypes order
        /// of Warrior, Scout, Berserk.
        /// </summary>
        BerserkCaption,
        WarriorCaption,
        ScoutCaption,

        Collect,
        Gems,

        BerserkDesc,
        WarriorDesc,
        ScoutDesc,

        TryToConnect,
        Connected,
        Disconnect,
        ErrorConnect,

        Respawn,

        Cost,
        MaxLevel,

        WooHoo,
        Congrat,
        TrialButton,
        Rewards,
        GameDescriptionNextLevel,
        GameDescriptionContinue
    }
}
