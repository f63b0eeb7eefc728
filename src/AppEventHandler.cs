/*
 * A MonoBehaviour singleton that wires Bridge's store, billing and incentivized-ad callbacks in
 * Awake. On a completed purchase it grants the product and raises its own events. It re-raises app
 * resume as OnApplicationDidBecameActive. Static helpers track the bundle version, a race counter
 * kept in PlayerPrefs and the advertising timestamp.
 */
using System;
using UnityEngine;
using AlleTro;
using Purchases;

public class AppEventHandler : MonoBehaviour
{
    public const string NoAdsProductId = "com.lc.samurai.assassin.free.noads";
    public const string Coinsx2ProductId = "com.lc.samurai.assassin.free.coinsx2";

    /// <summary>
    /// Set in Awake, so the most recent instance to wake replaces any earlier one.
    /// </summary>
    public static AppEventHandler Instance { get; private set; }

    public static int[] AchievementPoints = { 1000, 5000, 10000, 25000, 50000 };
    public static string[] Achievements = { "achievement_1000m", "achievement_5000m", "achievement_10000m", "achievement_25000m", "achievement_50000m" };
    public static int RacesBetweenAds = 3;
    private static float advertisingTime;

    public event Action OnApplicationDidBecameActive;
    public event Action OnPlayerMadeAPurchase;
    public event Action<bool> OnTransactionFinished;

    void Awake()
    {
        Instance = this;
        Bridge.addEventListener(Bridge.ProductPurchased);
        Bridge.OnTransactionComplete += onTransactionComplete;
        Bridge.addEventListener(Bridge.BillingSetupFinished);
        Bridge.OnBillingConnected += onBillingConnected;
        Bridge.setDisplayListenerHeyzapAds(Bridge.IncentivizedAdDisplayListenerHeyzap);
        Bridge.IncentivizedAdDisplayListenerDelegate += onIncentivizedAd;
        // The handlers are attached before the store loads and Game Center starts.
        Bridge.loadStore();
        Bridge.initGameCenterManager();
    }

    void OnDestroy()
    {
        Bridge.removeEventListener(Bridge.ProductPurchased);
        Bridge.OnTransactionComplete -= onTransactionComplete;
        Bridge.OnBillingConnected -= onBillingConnected;
        Bridge.IncentivizedAdDisplayListenerDelegate -= onIncentivizedAd;
    }

    void OnApplicationPause(bool paused)
    {
        // Unity passes false on resume, so only coming back to the foreground raises the event.
        if (!paused && OnApplicationDidBecameActive != null)
            OnApplicationDidBecameActive();
    }

    private void onBillingConnected(bool connected)
    {
        // Product details are requested only after billing reports a connection.
        if (connected)
            Bridge.RetrieveProducDetails();
    }

    private void onTransactionComplete(string error, string productId, string result, bool success)
    {
        // The buying flag is cleared on success and failure alike, before any grant runs.
        if (ShopCharacter.instance != null)
            ShopCharacter.instance.buying = false;
        if (success)
        {
            grant(productId);
            if (OnPlayerMadeAPurchase != null)
                OnPlayerMadeAPurchase();
        }
        else
        {
            GameData.SaveBuyingNutsFromSaveMe(false);
        }
        if (OnTransactionFinished != null)
            OnTransactionFinished(success);
    }

    /// <summary>
    /// Packs grant their contents; coin and buck packs and consumable packs are consumed so they
    /// can be bought again.
    /// </summary>
    private void grant(string productId)
    {
        // Product ids are checked in a set order: packs first, then coin packs, buck packs,
        // no-ads, coins x2, vehicles and characters.
        PurchasesManager purchases = PurchasesManager.Instance;
        Pack pack = purchases.GetPackWithId(productId);
        // FindIndex gives -1 when no vehicle or character has this id, so those branches are
        // skipped.
        int vehicle = Array.FindIndex(purchases.Vehicles, vehicleData => vehicleData.ProductId == productId);
        int character = Array.FindIndex(purchases.Characters, characterData => characterData.ProductId == productId);
        bool consume = true;
        if (pack != null)
        {
            pack.OnPackBought();
            // A pack decides for itself whether it is consumed.
            consume = pack.IsConsumable;
        }
        else if (Array.Exists(purchases.CoinPacks, coinPack => coinPack.Id == productId))
            ShopCharacter.instance.BuyPackCoins(productId);
        else if (Array.Exists(purchases.BuckPacks, buckPack => buckPack.Id == productId))
            ShopCharacter.instance.BuyPackBills(productId);
        else
        {
            // No-ads, coins x2, unlocks and unmatched ids are never consumed.
            consume = false;
            if (productId == NoAdsProductId)
                ShopCharacter.instance.BuyNoAds();
            else if (productId == Coinsx2ProductId)
                ShopCharacter.instance.BuyCoinsx2();
            else if (vehicle >= 0)
                purchases.UnlockVehicle(vehicle);
            else if (character >= 0)
                purchases.UnlockCharacter(character);
        }
        if (consume)
            Bridge.Consume(productId);
        // Game data is saved after every grant, even when no branch matched.
        GameData.SaveToDisk();
    }

    private void onIncentivizedAd(string state, string tag)
    {
        // Any state other than a completed result is ignored, so an unfinished video grants
        // nothing.
        if (state != "incentivized_result_complete")
            return;
        if (tag == "free-box")
            ShopCharacter.instance.UseFreeBox();
        else if (tag == "save-me")
            GUICallbacks.instance.OnGPSaveMeVideoComplete();
    }

    /// <summary>
    /// True on the first run of a version other than the stored one; false when none is stored.
    /// </summary>
    public static bool FirstTimeNewVersion()
    {
        string stored = GameData.LoadBundleVersion();
        // With stored "" the result is false. With stored "1.0" and a current "1.1" it is true.
        // With matching versions it is false.
        return stored != string.Empty && stored != AppEventHandlerData.Instance.BundleVersion;
    }

    public static void UpdateToNewVersion()
    {
        // After this save, FirstTimeNewVersion returns false until the version changes again.
        GameData.SaveBundleVersion(AppEventHandlerData.Instance.BundleVersion);
        GameData.SaveToDisk();
    }

    public static bool IsPlayerGameCenterAuthenticated()
    {
        return Bridge.IsPlayerConnected;
    }

    public static int GetAddRaces()
    {
        return PlayerPrefs.GetInt("AddRaces", 0);
    }

    public static void UpdateAddRaces()
    {
        // This is a read-then-write of the stored count; a missing key counts as 0, so the first
        // call stores 1.
        PlayerPrefs.SetInt("AddRaces", GetAddRaces() + 1);
    }

    public static void ResetAddRaces()
    {
        PlayerPrefs.SetInt("AddRaces", 0);
    }

    public static void ResetAdvertisingTimer()
    {
        // Uses real time since startup, which keeps running while the game's time scale is
        // changed.
        advertisingTime = Time.realtimeSinceStartup;
    }
}
