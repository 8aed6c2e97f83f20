/*
 * Drives a world-space aim marker and a reload fill image. The marker spins while not reloading.
 * It is unparented at Start so it no longer follows its owner's transform, and it is destroyed
 * together with its owner.
 */
using UnityEngine;
using UnityEngine.UI;
using ExampleProject.Data;

public class FireRangeIndicatorController : MonoBehaviour {

    public Transform QuadWithAIMIndicator;
    public Material Aim;
    public Material Reload;
    public Image Image;
    bool reloading;


    void Start()
    {
        QuadWithAIMIndicator.SetParent(null);
        QuadWithAIMIndicator.gameObject.SetActive(false);
    }


    internal void SetAim(bool aimEnabled, Vector3 aimPosition, Vector3 cameraPosition)
    {
        QuadWithAIMIndicator.gameObject.SetActive(aimEnabled);

        QuadWithAIMIndicator.position = aimPosition;

        float angle = 0;
        if (!reloading)
            angle = Time.time * 360f;
        

        QuadWithAIMIndicator.rotation = Quaternion.LookRotation(aimPosition - cameraPosition) * Quaternion.AngleAxis(angle, Vector3.forward);
    }

    public void UpdateReloadProgress(float? reloadingProgress)
    {
        // Any progress below 1 shows the reload material and fill; null or 1 restores the full aim
        // image.
        reloading = reloadingProgress.HasValue && reloadingProgress.Value < 1;
        Image.material = reloading ? Reload : Aim;
        Image.fillAmount = reloading ? reloadingProgress.Value : 1;
    }

    void OnDestroy()
    {
        if (QuadWithAIMIndicator)
            Destroy(QuadWithAIMIndicator.gameObject);
    }
}
