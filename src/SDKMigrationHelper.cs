/*
 * Persistent singleton that links the VR camera to the UI: Awake publishes Instance, Init finds
 * the VRCamera and picks or creates a UI camera, and SetEventSystem swaps the event system's
 * VRInputModule for a VRInputExtensions configured with textures from the camera's
 * VR_canvasUIcontroller. Init must run before SetEventSystem, because both read VRCam. Yaw is kept
 * as a running total on the VRCamera.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class SDKMigrationHelper : MonoBehaviour
{
    public VRCamera VRCam;
    public Transform vrCameraLocal;
    /// <summary>
    /// Set in Awake; with several instances, the last one to wake wins.
    /// </summary>
    public static SDKMigrationHelper Instance;

    public Camera cameraForUI;

    public GameObject ESystem;

	void OnLevelWasLoaded()
    {
    	print("Loaded Scene. Current: "+Application.loadedLevel);
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
		Instance = gameObject.GetComponent<SDKMigrationHelper>();
    }

    public void Init()
    {
        // Uses the first VRCamera found; with none, the next line throws.
        VRCam = FindObjectOfType<VRCamera>();
        DontDestroyOnLoad(VRCam.gameObject);

        vrCameraLocal = VRCam.gameObject.transform;
        // vrCameraLocal must be set first, because GetUICamera may parent a new camera under it.
        cameraForUI = GetUICamera();

        Debug.Log("Device ID: " + SystemInfo.deviceUniqueIdentifier);
    }
    
    IEnumerator GetVRSetup()
    {
        // Polls every frame until vrSetup exists, then keeps it across scene loads.
        while (SyranexController.vrSetup == null)
        {
            Debug.Log("Trying to get vrSetup");
            yield return null;
        }
        Debug.Log("Got vrSetup");
        DontDestroyOnLoad(SyranexController.vrSetup);

        Debug.Log(SyranexController.vrSetup);
    }

    public void SetEventSystem(GameObject esys)
    {
        ESystem = esys;
        // Destroy takes effect at the end of the frame, so the old module is briefly present
        // beside the new component.
        Destroy(esys.GetComponent<VRInputModule>());
        esys.AddComponent<VRInputExtensions>();
        var vres = esys.GetComponent<VRInputExtensions>();
        vres.Init();
        VR_canvasUIcontroller vruicTMP = VRCam.gameObject.GetComponent<VR_canvasUIcontroller>();
        vres.SetProgressBarTexture(vruicTMP.defaultProgressBarTex);
        vres.SetVRpointerTexture(vruicTMP.defaultPointerTex);
        vres.Test();
    }

    IEnumerator GetVRInput()
    {
        if (FindObjectOfType<UnityEngine.EventSystems.EventSystem>() != null)
        {
            yield return new WaitForSeconds(0.01f);
            Debug.Log("Getting EventSystem");
            GameObject eventSystem = FindObjectOfType<UnityEngine.EventSystems.EventSystem>().gameObject;
            // Waits in 0.01 s steps until the module appears. If no EventSystem exists at the
            // start, the coroutine does nothing.
            while (!eventSystem.GetComponent<VRInputModule>())
            {
                yield return new WaitForSeconds(0.01f);
                Debug.Log("Getting VRInputModule");
            }
            
            Destroy(eventSystem.GetComponent<VRInputModule>());

            eventSystem.AddComponent<VRInputExtensions>();
            VRInputExtensions inputExtensions = eventSystem.GetComponent<VRInputExtensions>();
            inputExtensions.Init();

            VR_canvasUIcontroller canvasUIcontroller = VRCam.gameObject.GetComponent<VR_canvasUIcontroller>();

            inputExtensions.SetProgressBarTexture(canvasUIcontroller.defaultProgressBarTex);
            inputExtensions.SetVRpointerTexture(canvasUIcontroller.defaultPointerTex);
            inputExtensions.Test();
        }
    }

    Camera GetUICamera()
    {
        bool camNotFound = true;

        Camera[] cams = VRCam.gameObject.GetComponentsInChildren<Camera>();
        for(int i = 0; i < cams.Length; i++)
        {
            // A child camera counts as the UI camera when it clears to a solid color and has depth
            // -100.
            if (cams[i].clearFlags == CameraClearFlags.SolidColor && cams[i].depth == -100)
            {
                camNotFound = false;
                return cams[i];
            }
        }
        if(camNotFound)
        {
            // Otherwise a dummy camera prefab is loaded from Resources and placed at the VR
            // camera's local origin.
            GameObject go = Instantiate(Resources.Load("SyranexResources/VR_UI_dummyCamera", typeof(GameObject))) as GameObject;
            go.transform.SetParent(vrCameraLocal);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            return go.GetComponent<Camera>();
        }
        return null;
    }

    public void AddYRotation(float delta)
    {
        // vrCameraLocal is VRCam's own transform, set in Init, so this rotates the camera about
        // world up.
        vrCameraLocal.Rotate(Vector3.up, delta, Space.World);
        VRCam.gameObject.transform.rotation = vrCameraLocal.localRotation;
		// The total is not wrapped: turns of 90 and then 90 give 180, and further turns keep
		// adding. GetYRotation returns this sum, not a value read from the transform.
		VRCam.rotationY += delta;
    }

    public float GetYRotation()
    {
        return VRCam.rotationY;
    }
}
