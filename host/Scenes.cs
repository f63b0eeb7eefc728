// The host's scenes, built in code: scene 0 (the loader), "GamePlay" (the game's components, their links and tunings) and the prefabs the scripts instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Type = System.Type;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Scenes
{
	/// <summary>Every sound name the code plays.</summary>
	public static readonly List<string> Sounds = new List<string> { "MainMusic", "Bank", "BoxOpen", "BoxReward", "BuyClick", "CoinsFalling", "CoinsFallingCrash", "CountDown",
		"EnemyHit", "Explossion", "ExplossiveBarrelHitGround", "GetCoin", "GetCoinBag", "GetCoinPitch", "Go", "Horn", "Hit", "HitDead", "HitThrowObj", "InitSkid", "InitSkidBang",
		"NewRecord", "Nitro", "ObstacleFalling", "ObstacleFallingCrash", "PoliceStopAdvice", "Rain", "SaveMe", "Score", "Swap", "Thunder", "UseItem" };

	public static GameObject Go(string name, Transform parent = null, params Type[] comps)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent, false);
		foreach (var t in comps) g.AddComponent(t);
		return g;
	}

	static FieldInfo FieldOf(object o, string name)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
			if (t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) is FieldInfo f) return f;
		throw new MissingFieldException(o.GetType().Name, name);
	}

	/// <summary>Sets a field (also private or inherited) by name; an int sets an enum field.</summary>
	public static void Set(object o, string field, object value)
	{
		var f = FieldOf(o, field);
		f.SetValue(o, f.FieldType.IsEnum && value is int i ? Enum.ToObject(f.FieldType, i) : value);
	}

	public static void BuildLoader()
	{
		var ps = Go("PatternSystemManager", null, typeof(PatternSystem), typeof(PersistentObjectTrhoughScenes)).GetComponent<PatternSystem>();
		ps.themeMinTime = 45;
		ps.themeMaxTime = 75;
		var loader = Go("GameLoader", null, typeof(GameLoader)).GetComponent<GameLoader>();
		Set(loader, "patternSystem", ps);
		Set(loader, "loadBar", Go("LoadBar", loader.transform, typeof(UISlider)).GetComponent<UISlider>());
	}

	public static void BuildGamePlay()
	{
		var root = new List<GameObject>();
		GameObject Obj(string name, params Type[] comps) { var g = Go(name, null, comps); root.Add(g); return g; }

		var cam = Obj("Main Camera", typeof(Camera), typeof(AudioListener), typeof(Animation), typeof(CameraFollow));
		cam.tag = "MainCamera";
		cam.GetComponent<Animation>().AddClip(new AnimationClip { name = "Ini", length = 2f }, "Ini");
		var follow = cam.GetComponent<CameraFollow>();
		follow.distanceDefault = -6f;
		follow.distanceSmall = -4.5f;

		Obj("GameSingleton", typeof(GameAttribute));
		var gcObj = Obj("GameController", typeof(GameController), typeof(BossManager));
		var gc = gcObj.GetComponent<GameController>();
		gc.cameraFol = follow;
		Set(gc, "enemyRandom", new List<ControllerEnemyRandom>());
		Set(gc, "nearCrossDistAfter", 20f);
		gc.tutorialSteps = new[] { ("left", "Swipe left"), ("right", "Swipe right"), ("nitro", "Tap for nitro"), ("jump", "Swipe up to jump"), ("enemy", "Hit the police car"), ("shield", "Use a shield") }
			.Select(x => new GameController.TutorialStep { id_NeverChange = x.Item1, text = x.Item2 }).ToArray();
		gcObj.GetComponent<BossManager>().BossAppearanceProbability = 100;
		var heli = Obj("Helicopter", typeof(HelicopterMovementController), typeof(EnemyPerception));
		heli.GetComponent<EnemyPerception>().MinimunDistanceToPlayer = 10f;
		heli.GetComponent<EnemyPerception>().MaximunDistanceToPlayer = 16f;
		gcObj.GetComponent<BossManager>().helicopter = heli.GetComponent<HelicopterMovementController>();
		Obj("ColliderSpawnCheck", typeof(ColliderSpawnCheck));

		var sound = Obj("SoundManager", typeof(SoundManager)).GetComponent<SoundManager>();
		var lib = new Audio.AudioLibrary();
		Set(lib, "audioLibrary", Sounds.Select(n =>
		{
			var a = new Audio.Audio(n.EndsWith("Music") ? Audio.Type.Music : Audio.Type.Gameplay, Go(n, sound.transform, typeof(AudioSource)).GetComponent<AudioSource>());
			Set(a, "name", n);
			return a;
		}).ToArray());
		Set(sound, "audioLibrary", lib);

		Obj("GUIResolution", typeof(GUIResolution)).GetComponent<GUIResolution>().deviceList =
			new[] { new GUIResolution.Device { name = "Phone", width = Screen.width, height = Screen.height, pixelSize = 1f } };
		Obj("FrameRateController", typeof(FrameRateController), typeof(FPSDisplay));
		Obj("AppEventHandler", typeof(AppEventHandler));
		Obj("BoosterManager", typeof(BoosterManager));
		// The particle pool's effects: one prefab with a ParticleSystem and two children (the first tagged "ParticleChild").
		var pool = Obj("CharacterParticlesPool", typeof(CharacterParticlesPool)).GetComponent<CharacterParticlesPool>();
		var effect = Go("Effect", null, typeof(ParticleSystem));
		effect.IsPrefab = true;
		Go("Child0", effect.transform, typeof(ParticleSystem)).tag = "ParticleChild";
		Go("Child1", effect.transform, typeof(ParticleSystem));
		foreach (var f in typeof(CharacterParticlesPool).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.Name.EndsWith("Prefab"))) f.SetValue(pool, effect);
		var em = Obj("EnemyManager", typeof(EnemyManager)).GetComponent<EnemyManager>();
		Set(em, "randomEnemyPrefabs", new[] { Resources.Load<GameObject>("Enemies/Random") });
		Set(em, "followerEnemyPrefab", Resources.Load<GameObject>("Enemies/Follower"));
		Set(em, "specialEnemyPrefab", Resources.Load<GameObject>("Enemies/XL"));

		var shop = Obj("ShopCharacter", typeof(ShopCharacter)).GetComponent<ShopCharacter>();
		shop.NitroMaxLevel = shop.ShieldMaxLevel = shop.MultiplierMaxLevel = 5;
		ShopCharacter.ItemData Coins(int p) => new ShopCharacter.ItemData { price = p, priceType = Purchases.CurrencyType.Coin };
		shop.nitroLevels = new[] { 100, 200, 400, 800, 1600 }.Select(Coins).ToArray();
		shop.shieldLevels = new[] { 150, 300, 600, 1200, 2400 }.Select(Coins).ToArray();
		shop.multScoreLevels = new[] { 200, 400, 800, 1600, 3200 }.Select(Coins).ToArray();
		shop.shield = Coins(250);
		shop.fullMultiply = Coins(300);
		shop.impulse = Coins(200);
		shop.box = Coins(500);
		shop.missionPrice = Enumerable.Repeat(500, 60).ToArray();
		shop.maxFreeBoxes = 3;
		shop.freeBoxWaitPeriod = 30;
		shop.freeBoxResetPeriod = 24;

		var menu = Obj("MainMenuSceneController", typeof(MainMenuSceneController)).GetComponent<MainMenuSceneController>();
		Set(menu, "vehicleMainMenuAnimation", new AnimationClip { name = "MainMenu", length = 2f });
		Set(menu, "vehicleRaceAnimation", new AnimationClip { name = "Race", length = 1f });

		var missions = Obj("Missions", typeof(Missions), typeof(DailyMission), typeof(CollectMission));
		missions.GetComponent<DailyMission>().rewards = new[] { (DailyMission.RewardType.Coin, 100), (DailyMission.RewardType.Coin, 200), (DailyMission.RewardType.Bill, 2), (DailyMission.RewardType.Coin, 500), (DailyMission.RewardType.Box, 1) }
			.Select(r => new DailyMission.Reward { item = r.Item1, amount = r.Item2 }).ToArray();
		missions.GetComponent<CollectMission>().missions = new[] { (10, CollectMission.RewardType.Coin, 500), (20, CollectMission.RewardType.Impulse, 2), (30, CollectMission.RewardType.Bill, 5) }
			.Select(m => new CollectMission.Mission { amount = m.Item1, reward = new CollectMission.Reward { item = m.Item2, amount = m.Item3 } }).ToArray();

		var curved = Obj("SettingMaterial", typeof(SettingMaterial), typeof(SkySelectorByTheme)).GetComponent<SettingMaterial>();
		curved.materials = new[] { "Road", "Buildings", "Props", "Vehicles" }.Select(n => new Material { name = n }).ToArray();
		// The sky of each theme: a fog colour and a blank skybox texture named after the theme.
		var skies = new[] { new Color(0.6f, 0.8f, 1f), new Color(1f, 0.7f, 0.5f), new Color(0.2f, 0.2f, 0.4f) }
			.Select((c, i) => new SkySelectorByTheme.SkySettings { skyColor = c, skyboxTexture = new Texture2D { name = "Theme" + i + " Sky" } }).ToArray();
		var sky = curved.GetComponent<SkySelectorByTheme>();
		// The scene's lighting settings draw the skybox that the selector switches.
		Set(sky, "skyboxMaterial", RenderSettings.skybox = new Material { name = "Skybox" });
		Set(sky, "defaultSkySettings", skies[0]);
		Set(sky, "skySettingsByTheme", skies);
		Set(sky, "fogColorChangeTimeInSeconds", 2f);
		var floor = Obj("Floor", typeof(SetStartingFloorMaterial));
		Set(floor.GetComponent<SetStartingFloorMaterial>(), "floorMaterialSelector", floors);
		Go("Road", floor.transform, typeof(MeshRenderer));

		var hud = Obj("HUD", typeof(UsePowerUpViewController), typeof(UpgradesPowerUpController), typeof(PowerUpDisplayController), typeof(BoosterTimerViewController));
		var timers = hud.GetComponent<BoosterTimerViewController>();
		// Each spark shines inside a mask fitted to its timer bar (the sprint one by its parent sprite, the booster one by the widget it names).
		var bars = new[] { "SprintBar", "BoosterBar" }.Select(n => Go(n, hud.transform, typeof(UISprite)).GetComponent<UISprite>()).ToArray();
		foreach (var bar in bars) bar.SetDimensions(240, 40);
		timers.sprintSpark = Go("SprintSpark", Go("SprintMask", bars[0].transform, typeof(SpriteMask), typeof(GUISparkMask)).transform);
		var boosterMask = Go("BoosterMask", bars[1].transform, typeof(SpriteMask), typeof(AdaptMaskToWidget));
		Set(boosterMask.GetComponent<AdaptMaskToWidget>(), "widget", bars[1]);
		timers.boosterSpark = Go("BoosterSpark", boosterMask.transform);
		timers.sprintSpark.IsPlaceholder = timers.boosterSpark.IsPlaceholder = true;
		timers.boosterTimerElements = ((Item.TypeItem[])Enum.GetValues(typeof(Item.TypeItem))).Where(t => t.ToString().StartsWith("Item"))
			.Select(t => new BoosterTimerViewController.BoosterTimerElements { typeItem = t, iconName = t.ToString(), multiplierIconName = t + "Multiplier" }).ToArray();

		// The GUI: its panels (the shop's carousels live in the car and skin panels), then the components the panels hold.
		var guiObj = Obj("GUI", typeof(GUIController), typeof(GUICallbacks), typeof(UIRoot));
		var gui = guiObj.GetComponent<GUIController>();
		var panels = typeof(GUIController).GetFields().Where(f => f.Name.StartsWith("panel") && f.FieldType == typeof(GameObject)).ToDictionary(f => f.Name, f =>
		{
			var p = Go(f.Name, guiObj.transform);
			p.IsPlaceholder = true;
			f.SetValue(gui, p);
			return p;
		});
		void Under(string parent, params string[] kids) { foreach (var k in kids) panels[k].transform.SetParent(panels[parent].transform, false); }
		Under("panelPlayer", "panelCar", "panelSkin", "panelUpgrades");
		Under("panelMission", "panelMissionGP", "panelMissionDaily", "panelMissionCollect");
		Under("panelShop", "panelCoins", "panelBills", "panelBuyConsum", "panelBuyBox", "panelBuyBoxInfo");
		Under("panelPlay", "panelConsumibles");
		foreach (var p in panels.Values) p.SetActive(false);
		gui.box = Go("Box", guiObj.transform, typeof(Animation));
		gui.box.IsPlaceholder = true;
		foreach (var n in new[] { "Open", "Idle" }) gui.box.GetComponent<Animation>().AddClip(new AnimationClip { name = n, length = 1f }, n);
		panels["panelSkin"].SetActive(true);

		var cars = Carousel(panels["panelCar"], typeof(VehicleSelectorOnCircularScroll), typeof(UI.UpgradesController));
		var upgrades = cars.GetComponent<UI.UpgradesController>();
		upgrades.spriteSize = 2f;
		upgrades.maxLevelPriceText = "MAX";
		upgrades.unlockedLevelColor = Color.green;
		upgrades.lockedLevelColor = Color.white;
		upgrades.unreachebleLevelColor = Color.gray;
		var skins = Carousel(panels["panelSkin"], typeof(SkinSelectorOnCircularScroll));

		// The rate-me prompt holds its panel as first child; the starter-pack offer banner serves the timed offer (on the menu panel, so it runs after the banners start), the offer view and the prompt; the boost banner reads the timed offer.
		var rate = Obj("RateMe", typeof(RateMePanel), typeof(RateUs));
		panels["panelRateMe"].transform.SetParent(rate.transform, false);
		ShopBannerController Banner(string name, int type, string productId, GameObject panel = null, bool consumable = false)
		{
			var b = (panel == null ? Obj(name) : Go(name, panel.transform)).AddComponent<ShopBannerController>();
			Set(b, "bannerType", type);
			Set(b, "productId", productId);
			Set(b, "isConsumiblePurchase", consumable);
			// Its pop-up scales from closed (below 1) to open (1), as a banner's prefab does: the banner closes when the reversed tween ends.
			var popUp = Go("PopUp", b.transform, typeof(TweenScale)).GetComponent<TweenScale>();
			popUp.from = Vector3.one * 0.01f;
			popUp.enabled = false;
			Set(b, "panel", popUp.gameObject);
			Set(b, "bannerScaleTweener", popUp);
			return b;
		}
		var starter = Banner("StarterBanner", 2, "com.lc.samurai.assassin.free.starterpackoffer");
		var unlockAll = Banner("UnlockAllBanner", 1, "com.lc.samurai.assassin.free.unlockalloffer");
		// The shop's banners (type Boost): the coin and buck packs in their panels, no-ads and coins x2.
		var pm = Purchases.PurchasesManager.Instance;
		foreach (var pack in pm.CoinPacks) Banner(pack.Id.Substring(pack.Id.LastIndexOf('.') + 1) + "Banner", 3, pack.Id, panels["panelCoins"], pack.IsConsumable);
		foreach (var pack in pm.BuckPacks) Banner(pack.Id.Substring(pack.Id.LastIndexOf('.') + 1) + "Banner", 3, pack.Id, panels["panelBills"], pack.IsConsumable);
		Banner("NoAdsBanner", 3, AppEventHandler.NoAdsProductId, panels["panelShop"]);
		Banner("Coinsx2Banner", 3, AppEventHandler.Coinsx2ProductId, panels["panelShop"]);
		// The dialog panel's Yes and No buttons call its Dialog.
		panels["panelDialog"].AddComponent<Dialog>();
		Set(cars.GetComponent<VehicleSelectorOnCircularScroll>(), "unlockAllItemsController", unlockAll);
		Set(skins.GetComponent<SkinSelectorOnCircularScroll>(), "unlockAllItemsController", unlockAll);
		Set(rate.GetComponent<RateMePanel>(), "shopBannerController", starter);
		var offer = Go("Offer", panels["panelUpgrades"].transform, typeof(ShopBoostBannerController), typeof(OfferController));
		Set(offer.GetComponent<OfferController>(), "referencedBanner", starter);
		var timed = Go("TimerOffer", panels["panelIni"].transform, typeof(TimerOfferController)).GetComponent<TimerOfferController>();
		Set(offer.GetComponent<ShopBoostBannerController>(), "starterLimitedOfferController", timed);
		Set(timed, "offerPopUp", starter);
		Set(timed, "racesBetweenOfferPopUps", 3);
		Set(timed, "offerTimeInHours", 24);
		Obj("SocialReward", typeof(SocialRewardController));
		ServicesScene.Build(Obj("Promotions", typeof(CarouselPromotionsViewController), typeof(IconPromotionsViewController)));
		Obj("BoxTimer", typeof(BoxTimer));
		Obj("Debug", typeof(DebugController));
		Obj("CoinSoundManager", typeof(CoinSoundManager));
		// The Parse admin tools, disabled so that a run seeds nothing until `click TablesCreation.Start` (then `click TableClone.Start` copies a table).
		Obj("TablesCreation", typeof(TablesCreation)).GetComponent<TablesCreation>().enabled = false;
		var clone = Obj("TableClone", typeof(TableClone)).GetComponent<TableClone>();
		clone.OriginTableName = "PromotionExampleCarousel";
		clone.DestinationTableName = "PromotionExampleCarouselCopy";
		clone.enabled = false;
		// The UI fitting: the GUI camera and the 3D camera that a model anchored to a widget is placed by, a menu button masking its shine, and a background picked by the device profile when the menu panel refreshes.
		Go("Camera", guiObj.transform, typeof(Camera)).tag = "GUICamera";
		var anchor = gui.box.AddComponent<AnchorModelToNGUI>();
		Set(anchor, "anchoredWidget", Go("BoxAnchor", panels["panelBuyBox"].transform, typeof(UIWidget)).GetComponent<UIWidget>());
		Set(anchor, "cameraGUI3D", Go("Camera3D", guiObj.transform, typeof(Camera)).GetComponent<Camera>());
		Go("PlayButton", panels["panelIni"].transform, typeof(UISprite), typeof(SpriteMask), typeof(GUISpriteMask)).GetComponent<UISprite>().SetDimensions(400, 160);
		var background = Go("Background", panels["panelIni"].transform, typeof(UITexture), typeof(GUITextureResolution)).GetComponent<GUITextureResolution>();
		background.ipad = new Texture2D(1536, 2048) { name = "Background iPad" };
		background.iphone = new Texture2D(640, 1136) { name = "Background iPhone" };
		panels["panelIni"].AddComponent<GUIRefresh>();
		// The sound buttons (options and pause panels): an ON and an OFF sprite each, one of them shown.
		foreach (var (field, panel) in new[] { ("soundBttMM", "panelOptions"), ("soundBttGP", "panelPause") })
		{
			var btt = Go(field, panels[panel].transform);
			foreach (var state in new[] { "ON", "OFF" })
			{
				var sprite = Go(state, btt.transform, typeof(UISprite));
				sprite.GetComponent<UISprite>().spriteName = "Sound" + state;
				sprite.SetActive(state == "ON");
			}
			Set(gui, field, btt);
		}

		// GUIController's lists of widgets get a few entries each (rows, days, banners, pack labels).
		foreach (var f in typeof(GUIController).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()) && (f.GetValue(gui) as Array)?.Length is null or 0)
			{
				var a = Array.CreateInstance(f.FieldType.GetElementType(), 5);
				for (int i = 0; i < 5; i++) a.SetValue(Placeholders.Blank(f.FieldType.GetElementType(), guiObj, f.Name + i), i);
				f.SetValue(gui, a);
			}
		foreach (var g in root) Placeholders.Fill(g);
	}

	static GameObject Carousel(GameObject panel, params Type[] selector)
	{
		var g = Go(selector[0].Name, panel.transform, selector);
		var scroll = g.AddComponent<CircularScroll>();
		var element = Go("Element", null, typeof(CircularScrollElement));
		element.IsPrefab = true;
		Go("Pedestal", element.transform);
		Set(scroll, "dragPrefab", element.GetComponent<CircularScrollElement>());
		Set(scroll, "dragElementsCount", 3);
		Set(scroll, "centerTransform", Go("Center", g.transform).transform);
		Set(scroll, "distanceBetweenElements", 2f);
		Set(scroll, "dragAmount", 0.01f);
		Set(scroll, "recenterSpeed", 5f);
		Set(scroll, "scaleFactorWhenNotSelected", 0.7f);
		Set(scroll, "secondsOfInertMovement", 0.3f);
		Set(scroll, "scrollSelectorController", g.GetComponent(selector[0]));
		Placeholders.Fill(element);
		g.AddComponent<BoxCollider>();
		return g;
	}

	static GameObject Prefab(string path, string tag, params Type[] comps)
	{
		var g = new GameObject(path.Substring(path.LastIndexOf('/') + 1)) { IsPrefab = true, tag = tag, layer = Math.Max(0, LayerMask.NameToLayer(tag)) };
		foreach (var t in comps) g.AddComponent(t);
		var body = g.GetComponent<Rigidbody>();
		if (body != null) { body.isKinematic = true; body.useGravity = false; }
		Resources.Register(path, g);
		return g;
	}

	static GameObject Car(string path, string tag, params Type[] comps)
	{
		var g = Prefab(path, tag, comps.Concat(new[] { typeof(BoxCollider), typeof(Rigidbody), typeof(AudioSource) }).ToArray());
		var model = Go("Model", g.transform, typeof(Animator), typeof(Animation));
		model.tag = "IdleAnimIni";
		g.GetComponent<Controller>().model = model;
		g.AddComponent<AnimatorController>();
		var anim = model.GetComponent<Animation>();
		foreach (var n in new[] { "MainMenu", "Race" }) anim.AddClip(new AnimationClip { name = n, length = 1f }, n);
		Go("WheelFront", model.transform, typeof(WheelRotation));
		Go("WheelBack", model.transform, typeof(WheelRotation));
		Go("Shadow", model.transform).tag = "Shadow";
		// Narrower than the lanes (1.8 apart), so a car touches nothing in the next lane.
		g.GetComponent<BoxCollider>().size = new Vector3(1.6f, 1.5f, 4f);
		return g;
	}

	static object Get(object o, string field) => FieldOf(o, field).GetValue(o);

	// The floor and crossroad materials of each of PatternSystem's 3 themes, blank and named after the theme; one asset shared by the floor and the crossroads.
	static FloorMaterialSelector floors;

	static FloorMaterialSelector Floors()
	{
		Material Part(int theme, string part) => new Material { name = "Theme" + theme + " " + part };
		var themes = Enumerable.Range(0, 3).Select(i => new FloorMaterialSelector.ThemeFloorMaterials
			{ defaultMaterial = Part(i, "Floor"), transitionWithTunnelMaterial = Part(i, "TunnelTransition"), crossCenterMaterial = Part(i, "CrossCenter"), crossSideMaterial = Part(i, "CrossSide") }).ToArray();
		var selector = ScriptableObject.CreateInstance<FloorMaterialSelector>();
		Set(selector, "tunnelFloorMaterial", new Material { name = "Tunnel Floor" });
		Set(selector, "defaultFloor", themes[0]);
		Set(selector, "floorMaterialsByTheme", themes);
		return selector;
	}

	/// <summary>Vehicles and shop models (by the Purchases Manager's paths), enemies, and the pattern items under "Items/&lt;TypeItem&gt;".</summary>
	public static void RegisterPrefabs()
	{
		var pm = Purchases.PurchasesManager.Instance;
		floors = Floors();
		foreach (var v in pm.Vehicles)
		{
			var car = Car((string)Get(v, "vehicleResourcesPath"), "Player", typeof(Controller), typeof(CharacterParticlesController)).GetComponent<Controller>();
			car.particles = car.GetComponent<CharacterParticlesController>();
			car.magnet = Magnet(car.transform);
			Prefab((string)Get(v.ShopInfo, "modelResourcesPath"), "Untagged", typeof(MeshRenderer));
		}
		foreach (var c in pm.Characters) Prefab((string)Get(c.ShopInfo, "modelResourcesPath"), "Untagged", typeof(Animator), typeof(SkinnedMeshRenderer));
		Car("Enemies/Follower", "Enemy", typeof(ControllerEnemyFollow));
		// The police cars (the XL one scores and pays more): a trigger box with its roof at 1, under a jump's top (the player's box bottom
		// reaches 1.2); a light bar on the roof, a trigger that a jump's car touches while still above the roof (the hit from above); a model
		// that a shield or nitro throws away (not a copy of the car with its light bar); a magnet that steals the coins near them, and the
		// coins on top that a knock gives back.
		foreach (var path in new[] { "Enemies/Random", "Enemies/XL" })
		{
			var police = Car(path, "Enemy", typeof(ControllerEnemyRandom), typeof(Enemy)).GetComponent<ControllerEnemyRandom>();
			police.GetComponent<BoxCollider>().isTrigger = true;
			police.GetComponent<BoxCollider>().size = new Vector3(1.6f, 1f, 4f);
			var bar = Go("LightBar", police.transform, typeof(BoxCollider)).GetComponent<BoxCollider>();
			bar.isTrigger = true;
			bar.center = new Vector3(0f, 0.65f, 0f);
			bar.size = new Vector3(0.6f, 0.3f, 1.2f);
			Go("ThrowModel", police.transform).tag = "ThrowModel";
			police.isEnemyRandomXL = path.EndsWith("XL");
			police.magnet = Magnet(police.transform);
			police.giveCoin = Enumerable.Range(0, 3).Select(i => Go("Coin" + i, police.transform, typeof(PoliceCoin))).ToArray();
			for (int i = 0; i < 3; i++) police.giveCoin[i].transform.localPosition = new Vector3(0f, 0.7f, i - 1f);
		}
		var kinds = new Dictionary<Item.TypeItem, Type>
		{
			{ Item.TypeItem.Obstacle, typeof(Obstacle) }, { Item.TypeItem.Obstacle_Barricade, typeof(Barricade) }, { Item.TypeItem.Moving_Obstacle, typeof(MovingObstacle) },
			{ Item.TypeItem.Vertical_Obstacle, typeof(VerticalObstacle) }, { Item.TypeItem.Coin, typeof(Coin) },
			{ Item.TypeItem.Vertical_Coins, typeof(VerticalCoins) }, { Item.TypeItem.Throw, typeof(Throw) }, { Item.TypeItem.TunnelWall, typeof(TunnelWall) },
		};
		foreach (Item.TypeItem t in Enum.GetValues(typeof(Item.TypeItem)))
		{
			if (t == Item.TypeItem.Null) continue;
			if (t.ToString().StartsWith("Item") || t == Item.TypeItem.Bill || t == Item.TypeItem.Mission || t == Item.TypeItem.Magic_Box || t == Item.TypeItem.Collect)
				kinds[t] = t.ToString().StartsWith("ItemCoin") ? typeof(CoinMultiplier) : typeof(CollectableType);
			var g = t == Item.TypeItem.Cross_Moving_Obstacle ? Crossroad() : Prefab("Items/" + t, "Item", typeof(BoxCollider), kinds.TryGetValue(t, out var k) ? k : typeof(Item));
			if (g.GetComponent<Item>() == null) continue;
			g.GetComponent<BoxCollider>().isTrigger = true;
			g.GetComponent<Item>().itemType = t;
			// A moving obstacle drives ahead along its lane, slower than the player (1.5 to 4 a second).
			if (t == Item.TypeItem.Moving_Obstacle) { g.AddComponent<AudioSource>(); Set(g.GetComponent<ObstacleType>(), "speedMove", 4f); }
			if (t == Item.TypeItem.Throw) g.AddComponent<Rigidbody>().isKinematic = true;
			// A tunnel piece: its building's mouth spans the road for 6 from where it is laid.
			if (TunnelType.AllTypes.Exists(piece => piece.EqualsTo(t)))
			{
				g.AddComponent<Building>();
				g.GetComponent<BoxCollider>().center = new Vector3(0f, 2.5f, 3f);
				g.GetComponent<BoxCollider>().size = new Vector3(8f, 5f, 6f);
			}
			if (g.GetComponent<ObstacleType>() != null) Set(g.GetComponent<ObstacleType>(), "decreaseLife", 1);
		}
		// Obstacles that patterns name by prefab: an explosive barrel, and one with a ground ramp child (on the Ramp layer) that lifts the cars.
		var bomb = Prefab("Items/Bomb", "Item", typeof(BoxCollider), typeof(Bomb));
		Set(bomb.GetComponent<Bomb>(), "expansiveForce", 300f);
		var ramp = Prefab("Items/Ramp", "Item", typeof(BoxCollider), typeof(Obstacle));
		var slope = Go("GroundRamp", ramp.transform, typeof(BoxCollider), typeof(Ramp));
		slope.layer = LayerMask.NameToLayer("Ramp");
		slope.GetComponent<Ramp>().groundRamp = true;
		foreach (var box in new[] { ramp.GetComponent<BoxCollider>(), slope.GetComponent<BoxCollider>() }) { box.center = new Vector3(0f, 0.75f, 0f); box.size = new Vector3(1.8f, 1.5f, 6f); }
		foreach (var g in new[] { bomb, ramp })
		{
			g.GetComponent<BoxCollider>().isTrigger = true;
			g.GetComponent<Item>().itemType = Item.TypeItem.Obstacle;
			Set(g.GetComponent<ObstacleType>(), "decreaseLife", 1);
		}
		foreach (var g in Resources.FindObjectsOfTypeAll<GameObject>().Where(g => g.IsPrefab && g.transform.parent == null)) Placeholders.Fill(g);
	}

	// A car's magnet: a trigger child, off until a magnet is taken (the player) or the car nears the player (police).
	static GameObject Magnet(Transform car)
	{
		var magnet = Go("Magnet", car, typeof(BoxCollider), typeof(Magnet));
		magnet.GetComponent<BoxCollider>().isTrigger = true;
		magnet.GetComponent<BoxCollider>().size = new Vector3(9f, 3f, 12f);
		magnet.SetActive(false);
		return magnet;
	}

	// A crossroad: a Building with a car crossing each way under it.
	static GameObject Crossroad()
	{
		var g = Prefab("Items/Cross_Moving_Obstacle", "Untagged", typeof(Building), typeof(SelectCrossMaterialsAccordingToTheme));
		var cross = g.GetComponent<SelectCrossMaterialsAccordingToTheme>();
		Set(cross, "floorMaterialSelector", floors);
		Set(cross, "centerRenderers", new[] { Go("CrossCenter", g.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>() });
		Set(cross, "sideRenderers", new[] { "CrossSideLeft", "CrossSideRight" }.Select(n => Go(n, g.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>()).ToArray());
		for (int i = 0; i < 2; i++)
		{
			var car = Go("CrossCar" + i, g.transform, typeof(BoxCollider), typeof(CrossMovingObstacle), typeof(CrossCarFlash));
			car.tag = "Item";
			car.GetComponent<BoxCollider>().isTrigger = true;
			// Shorter than two lanes (3.6): stopped at a lane's edge it covers two lanes and leaves the third free.
			car.GetComponent<BoxCollider>().size = new Vector3(1.6f, 1.5f, 3.4f);
			car.GetComponent<Item>().itemType = Item.TypeItem.Cross_Moving_Obstacle;
			Set(car.GetComponent<ObstacleType>(), "decreaseLife", 1);
			// The crossing speed (per 50 Hz step, as the code counts it).
			Set(car.GetComponent<ObstacleType>(), "speedMove", 5f);
			car.transform.localPosition = new Vector3(i == 0 ? -6f : 4f, 0f, i * 3f - 1.5f);
			car.transform.localRotation = Quaternion.Euler(0f, i == 0 ? 90f : -90f, 0f);
			Go("ThrowModel", car.transform).tag = "ThrowModel";
		}
		return g;
	}
}
