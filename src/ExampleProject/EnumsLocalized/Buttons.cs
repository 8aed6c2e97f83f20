namespace ExampleProject.EnumsLocalized
{
    /// <summary>
    /// Supporting class to make localization easier. Using this enum as ES3LocalizIds for buttons. Subclass of LocalizationIds class.
    /// </summary>
    public enum Buttons
    {
        /// <summary>
        /// Implicit values from zero, so inserting a member shifts every later key value; add new
        /// buttons at the end.
        /// </summary>
        Play,
        LoadGame,
        Close,
        Quest,
        CreatePlayer,
        Cancel,
        EndGame,
        LoadPlayer,
        Quests,
        Language,
        ChangeLanguage,
        GenerateName,
        RestartGame,
        SelectLevel,
        StartGame,
        MainMenu,
        Buy,
        Upgrade,
        WeaponShop,
        Settings,
        Upgrades,
        Map,
        SurvivalMode,
        MultiplayerOn,
        SinglePlayer,
        Connect,
        Next,
        Previous,

        Continue,
        MapMarkerWithStartedMultiplayerGame,
        PlayAgain,
        PlayAgainNextLevel
    }
}
