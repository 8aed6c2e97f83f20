namespace ExampleProject.Enums
{
    /// <summary>
    /// Values with "10-s step" just for logical ordering.
    /// Same values and enums as is located in "EditedContentDatabaseExtension: DatabaseExtensionImageEnumValues => ImageIDs" - DON'T FORGET TO UPDATE THERE
    /// </summary>
    public enum CurrencyTypes
    {
        /// <summary>
        /// Steps of ten leave room to insert a currency between existing ones without renumbering.
        /// </summary>
        CoinsSilver = 10,
        
        CoinsRed = 20,
        CoinsBlue = 30,
        CoinsGreen = 40
    }
}
