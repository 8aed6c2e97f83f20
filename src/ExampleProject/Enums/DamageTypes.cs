namespace ExampleProject.Enums
{
    /// <summary>
    /// same data is in "EditedContentDatabaseExtension: DatabaseExtensionImageEnumValues => DamageTypes" - DON'T FORGET TO UPDATE THERE. Seems some common place for key values should be implemented. Values with "10-s step" just for logical ordering
    /// </summary>
    public enum DamageTypes
    {
        /// <summary>
        /// Steps of ten allow inserting a damage type between two others without shifting values.
        /// </summary>
        Physical = 10,
        
        Fire = 20,
        Lighting = 30,
        
        Frost = 40,
        Poison = 50
    }
}
