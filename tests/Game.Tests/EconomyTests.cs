/*
 * Tests of coins, bills, store purchases, rewards, missions, save-me and game-over banking. The
 * checks read saved values through GameData and PlayerPrefs and read the HostGame log and state
 * dumps. Menu writes a returning player's prefs before the game starts. UntilSaveMe crashes the
 * running car on purpose. Paid plays the store's side of a successful purchase: it adds the
 * purchase to the inventory and calls the manager's private purchase-finished delegate through
 * reflection. Unpaid purchases are recognised by "(unpaid)" in the log.
 */
using System.IO;
using System.Reflection;
using Purchases;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	static void Menu(int coins = 0, int bills = 0, int highScore = 0, string usedSaveMe = "False")
	{
		string file = HostTests.ReturningPlayer();
		// The prefs are written after the returning-player save is prepared and before
		// HostGame.Start, so the game starts with them.
		PlayerPrefs.SetString("UsedSaveMe", usedSaveMe);
		PlayerPrefs.SetInt("Coin", coins);
		PlayerPrefs.SetInt("Bill", bills);
		PlayerPrefs.SetInt("Highscore", highScore);
		HostGame.Start(file);
		HostGame.ToMenu();
	}

	// An obstacle is put ahead of the running car each second until it crashes and the save-me shows.
	static void UntilSaveMe()
	{
		// The loop allows up to 1800 frames. On every 30th frame, while the race is initialized
		// and the car still has life, an obstacle is placed 5 units ahead in its lane.
		for (int i = 0; i < 1800 && !GUIController.instance.IsPanelSaveMe(); i++)
		{
			var p = GameController.instance.GetPlayerController();
			if (i % 30 == 29 && GameController.instance.IsInitialized() && GameAttribute.gameAttribute.life > 0)
			{
				var it = Object.Instantiate(Resources.Load<GameObject>("Items/Obstacle")).GetComponent<Item>();
				it.transform.position = new Vector3(p.GetCurrentLaneX(), 0.75f, p.transform.position.z + 5);
				it.Enable();
			}
			EngineLoop.Step();
		}
		Assert.True(GUIController.instance.IsPanelSaveMe());
	}

	[Fact]
	public void J21_UnpaidStoreGrantsNothingAndTheBannerHearsTheFailure()
	{
		Menu(100);
		bool? heard = null;
		HostGame.Find<ShopBannerController>().OnTransactionFinished += b => heard = b;
		string log = HostGame.Run("click ShopBannerController.OnBuyClicked\nclick ShopBoostBannerController.OnBoostPackClicked\nframes 3");
		Assert.Contains("(unpaid)", log);
		// heard is a bool?, so this passes only if the banner's event actually fired with false,
		// not if it never fired.
		Assert.False(heard);
		Assert.Equal(100, GameData.LoadCoin());
		Assert.False(GameData.IsPackUnlocked("BoostPack"));
		log = HostGame.Run("click GUIController.OpenPanelPlayer\nclick ShopCharacter.BuyCar 1\nclick Dialog.OnDialogDone\nframes 3");
		// With 100 coins, buying car 1 leads through the dialog to coin pack 1. That purchase goes
		// unpaid, so the dialog closes, buying is reset and the coins stay at 100.
		Assert.Contains("Purchase " + PurchasesManager.Instance.CoinPacks[1].Id + " (unpaid)", log);
		Assert.False(GUIController.instance.IsPanelDialog());
		Assert.False(ShopCharacter.instance.buying);
		Assert.Equal(100, GameData.LoadCoin());
	}

	[Fact]
	public void J21_TheBannerBuysWithoutAShopCharacter()
	{
		Menu(100);
		bool? heard = null;
		HostGame.Find<ShopBannerController>().OnTransactionFinished += b => heard = b;
		// The shop singleton is cleared, yet the banner purchase must still run, log as unpaid and
		// report false.
		ShopCharacter.instance = null;
		string log = HostGame.Run("click ShopBannerController.OnBuyClicked\nframes 3");
		Assert.Contains("(unpaid)", log);
		Assert.False(heard);
	}

	// What the store does for a paid purchase: the purchase joins the inventory and the purchase-finished callback reports success.
	static void Paid(string sku)
	{
		var purchase = new GooglePurchaseTemplate { SKU = sku, OriginalJson = "{\"productId\":\"" + sku + "\"}", Signature = string.Empty };
		AndroidInAppPurchaseManager.Instance.Inventory.Purchases.Add(purchase);
		// ActionProductPurchased is a private static field, so it is read by reflection and
		// invoked with an OK result carrying the purchase.
		var finished = (System.Action<BillingResult>)typeof(AndroidInAppPurchaseManager).GetField("ActionProductPurchased", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
		finished(new BillingResult(BillingResponseCodes.BILLING_RESPONSE_RESULT_OK, "Success", purchase));
	}

	[Fact]
	public void J21_PaidStoreGrantsThePack()
	{
		Menu(100);
		int purchases = 0;
		AppEventHandler.Instance.OnPlayerMadeAPurchase += () => purchases++;
		int impulses = ShopCharacter.instance.GetImpulsesOwned();
		Paid("com.lc.samurai.assassin.free.boostpack");
		Paid("com.lc.samurai.assassin.free.bucks1");
		HostGame.Run("frames 3");
		// Together the two purchases raise the coins from 100 to 2100 and the bills to the first
		// buck pack's amount. Each purchase raises the purchase event once, and the impulses grow
		// by 5.
		Assert.Equal(2100, GameData.LoadCoin());
		Assert.Equal(PurchasesManager.Instance.BuckPacks[0].BucksAmount, GameData.LoadBill());
		Assert.Equal(2, purchases);
		Assert.Equal(impulses + 5, ShopCharacter.instance.GetImpulsesOwned());
		Assert.True(GameData.IsPackUnlocked("BoostPack"));
		// After the grant, AlleTro.Bridge still reports the boost pack as not purchased.
		Assert.False(AlleTro.Bridge.IsProductPurchased("com.lc.samurai.assassin.free.boostpack"));
	}

	[Fact]
	public void J26_SocialRewardGivesCoinsOnceWhenTheAppBecomesActive()
	{
		Menu(0);
		// Reachability is set so the social reward can be granted. The finally block restores
		// NotReachable so later tests are unaffected.
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		try
		{
			HostGame.Run("click SocialRewardController.OnClickFacebookButton\nframes 2");
			Assert.Equal(0, GameData.LoadCoin());
			HostGame.Run("app pause\napp resume\napp pause\napp resume");
			// No coins come on the click itself. The first return to the app gives 200, and the
			// second pause and resume gives nothing more.
			Assert.Equal(200, GameData.LoadCoin());
		}
		finally { Application.internetReachability = NetworkReachability.NotReachable; }
	}

	[Fact]
	public void BoxPanelStaysOpenOnTheFirstTapAndClosesByItselfAfterItsWait()
	{
		Menu();
		var gui = GUIController.instance;
		// A 3-second "Open" clip is added to the box animation before the box panel is opened.
		gui.box.GetComponent<Animation>().AddClip(new AnimationClip { name = "Open", length = 3f }, "Open");
		HostGame.Run("click GUIController.OpenPanelReward Box\nclick GUIController.OnPlayerTapsBoxRewardPanel\nseconds 11");
		// After the tap, the panel is still open 11 seconds later and has closed on its own 2
		// seconds after that.
		Assert.True(gui.IsPanelReward());
		HostGame.Run("seconds 2");
		Assert.False(gui.IsPanelReward());
	}

	[Fact]
	public void ACarWonFromABoxStaysUnlockedWhenTheShopReloads()
	{
		Menu();
		PurchasesManager.Instance.UnlockCarBox(2);
		PurchasesManager.Instance.UnlockSkinBox(1);
		// Init reloads the shop, and the car and skin won from the box must still be unlocked.
		ShopCharacter.instance.Init();
		Assert.True(ShopCharacter.instance.IsPlayerUnlocked(2));
		Assert.True(ShopCharacter.instance.IsSkinUnlocked(1));
	}

	[Fact]
	public void J12_GameOverBanksTheRaceKeepsTheRecordAndShowsAnAdEveryRacesBetweenAds()
	{
		Menu(100, 5, 300);
		int records = 0;
		GameData.OnNewHighScoreAchieved += () => records++;
		var race = GameAttribute.gameAttribute;
		var logs = new System.Collections.Generic.List<string>();
		foreach (int distance in new[] { 200, 350, 100, 100 })
		{
			HostGame.Run("click GUICallbacks.OnClickPlay\nseconds 5");
			// Each race banks 10 coins and 1 bill. Four races take 100 coins and 5 bills to 140
			// and 9.
			race.coin = 10; race.bill = 1; race.distance = distance;
			logs.Add(HostGame.Run("click GameController.ResetGame\nseconds 1\nstate\ntouch 10 10\nseconds 2\nstate"));
		}
		Assert.Equal(140, GameData.LoadCoin());
		Assert.Equal(9, GameData.LoadBill());
		Assert.Equal(350, GameData.LoadHighScore());
		// Of the distances 200, 350, 100 and 100, only 350 beats the saved 300. The record event
		// fires once and the record panel shows only after the second race.
		Assert.Equal(1, records);
		Assert.Equal(new[] { false, true, false, false }, logs.ConvertAll(l => l.Contains("panels: panelInfoRecord\n")));
		Assert.All(logs, l => Assert.Contains("panels: panelScore\n", l));
		// The score screen checks the count before ResetGame adds this race, so the ad comes after
		// RacesBetweenAds finished races.
		Assert.Equal(new[] { false, false, false, true }, logs.ConvertAll(l => l.Contains("Show interstitial 'score-menu'")));
	}

	[Fact]
	public void J14_ARaceAndSkipsFinishTheMissionGroupAndRaiseTheScoreMultiplier()
	{
		Menu(1000);
		var missions = Missions.instance;
		var gui = GUIController.instance;
		HostGame.Run("click GUICallbacks.OnClickPlay\nseconds 8");
		// Eight seconds of racing complete mission 0 but not mission 1, and the score multiplier
		// stays 1.
		Assert.True(GameData.LoadMissionDone(0));
		Assert.False(GameData.LoadMissionDone(1));
		Assert.Equal(1, missions.GetScoreMultiplyReward());
		HostGame.Run("click GUIController.Pause\nclick ShopCharacter.BuyMission 1\nclick ShopCharacter.BuyMission 2");
		Assert.True(GameData.LoadMissionDone(2));
		// Buying missions 1 and 2 spends all 1000 coins. The multiplier rises to 2, and the HUD
		// shows "X3" along with the next group's first label.
		Assert.Equal(0, GameData.LoadCoin());
		Assert.Equal(2, missions.GetScoreMultiplyReward());
		Assert.Equal("X3", gui.rewardMissionsGP.text);
		Assert.Equal("Drive 3000 m in total", gui.missionLabelsGP[0].text);
	}

	[Fact]
	public void J11_SaveMePaidInBucksContinuesTheRace()
	{
		Menu(0, 1, 0, "True");
		var gui = GUIController.instance;
		HostGame.Run("click GUICallbacks.OnClickPlay");
		UntilSaveMe();
		HostGame.Run("click GUICallbacks.OnClickGPSaveMe\nframes 2");
		// The first save-me costs the single bill and the race goes on; the next save-me costs 2.
		Assert.Equal(0, GameData.LoadBill());
		Assert.False(gui.IsPanelSaveMe());
		Assert.True(GameAttribute.gameAttribute.isPlaying);
		Assert.Equal(2, GameController.instance.GetSaveMeCost());
		UntilSaveMe();
		HostGame.Run("click GUICallbacks.OnClickGPSaveMe\nframes 2");
		// With no bills left, the panel stays open and the buying-from-save-me flag is saved.
		// FreeSaveMe then continues the race.
		Assert.True(gui.IsPanelSaveMe());
		Assert.True(GameData.LoadBuyingNutsFromSaveMe());
		HostGame.Run("click ShopCharacter.FreeSaveMe\nframes 4");
		Assert.False(gui.IsPanelSaveMe());
		Assert.True(GameAttribute.gameAttribute.isPlaying);
		UntilSaveMe();
		// At the third crash nothing is clicked, so 4 seconds later the panel is gone and the race
		// is over.
		HostGame.Run("seconds 4");
		Assert.False(gui.IsPanelSaveMe());
		Assert.False(GameAttribute.gameAttribute.isPlaying);
	}

	[Fact]
	public void TheRewardedFreeBoxAdOpensTheBox()
	{
		Menu();
		// FreeBox is clicked twice. The free-box count ends at 1 and the reward panel is open.
		HostGame.Run("click ShopCharacter.FreeBox\nframes 2\nclick ShopCharacter.FreeBox\nframes 4");
		Assert.Equal(1, GameData.LoadFreeBoxCount());
		Assert.True(GUIController.instance.IsPanelReward());
	}

	[Fact]
	public void MissionGroupsFollowTheSavedDoneStateAndTotals()
	{
		Menu();
		var missions = Missions.instance;
		PlayerPrefs.SetInt("TOTAL_DISTANCE", 2950);
		for (int i = 0; i < 3; i++) GameData.SaveMissionDone(i, true);
		missions.ResetMissionAttributes();
		// With missions 0 to 2 done, the current group starts at mission 3. Its key is
		// TOTAL_DISTANCE, not DISTANCE.
		Assert.Equal(3, missions.GetFirstMissionInGroup());
		Assert.True(missions.IsMissionKeyActive("TOTAL_DISTANCE"));
		Assert.False(missions.IsMissionKeyActive("DISTANCE"));
		// Adding 60 to the saved 2950 completes mission 3.
		missions.AddDistance(60);
		Assert.True(missions.IsMissionDone(3));
		Assert.Equal(60, missions.GetMultipleRacesMissionProgress("DISTANCE"));
		missions.ResetMissionAttributes();
		Assert.Equal(0, missions.GetMultipleRacesMissionProgress("DISTANCE"));
		// The reset clears the per-race DISTANCE progress but leaves TOTAL_DISTANCE at 2950.
		Assert.Equal(2950, missions.GetMultipleRacesMissionProgress("TOTAL_DISTANCE"));
		for (int i = 4; i < 12; i++) GameData.SaveMissionDone(i, true);
		Assert.True(missions.AllMissionsDone());
		// With all 12 missions done, the first mission in the group is 12, the multiplier is 5 and
		// USE_SHIELD is no longer active.
		Assert.Equal(12, missions.GetFirstMissionInGroup());
		Assert.Equal(5, missions.GetScoreMultiplyReward());
		Assert.False(missions.IsMissionKeyActive("USE_SHIELD"));
	}

	[Fact]
	public void NewsShowsOnceOnTheFirstRunOfANewVersion()
	{
		Menu();
		Assert.False(AppEventHandler.FirstTimeNewVersion());
		// Saving an older version makes the next run count as a new version.
		GameData.SaveBundleVersion("0.9");
		Assert.True(AppEventHandler.FirstTimeNewVersion());
		HostGame.Run("seconds 5");
		Assert.True(GUIController.instance.IsPanelNews());
		// Once the news panel shows, the app's BundleVersion is saved, so the check returns false
		// again.
		Assert.Equal(AppEventHandlerData.Instance.BundleVersion, GameData.LoadBundleVersion());
		Assert.False(AppEventHandler.FirstTimeNewVersion());
	}
}
