/*
 * Shows one ShopBannerController's offer as a panel with its price, an owned message and a buy
 * button. The state is refreshed on enable, and the panel listens to the banner's result for the
 * purchase it starts.
 */
using UnityEngine;

public class OfferController : MonoBehaviour {
    [SerializeField] private ShopBannerController referencedBanner;
    [SerializeField] private GameObject ownedMessage;
    [SerializeField] private UIButton buyButton;
    [SerializeField] private UILabel price;

    private void OnEnable() {
        price.text = referencedBanner.BannerPrice;
        ownedMessage.SetActive(!referencedBanner.IsBannerAvailable());
        buyButton.enabled = referencedBanner.IsBannerAvailable();
    }

    public void OnBuyClicked() {
        referencedBanner.OnTransactionFinished += OnTransactionFinished;
        referencedBanner.OnBuyClicked();
    }

    /// <summary>
    /// Unsubscribes itself, so only the result of the purchase started here updates this panel.
    /// </summary>
    public void OnTransactionFinished(bool purchased) {
        ownedMessage.SetActive(purchased);
        buyButton.enabled = !purchased;
        referencedBanner.OnTransactionFinished -= OnTransactionFinished;
    }
}
