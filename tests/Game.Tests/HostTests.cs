/*
 * Runs whole-game journeys against HostGame. Each test writes a returning player's prefs to a
 * fresh temp file and starts the host on that file. It then either steps the engine loop directly
 * or drives it with Run scripts of click, frames and state commands. Assertions read saved values
 * back through GameData and PlayerPrefs and check UI components found with HostGame.Find. The
 * other test classes also use ReturningPlayer, so prefs must be written after it sets FilePath and
 * before HostGame.Start reads them.
 */
using System.IO;
using System.Linq;
using Purchases;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HostTests
{
	/// <summary>A returning player's prefs (tutorial done) in a new temp file, which PlayerPrefs then uses; returns its path.</summary>
	internal static string ReturningPlayer()
	{
		// A random file name gives every call an empty prefs store, so no saved value carries over
		// from an earlier test.
		string file = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName() + ".json");
		// FilePath is set before any write, so the Tutorial key lands in the new file.
		PlayerPrefs.FilePath = file;
		PlayerPrefs.SetString("Tutorial", "False");
		return file;
	}

	// A returning player's saved prefs, then the host started on them.
	static void StartWith(int coins, int bills = 0, int highScore = 0)
	{
		string file = ReturningPlayer();
		PlayerPrefs.SetInt("Coin", coins);
		PlayerPrefs.SetInt("Bill", bills);
		PlayerPrefs.SetInt("Highscore", highScore);
		// Start is given the same file, so the game loads the coins, bills and high score written
		// just above.
		HostGame.Start(file);
	}

	[Fact]
	public void J1_LoaderFillsTheBarThenBuildsGamePlay()
	{
		HostGame.Start();
		var bar = HostGame.Find<UISlider>();
		float half = -1f, last = 0f;
		// Steps at most 100 frames and stops as soon as the loader has built GamePlay and
		// GameController exists.
		for (int i = 0; i < 100 && GameController.instance == null; i++)
		{
			EngineLoop.Step();
			// The bar is recorded only while patterns are still loading, so half ends as the last
			// value shown before loading completed, expected to be 0.5 within two decimals.
			if (!PatternSystem.instance.GetLoadingComplete()) half = bar.value;
			last = bar.value;
		}
		Assert.Equal(0.5f, half, 2);
		Assert.True(last >= 1f);
		Assert.Equal("GamePlay", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(HostGame.Find<PatternSystem>().GetLoadingComplete());
		Assert.NotNull(HostGame.Find<ShopCharacter>());
	}

	[Fact]
	public void J2_MenuShowsSavedTotalsHighScoreAndTheSelectedCar()
	{
		StartWith(1200, 15, 345);
		HostGame.ToMenu();
		var gui = HostGame.Find<GUIController>();
		// Run returns the host's state text, and it must list panelIni as the open panel.
		Assert.Contains("panels: panelIni\n", HostGame.Run("state"));
		Assert.Equal("1200", gui.totalCoins[0].text);
		Assert.Equal("15", gui.totalBills[0].text);
		Assert.Equal("HIGH SCORE\n345", gui.highscore3D.text);
		// No car was saved as selected, so vehicle 0 is the one shown.
		Assert.True(PurchasesManager.Instance.Vehicles[0].Vehicle.activeInHierarchy);
	}

	[Fact]
	public void J17_BuyingACarWithCoinsUnlocksSelectsAndSavesIt()
	{
		StartWith(700);
		HostGame.ToMenu();
		HostGame.Run("click GUIController.OpenPanelPlayer\nclick ShopCharacter.BuyCar 1\nframes 2");
		// 700 coins less the car's price leaves 200, so car 1 costs 500 coins.
		Assert.Equal(200, GameData.LoadCoin());
		Assert.Equal("True", PlayerPrefs.GetString("Player_1"));
		Assert.Equal(1, PlayerPrefs.GetInt("SelectPlayer"));
		Assert.True(PurchasesManager.Instance.Vehicles[1].IsUnlocked);
		Assert.True(PurchasesManager.Instance.Vehicles[1].Vehicle.activeInHierarchy);
		HostGame.Run("click GUIController.OpenPanelSkin\nframes 2");
		Assert.True(HostGame.Find<GUIController>().panelSkin.activeInHierarchy);
		Assert.True(HostGame.Find<SkinSelectorOnCircularScroll>().gameObject.activeInHierarchy);
	}

	[Fact]
	public void J17_ShortOfCoinsOffersAPackAndBuysNothing()
	{
		StartWith(100);
		HostGame.ToMenu();
		HostGame.Run("click GUIController.OpenPanelPlayer\nclick ShopCharacter.BuyCar 1\nframes 2");
		var gui = HostGame.Find<GUIController>();
		Assert.True(gui.IsPanelDialog());
		// With 100 coins the same 500-coin car is 400 short, and the dialog reports that.
		Assert.StartsWith("You need 400 more coins.", gui.dialogMessage.text);
		Assert.Equal(100, GameData.LoadCoin());
		Assert.False(PlayerPrefs.HasKey("Player_1"));
		Assert.Equal(0, GameData.LoadSelectPlayer());
	}

	[Fact]
	public void J18_NitroUpgradeSavesTheLevelAndShowsTheNextPrice()
	{
		StartWith(1000);
		HostGame.ToMenu();
		HostGame.Run("click GUIController.OpenPanelPlayer\nframes 2");
		var upgrades = HostGame.Find<UI.UpgradesController>();
		// Level 0 shows 100 as the next nitro price. Buying it takes 1000 coins to 900 and moves
		// the label to 200.
		Assert.Equal("100", upgrades.buyNitroUpgradeReferences.GameCurrencyPriceLabel.text);
		HostGame.Run("click UpgradesController.BuyNitroUpgrade");
		Assert.Equal(1, GameData.LoadNitroLevel(0));
		Assert.Equal(900, GameData.LoadCoin());
		Assert.Equal("200", upgrades.buyNitroUpgradeReferences.GameCurrencyPriceLabel.text);
		Assert.NotEqual(upgrades.unlockedLevelColor, upgrades.lockedLevelColor);
		// After one upgrade there are five pips: the first unlocked, the next two locked and the
		// last two unreachable.
		Assert.Equal(new[] { upgrades.unlockedLevelColor, upgrades.lockedLevelColor, upgrades.lockedLevelColor, upgrades.unreachebleLevelColor, upgrades.unreachebleLevelColor },
			upgrades.nitroLevelsContainer.transform.Cast<Transform>().Select(pip => pip.GetComponent<UISprite>().color));
	}

	[Fact]
	public void J19_BuyingAShieldWithCoinsAddsOne()
	{
		StartWith(1000);
		HostGame.ToMenu();
		int shields = GameData.LoadShields();
		HostGame.Run("click GUIController.OpenPanelBuyConsum\nclick ShopCharacter.BuyShield");
		Assert.Equal(shields + 1, GameData.LoadShields());
		// A shield costs 250 coins here: 1000 falls to 750.
		Assert.Equal(750, GameData.LoadCoin());
	}
}
