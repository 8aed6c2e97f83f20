/*
 * Connection states are numbered 0 to 2, and the default value is Disconnect.
 */
namespace ExampleProject.Enums
{
    public enum ConnectState
    {
        Disconnect,
        TryToConnect,
        Connected
    }
}
