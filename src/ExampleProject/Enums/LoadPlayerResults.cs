namespace ExampleProject.Enums
{
    /// <summary>
    /// Supplementary enum containing the result of the loading method, may be useful when working with local storage
    /// </summary>
    public enum LoadPlayerResults
    {
        /// <summary>
        /// OK is zero, so an uninitialized result counts as success.
        /// </summary>
        OK,
        PlayerNotFound,
        UnknownError
    };
}
