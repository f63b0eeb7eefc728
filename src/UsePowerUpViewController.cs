/*
 * This drives a pre-race panel for three power-ups: nitro, shield and multiplier. Each shows its
 * owned count, its price, and either a use or a buy button. StartPanelPowerUps resets colours and
 * rays, fills prices from ShopCharacter, sets upgrade levels for the selected car, then refreshes
 * all three. Using one runs ShopCharacter's coroutine, plays a sound, updates the upgrade display,
 * marks the background and refreshes. Buying buys one and uses it only if the purchase succeeds.
 */
using UnityEngine;

public class UsePowerUpViewController : MonoBehaviour {

	[System.Serializable]
	public class PowerUp
	{
		/// <summary>
		/// These are the widgets for one power-up row. Every field must be assigned, since the code
		/// reads each one without null checks.
		/// </summary>
		public UIButton useButton;
		public UIButton buyButton;
		public UILabel price;
		public UILabel amount;
		public UISprite background;
		public UILabel useButtonText;
		public UILabel buyButtonText;
		public UISprite buyButtonIcon;
		public GUIRotation[] rays;
	}
	
	[SerializeField]private PowerUp nitro;
	[SerializeField]private PowerUp shield;
	[SerializeField]private PowerUp multiplier;

	[Space(10)][SerializeField]private Color backgroundNormalColor;
	[SerializeField]private Color backgroundUsedColor;
	[SerializeField]private Color amountNormalColor;
	[SerializeField]private Color amountNoMoreColor;
	[SerializeField]private Color buttonTextDisabledColor;
	
	/// <summary>
	/// This fixed order of nitro, shield and multiplier is only used for the colour reset loop.
	/// </summary>
	private PowerUp[] powerUps;
	private static UsePowerUpViewController instance;

	#region publicProperties
	public static UsePowerUpViewController Instance
	{
		get{ return instance; }
	}

	#endregion

	void Awake()
	{
		instance = this;
	}

	void Start () {
		powerUps = new PowerUp[3]{nitro, shield, multiplier};
		upgradesPowerUpController = this.GetComponent<UpgradesPowerUpController>();
		// The designer's nitro use-text colour becomes the enabled colour that StartPanelPowerUps
		// restores on every row.
		buttonTextEnabledColor = nitro.useButtonText.color;
	}

	void OnEnable(){
		// On first activation OnEnable runs before Start, so this builds the array and caches
		// early, for calls made before Start. Start then rebuilds them with the same values.
		if (powerUps == null) {
			powerUps = new PowerUp [3] {nitro, shield, multiplier};
			upgradesPowerUpController = this.GetComponent<UpgradesPowerUpController> ();
			buttonTextEnabledColor = nitro.useButtonText.color;
		}
	}
	
	public void StartPanelPowerUps()
	{
		for(int i = 0; i<powerUps.Length; i++)
		{
			powerUps[i].background.color = backgroundNormalColor;
			// Disabled greys set by UpdateUseBuyButtons are undone only here.
			powerUps[i].useButtonText.color = buttonTextEnabledColor;
			powerUps[i].buyButtonText.color = buttonTextEnabledColor;
			powerUps[i].buyButtonIcon.color = buttonTextEnabledColor;
			
			// Rays turned on by a use are switched off again.
			for(int j = 0; j<powerUps[i].rays.Length; j++)
			{
				powerUps[i].rays[j].enabled = false;
			}
		}
		
		// Prepending an empty string turns the price into text.
		nitro.price.text = string.Empty + ShopCharacter.Instance.impulse.price;
		shield.price.text = string.Empty + ShopCharacter.Instance.shield.price;
		multiplier.price.text = string.Empty + ShopCharacter.Instance.fullMultiply.price;
		
		// The vehicle entry is chosen by the selected car's key from ShopCharacter.
		upgradesPowerUpController.SetUpgradeLevels(Purchases.PurchasesManager.Instance.Vehicles[ShopCharacter.Instance.GetSelectedCar()]);
		UpdateAllPowerUps();
	}
	
	//PowerUps
	private void UpdateAllPowerUps()
	{
		UpdateNitro();
		UpdateShield();
		UpdateFullMultiply();
	}

	private string ownText;
	public string OwnText{
		get{
			// The translation is fetched once and cached, then used as a format string for the
			// owned count.
			if(ownText == null){
				ownText = TranslationsManager.Instance.GetTranslationWithFullId("TEXTOS/ITEMS_OWNED");
			}
			return ownText;
		}
	}
	
	private void UpdateNitro()
	{
		bool noMoreOwned = ShopCharacter.Instance.GetImpulsesOwned() == 0;
		// Nitro counts as used up when this race's turbo count equals the car's stored nitro
		// level.
		bool allNitroConsumed = GameController.Instance.raceTapTurbo == GameData.LoadNitroLevel(ShopCharacter.instance.GetSelectedCar());
		nitro.amount.text = string.Format(OwnText, ShopCharacter.Instance.GetImpulsesOwned().ToString());
		UpdateUseBuyButtons(nitro, noMoreOwned, allNitroConsumed);
		ShowAmountLeft(nitro, noMoreOwned);
		UpdateTotalCoins();
	}
	private void UpdateShield()
	{
		bool noMoreOwned = ShopCharacter.Instance.GetShieldsOwned() == 0;
		bool allShieldConusmed = GameController.Instance.raceShieldHits == GameData.LoadShieldLevel(ShopCharacter.instance.GetSelectedCar());
		shield.amount.text = string.Format(OwnText, ShopCharacter.Instance.GetShieldsOwned().ToString());
		UpdateUseBuyButtons(shield, noMoreOwned, allShieldConusmed);
		ShowAmountLeft(shield, noMoreOwned);
		UpdateTotalCoins();
	}
	private void UpdateFullMultiply()
	{
		bool noMoreOwned = ShopCharacter.Instance.GetFullMultiplysOwned() == 0;
		// The multiplier is compared after subtracting 1. For example, a race value of 3 against a
		// level of 2 counts as used up.
		bool allMultiplierConusmed = GameController.Instance.raceMultiplyValue-1 == GameData.LoadMultScoreLevel(ShopCharacter.instance.GetSelectedCar());
		multiplier.amount.text = string.Format(OwnText, ShopCharacter.Instance.GetFullMultiplysOwned().ToString());
		UpdateUseBuyButtons(multiplier, noMoreOwned, allMultiplierConusmed);
		ShowAmountLeft(multiplier, noMoreOwned);
		UpdateTotalCoins();
	}
	
	private void ChangeBackground(PowerUp powerup)
	{
		powerup.background.color = backgroundUsedColor;
		
		for(int i = 0; i<powerup.rays.Length; i++)
		{
			powerup.rays[i].enabled = true;
		}
	}
	
	private void UpdateUseBuyButtons(PowerUp powerup, bool noMoreOwned, bool allPowerUpConsumed)
	{
		// With none owned, the buy button replaces the use button.
		if(noMoreOwned)
		{
			powerup.useButton.gameObject.SetActive(false);
			powerup.buyButton.gameObject.SetActive(true);
		}
		else
		{
			powerup.useButton.gameObject.SetActive(true);
			powerup.buyButton.gameObject.SetActive(false);
		}
		
		// When used up, both buttons are disabled and their texts and icon turn grey.
		powerup.useButton.isEnabled = !allPowerUpConsumed;
		powerup.buyButton.isEnabled = !allPowerUpConsumed;

		if (allPowerUpConsumed) {
			powerup.useButtonText.color = buttonTextDisabledColor;
			powerup.buyButtonText.color = buttonTextDisabledColor;
			powerup.buyButtonIcon.color = buttonTextDisabledColor;
		}
	}
	
	private void ShowAmountLeft(PowerUp powerup, bool noMoreOwned)
	{
		if(noMoreOwned)
		{
			// The owned-count label is hidden when none are owned.
			powerup.amount.gameObject.SetActive(false);
		}
		else 
		{
			powerup.amount.gameObject.SetActive(true);
		}
	}

	static private void UpdateTotalCoins(){
	}

	//USE
	private const string useItemSoundName = "UseItem";
	private UpgradesPowerUpController upgradesPowerUpController;
	private Color buttonTextEnabledColor;
	public void UseNitro()
	{
		// The coroutine runs on ShopCharacter, so it belongs to that object rather than this
		// panel.
		ShopCharacter.instance.StartCoroutine(ShopCharacter.instance.UseImpulse());
		SoundManager.Instance.Play(useItemSoundName);
		// After using nitro, this refreshes the upgrade controller's nitro level and the nitro
		// row.
		upgradesPowerUpController.UpdateNitroLevel();
		ChangeBackground(nitro);
		UpdateNitro();
	}

	//BUY
	public void BuyNitro()
	{
		// This buys one, and on success uses it straight away, so the buy button acts as
		// buy-and-use.
		bool success = ShopCharacter.instance.BuyImpulse(1);
		
		if(success)
		{
			UseNitro();
		}
	}
	
	//USE
	public void UseShield()
	{
		ShopCharacter.instance.StartCoroutine(ShopCharacter.instance.UseShield());
		SoundManager.Instance.Play(useItemSoundName);
		// After using a shield, this refreshes the upgrade controller's shield level and the
		// shield row.
		upgradesPowerUpController.UpdateShieldLevel();
		ChangeBackground(shield);
		UpdateShield();
	}
	
	//BUY	
	public void BuyShield()
	{
		// A failed purchase leaves the panel unchanged.
		bool success = ShopCharacter.instance.BuyShield(1);
		
		if(success)
		{
			UseShield();
		}
	}
	
	//USE
	public void UseFullMultiply()
	{
		ShopCharacter.instance.StartCoroutine(ShopCharacter.instance.UseFullMultiply());
		SoundManager.Instance.Play(useItemSoundName);
		// After using the multiplier, this refreshes the upgrade controller's multiplier level and
		// the multiplier row.
		upgradesPowerUpController.UpdateMultiplierLevel();
		ChangeBackground(multiplier);
		UpdateFullMultiply();
	}
	
	//BUY
	public void BuyFullMultiply()
	{
		// This buys one, and on success uses it straight away. Otherwise nothing changes.
		bool success = ShopCharacter.instance.BuyFullMultiply(1);
		
		if(success)
		{
			UseFullMultiply();
		}
	}

}
