/*
 * Serializable bundle of NGUI references for one purchase button. The methods switch it between
 * three states: hidden, shown but disabled with a message, or enabled with a price. The message
 * and the real-money price share one label. Game-currency prices use a separate label plus a coin
 * or buck icon.
 */
using System;
using UnityEngine;

[Serializable]
public class BuyButtonGuiReferences {
	public UIButton Button;
	public UILabel GameCurrencyPriceLabel;
	public UILabel RealMoneyPriceLabel;
	public GameObject CoinIcon;
	public GameObject BuckIcon;

	private UISprite buttonSpriteComponent;

	/// <summary>
	/// Fetched from the button's GameObject on first read and cached after that, so Button must be
	/// assigned before the first access.
	/// </summary>
	public UISprite ButtonSpriteComponent {
		get {
			if( buttonSpriteComponent == null )
				buttonSpriteComponent = Button.GetComponent<UISprite>();
			return buttonSpriteComponent;
		}
	}

	public void HideButton() {
		Button.gameObject.SetActive(false);
	}

	/// <summary>
	/// The message reuses RealMoneyPriceLabel, so both icons and the game-currency label are hidden
	/// to leave only the text showing.
	/// </summary>
	public void DisableButton(string disabledMessage) {
		Button.gameObject.SetActive(true);
		Button.isEnabled = false;
		CoinIcon.SetActive(false);
		BuckIcon.SetActive(false);
		GameCurrencyPriceLabel.gameObject.SetActive(false);
		RealMoneyPriceLabel.gameObject.SetActive(true);
		RealMoneyPriceLabel.text = disabledMessage;
	}

	public void SetPrice(ShopCharacter.ItemData purchaseInfo){
		// The numeric price is turned into text with the default ToString, so it shows without
		// currency formatting.
		SetPrice(purchaseInfo.priceType, purchaseInfo.price.ToString());
	}

	/// <summary>
	/// Exactly one price label ends up active. For Buck or Coin, only the matching icon is shown;
	/// for RealMoney, the price string is shown as given and both icons are hidden.
	/// </summary>
	public void SetPrice(Purchases.CurrencyType priceType, string price) {
		enableButton();
		if( priceType != Purchases.CurrencyType.RealMoney ) {
			RealMoneyPriceLabel.gameObject.SetActive(false);
			BuckIcon.SetActive( priceType == Purchases.CurrencyType.Buck);
			CoinIcon.SetActive(priceType == Purchases.CurrencyType.Coin);
			GameCurrencyPriceLabel.gameObject.SetActive(true);
			GameCurrencyPriceLabel.text = price;
		} else {
			GameCurrencyPriceLabel.gameObject.SetActive(false);
			BuckIcon.SetActive(false);
			CoinIcon.SetActive(false);
			RealMoneyPriceLabel.gameObject.SetActive(true);
			RealMoneyPriceLabel.text = price;
		}	
	}

	private void enableButton() {
		Button.gameObject.SetActive(true);
		Button.isEnabled = true;
	}
}
