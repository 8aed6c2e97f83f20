/*
 * Static purchase state plus a component kept across scene loads, on which Start sets IsPurchased
 * to true. OnPurchaseFlowFinishedAction raises OnPurchaseSuccessful only for a successful result.
 * In Update, Space destroys scene objects and loads scene index 1.
 */
using UnityEngine;
using System;

public class PurchaseCheck : MonoBehaviour
{
    public static bool IsPurchased;

    public static PurchaseCheck Instance;

    /// <summary>
    /// Starts with an empty handler, so raising the event needs no null check.
    /// </summary>
    public static event Action OnPurchaseSuccessful = () => { };

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            // Destroy(this) removes only this component, not its GameObject.
            Destroy(this);
        }
    }

    void Start()
    {
        IsPurchased = true;
        DontDestroyOnLoad(gameObject);
    }

    public static void OnPurchaseFlowFinishedAction(UM_PurchaseResult result)
    {
        if (result.isSuccess)
        {
            Debug.Log("OnPurchaseSuccessful");
            OnPurchaseSuccessful();
        }
    }



    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Space))
        {
            SyranexTrial2.DestroySceneObjects();
            ExampleProject.FlowController.DestroyScene();
            Application.LoadLevel(1);
        }
        
    }
}
