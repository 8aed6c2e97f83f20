/*
 * Player creation outcomes; OK is zero, so a default value reads as success.
 */
namespace ExampleProject.Enums
{
    public enum CreatePlayerResults
    {
        OK,
        RequestedPlayerNameIsBusy,
        SaveToLocalStorageError
    }
}
