// Stand-in for the billing plugin's Android store: its inventory holds no purchases.
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : MonoBehaviour
{
    public static AndroidInAppPurchaseManager Instance { get; private set; }

    public AndroidInventory Inventory { get; private set; } = new AndroidInventory();

    private void Awake()
    {
        if (Instance != null && !ReferenceEquals(Instance, this))
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private void OnDestroy()
    {
        if (ReferenceEquals(Instance, this))
        {
            Instance = null;
        }
    }
}

/// <summary>What the Android store knows was bought: nothing.</summary>
public class AndroidInventory
{
    public List<GooglePurchaseTemplate> Purchases { get; } = new List<GooglePurchaseTemplate>();
}

/// <summary>A Google Play receipt.</summary>
public class GooglePurchaseTemplate
{
    public string originalJson = string.Empty;
}
