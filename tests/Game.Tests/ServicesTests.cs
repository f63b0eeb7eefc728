/*
 * Covers the services around the game: localization, cross promotions read from Parse tables,
 * table seeding and cloning, screen resolution profiles, crash reporting, the native bridge,
 * timers and prop pooling. Most tests call Start to put a returning player on a prefs file and
 * start the host, then go to the menu. The promotion tests point ParseClient.StorePath at a temp
 * store and write rows. They then restart the host on the same prefs, so the menu reads the rows
 * and the show-on-start counters carry over. Tests that change shared static settings (store path,
 * screen size, WWW responder) restore them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using AlleTro;
using AlleTro.Timer;
using I2.Loc;
using Parse;
using UIRectExtensions;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	/// <summary>
	/// Each call names a new path in the temp folder, so stores and prefs files do not collide
	/// between tests.
	/// </summary>
	static string TempPath(string kind) => Path.Combine(Path.GetTempPath(), kind + "-" + Path.GetRandomFileName());

	// A returning player (tutorial done) on prefs (a fresh file when null).
	static void Start(string prefs = null)
	{
		// With no path given this uses a fresh prefs file. Passing the same path again restarts
		// the host on the prefs saved earlier.
		PlayerPrefs.FilePath = prefs ?? TempPath("prefs");
		PlayerPrefs.SetString("Tutorial", "False");
		HostGame.Start(PlayerPrefs.FilePath);
	}

	/// <summary>
	/// Blocks on the query's Result, so the rows returned are those stored at the time of the call.
	/// </summary>
	static List<ParseObject> Rows(string table) => ParseObject.GetQuery(table).FindAsync().Result.ToList();

	// Seeds the tables with `click TablesCreation.Start`, the scene's seeder given a 4x4 icon and an 8x8 image, and waits for its saves, which run off the main thread.
	static void SeedTables()
	{
		var seed = HostGame.Find<TablesCreation>();
		seed.iconExample = new Texture2D(4, 4);
		seed.imageExample = new Texture2D(8, 8);
		HostGame.Run("click TablesCreation.Start");
		// Polls every 10 ms, for about 3 seconds at most, until the carousel example table holds
		// six rows.
		for (int i = 0; i < 300 && Rows("PromotionExampleCarousel").Count < 6; i++) Thread.Sleep(10);
	}

	// Two promotions for Android and one for iOS per view, their images in file.
	static void SeedPromotions(ParseFile file)
	{
		foreach (var type in new[] { "CarouselPromotion", "IconPromotion" })
		{
			var cross = new ParseObject("CrossPromotion");
			// Each type gets one CrossPromotion row whose promotionid names the table holding its
			// three promotions.
			cross["tag"] = type == "IconPromotion" ? "TestIcon" : "TestCarousel";
			cross["promotionid"] = "Promo" + type;
			cross["promotiontype"] = type;
			cross["options"] = new[] { "SHOW_ON_START", "SHOW_ON_START_TIMES=1" };
			cross["active"] = true;
			// The saves are started here but not awaited.
			cross.SaveAsync();
			for (int i = 0; i < 3; i++)
			{
				var row = new ParseObject("Promo" + type);
				// Rows 0 and 1 carry an Android bundle id and row 2 an iOS one. Order is 1 - i,
				// giving 1, 0 and -1.
				row[i == 2 ? "iosbundleid" : "androidbundleid"] = "com.game" + i;
				row["title"] = "Game" + i;
				row["order"] = 1 - i;
				row["url"] = "market://details?id=com.game" + i;
				row["icon"] = row["image"] = file;
				row["active"] = true;
				row.SaveAsync();
			}
		}
	}

	[Fact]
	public void J24_TermsResolveAndTheDebugLanguageSwitchRelabels()
	{
		Start();
		HostGame.ToMenu();
		Assert.Equal("Yes", TranslationsManager.Instance.GetTranslationWithFullId("TEXTOS/TEXTO_01"));
		var label = new GameObject("Label", typeof(UILabel), typeof(Localize));
		label.GetComponent<Localize>().SetTerm("TEXTOS/TEXTO_03");
		// Setting a term on a Localize component fills its UILabel with the current language's
		// text at once.
		Assert.Equal("Not enough coins", label.GetComponent<UILabel>().text);
		HostGame.Run("click DebugController.ChangeLanguage");
		// The debug switch changes the language, and the existing label is relabelled without
		// setting its term again.
		Assert.Equal("Faltan monedas", label.GetComponent<UILabel>().text);
		Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
	}

	[Fact]
	public void J27_SeededPromotionsFillTheViewsOnTheNextStartOpenTheStoreAndShowOnStartOnce()
	{
		string prefs = TempPath("prefs");
		// Gives this test its own store, which is reset to null in finally so later tests use the
		// default store.
		ParseClient.StorePath = TempPath("parse");
		try
		{
			Start(prefs);
			HostGame.ToMenu();
			SeedTables();
			var cross = Rows("CrossPromotion").Single(r => (string)r["tag"] == "TestCarousel");
			// Limits the seeded carousel to being shown on start once.
			cross["options"] = new[] { "SHOW_ON_START", "SHOW_ON_START_TIMES=1" };
			cross.SaveAsync();

			// A second start on the same prefs reads the seeded tables.
			Start(prefs);
			HostGame.ToMenu();
			HostGame.Run("seconds 1");
			var carousel = HostGame.Find<CarouselPromotionsViewController>();
			Assert.True(carousel.IsActive());
			var panels = carousel.GetComponentsInChildren<CarouselPanelView>().OrderBy(p => p.GetComponent<UIPanel>().GetAnchorPosition().x).ToList();
			// The panels sorted left to right by anchor x first hold orders 2, 0, 1. Five seconds
			// later they read 0, 1, 2.
			Assert.Equal(new[] { 2, 0, 1 }, panels.Select(p => p.order));
			// The middle panel shows the seeder's 4-pixel icon and 8-pixel image.
			Assert.Equal(new[] { 4, 8 }, new[] { panels[1].icon.mainTexture.width, panels[1].image.mainTexture.width });
			Assert.Equal(3, carousel.GetComponentsInChildren<UISprite>().Length);
			Assert.Equal(4, HostGame.Find<IconPromotionsViewController>().iconCrossPromotion.mainTexture.width);
			HostGame.Run("seconds 5");
			Assert.Equal(new[] { 0, 1, 2 }, carousel.GetComponentsInChildren<CarouselPanelView>().OrderBy(p => p.GetComponent<UIPanel>().GetAnchorPosition().x).Select(p => p.order));
			HostGame.Run("click IconPromotionsViewController.OnClick\nclick CarouselPanelView.OnClick");
			// Each click opens a store link through EngineLoop, which records it in Opened.
			Assert.Equal(new[] { "market://details?id=com.example.samplegame", "market://details?id=com.example.samplegame" }, EngineLoop.Opened);

			Start(prefs);
			HostGame.ToMenu();
			HostGame.Run("seconds 1");
			// A third start on the same prefs keeps the carousel closed. The saved show-on-start
			// count has reached its limit of one, and the promotions hash key is stored as well.
			Assert.False(HostGame.Find<CarouselPromotionsViewController>().IsActive());
			Assert.Equal(1, PlayerPrefs.GetInt("SHOW_ON_START_TIMES"));
			Assert.Equal(-210969105, PlayerPrefs.GetInt("SHOW_ON_START_PROMOTIONS_HASH_KEY"));
		}
		finally { ParseClient.StorePath = null; }
	}

	[Fact]
	public void J27_PromotionsOfEqualOrderKeepTheShowOnStartLimit()
	{
		string prefs = TempPath("prefs");
		ParseClient.StorePath = TempPath("parse");
		try
		{
			// The file is saved into the same store as the rows, so it can load.
			var file = new ParseFile("icon.png", new Texture2D(4, 4).EncodeToPNG());
			file.SaveAsync();
			var cross = new ParseObject("CrossPromotion");
			cross["tag"] = "TestCarousel";
			cross["promotionid"] = "PromoCarousel";
			cross["promotiontype"] = "CarouselPromotion";
			cross["options"] = new[] { "SHOW_ON_START", "SHOW_ON_START_TIMES=1" };
			cross["active"] = true;
			cross.SaveAsync();
			for (int i = 0; i < 6; i++)
			{
				var row = new ParseObject("PromoCarousel");
				row["androidbundleid"] = "com.game" + i;
				// All six rows share order 0, so only the start seed differs between the passes.
				row["order"] = 0;
				row["icon"] = row["image"] = file;
				row["active"] = true;
				row.SaveAsync();
			}
			for (int seed = 0; seed < 3; seed++)
			{
				PlayerPrefs.FilePath = prefs;
				PlayerPrefs.SetString("Tutorial", "False");
				// Each pass restarts the host on the same prefs with seed 0, 1 and 2, and only the
				// first shows the carousel.
				HostGame.Start(prefs, seed);
				HostGame.ToMenu();
				HostGame.Run("seconds 1");
				Assert.Equal(seed == 0, HostGame.Find<CarouselPromotionsViewController>().IsActive());
			}
		}
		finally { ParseClient.StorePath = null; }
	}

	[Fact]
	public void J27_PromotionsWhoseFilesDoNotLoadAreLeftOut()
	{
		Start();
		ParseClient.StorePath = TempPath("parse");
		var file = new ParseFile("icon.png", new Texture2D(4, 4).EncodeToPNG());
		file.SaveAsync();
		// The rows go to another store, which lacks the file.
		ParseClient.StorePath = null;
		SeedPromotions(file);
		HostGame.ToMenu();
		HostGame.Run("seconds 1");
		// With no loadable file, the carousel's show button stays hidden and the icon promotion is
		// off.
		Assert.False(HostGame.Find<CarouselPromotionsViewController>().showButton.activeSelf);
		Assert.False(HostGame.Find<IconPromotionsViewController>().IsCrossPromotionEnabled());
	}

	[Fact]
	public void J28_TablesCreationSeedsAndTableCloneCopiesAClass()
	{
		Start();
		HostGame.ToMenu();
		SeedTables();
		// The seeder writes two cross promotion rows tagged TestCarousel and then TestIcon, one
		// DevelopmentVersion row and six icon examples.
		Assert.Equal(new[] { "TestCarousel", "TestIcon" }, Rows("CrossPromotion").Select(r => (string)r["tag"]));
		Assert.Single(Rows("DevelopmentVersion"));
		Assert.Equal(6, Rows("PromotionExampleIcon").Count);
		HostGame.Run("click TableClone.Start\nframes 3");
		// Renders a row as its sorted keys and values, with files shown by name, so the copy can
		// be compared with its source row by row.
		string Text(ParseObject r) => string.Join(",", r.Keys.OrderBy(k => k).Select(k => k + "=" + (r[k] is ParseFile f ? f.Name : r[k])));
		Assert.Equal(Rows("PromotionExampleCarousel").Select(Text), Rows("PromotionExampleCarouselCopy").Select(Text));
	}

	[Fact]
	public void J30_GUIResolutionPicksTheDeviceProfileForTheScreen()
	{
		// The screen size is set before Start, so the profile is chosen for this screen when the
		// game starts.
		Screen.width = 768;
		Screen.height = 1024;
		try
		{
			Start();
			HostGame.ToMenu();
			// A 768 by 1024 screen picks the profile named in the assert.
			Assert.Equal("iPad", GUIResolution.instance.GetDevice().name);
		}
		finally
		{
			// Restores the 1080 by 1920 screen the other tests run on.
			Screen.width = 1080;
			Screen.height = 1920;
		}
	}

	[Fact]
	public void J30_BothOrientationsUseTheDeviceHeightForTheNearestUnrotatedProfile()
	{
		Start();
		HostGame.ToMenu();
		Screen.width = 1920;
		Screen.height = 1080;
		try
		{
			var resolution = GUIResolution.instance;
			resolution.useForBothLandscapePortrait = true;
			// There is only one profile, 1024 by 600. With useForBothLandscapePortrait set, a 1920
			// by 1080 screen must set the root's manual height to 600.
			resolution.deviceList = new[] { new GUIResolution.Device { name = "Tablet", width = 1024, height = 600 } };
			resolution.GetResolution();
			resolution.RefreshPanel(GUIController.instance.panelIni);
			Assert.Equal(600, HostGame.Find<UIRoot>().manualHeight);
		}
		finally
		{
			Screen.width = 1080;
			Screen.height = 1920;
		}
	}

	[Fact]
	public void J32_AnExceptionIsWrittenThenSentOnTheNextStart()
	{
		string dir = TempPath("data"), crash = Path.Combine(dir, "unityexceptions.txt");
		// The crash file lives in a fresh data folder.
		Application.persistentDataPath = dir;
		var sent = new List<string>();
		// Records each requested URL instead of sending it, and null in finally removes the hook.
		WWW.Responder = url => { sent.Add(url); return null; };
		try
		{
			Start();
			HostGame.ToMenu();
			HostGame.Run("click IconPromotionsViewController.OnClick");
			// The click raises a NullReferenceException in this setup, and it is written to the
			// crash file under persistentDataPath.
			Assert.StartsWith("Exception: NullReferenceException", File.ReadAllText(crash));
			Start();
			HostGame.ToMenu();
			// The next start posts the report once and deletes the file.
			Assert.Equal(new[] { "http://pastebin.com/api/api_post.php" }, sent);
			Assert.False(File.Exists(crash));
		}
		finally { WWW.Responder = null; }
	}

	[Fact]
	public void J33_DebugDeleteAllClearsThePrefs()
	{
		Start();
		HostGame.ToMenu();
		// Starting the game writes prefs, so there is something to clear.
		Assert.NotEmpty(PlayerPrefs.All);
		HostGame.Run("click DebugController.ResetData");
		Assert.Empty(PlayerPrefs.All);
	}

	[Fact]
	public void J34_BridgeCallsReachTheStandInsAndTheirCallbacksComeBack()
	{
		Start();
		HostGame.ToMenu();
		int score = -1, launchId = -1;
		bool? answer = null;
		Bridge.OnScoreLoaded = (ok, s) => score = s;
		Bridge.OnLocalNotificationReceived = id => launchId = id;
		// The launch notification id and the dialog answer are preset, so they can come back
		// through the listeners and OnComplete.
		AndroidNotificationManager.LaunchNotificationId = 7;
		AndroidDialog.Answer = AndroidDialogResult.NO;
		Bridge.addEventListener(Bridge.GameCenterLeaderboardScoreLoaded);
		Bridge.addEventListener(Bridge.LocalNotificationReceived);
		Bridge.reportScore(4321, "board");
		Bridge.loadCurrentPlayerScore("board");
		Bridge.UnlockAchievement("first_race");
		int notification = Bridge.ScheduleNotification(3600, "Come back", true, 0);
		AlleTro.Dialog.Create("Quit", "Sure?", "Yes", "No").OnComplete = yes => answer = yes;
		// After two frames, the 4321 reported earlier has been loaded back, the achievement and
		// notification are recorded, and the NO answer arrives as false.
		HostGame.Run("frames 2");
		Assert.Equal(4321, score);
		Assert.Equal(7, launchId);
		Assert.Equal(new[] { "first_race" }, GooglePlayManager.Achievements);
		Assert.Equal("Come back", AndroidNotificationManager.Notifications.Single(n => n.Id == notification).Message);
		Assert.False(answer);
	}

	[Fact]
	public void J35_TimersRunOnlyWhileRacingAndPassedPropsReturnToThePool()
	{
		Start();
		HostGame.ToMenu();
		var pool = HostGame.Find<Pull>();
		int fired = 0;
		// A one-second timer owned by the pool does not fire during two seconds in the menu, and
		// fires once the race has run.
		TimerManager.Instance.AddTimer(1f, () => fired++, pool);
		HostGame.Run("seconds 2");
		Assert.Equal(0, fired);
		int ticks = 0;
		TimerManager.Instance.AddTimer(0.02f, () => ticks++, pool, true);
		HostGame.Run("click GUICallbacks.OnClickPlay\nseconds 5");
		Assert.Equal(1, fired);
		// A repeating 0.02-second timer could tick up to 250 times in 5 seconds. More than 30
		// ticks shows it keeps repeating during the race.
		Assert.True(ticks > 30);
		var prop = pool.GetAvailableObject();
		prop.SetActive(true);
		Transform player = GameController.Instance.GetPlayerController().transform;
		// A pooled prop 30 units ahead of the player stays active, but 10 units behind it is
		// switched off.
		prop.transform.position = player.position + Vector3.forward * 30f;
		HostGame.Run("frames 2");
		Assert.True(prop.activeSelf);
		prop.transform.position = player.position - Vector3.forward * 10f;
		HostGame.Run("frames 2");
		Assert.False(prop.activeSelf);
		// Getting the same object back shows the switched-off prop was returned to the pool.
		Assert.Same(prop, pool.GetAvailableObject());
	}

	[Fact]
	public void J35_APropShowsTheRandomPropChosenOnItsFirstEnable()
	{
		Start();
		var g = new GameObject("Prop");
		// The parent starts inactive, so the props field is set before the component's first
		// enable.
		g.SetActive(false);
		var props = new[] { new GameObject("A"), new GameObject("B") };
		foreach (var prop in props)
			prop.transform.parent = g.transform;
		var appearance = g.AddComponent<PropsRandomAppearance>();
		// props is private, so the two children are set by reflection.
		typeof(PropsRandomAppearance).GetField("props", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(appearance, props);
		g.SetActive(true);
		HostGame.Run("frames 1");
		// Exactly one of the two props is left showing.
		Assert.Single(props, prop => prop.activeSelf);
	}
}
