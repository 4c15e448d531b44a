// Stand-in for Ultimate Mobile's in-app purchase manager (global namespace): billing connects, but nothing is ever paid or owned.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UM_InAppProduct
{
    public string id { get; set; }
    public string DisplayName { get; set; }
    public string LocalizedPrice { get; set; }
    public float ActualPriceValue { get; set; }
    public string CurrencyCode { get; set; }
}

public class GooglePurchaseTemplate
{
    public string Signature { get; set; }
}

public class UM_PurchaseResult
{
    public UM_PurchaseResult(UM_InAppProduct product, bool isSuccess, int responceCode)
    {
        this.product = product;
        this.isSuccess = isSuccess;
        ResponceCode = responceCode;
    }

    public UM_InAppProduct product { get; }
    public bool isSuccess { get; }
    public int ResponceCode { get; }
    /// <summary>Empty unless a purchase went through, which never happens here.</summary>
    public string TransactionId { get; } = string.Empty;
    public GooglePurchaseTemplate Google_PurchaseInfo { get; }
}

public class UM_BillingConnectionResult
{
    public UM_BillingConnectionResult(bool isSuccess, string message)
    {
        this.isSuccess = isSuccess;
    }

    public bool isSuccess { get; }
}

public class UM_InAppClient
{
    // Google Play billing response codes.
    public const int RESPONSE_USER_CANCELED = 1;
    public const int RESPONSE_BILLING_UNAVAILABLE = 3;

    public event Action<UM_BillingConnectionResult> OnServiceConnected;
    public event Action<UM_PurchaseResult> OnPurchaseFinished;

    public bool IsConnected { get; private set; }

    public void Connect()
    {
        IsConnected = true;
        OnServiceConnected?.Invoke(new UM_BillingConnectionResult(true, "Billing service connected"));
    }

    /// <summary>Every purchase is answered as not paid: cancelled, or billing unavailable when not connected.</summary>
    public void Purchase(string productId)
    {
        var product = UM_InAppPurchaseManager.InAppProducts.FirstOrDefault(p => p.id == productId)
                      ?? new UM_InAppProduct { id = productId };
        int code = IsConnected ? RESPONSE_USER_CANCELED : RESPONSE_BILLING_UNAVAILABLE;
        Debug.Log("[UM_InAppPurchaseManager] Purchase " + productId + " not paid, response " + code);
        OnPurchaseFinished?.Invoke(new UM_PurchaseResult(product, false, code));
    }

    public bool IsProductPurchased(UM_InAppProduct product) => false;

    public void RestorePurchases()
    {
        Debug.Log("[UM_InAppPurchaseManager] RestorePurchases: nothing is owned");
    }
}

public static class UM_InAppPurchaseManager
{
    public static UM_InAppClient Client { get; } = new UM_InAppClient();

    /// <summary>The store's product list; the host registers the products it sells.</summary>
    public static List<UM_InAppProduct> InAppProducts { get; } = new List<UM_InAppProduct>();
}
