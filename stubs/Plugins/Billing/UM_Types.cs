// Stand-in for the billing plugin's product and result types: plain values handed to the store's events.
using System;

/// <summary>A store product: its id and the price text the store shows.</summary>
[Serializable]
public class UM_InAppProduct
{
    public string id = string.Empty;
    public string LocalizedPrice = string.Empty;
}

public class UM_BaseResult
{
    public UM_BaseResult(bool isSuccess)
    {
        this.isSuccess = isSuccess;
    }

    public bool isSuccess { get; private set; }
}

public class UM_BillingConnectionResult : UM_BaseResult
{
    public UM_BillingConnectionResult(bool isSuccess) : base(isSuccess)
    {
    }
}

public class UM_PurchaseResult : UM_BaseResult
{
    public UM_PurchaseResult(bool isSuccess, GooglePurchaseTemplate purchaseInfo) : base(isSuccess)
    {
        Google_PurchaseInfo = purchaseInfo;
    }

    /// <summary>The Google receipt of the purchase; never null, its originalJson empty when unpaid.</summary>
    public GooglePurchaseTemplate Google_PurchaseInfo { get; private set; }
}
