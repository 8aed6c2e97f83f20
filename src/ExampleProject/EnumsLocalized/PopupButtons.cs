namespace ExampleProject.EnumsLocalized
{
    /// <summary>
    /// Supporting class to make localization easier. Using this enum as ES3LocalizIds for buttons. Subclass of LocalizationIds class.
    /// </summary>
    public enum PopupButtons
    {
        /// <summary>
        /// OK is zero, the default; values run 0 to 5.
        /// </summary>
        OK,
        Cancel,
        Retry,
        Close,
        Yes,
        No
    }
}
