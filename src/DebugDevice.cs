using UnityEngine;

public class DebugDevice : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Writes the device identifier to the log once, when the component starts.
        Debug.Log("DeviceID: " + SystemInfo.deviceUniqueIdentifier);
	}
}
