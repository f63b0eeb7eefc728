/*
 * Runs an in-app purchase banner. A button opens a panel that scales in, logs an analytics screen
 * and shows the localized price. Buying starts a store purchase and waits for the app-wide
 * transaction event. The result is then passed on through OnTransactionFinished. The button is
 * shown only while the product can still be bought (it is consumable or still available) and has
 * not been forced off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopBannerController : MonoBehaviour {
    public delegate void TransactionFinished(bool purchased);
    /// <summary>
    /// Starts with an empty delegate so the event can be raised without a null check.
    /// </summary>
    public event TransactionFinished OnTransactionFinished = delegate { };

	[SerializeField] private GameObject panel;
	[SerializeField] private TweenScale bannerScaleTweener;
	[SerializeField] private UILabel priceLabel;
	[SerializeField] private UIButton showBannerButton;
	[SerializeField] private GameObject buttonDecoration;
	[SerializeField] private string productId;
	[SerializeField] private BannerType bannerType;
    [SerializeField] private bool isConsumiblePurchase;

	private bool forceDisable;
    /// <summary>
    /// Analytics screen name for each of the four banner types.
    /// </summary>
    private Dictionary<BannerType, string> bannerAnalyticsScreenName = new Dictionary<BannerType, string> {
        { BannerType.Cars, "BannerVehicles" },
        { BannerType.Skins, "BannerCharacters" },
        { BannerType.Starter, "BannerStarter" },
        { BannerType.Boost, "BannerBoost" }
    };

    private void Start() {
		panel.SetActive(false);
		// Runs after the scale tween ends in either direction. See onTweenerFinished.
		bannerScaleTweener.AddOnFinished(new EventDelegate.Callback(onTweenerFinished));
    }

	private void OnEnable() {
        bool enablePurchase = (isConsumiblePurchase || IsBannerAvailable()) && !forceDisable;
		showBannerButton.gameObject.SetActive( enablePurchase );
		if( buttonDecoration != null )
			buttonDecoration.SetActive( enablePurchase );

        if (enablePurchase) {
            TweenPosition tweenPosition = showBannerButton.GetComponent<TweenPosition>();
            if (tweenPosition != null)
                tweenPosition.PlayForward();
        }
	}

    /// <summary>
    /// Resets the button's slide-in tween so it plays again on the next enable.
    /// </summary>
    private void OnDisable() {
		bool enablePurchase = (isConsumiblePurchase || IsBannerAvailable()) && !forceDisable;
        if (enablePurchase && showBannerButton != null) {
            TweenPosition tweenPosition = showBannerButton.GetComponent<TweenPosition>();
            if (tweenPosition != null)
                tweenPosition.ResetToBeginning();
        }
	}

	public void OnShowBannerButtonClicked() {
		bannerScaleTweener.PlayForward();
		panel.SetActive(true);
        AlleTro.Bridge.logScreenGoogleAnalytics(bannerAnalyticsScreenName[bannerType], null);
		priceLabel.text = AlleTro.Bridge.getProductLocalizedPrice(productId);
	}

	public void OnCloseBannerButtonClicked() {
		bannerScaleTweener.PlayReverse();
	}

	public void OnBuyClicked() {
		// This handler subscribes only for the pending purchase and unsubscribes itself after the
		// result; a second press while one is pending keeps a single subscription.
		AppEventHandler.Instance.OnTransactionFinished -= onTransactionFinished;
		AppEventHandler.Instance.OnTransactionFinished += onTransactionFinished;
        if (ShopCharacter.instance != null)
            ShopCharacter.instance.buying = true;
		AlleTro.Bridge.buyProduct(productId);
	}

	/// <summary>
	/// On success the banner closes and its button is hidden, and subscribers are told the result
	/// in every case.
	/// </summary>
	private void onTransactionFinished(bool succeded) {
        if( succeded )
            onProductBought();

        OnTransactionFinished(succeded);
        AppEventHandler.Instance.OnTransactionFinished -= onTransactionFinished;
    }

	private void onProductBought() {
		OnCloseBannerButtonClicked();
		showBannerButton.gameObject.SetActive(false);
		if( buttonDecoration != null )
			buttonDecoration.SetActive(false);
	}

	/// <summary>
	/// A scale below 1 means the reverse tween from closing has finished, so the panel is hidden
	/// only then.
	/// </summary>
	private void onTweenerFinished() {
		if( bannerScaleTweener.gameObject.transform.localScale.x < 1 )
			panel.SetActive(false);
	}

	/// <summary>
	/// Without a ShopCharacter the banner counts as available. Starter banners depend on whether
	/// the starter pack is unlocked. All other types depend on whether every player is unlocked.
	/// </summary>
	public bool IsBannerAvailable() {
		if( ShopCharacter.instance == null )
			return true;

        if (bannerType == BannerType.Starter) {
            return !ShopCharacter.Instance.IsStarterPackUnlocked();
        }
		return !ShopCharacter.instance.AllPlayersUnlocked();
	}

	/// <summary>
	/// The flag is stored so that OnEnable and OnDisable respect it later. Turning it off shows the
	/// button again only if a purchase is still possible.
	/// </summary>
	public void ForceDisableIf(bool condition) {
		if( condition ) {
			showBannerButton.gameObject.SetActive(false);
			if( buttonDecoration != null )
				buttonDecoration.SetActive(false);
		}
		else {
			showBannerButton.gameObject.SetActive(isConsumiblePurchase || IsBannerAvailable());
			if( buttonDecoration != null )
				buttonDecoration.SetActive(isConsumiblePurchase || IsBannerAvailable());
		}

		forceDisable = condition;
	}

	public string BannerPrice { get {
		return AlleTro.Bridge.getProductLocalizedPrice(productId);
	} }

	public bool IsBannerOpen { get {
		return panel.activeInHierarchy;
	} }

    private enum BannerType {
        Skins, Cars, Starter, Boost
    }
}
