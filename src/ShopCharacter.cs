/*
 * Runs the in-game shop and the player's inventory as a scene-wide singleton. It keeps the
 * selected vehicle and skin, the counts of three consumables (shield, impulse, full multiply) and
 * the coin and bill balances, all backed by GameData. Unlocks and vehicle and skin data go through
 * PurchasesManager. A purchase goes through BuyProduct: a real-money product starts a store
 * purchase via Bridge, while a game-currency one is charged at once or falls back to a dialog
 * offering a currency pack. The class also rolls rewards from mystery boxes, schedules free boxes
 * by timestamps, and runs coroutines that spend a consumable once the game is unpaused.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

using AlleTro;
using Purchases;

public class ShopCharacter : MonoBehaviour {
	[SerializeField]
	private Material skinsMaterial;
	/// <summary>
	/// Kinds of reward UseBox can return; with Car, BoxItemInfo.amount holds a vehicle index rather
	/// than a quantity.
	/// </summary>
	public enum BoxItem{
		Impulse=0,
		Shield=1,
		FullMultiply=2,
		Coin=3,
		Bill=4,
		Car=5,
		Skin=6,
		Superpack_Coins=7,
		Superpack_Bills=8
	}

	/// <summary>
	/// Result of BuyProduct: WaitingForUserPayment means a store purchase was started and nothing
	/// has been unlocked yet.
	/// </summary>
	public enum InGamePurchaseState{
		Purchased=0,
		Failed=1,
		WaitingForUserPayment=2
	}

	/// <summary>
	/// Price of one purchasable step; priceType picks which balance TryToBuyWithGameCurrency
	/// charges.
	/// </summary>
	[System.Serializable]
	public class ItemData{
		public int price;
		public CurrencyType priceType;
	}
	
	public const string textPurchased="DONE!";
	
	public int NitroMaxLevel;
	public int ShieldMaxLevel;
	public int MultiplierMaxLevel;

	/// <summary>
	/// Upgrade price tables indexed by a vehicle's current saved level; levels past the end reuse
	/// the last entry.
	/// </summary>
	public ItemData[] nitroLevels;
	public ItemData[] shieldLevels;
	public ItemData[] multScoreLevels;
	public ItemData shield;
	/// <summary>
	/// The owned counts are loaded from GameData in Init, saved on every change, and checked
	/// against GameController.consumibleItemsMax before a buy or a box reward.
	/// </summary>
	private int shieldsOwned;
	public ItemData fullMultiply;
	private int fullMultiplysOwned;
	public ItemData box;
	public ItemData impulse;
	private int impulsesOwned;
	/// <summary>
	/// Indexed by absolute mission index (first mission of the current group plus the offset passed
	/// to BuyMission).
	/// </summary>
	public int[] missionPrice;
	public int freeCoins;
	/// <summary>
	/// maxFreeBoxes caps the free boxes per reset cycle; freeBoxWaitPeriod is in minutes and
	/// freeBoxResetPeriod in hours, as used by AddMinutes and AddHours below.
	/// </summary>
	public int maxFreeBoxes;
	public int freeBoxWaitPeriod;
	public int freeBoxResetPeriod;
	/// <summary>
	/// Indexes into PurchasesManager.Vehicles and Characters; they are loaded in Init and changed
	/// only through SelectCar and SelectSkin.
	/// </summary>
	private int carIndex;
	private int skinIndex;
	
	/// <summary>
	/// Set for the lifetime of the matching Use coroutine; UseShield waits while usingImpulse is
	/// set.
	/// </summary>
	private bool usingImpulse;
	private bool usingShield;
	private bool usingFullMultiply;
	[HideInInspector]
	public bool buying = false;
	public float buyingEnd;
	/// <summary>
	/// Category tag recorded when a game-currency purchase falls short and a currency pack is
	/// offered instead.
	/// </summary>
	private string currentAffiliation;
	private PurchasesManager purchasesManager;

	public string CurrentAffiliation{
		get{
			return currentAffiliation;
		}
		set{
			currentAffiliation=value;
		}
	}


	#region singleton

	public static ShopCharacter instance;
	
	public static ShopCharacter Instance {
        get { return instance; }
    }

    #endregion

	/// <summary>
	/// The instance is assigned in Awake so other objects can reach it in their Start;
	/// PurchasesManager.Instance must already be set at this point, since the cached reference is
	/// used by every method.
	/// </summary>
	void Awake(){
        instance = this;
        purchasesManager = PurchasesManager.Instance;
    }
	
		/// <summary>
		/// Names must be set before Init so vehicle and skin data carry translated names.
		/// </summary>
		void Start () {
			SetNames();

			Init();


	}
	
	/// <summary>
	/// Translation keys use a 1-based, two-digit index, so vehicle 0 reads "CARS/CAR_01" and skin
	/// 11 reads "SKINS/SKIN_12".
	/// </summary>
	private void SetNames()
	{
		TranslationsManager translationsManager = TranslationsManager.Instance;
		for(int n=0;n<purchasesManager.Vehicles.Length;++n)
		{
			purchasesManager.Vehicles[n].Name = translationsManager.GetTranslationWithFullId("CARS/CAR_"+(n+1).ToString("D2"));
		}

		for(int n=0;n<purchasesManager.Characters.Length;++n)
		{
			purchasesManager.Characters[n].Name = translationsManager.GetTranslationWithFullId("SKINS/SKIN_"+(n+1).ToString("D2"));
		}
    }

    /// <summary>
    /// Loads consumable counts and saved selections, initialises every vehicle, skin and pack, and
    /// only then applies the selected car and skin, so InitSelectedCar sees initialised vehicle
    /// data.
    /// </summary>
    public void Init()
    {
	    InitShield();
		InitFullMultiply();
		InitImpulse();

		carIndex=GameData.LoadSelectPlayer();

		for(int n=0;n<purchasesManager.Vehicles.Length;++n)
		{
			purchasesManager.Vehicles[n].Init(n);
		}

		skinIndex=GameData.LoadSelectSkin();

		for(int n=0;n<purchasesManager.Characters.Length;++n)
		{
			purchasesManager.Characters[n].Init(n);
		}

		for(int n=0;n<purchasesManager.Packs.Length;++n)
		{
			purchasesManager.Packs[n].InitUnlock();
		}

		InitSelectedCar(carIndex);
		InitSelectedSkin(skinIndex);
    }

	private void InitShield()
	{
		shieldsOwned=GameData.LoadShields();
	}

	private void InitFullMultiply()
	{
		fullMultiplysOwned=GameData.LoadFullMultiplys();
	}

	private void InitImpulse()
	{
		impulsesOwned=GameData.LoadImpulses();
	}

	public bool AllPlayersUnlocked()
	{
		for(int n=0;n<purchasesManager.Vehicles.Length;++n)
		{
			if(!IsPlayerUnlocked(n))
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Vehicles sold for real money are ignored, so this is true when every vehicle obtainable with
	/// coins or bills is owned; UseBox relies on it so its random vehicle search can find a
	/// candidate.
	/// </summary>
	public bool AllNonRealMoneyPlayerUnlocked()
	{
		for(int n=0;n<purchasesManager.Vehicles.Length;++n)
		{
			if(purchasesManager.Vehicles[n].Currency!=CurrencyType.RealMoney && !IsPlayerUnlocked(n))
			{
				return false;
			}
		}

		return true;
	}
	
	public bool AllSkinsUnlocked()
	{
		for(int n=0;n<purchasesManager.Characters.Length;++n)
		{
			if(!IsSkinUnlocked(n))
			{
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Same rule as AllNonRealMoneyPlayerUnlocked, applied to skins.
	/// </summary>
	public bool AllNonRealMoneySkinsUnlocked()
	{
		for(int n=0;n<purchasesManager.Characters.Length;++n)
		{
			if(purchasesManager.Characters[n].Currency!=CurrencyType.RealMoney && !IsSkinUnlocked(n))
			{
				return false;
			}
		}
		
		return true;
	}
	
	public bool IsCurrentPlayerUnlocked()
	{
		return IsPlayerUnlocked(carIndex);
	}
	
	public bool IsCurrentSkinUnlocked()
	{
		return IsSkinUnlocked(skinIndex);
	}

	public bool IsPlayerUnlocked(int index)
	{
		return purchasesManager.Vehicles[index].IsUnlocked;
	}

	public bool IsSkinUnlocked(int index)
	{
		return purchasesManager.Characters[index].IsUnlocked;
	}

	/// <summary>
	/// An owned vehicle is only selected. Otherwise it is unlocked and selected only on an
	/// immediate Purchased result; a real-money purchase returns WaitingForUserPayment and leaves
	/// the vehicle locked here.
	/// </summary>
	public void BuyCar(int index)
	{

		VehicleData vehicleData=purchasesManager.Vehicles[index];
		if(vehicleData.IsUnlocked){
			SelectCar(index);
			return;
		}

		InGamePurchaseState result=BuyProduct(vehicleData.ProductId,vehicleData.Currency,vehicleData.Price,"Dinos_"+vehicleData.Id,"Cars");
		if(result == InGamePurchaseState.Purchased){
			if(SoundManager.Instance!=null)
				SoundManager.Instance.Play("BuyClick");
			purchasesManager.UnlockVehicle(index);
			SelectCar(index);
		}
	}

	/// <summary>
	/// The selection is saved before the scene model is rebuilt, and temporary materials are
	/// unloaded first when SettingMaterial exists.
	/// </summary>
	public void SelectCar(int index){
		
		carIndex=index;
		GameData.SaveSelectPlayer(carIndex);
		if(SettingMaterial.instance!=null)
			SettingMaterial.instance.UnloadTemporalMaterials();
		InitSelectedCar(carIndex);
	}

	/// <summary>
	/// Real-money products go to the store and price is ignored; otherwise price is truncated to
	/// int and charged from the coin or bill balance.
	/// </summary>
	public InGamePurchaseState BuyProduct(string productId,CurrencyType currencyType,float price,string purchaseId,string purchaseAffiliation){
		if(currencyType==CurrencyType.RealMoney){
			return StartRealMoneyPurchase(productId);
		}else{
			if(TryToBuyWithGameCurrency(currencyType,(int)price,purchaseId,purchaseAffiliation))
				return InGamePurchaseState.Purchased;
			else
				return InGamePurchaseState.Failed;
		}
	}

	public InGamePurchaseState StartRealMoneyPurchase(string productId){
		startInAppPurchase(productId);
		return InGamePurchaseState.WaitingForUserPayment;
	}

	private void startInAppPurchase(string productId){
		buying=true;
		Bridge.buyProduct(productId);
	}

	/// <summary>
	/// Virtual charges coins; any type other than RealMoney or Virtual charges bills. On a
	/// shortfall the affiliation is recorded and a pack dialog is offered. Example: price 1000 with
	/// 700 coins returns false and offers a pack covering the missing 300.
	/// </summary>
	public bool TryToBuyWithGameCurrency(CurrencyType currencyType,int price,string purchaseId,string purchaseAffiliation){
		if(currencyType==CurrencyType.RealMoney){
			return false;
		}else if(currencyType==CurrencyType.Virtual){
			if(GameData.LoadCoin()>=price){
				AddCoins(-price,purchaseId);
				return true;
			}else{
				currentAffiliation=purchaseAffiliation;
				AskForCoinsPackage(price);
				return false;
			}
		}else{
			if(GameData.LoadBill()>=price){
				AddBills(-price,purchaseId);
				return true;
			}else{
				currentAffiliation=purchaseAffiliation;
				AskForBillsPackage(price);
				return false;
			}
		}
	}

	/// <summary>
	/// Mirrors BuyCar for skins, with a "Skin_" purchase id and the "Skins" affiliation.
	/// </summary>
	public void BuySkin(int index)
	{
	
		Purchases.CharacterData skinData=purchasesManager.Characters[index];
		if(skinData.IsUnlocked){
			SelectSkin(index);
			return;
		}

		InGamePurchaseState result=BuyProduct(skinData.ProductId,skinData.Currency,skinData.Price,"Skin_"+skinData.Id,"Skins");
		if(result == InGamePurchaseState.Purchased){
			if(SoundManager.Instance!=null)
				SoundManager.Instance.Play("BuyClick");
			purchasesManager.UnlockCharacter(index);
			SelectSkin(index);
		}
	}
	
	public void SelectSkin(int index){

		skinIndex = index;
		GameData.SaveSelectSkin(skinIndex);
		InitSelectedSkin(skinIndex);
	}

	/// <summary>
	/// An out-of-range index returns silently; the menu model and its lights are updated only when
	/// MainMenuSceneController exists.
	/// </summary>
	public void InitSelectedCar(int index){
		if(index<0 || index >=purchasesManager.Vehicles.Length){
			return;
		}
		if(MainMenuSceneController.Instance!=null)
			MainMenuSceneController.Instance.InitVehicle(index);
		
		//*TURN ON/OFF LIGHTS*/
		if(MainMenuSceneController.Instance!=null)
			MainMenuSceneController.Instance.TurnSelectedVehicleLightsOn();
	}
	
	/// <summary>
	/// Applies the skin texture to the shared material's _MainTex, so every renderer using
	/// skinsMaterial changes together.
	/// </summary>
	public void InitSelectedSkin(int index){
		if(index<0 || index >=purchasesManager.Characters.Length){
			return;
		}
		skinsMaterial.SetTexture ("_MainTex",purchasesManager.Characters[index].Skin);
	}

	/// <summary>
	/// Example: if the group's first mission is 6 and nMission is 2, index 8 is charged and marked
	/// done, and the event name ends in 9 because it is logged 1-based.
	/// </summary>
	public void BuyMission(int nMission){
		int index=Missions.instance.GetFirstMissionInGroup()+nMission;
		if(GameData.LoadCoin()>=missionPrice[index])
		{
			AddCoins(-missionPrice[index],"SkipMission");
			GameData.SaveMissionDone(index,true);
			GUIController.instance.UpdateMissions();
			SoundManager.Instance.Play("BuyClick");
			Bridge.logEventGoogleAnalytics("pur_SkipMission_"+(index+1), missionPrice[index].ToString(), "Coin", null);
			GameData.SaveToDisk();
		}
		else
		{
			CurrentAffiliation="GameplayMissions";
			AskForCoinsPackage(missionPrice[index]);
		}
	}
	
	/// <summary>
	/// Shared by the coin and bill dialogs; the product id is read from GameData, where the asking
	/// method saved it before showing the dialog.
	/// </summary>
	private void OnBuyMoreCoinsDialogComplete(bool result){
        if (result)
        {
			ShopCharacter.instance.buying = true;
			Bridge.buyProduct(GameData.LoadPackageToBuy());
        }
	}

	/// <summary>
	/// Scans packs in array order from minimunPackIndex (index 0 is skipped by default) and offers
	/// the first pack that covers the price. If the store is not ready, it starts loading the store
	/// and shows an informational dialog instead. If no pack is large enough, nothing is shown.
	/// </summary>
	private void AskForCoinsPackage(int price,int minimunPackIndex=1){

		int missingPrice=price-GameData.LoadCoin();
		for(int n=minimunPackIndex;n<purchasesManager.CoinPacks.Length;++n)
		{
			if(GameData.LoadCoin()+purchasesManager.CoinPacks[n].CoinsAmount>=price)
			{
				if (Bridge.IsStoreLoaded && Bridge.IsConnected)
				{
					// The message is built from translated fragments joined with the missing
					// amount, the pack size and the store's localized price.
					Dialog d = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_03"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_04") + missingPrice + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_05") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_06") + purchasesManager.CoinPacks[n].CoinsAmount + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_07") + Bridge.getProductLocalizedPrice(purchasesManager.CoinPacks[n].Id) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_08"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));
					GameData.SavePackageToBuy(purchasesManager.CoinPacks[n].Id);
					d.OnComplete += OnBuyMoreCoinsDialogComplete;
				}
				else
				{
					Bridge.loadStore();
					Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_15"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_16") + missingPrice + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_17") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_18"));
				}
				// Stops after the first suitable pack, so at most one dialog appears per call.
				break;
			}
        }
	}

	/// <summary>
	/// Same logic as AskForCoinsPackage for bill packs, always starting at index 1.
	/// </summary>
	private void AskForBillsPackage(int price){
		int missingPrice=price-GameData.LoadBill();
		for(int n=1;n<purchasesManager.BuckPacks.Length;++n)
		{
			if(GameData.LoadBill()+purchasesManager.BuckPacks[n].BucksAmount>=price)
			{
				if (Bridge.IsStoreLoaded && Bridge.IsConnected)
				{
					Dialog d = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_09"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_10") + missingPrice + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_11") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_12") + purchasesManager.BuckPacks[n].BucksAmount +  Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_13") + Bridge.getProductLocalizedPrice(purchasesManager.BuckPacks[n].Id) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_14"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));
					GameData.SavePackageToBuy(purchasesManager.BuckPacks[n].Id);
					d.OnComplete += OnBuyMoreCoinsDialogComplete;
				}
				else
				{
					Bridge.loadStore();
					Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_19"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_20") + missingPrice + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_21") + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_22"));
				}
				break;
			}
        }
	}
	
	/// <summary>
	/// The level is read from GameData, not from the vehicle; with three price entries, a saved
	/// level of 5 is charged at index 2. The vehicle is upgraded and the new level saved only after
	/// the charge succeeds.
	/// </summary>
	public bool UpgradeNitro (int carIndex){
	
		int i= GameData.LoadNitroLevel(carIndex);
		if (i >= nitroLevels.Length)
			i=nitroLevels.Length-1;
		if(!TryToBuyWithGameCurrency(nitroLevels[i].priceType,nitroLevels[i].price,"Upgrade_nitro","Upgrade_nitro"))
			return false;

		purchasesManager.Vehicles[carIndex].UpgradeNitro();
		
		GameData.SaveNitroLevel(purchasesManager.Vehicles[carIndex].NitroLevel,carIndex);

		Bridge.logEventGoogleAnalytics("pur_Upgrade_nitro_"+purchasesManager.Vehicles[carIndex].Id,nitroLevels[i].price.ToString(),nitroLevels[i].priceType.ToString(), null);

		return true;
	}
	
	/// <summary>
	/// Same flow as UpgradeNitro, using shieldLevels and the vehicle's shield level.
	/// </summary>
	public bool UpgradeShield (int carIndex){
		
		int i= GameData.LoadShieldLevel(carIndex);
		if (i >= shieldLevels.Length)
			i=shieldLevels.Length-1;
		if(!TryToBuyWithGameCurrency(shieldLevels[i].priceType,shieldLevels[i].price,"Upgrade_shield","Upgrade_shield"))
			return false;

		purchasesManager.Vehicles[carIndex].UpgradeShield();
		
		GameData.SaveShieldLevel(purchasesManager.Vehicles[carIndex].ShieldLevel,carIndex);

		Bridge.logEventGoogleAnalytics("pur_Upgrade_shield_"+purchasesManager.Vehicles[carIndex].Id,shieldLevels[i].price.ToString(),shieldLevels[i].priceType.ToString(), null);

		return true;
	}
	
	/// <summary>
	/// Same flow as UpgradeNitro, using multScoreLevels and the vehicle's score multiplier level.
	/// </summary>
	public bool UpgradeMultScore (int carIndex){
		
		int i= GameData.LoadMultScoreLevel(carIndex);
		if (i >= multScoreLevels.Length)
			i=multScoreLevels.Length-1;
		if(!TryToBuyWithGameCurrency(multScoreLevels[i].priceType,multScoreLevels[i].price,"Upgrade_multiplier","Upgrade_multiplier"))
			return false;

		purchasesManager.Vehicles[carIndex].UpgradeScoreMultiplier();
		
		GameData.SaveMultScoreLevel(purchasesManager.Vehicles[carIndex].ScoreMultiplierLevel,carIndex);

		Bridge.logEventGoogleAnalytics("pur_Upgrade_multiplier_"+purchasesManager.Vehicles[carIndex].Id,multScoreLevels[i].price.ToString(),multScoreLevels[i].priceType.ToString(), null);

		return true;
	}
	#region Box
	/// <summary>
	/// Only charges for the box; the reward is rolled separately by UseBox.
	/// </summary>
	public bool BuyBox(){
		if(!TryToBuyWithGameCurrency(box.priceType,box.price,"Safe","BuyBox"))
			return false;
		
		Bridge.logEventGoogleAnalytics("pur_MisterySafe", box.price.ToString(), box.priceType.ToString(), null);

		return true;
	}

	/// <summary>
	/// What a box gave; for Car, amount is the unlocked vehicle index.
	/// </summary>
	public class BoxItemInfo
    {
		public BoxItem item;
		public int amount;
	}

	/// <summary>
	/// Rolls a float from 0 to 100 for the kind and an int from 0 to 100 for the tier. A consumable
	/// branch is taken only if that item is below consumibleItemsMax, otherwise the roll falls
	/// through to the next range; with all three consumables at max, any roll under 90.4 gives
	/// coins.
	/// </summary>
	public BoxItemInfo UseBox(){
		if(Missions.instance.IsMissionKeyActive("USE_MAGIC_BOX"))
		{
			Missions.Instance.OnPlayerGetsMagicBox();
			GameData.SaveTotalMagicBoxes(Missions.Instance.TotalMagicBoxesObtained);
			GameData.SaveToDisk();
		}
		BoxItemInfo item = new BoxItemInfo();
		float random=UnityEngine.Random.Range(0f,100f);
		int amount=UnityEngine.Random.Range(0,101);
		// Tiers over the 101 integer values: 0–35, 36–58, 59–76, 77–91, 92–100. For example,
		// random 10 with amount 60 gives 3 shields.
		if (random<24f && shieldsOwned < GameController.instance.consumibleItemsMax)
		{
			item.item = BoxItem.Shield;
			if (amount < 36)
			{
				item.amount = 1;
			}
			else if (amount < 59)
			{
				item.amount = 2;
			}
			else if (amount < 77)
			{
				item.amount = 3;
			}
			else if (amount < 92)
			{
				item.amount = 4;
			}
			else
			{
				item.amount = 5;
			}
			AddShields(item.amount);
		}
		else if (random<48f && impulsesOwned < GameController.instance.consumibleItemsMax)
		{
			item.item = BoxItem.Impulse;
			if (amount < 36)
			{
				item.amount = 1;
			}
			else if (amount < 59)
			{
				item.amount = 2;
			}
			else if (amount < 77)
			{
				item.amount = 3;
			}
			else if (amount < 92)
			{
				item.amount = 4;
			}
			else
			{
				item.amount = 5;
			}
			AddImpulses(item.amount);
		}
		else if (random<72f && fullMultiplysOwned < GameController.instance.consumibleItemsMax)
		{
			item.item = BoxItem.FullMultiply;
			if (amount < 36)
			{
				item.amount = 1;
			}
			else if (amount < 59)
			{
				item.amount = 2;
			}
			else if (amount < 77)
			{
				item.amount = 3;
			}
			else if (amount < 92)
			{
				item.amount = 4;
			}
			else
			{
				item.amount = 5;
			}
			AddFullMultiplys(item.amount);
		}
		else if (random<90.4)
		{
			// Coin tiers use the same bands: amount 40 gives 500 coins.
			item.item = BoxItem.Coin;
			if (amount < 36)
			{
				item.amount = 200;
			}
			else if (amount < 59)
			{
				item.amount = 500;
			}
			else if (amount < 77)
			{
				item.amount = 1000;
			}
			else if (amount < 92)
			{
				item.amount = 2500;
			}
			else
			{
				item.amount = 5000;
			}
			AddCoins(item.amount, "Safe");
		}
		else if (random<99.4)
		{
			item.item = BoxItem.Bill;
			if (amount < 36)
			{
				item.amount = 1;
			}
			else if (amount < 59)
			{
				item.amount = 3;
			}
			else if (amount < 77)
			{
				item.amount = 5;
			}
			else if (amount < 92)
			{
				item.amount = 7;
			}
			else
			{
				item.amount = 10;
			}
			AddBills(item.amount, "Safe");
		}
		else if (random<99.6 && !AllNonRealMoneyPlayerUnlocked())
		{
			item.item = BoxItem.Car;
			int index=0;
			do{
				index = UnityEngine.Random.Range(0, purchasesManager.Vehicles.Length);
			}
			while(purchasesManager.Vehicles[index].Currency == CurrencyType.RealMoney || IsPlayerUnlocked(index));

			purchasesManager.UnlockCarBox(index);

			item.amount = index;
		}
		else if (random<99.8f)
		{
			item.item = BoxItem.Superpack_Coins;
			item.amount = 50000;
			AddCoins(item.amount, "Safe");
		}
		else
		{
			item.item = BoxItem.Superpack_Bills;
			item.amount = 100;
			AddBills(item.amount, "Safe");
		}

		return item;
	}
	#endregion
	#region Impulse
	/// <summary>
	/// Refused when already at the cap; one impulse is added only after a successful charge.
	/// </summary>
	public bool BuyImpulse(int minimunPackIndex=1){
		if(impulsesOwned>=GameController.instance.consumibleItemsMax)
			return false;
		
		if(!TryToBuyWithGameCurrency(impulse.priceType,impulse.price,"Item_SpeedBoost","BuyConsumibles_Impulse"))
			return false;
		
		AddImpulses(1);
		
		Bridge.logEventGoogleAnalytics("pur_Item_SpeedBoost",impulse.price.ToString(),impulse.priceType.ToString(), null);

		return true;
	}

	/// <summary>
	/// Saves the new count to disk on each change; the HUD is updated only when GUIController
	/// exists.
	/// </summary>
	public void AddImpulses(int amount){

		impulsesOwned+=amount;
		GameData.SaveImpulses(impulsesOwned);
		GameData.SaveToDisk();
		
		if(GUIController.Instance!=null)
			GUIController.instance.SetImpulseAmount(impulsesOwned);

	}
	
	/// <summary>
	/// The counter is decremented and raceTapTurbo raised at once, but saving, the HUD update and
	/// the mission hook wait until the consumables panel closes and the game is unpaused. While
	/// timeScale is 0 it yields WaitForFixedUpdate, otherwise one frame.
	/// </summary>
	public IEnumerator UseImpulse()
	{
		usingImpulse = true;
		GameController.Instance.raceTapTurbo++;
		impulsesOwned--;
		while (GUIController.instance.IsPanelConsumibles() || GameAttribute.gameAttribute.pause){

			if(Time.timeScale==0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
			
		}
		yield return 0;
		Bridge.logEventGoogleAnalytics("ItemUsed","Impulse","Owned_"+impulsesOwned, null);
		GameData.SaveImpulses(impulsesOwned);
		GUIController.instance.SetImpulseAmount(impulsesOwned);
		GameData.SaveToDisk();
		if(Missions.instance.IsMissionKeyActive("USE_IMPULSE"))
		{
			Missions.Instance.OnPlayerUsesImpulse();
		}
		if(Time.timeScale==0)
			yield return new WaitForFixedUpdate();
		else
			yield return 0;
		
		// usingImpulse stays set until after the last wait, so UseShield cannot finish in the same
		// step.
		usingImpulse = false;
	}
	
	public bool IsUsingImpulse()
	{
		return usingImpulse;
	}

	/// <summary>
	/// Changes only the in-memory count; nothing is saved.
	/// </summary>
	public void SetImpulsesOwned(int owned)
	{
		impulsesOwned=owned;
	}
	
	public int GetImpulsesOwned()
	{
		return impulsesOwned;
	}
	#endregion
	#region Shield
	/// <summary>
	/// Same cap-then-charge flow as BuyImpulse.
	/// </summary>
	public bool BuyShield(int minimunPackIndex=1){
		if(shieldsOwned>=GameController.instance.consumibleItemsMax)
			return false;
		
		if(!TryToBuyWithGameCurrency(shield.priceType,shield.price,"Item_Shield","BuyConsumibles_Shield"))
			return false;
		
		AddShields(1);
		
		Bridge.logEventGoogleAnalytics("pur_Item_Shield",shield.price.ToString(),shield.priceType.ToString(), null);

		return true;
	}

	public void AddShields(int amount){
		
		shieldsOwned+=amount;
		GameData.SaveShields(shieldsOwned);
		GameData.SaveToDisk();
		
		if(GameController.Instance!=null)
			GUIController.instance.SetShieldAmount(shieldsOwned);
		
	}
	
	/// <summary>
	/// Like UseImpulse, but it also waits while an impulse is in use and starts the shield on the
	/// player after saving. During the tutorial the count is shown and the shield started before
	/// the wait.
	/// </summary>
	public IEnumerator UseShield()
	{
		usingShield = true;
		GameController.Instance.raceShieldHits++;
		shieldsOwned--;
		
		if(GameController.instance.IsDoingTutorial()){
			GUIController.instance.SetShieldAmount(shieldsOwned);
			GameController.instance.GetPlayerController().StartShield();
			
		}
		while(GUIController.instance.IsPanelConsumibles() || GameAttribute.gameAttribute.pause || IsUsingImpulse()){
			
			if(Time.timeScale==0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		yield return 0;
		
		Bridge.logEventGoogleAnalytics("ItemUsed","Shield","Owned_"+shieldsOwned, null);
		GameData.SaveShields(shieldsOwned);
		GUIController.instance.SetShieldAmount(shieldsOwned);
		GameData.SaveToDisk();
		if(Missions.instance.IsMissionKeyActive("USE_SHIELD"))
		{
			Missions.Instance.OnPlayerUsesShield();
		}
		
		GameController.instance.GetPlayerController().StartShield();

		usingShield = false;
	}
	
	public bool IsUsingShield()
	{
		return usingShield;
	}
	
	public void SetShieldsOwned(int owned)
	{
		shieldsOwned=owned;
	}
	
	public int GetShieldsOwned()
	{
		return shieldsOwned;
	}
	#endregion
	#region FullMultiply
	/// <summary>
	/// Same cap-then-charge flow as BuyImpulse.
	/// </summary>
	public bool BuyFullMultiply(int minimunPackIndex=1){
		if(fullMultiplysOwned>=GameController.instance.consumibleItemsMax)
			return false;

		if(!TryToBuyWithGameCurrency(fullMultiply.priceType,fullMultiply.price,"Item_Multiplier","BuyConsumibles_Multiplier"))
			return false;
		
		AddFullMultiplys(1);

		Bridge.logEventGoogleAnalytics("pur_Item_Multiplier",fullMultiply.price.ToString(),fullMultiply.priceType.ToString(), null);

		return true;
	}

	public void AddFullMultiplys(int amount){
		
		fullMultiplysOwned+=amount;
		GameData.SaveFullMultiplys(fullMultiplysOwned);
		GameData.SaveToDisk();
		
		if(GUIController.Instance!=null)
			GUIController.Instance.SetFullMultiplyAmount(fullMultiplysOwned);
		
	}
	
	/// <summary>
	/// Like UseImpulse, ending by applying FullMultiply to the player after the count is saved.
	/// </summary>
	public IEnumerator UseFullMultiply()
	{
		usingFullMultiply = true;
		GameController.Instance.raceMultiplyValue++;
		fullMultiplysOwned--;
		while(GUIController.instance.IsPanelConsumibles() || GameAttribute.gameAttribute.pause){
			
			if(Time.timeScale==0)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		yield return 0;
		
		Bridge.logEventGoogleAnalytics("ItemUsed","FullMultiply","Owned_"+fullMultiplysOwned, null);
		GameData.SaveFullMultiplys(fullMultiplysOwned);
		GUIController.instance.SetFullMultiplyAmount(fullMultiplysOwned);
		GameData.SaveToDisk();
		if(Missions.instance.IsMissionKeyActive("USE_FULLMULTIPLY"))
		{
			Missions.Instance.OnPlayerUsesFullMultiply();
		}
		

		
		GameController.instance.GetPlayerController().FullMultiply();

		usingFullMultiply = false;
	}
	
	public bool IsUsingFullMultiply()
	{
		return usingFullMultiply;
	}
	
	public void SetFullMultiplysOwned(int owned)
	{
		fullMultiplysOwned=owned;
	}
	
	public int GetFullMultiplysOwned()
	{
		return fullMultiplysOwned;
	}
	#endregion
	#region PAID CONSUMIBLES 
	/// <summary>
	/// The flag is set in GameController and persisted; RefundNoAds reverses both.
	/// </summary>
	public void BuyNoAds(){
		
		GameController.instance.noAds=true;
		GameData.SaveNoAds(true);
		GameData.SaveToDisk();
	}
	
	public void RefundNoAds(){
		
		GameController.instance.noAds=false;
		GameData.SaveNoAds(false);
		GameData.SaveToDisk();
	}

	/// <summary>
	/// Same pattern as BuyNoAds for the double-coins flag.
	/// </summary>
	public void BuyCoinsx2(){

			GameController.instance.coinsx2=true;
			GameData.SaveCoinsx2(true);
			GameData.SaveToDisk();
	}
	
	public void RefundCoinsx2(){
	
		GameController.instance.coinsx2=false;
		GameData.SaveCoinsx2(false);
		GameData.SaveToDisk();
	}
	#endregion
	#region STORE
		/// <summary>
		/// True if either starter pack is recorded as unlocked, or the first vehicle the offer pack
		/// unlocks is already owned.
		/// </summary>
		public bool IsStarterPackUnlocked()
		{
			Pack starterPackOffer = purchasesManager.GetPackWithId("com.lc.samurai.assassin.free.starterpackoffer");
			Pack starterPack = purchasesManager.GetPackWithId("com.lc.samurai.assassin.free.starterpack");
			
			return GameData.IsPackUnlocked(starterPackOffer.GameDataId) || GameData.IsPackUnlocked(starterPack.GameDataId) || purchasesManager.GetVehicleById(starterPackOffer.UnlockableVehiclesId[0]).IsUnlocked;
	 	
		}

	/// <summary>
	/// Linear search by pack id; an unknown id plays the sound but adds no coins.
	/// </summary>
	public void BuyPackCoins(string packId){
		ProductTemplate pTemplate=Bridge.GetProductById(packId);
		SoundManager.Instance.Play("BuyClick");

		int n=0;
		for(;n<purchasesManager.CoinPacks.Length && purchasesManager.CoinPacks[n].Id != packId;++n){
		}
		if(n<purchasesManager.CoinPacks.Length){
			AddCoins(purchasesManager.CoinPacks[n].CoinsAmount,"CoinPack");
		}
	}

	/// <summary>
	/// Adds the matching bill pack. If the purchase was flagged as coming from the save-me screen,
	/// the flag is cleared, and the save-me is resumed 0.1 s later while a run is active and the
	/// player has no life left.
	/// </summary>
	public void BuyPackBills(string packId){
		ProductTemplate pTemplate=Bridge.GetProductById(packId);
		SoundManager.Instance.Play("BuyClick");

		int n=0;
		for(;n<purchasesManager.BuckPacks.Length && purchasesManager.BuckPacks[n].Id != packId;++n){
		}
		
		if(n<purchasesManager.BuckPacks.Length){
			AddBills(purchasesManager.BuckPacks[n].BucksAmount,"BuckPack");
		}

		if (GameData.LoadBuyingNutsFromSaveMe())
          {
              GameData.SaveBuyingNutsFromSaveMe(false);
              if (GameController.instance.IsPlaying() && GameAttribute.gameAttribute.life <= 0)
              {
                  Invoke("DoSaveMe", 0.1f);
              }
			
          }
	}

	/// <summary>
	/// Called by name through Invoke, so renaming it would silently stop the resume.
	/// </summary>
	private void DoSaveMe()
    {
        GameController.instance.ResumeSaveMeCountDown();
        GUICallbacks.instance.OnClickGPSaveMe();
    }

	/// <summary>
	/// On iOS and Android a rewarded ad is shown when one is available, otherwise one is fetched
	/// and a dialog shown. On other platforms the box is granted directly.
	/// </summary>
	public void FreeBox(){
		if(Application.platform==RuntimePlatform.IPhonePlayer || Application.platform==RuntimePlatform.Android){
			if(Bridge.isAvailableHZIncentivizedAd("free-box")){
				Bridge.showHZIncentivizedAd("free-box");
				Bridge.logEventGoogleAnalytics("Ads","Show Rewarded", "free-box", null);
				AppEventHandler.ResetAdvertisingTimer();
			}else{
				Bridge.fetchHZIncentivizedAd("free-box");
				Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
			}
		}else{
			SoundManager.Instance.Play("BuyClick");
			UseFreeBox();
		}
	}
	/// <summary>
	/// Counts the box toward maxFreeBoxes and stamps the use time that GetNextFreeBoxTime measures
	/// from.
	/// </summary>
	public void UseFreeBox(){

		GameData.SaveFreeBoxCount(GameData.LoadFreeBoxCount()+1);
		GameData.SaveFreeBoxUsedTime();
		GUIController.instance.OpenPanelReward(GUIController.RewardType.Box);
		GUIController.instance.DisableFreeBoxBtt();
	}

	public void ResetFreeBox(){
		GameData.SaveFreeBoxResetTime();
		GameData.SaveFreeBoxCount(0);
	}

	/// <summary>
	/// Stored ticks plus freeBoxWaitPeriod minutes: a box used at 10:00 with a 30-minute period is
	/// usable again after 10:30.
	/// </summary>
	public DateTime GetNextFreeBoxTime(){
		return new DateTime(GameData.LoadFreeBoxUsedTime()).AddMinutes(freeBoxWaitPeriod);

	}

	public bool IsFreeBoxUsableTime(){
		return System.DateTime.UtcNow.Ticks > GetNextFreeBoxTime().Ticks;
	}

	public bool MaxFreeBoxes(){
		return GameData.LoadFreeBoxCount() >= instance.maxFreeBoxes;
	}

	public bool IsFreeBoxAvailable(){
		// Needs both a remaining box in this cycle and an elapsed wait period.
		return GameData.LoadFreeBoxCount() < instance.maxFreeBoxes && IsFreeBoxUsableTime();
	}

	public DateTime GetNextFreeBoxResetTime(){
		return new DateTime(GameData.LoadFreeBoxResetTime()).AddHours(freeBoxResetPeriod);

	}

	/// <summary>
	/// A stored reset time of 0 means no reset was ever recorded, so a reset is due at once.
	/// </summary>
	public bool IsFreeBoxResetTime(){
		return GameData.LoadFreeBoxResetTime() == 0 || System.DateTime.UtcNow.Ticks > GetNextFreeBoxResetTime().Ticks;
	}
	#endregion
	#region MISCELANEOUS
		/// <summary>
		/// Same ad flow as FreeBox; the save-me countdown is paused while the ad plays, and off
		/// mobile the video-complete callback runs directly.
		/// </summary>
		public void FreeSaveMe()
		   {
				if(Application.platform==RuntimePlatform.IPhonePlayer || Application.platform==RuntimePlatform.Android){
					if(Bridge.isAvailableHZIncentivizedAd("save-me")){
					
						GameController.instance.PauseSaveMeCountDown();
						Bridge.showHZIncentivizedAd("save-me");
						Bridge.logEventGoogleAnalytics("Ads","Show Rewarded", "save-me", null);
					}else{
						Bridge.fetchHZIncentivizedAd("save-me");
						Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
					}
				}else{
					GUICallbacks.instance.OnGPSaveMeVideoComplete();
				}
		   }
		   
	/// <summary>
	/// A negative amount spends. The log label joins concept and a signed amount: "Safe" with 500
	/// gives "Safe+500", -200 gives "-200", and 0 gives "+0".
	/// </summary>
	public void AddCoins(int amount,string concept){
		GameData.SaveCoin(GameData.LoadCoin()+amount);
		GameData.SaveToDisk();
		
		if(GUIController.Instance!=null)
			GUIController.Instance.SetTotalCoins(GameData.LoadCoin());

		Bridge.logEventGoogleAnalytics("CoinsBalanceChange", concept+amount.ToString("+#;-#;+0"), GameData.LoadCoin().ToString(), null);
	}
	
	/// <summary>
	/// Same as AddCoins for the bill balance, logged under a separate event name.
	/// </summary>
	public void AddBills(int amount,string concept){
		GameData.SaveBill(GameData.LoadBill()+amount);
		GameData.SaveToDisk();
		
		if(GUIController.Instance!=null)
			GUIController.Instance.SetTotalBills(GameData.LoadBill());

		Bridge.logEventGoogleAnalytics("BucksBalanceChange", concept+amount.ToString("+#;-#;+0"), GameData.LoadBill().ToString(), null);
	}
	
	/// <summary>
	/// Returns the selected vehicle's Vehicle object, using the index last set by Init or
	/// SelectCar.
	/// </summary>
	public GameObject GetPlayer()
	{
		return purchasesManager.Vehicles[carIndex].Vehicle;
	}
	
	public int GetSelectedCar()
	{
		return carIndex;
	}
	
	public Texture GetSkin()
	{
		return purchasesManager.Characters[skinIndex].Skin;
	}
	
	public int GetSelectedSkin()
	{
		return skinIndex;
	}
	
		#endregion
}
