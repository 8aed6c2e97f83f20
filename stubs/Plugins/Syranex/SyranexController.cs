// Stand-in for the VR SDK's controller: only the VR set-up object that SDKMigrationHelper waits for.
using UnityEngine;

public static class SyranexController
{
    /// <summary>The SDK's VR set-up object; nothing in this stand-in creates one.</summary>
    public static GameObject vrSetup;
}
