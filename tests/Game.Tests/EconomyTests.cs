using System.IO;
using Purchases;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	static void Menu(int coins = 0, int bills = 0)
	{
		string file = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName() + ".json");
		PlayerPrefs.FilePath = file;
		PlayerPrefs.SetString("Tutorial", "False");
		PlayerPrefs.SetInt("Coin", coins);
		PlayerPrefs.SetInt("Bill", bills);
		HostGame.Start(file);
		HostGame.ToMenu();
	}

	[Fact]
	public void J21_UnpaidStoreGrantsNothingAndTheBannerHearsTheFailure()
	{
		Menu(100);
		bool? heard = null;
		HostGame.Find<ShopBannerController>().OnTransactionFinished += b => heard = b;
		string log = HostGame.Run("click ShopBannerController.OnBuyClicked\nclick ShopBoostBannerController.OnBoostPackClicked\nframes 3");
		Assert.Contains("(unpaid)", log);
		Assert.False(heard);
		Assert.Equal(100, GameData.LoadCoin());
		Assert.False(GameData.IsPackUnlocked("BoostPack"));
	}

	[Fact]
	public void J21_PaidStoreGrantsThePack()
	{
		Menu(100);
		AndroidInAppPurchaseManager.AnswerPaid = true;
		int impulses = ShopCharacter.instance.GetImpulsesOwned();
		HostGame.Run("click ShopBoostBannerController.OnBoostPackClicked\nframes 3");
		Assert.Equal(2100, GameData.LoadCoin());
		Assert.Equal(impulses + 5, ShopCharacter.instance.GetImpulsesOwned());
		Assert.True(GameData.IsPackUnlocked("BoostPack"));
		Assert.False(AlleTro.Bridge.IsProductPurchased("com.lc.samurai.assassin.free.boostpack"));
	}

	[Fact]
	public void J26_SocialRewardGivesCoinsOnceWhenTheAppBecomesActive()
	{
		Menu(0);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		try
		{
			HostGame.Run("click SocialRewardController.OnClickFacebookButton\nframes 2");
			Assert.Equal(0, GameData.LoadCoin());
			for (int i = 0; i < 2; i++) { EngineLoop.ApplicationPause(true); EngineLoop.ApplicationPause(false); }
			Assert.Equal(200, GameData.LoadCoin());
		}
		finally { Application.internetReachability = NetworkReachability.NotReachable; }
	}

	[Fact]
	public void BoxPanelClosesOnATapOnlyOnceItsCloseTextShows()
	{
		Menu();
		var gui = GUIController.instance;
		gui.box.GetComponent<Animation>().AddClip(new AnimationClip { name = "Open", length = 3f }, "Open");
		HostGame.Run("click GUIController.OpenPanelReward Box\nclick GUIController.OnPlayerTapsBoxRewardPanel\nseconds 1.5\nclick GUIController.OnPlayerTapsBoxRewardPanel");
		Assert.True(gui.IsPanelReward());
		Assert.False(gui.textBoxClose.gameObject.activeSelf);
		HostGame.Run("seconds 2\nclick GUIController.OnPlayerTapsBoxRewardPanel");
		Assert.False(gui.IsPanelReward());
	}

	[Fact]
	public void ACarWonFromABoxStaysUnlockedWhenTheShopReloads()
	{
		Menu();
		PurchasesManager.Instance.UnlockCarBox(2);
		PurchasesManager.Instance.UnlockSkinBox(1);
		ShopCharacter.instance.Init();
		Assert.True(ShopCharacter.instance.IsPlayerUnlocked(2));
		Assert.True(ShopCharacter.instance.IsSkinUnlocked(1));
	}
}
