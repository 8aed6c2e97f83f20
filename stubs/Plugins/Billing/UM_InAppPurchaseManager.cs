// Stand-in for the billing plugin's cross-platform store: it connects, but every purchase and restore ends unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store. Answers come on a later frame from a coroutine on this object, as from a real store.
/// Init connects, then restores nothing (isSuccess false); Purchase ends with isSuccess false.
/// </summary>
public class UM_InAppPurchaseManager : MonoBehaviour
{
    public static UM_InAppPurchaseManager Instance { get; private set; }

    public static event Action<UM_BillingConnectionResult> OnBillingConnectFinishedAction;
    public static event Action<UM_BaseResult> OnPurchasesRestoreFinishedAction;
    public static event Action<UM_PurchaseResult> OnPurchaseFlowFinishedAction;

    /// <summary>The products configured for the store, as the plugin's settings would list them.</summary>
    public List<UM_InAppProduct> InAppProducts = new List<UM_InAppProduct>();

    public bool IsInited { get; private set; }

    private bool connecting;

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

    public void Init()
    {
        if (IsInited || connecting)
        {
            return;
        }
        connecting = true;
        StartCoroutine(Connect());
    }

    public void Purchase(string productId)
    {
        StartCoroutine(PurchaseFlow(productId));
    }

    /// <summary>The store keeps no local purchase records, so there is nothing to delete.</summary>
    public void DeleteNonConsumablePurchaseRecord(UM_InAppProduct product)
    {
    }

    private IEnumerator Connect()
    {
        yield return null;
        connecting = false;
        IsInited = true;
        Debug.Log("UM_InAppPurchaseManager: billing connected.");
        OnBillingConnectFinishedAction?.Invoke(new UM_BillingConnectionResult(true));
        // After connecting, the store restores the purchases it knows of: none.
        yield return null;
        Debug.Log("UM_InAppPurchaseManager: restore finished, nothing bought.");
        OnPurchasesRestoreFinishedAction?.Invoke(new UM_BaseResult(false));
    }

    private IEnumerator PurchaseFlow(string productId)
    {
        yield return null;
        Debug.Log("UM_InAppPurchaseManager: purchase of " + productId + " ended unpaid.");
        GooglePurchaseTemplate info = new GooglePurchaseTemplate();
        info.originalJson = string.Empty;
        OnPurchaseFlowFinishedAction?.Invoke(new UM_PurchaseResult(false, info));
    }
}
