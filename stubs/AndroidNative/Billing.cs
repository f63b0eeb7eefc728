// Stand-in for Stan's Android Native billing (AndroidInAppPurchaseManager and its templates): connects, has no price details, answers every purchase unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class BillingResponseCodes
{
    public const int BILLING_RESPONSE_RESULT_OK = 0;
    public const int BILLING_RESPONSE_RESULT_USER_CANCELED = 1;
    public const int BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE = 3;
    public const int BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE = 4;
    public const int BILLING_RESPONSE_RESULT_DEVELOPER_ERROR = 5;
    public const int BILLING_RESPONSE_RESULT_ERROR = 6;
    public const int BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED = 7;
    public const int BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED = 8;
    public const int IABHELPER_USER_CANCELLED = -1005;
}

public class BillingResult
{
    public int response;
    public string message;
    public GooglePurchaseTemplate purchase;

    public BillingResult(int response, string message = "", GooglePurchaseTemplate purchase = null)
    {
        this.response = response;
        this.message = message;
        this.purchase = purchase;
    }

    public bool isSuccess { get { return response == BillingResponseCodes.BILLING_RESPONSE_RESULT_OK; } }
    public bool IsSuccess { get { return isSuccess; } }
    public GooglePurchaseTemplate Purchase { get { return purchase; } }
}

public class GooglePurchaseTemplate
{
    public string SKU;
    public string OriginalJson;
    public string Signature;
}

public class GoogleProductTemplate
{
    public string SKU;
    public string Title;
    public string Description;
    public string LocalizedPrice;
    public float Price;
    public long PriceAmountMicros;
    public string PriceCurrencyCode;
    public string OriginalJson;
}

public class AndroidInventory
{
    /// <summary>Products with price details; empty, as this store has none (a test may add some).</summary>
    public List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();
    public List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();

    public GoogleProductTemplate GetProductDetails(string SKU) { return Products.Find(p => p.SKU == SKU); }
    public bool IsProductPurchased(string SKU) { return Purchases.Exists(p => p.SKU == SKU); }
}

public class AndroidInAppPurchaseManager
{
    public static event Action<BillingResult> ActionBillingSetupFinished = delegate { };
    public static event Action<BillingResult> ActionRetrieveProducsFinished = delegate { };
    public static event Action<BillingResult> ActionProductPurchased = delegate { };
    public static event Action<BillingResult> ActionProductConsumed = delegate { };

    static AndroidInAppPurchaseManager instance;
    public static AndroidInAppPurchaseManager Instance { get { return instance ?? (instance = new AndroidInAppPurchaseManager()); } }
    public static AndroidInAppPurchaseManager Client { get { return Instance; } }

    internal static void Reset()
    {
        instance = null;
        ActionBillingSetupFinished = ActionRetrieveProducsFinished = ActionProductPurchased = ActionProductConsumed = delegate { };
    }

    public AndroidInventory Inventory = new AndroidInventory();
    public List<string> ProductIds = new List<string>();
    public bool IsConnected { get; private set; }
    public bool IsInventoryLoaded { get; private set; }
    bool connecting;

    public void AddProduct(string SKU) { if (!ProductIds.Contains(SKU)) ProductIds.Add(SKU); }

    public void LoadStore()
    {
        if (IsConnected || connecting) return;
        connecting = true;
        // Setup always reports OK on a later frame. The real client connects to Google Play
        // billing and can report a failure such as BILLING_UNAVAILABLE.
        PluginStandIns.Later(() =>
        {
            connecting = false;
            IsConnected = true;
            ActionBillingSetupFinished(new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_OK, "Setup successful."));
        });
    }

    public void RetrieveProducDetails()
    {
        // Marks the inventory loaded but fills neither Products nor Purchases. Google Play would
        // return details for ProductIds and the purchases the user owns.
        PluginStandIns.Later(() =>
        {
            IsInventoryLoaded = true;
            ActionRetrieveProducsFinished(new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_OK, "Inventory refresh done."));
        });
    }

    public void Purchase(string SKU)
    {
        Debug.Log("[Store] Purchase " + SKU + " (unpaid)");
        var p = new GooglePurchaseTemplate { SKU = SKU, OriginalJson = "{\"productId\":\"" + SKU + "\"}", Signature = string.Empty };
        // Every purchase ends with USER_CANCELED, carrying a record with an empty signature, and
        // nothing is added to Inventory. Google Play would show its purchase flow and report the
        // user's real outcome.
        PluginStandIns.Later(() => ActionProductPurchased(new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED, "User canceled.", p)));
    }

    public void Consume(string SKU)
    {
        PluginStandIns.Later(() =>
        {
            var p = Inventory.Purchases.Find(x => x.SKU == SKU);
            if (p == null)
            {
                ActionProductConsumed(new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED, "Item not owned.", new GooglePurchaseTemplate { SKU = SKU }));
                return;
            }
            Inventory.Purchases.Remove(p);
            ActionProductConsumed(new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_OK, "Success", p));
        });
    }
}
