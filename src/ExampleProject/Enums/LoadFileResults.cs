namespace ExampleProject.Enums
{
    /// <summary>
    /// Supplementary enum containing the result of the loading method, may be useful when working with local storage
    /// </summary>
    public enum LoadFileResults
    {
        /// <summary>
        /// OK is zero, so a default result reads as success.
        /// </summary>
        OK,
        FileNotFound
    };
}
