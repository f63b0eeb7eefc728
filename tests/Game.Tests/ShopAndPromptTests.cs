/*
 * Tests shop purchases, the rate prompt, the timed offer, missions, boxes and achievements through
 * whole menu and race journeys. Menu writes the given prefs for a returning player, as int or
 * string, and opens the menu. Race also presses Play and waits for initialization, and Pick drops
 * items in front of the car. Field and On read private fields and child visibility for the
 * assertions. Several tests save to disk and restart the host on PlayerPrefs.FilePath, so state
 * written in one run is checked in the next.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class ShopAndPromptTests
{
	static void Menu(params (string key, object value)[] prefs)
	{
		string file = HostTests.ReturningPlayer();
		foreach (var (k, v) in prefs)
			if (v is int i) PlayerPrefs.SetInt(k, i); else PlayerPrefs.SetString(k, v.ToString());
		HostGame.Start(file);
		HostGame.ToMenu();
	}

	static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(o);

	/// <summary>
	/// True when the named child of the button is active, such as its ON or OFF image.
	/// </summary>
	static bool On(GameObject btt, string child) => btt.transform.Find(child).gameObject.activeSelf;

	[Fact]
	public void J23_SavedMuteSilencesAndShowsOffThenUnmuteShowsOn()
	{
		Menu(("Sound", "False"));
		var gui = GUIController.instance;
		// A saved Sound of False mutes the listener from the start.
		Assert.Equal(0f, AudioListener.volume);
		HostGame.Run("click GUIController.OpenPanelOptions\nframes 2");
		Assert.True(On(gui.soundBttMM, "OFF") && !On(gui.soundBttMM, "ON") && On(gui.soundBttGP, "OFF"));
		GameData.SaveSound(true);
		// Updating the button and resuming sounds brings back the ON image and full volume.
		HostGame.Run("click GUIController.UpdateSoundBtt\nclick SoundManager.ResumeAllSounds");
		Assert.Equal("True", PlayerPrefs.GetString("Sound"));
		Assert.True(On(gui.soundBttMM, "ON") && !On(gui.soundBttMM, "OFF"));
		Assert.Equal(1f, AudioListener.volume);
	}

	// A player past the first day opens and closes the starter-pack banner, closes a magic box in the menu and the menus stay calm for 0.3 s (wall clock).
	static GameObject RatePrompt()
	{
		// Fixes the culture so the date below is written in a form that does not depend on the
		// machine.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// A first play two days ago puts the player past the first day.
		Menu(("RateMeFirstPlayDate", DateTime.Now.AddDays(-2).ToString()));
		var panel = HostGame.Find<RateMePanel>().transform.GetChild(0).gameObject;
		HostGame.Run("frames 3\nclick StarterBanner:ShopBannerController.OnShowBannerButtonClicked\nclick StarterBanner:ShopBannerController.OnCloseBannerButtonClicked\nseconds 2");
		HostGame.Run("click GUIController.ClosePanelRewardBox\nframes 2");
		Assert.False(panel.activeSelf);
		// The calm period runs on the wall clock, so the test sleeps 400 ms, past the 0.3 s.
		Thread.Sleep(400);
		HostGame.Run("frames 3");
		Assert.True(panel.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("RateMeNumberTimesPopUpShown"));
		return panel;
	}

	[Fact]
	public void J25_RatePromptOpensAfterABoxThenRateOpensTheStoreAndLaterPostpones()
	{
		var panel = RatePrompt();
		HostGame.Run("click RateMePanel.Rate\nframes 2\nseconds 1");
		Assert.Contains("https://play.google.com/store/apps/details?id=" + AppEventHandlerData.Instance.BundleId, EngineLoop.Opened);
		Assert.Equal(1, PlayerPrefs.GetInt("RateMeCompleted"));
		Assert.False(panel.activeSelf);

		// Starts over on a fresh prefs file. Opened is empty by the later check, so the first
		// round's store link does not carry into this round.
		panel = RatePrompt();
		HostGame.Run("click RateMePanel.CloseRatingPanel\nframes 2\nseconds 1");
		Assert.Equal(1, PlayerPrefs.GetInt("RateMePosponed"));
		Assert.Equal(0, PlayerPrefs.GetInt("RateMeCompleted"));
		Assert.Empty(EngineLoop.Opened);
		Assert.False(panel.activeSelf);
	}

	// The host puts the timed offer (every 3 races, 24 hours) on the menu panel, so each opening of the menu checks it.
	static (bool open, string label) MenuAgain(int races, int startedSecondsAgo)
	{
		PlayerPrefs.SetInt("Races", races);
		// Backdates the offer start by the given seconds. 10000 seconds into a 24-hour offer
		// leaves 86400 - 10000 = 76400 seconds, which shows as 21:13:20.
		PlayerPrefs.SetInt("OfferTime", (int)AlleTro.Bridge.secondsFromUnixStartUntillNow() - startedSecondsAgo);
		HostGame.Run("click GUIController.OpenPanelIni\nframes 2");
		var t = HostGame.Find<TimerOfferController>();
		// offerPopUp and timerLabel are private and read by reflection.
		return (Field<ShopBannerController>(t, "offerPopUp").IsBannerOpen, Field<UILabel>(t, "timerLabel").text);
	}

	[Fact]
	public void J31_TimedOfferStartsAfterTwoRecordsCountsDownAndPopsUpEveryThirdRace()
	{
		Menu(("Records", 2), ("Races", 5));
		// With two records saved, starting the game starts the offer: Races is reset to 0 and
		// OfferTime is set.
		Assert.Equal(0, PlayerPrefs.GetInt("Races"));
		Assert.True(PlayerPrefs.GetInt("OfferTime") > 0);
		var (open, label) = MenuAgain(1, 10000);
		Assert.False(open);
		Assert.StartsWith("21:13:", label);
		(open, _) = MenuAgain(3, 10000);
		// Three races open the popup, while one did not.
		Assert.True(open);
		const string starterPack = "click GUIController.OpenPanelPlayer\nclick ShopBoostBannerController.OnStarterPackClicked\nframes 2";
		// While the offer runs, the starter pack button buys the offer product. After 90000
		// seconds, past 24 hours, the timer label hides and the button buys the regular pack.
		Assert.Contains("free.starterpackoffer (unpaid)", HostGame.Run(starterPack));
		MenuAgain(6, 90000);
		Assert.False(Field<UILabel>(HostGame.Find<TimerOfferController>(), "timerLabel").gameObject.activeSelf);
		Assert.Contains("free.starterpack (unpaid)", HostGame.Run(starterPack));
	}

	static Controller Race()
	{
		Menu();
		HostGame.Run("click GUICallbacks.OnClickPlay");
		// Waits at most 3000 frames for the race to initialize.
		for (int i = 0; i < 3000 && !GameController.instance.IsInitialized(); i++) EngineLoop.Step();
		return GameController.instance.GetPlayerController();
	}

	static void Pick(Item.TypeItem type, int n)
	{
		var p = GameController.instance.GetPlayerController();
		for (int k = 1; k <= n; k++)
		{
			var it = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Items/" + type)).GetComponent<Item>();
			// Items go in the car's lane at height 0.75, 3 units apart, starting 3 units ahead.
			it.transform.position = new Vector3(p.GetCurrentLaneX(), 0.75f, p.transform.position.z + 3 * k);
			it.Enable();
		}
		// Runs 2 + n/2 seconds with integer division: 4 items give 4 seconds and 10 give 7.
		HostGame.Run("seconds " + (2 + n / 2));
	}

	[Fact]
	public void J15_FourSymbolsPickedInARaceFinishTheDailyMissionAndTheNextOneRaisesTheReward()
	{
		Race();
		var dm = DailyMission.instance;
		Assert.False(dm.IsDailyMissionDone());
		Pick(Item.TypeItem.Mission, 4);
		Assert.True(dm.IsDailyMissionDone());
		Assert.Equal("True", PlayerPrefs.GetString("DailyMissionSymbolDone4"));
		HostGame.Run("click GameController.ResetGame\nseconds 3\nclick GUIController.Home\nframes 2");
		Assert.True(dm.IsDailyMissionRewardDone());
		// Backdating the deadline by a minute and restarting on the saved prefs moves on to the
		// next daily mission.
		GameData.SaveTimeDailyMission(DateTime.Now.AddMinutes(-1).Ticks);
		GameData.SaveToDisk();
		HostGame.Start(PlayerPrefs.FilePath);
		HostGame.ToMenu();
		dm = DailyMission.instance;
		HostGame.Run("click GUIController.OpenPanelMissionDaily");
		Assert.Equal(1, PlayerPrefs.GetInt("DailyMissionReward"));
		// The next mission raises the reward level to 1, with 200 as its reward, and clears its
		// symbols.
		Assert.Equal(200, dm.GetReward().amount);
		Assert.False(dm.GetSymbolDone1());
		var deadline = new DateTime(long.Parse(PlayerPrefs.GetString("DailyMissionTime")));
		// The new deadline falls at 3 o'clock within the next 24 hours.
		Assert.Equal(3, deadline.Hour);
		Assert.InRange((deadline - DateTime.Now).TotalHours, 0, 24);
	}

	[Fact]
	public void J16_TenCollectedInARaceMeetTheWeeksMissionAndItsRewardIsGiven()
	{
		Race();
		var cm = CollectMission.instance;
		Assert.Equal(0, cm.GetCurrentMission());
		Pick(Item.TypeItem.Collect, 10);
		Assert.Equal(10, GameData.LoadCollectAmount());
		Assert.True(cm.IsCollectMissionDone() && cm.IsMissionSucceed(0));
		int coins = GameData.LoadCoin();
		HostGame.Run("click CollectMission.GiveReward\nframes 2");
		// The first collect mission pays 500 coins and shows the reward panel, which a tap closes.
		Assert.Equal(coins + 500, GameData.LoadCoin());
		Assert.True(cm.IsCollectMissionRewardDone() && GUIController.instance.IsPanelReward());
		HostGame.Run("click GUIController.OnPlayerTapsBoxRewardPanel");
		Assert.False(GUIController.instance.IsPanelReward());
		// Expiring the week and restarting moves to mission 1, clears the collected amount, and
		// sets a 20-item goal with a deadline six to eight days ahead.
		GameData.SaveTimeCollectMission(DateTime.Now.AddMinutes(-1).Ticks);
		GameData.SaveToDisk();
		HostGame.Start(PlayerPrefs.FilePath);
		HostGame.ToMenu();
		HostGame.Run("click CollectMission.CheckTimeCollectMission");
		Assert.Equal(1, GameData.LoadCollectMission());
		Assert.Equal(0, GameData.LoadCollectAmount());
		Assert.Equal(20, CollectMission.instance.GetMissionAmount());
		Assert.InRange((new DateTime(GameData.LoadTimeCollectMission()) - DateTime.Now).TotalDays, 6, 8);
	}

	[Fact]
	public void J20_ABoxBoughtWithCoinsGrantsAnItemAndTheFreeBoxWaitsItsPeriod()
	{
		Menu(("Coin", 400));
		var gui = GUIController.instance;
		// Adds a 3-second Open clip to the box's animation.
		gui.box.GetComponent<Animation>().AddClip(new AnimationClip { name = "Open", length = 3f }, "Open");
		HostGame.Run("click GUIController.OpenPanelBuyBox\nclick GUICallbacks.OnClickBuyBox\nframes 2");
		Assert.True(gui.IsPanelDialog());
		Assert.False(gui.IsPanelReward());
		// 400 coins are too few for a box, so a dialog shows and nothing is taken.
		Assert.Equal(400, GameData.LoadCoin());
		HostGame.Run("click GUIController.ClosePanelDialog\nclick GameData.SaveCoin 600\nclick GUICallbacks.OnClickBuyBox\nclick GUIController.OnPlayerTapsBoxRewardPanel\nseconds 1.5");
		// Seed 0 rolls the coins band: 600 - 500 + 2500.
		Assert.Equal(2600, GameData.LoadCoin());

		var timer = HostGame.Find<BoxTimer>().GetComponent<UILabel>();
		// After the reward, claiming the free box counts it and starts a countdown whose text
		// begins with 29.
		HostGame.Run("seconds 4\nclick GUIController.OnPlayerTapsBoxRewardPanel\nclick ShopCharacter.FreeBox\nframes 2");
		Assert.Equal(1, GameData.LoadFreeBoxCount());
		Assert.True(gui.IsPanelReward() && timer.enabled);
		Assert.StartsWith("29:", timer.text);
	}

	[Fact]
	public void J22_SignedInRunPast1000mUnlocksTheAchievementAndReportsTheHighScore()
	{
		Race();
		// Starting at 990, two seconds of racing pass 1000.
		GameAttribute.gameAttribute.distance = 990;
		HostGame.Run("seconds 2");
		Assert.Equal(new[] { "achievement_1000m" }, GooglePlayManager.Achievements);
		Assert.Equal(1, GameData.LoadPlayerAchievements());
		HostGame.Run("click GameController.ResetGame\nframes 2");
		Assert.True(GameData.LoadHighScore() >= 1000);
		// Ending the run saves a high score of at least 1000, and the leaderboard holds exactly
		// that score.
		Assert.Equal(GameData.LoadHighScore(), GooglePlayManager.Scores[AppEventHandlerData.Instance.LeaderboardId]);
	}
}
