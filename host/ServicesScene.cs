// The host's GamePlay objects for the service jobs: the promotion views with their panels (the image fitted to its panel), a crash reporter, the timer manager, a prop pool and the device profiles (named as GUITextureResolution tells them apart).
using AlleTro.Timer;
using UnityEngine;

public static class ServicesScene
{
	/// <summary>
	/// Build configures components that must already be on promotions, since GetComponent returns
	/// null when one is missing and the next field write would throw.
	/// </summary>
	public static void Build(GameObject promotions)
	{
		var carousel = promotions.GetComponent<CarouselPromotionsViewController>();
		carousel.promotionTag = "TestCarousel";
		// The chained assignment gives all three curves the same AnimationCurve instance, a
		// straight line from (0,0) to (1,1).
		carousel.mainPanelShowCurve = carousel.mainPanelHideCurve = carousel.animateCarouselCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		// Showing, hiding and each carousel animation step all take 0.3 seconds.
		carousel.mainPanelShowTime = carousel.mainPanelHideTime = carousel.animationTimeStep = 0.3f;
		carousel.timeToAnimate = 3f;
		carousel.timeBetweenAnimations = 2f;
		carousel.panningSpeedMultiplier = 10f;
		carousel.showButton = Scenes.Go("ShowPromotions", promotions.transform);
		// One UIPanel serves as the portrait, small portrait and landscape main panel, so
		// whichever the controller picks, it gets the same object.
		carousel.mainPanelPortrait = carousel.mainPanelPortraitSmall = carousel.mainPanelLandscape = Scenes.Go("CarouselPanel", promotions.transform, typeof(UIPanel)).GetComponent<UIPanel>();
		// The panel view sits two levels down, under CarouselPromotionsPanels inside the main
		// panel.
		var panel = Scenes.Go("Panel", Scenes.Go("CarouselPromotionsPanels", carousel.mainPanelPortrait.transform).transform, typeof(UIPanel), typeof(CarouselPanelView)).GetComponent<CarouselPanelView>();
		panel.icon = Scenes.Go("Icon", panel.transform, typeof(UITexture)).GetComponent<UITexture>();
		panel.image = Scenes.Go("Image", panel.transform, typeof(UITexture), typeof(EnvelopContentSize)).GetComponent<UITexture>();
		// EnvelopContentSize gets the panel as its target, so the image is sized to the panel that
		// holds it.
		panel.image.GetComponent<EnvelopContentSize>().targetRoot = panel.transform;
		Scenes.Go("Dot", Scenes.Go("Pager", carousel.mainPanelPortrait.transform, typeof(CarouselPagerController)).transform, typeof(UISprite));
		Scenes.Go("ShowCarrouselOnInitTest", promotions.transform, typeof(ShowCarrouselOnInitTest));

		var icon = promotions.GetComponent<IconPromotionsViewController>();
		icon.promotionTag = "TestIcon";
		icon.crossPromotion = Scenes.Go("IconPromotion", promotions.transform);
		icon.iconCrossPromotion = Scenes.Go("Icon", icon.crossPromotion.transform, typeof(UITexture)).GetComponent<UITexture>();

		Scenes.Go("CrashReporter", null, typeof(CrashReporter));
		Scenes.Go("TimerManager", null, typeof(TimerManager));
		var prop = Scenes.Go("Prop", null, typeof(BoxCollider));
		prop.IsPrefab = true;
		var pull = Scenes.Go("PropPool", null, typeof(Pull)).GetComponent<Pull>();
		Scenes.Set(pull, "prefab", prop);
		Scenes.Set(pull, "pullInitialSize", 2);

		// FindObjectOfType takes the first active GUIResolution in the scene. The list replaces
		// any existing one. Only the 640 by 1136 profile uses a pixel size of 2.
		Object.FindObjectOfType<GUIResolution>().deviceList = new[]
		{
			new GUIResolution.Device { name = "iPhone5", width = 640, height = 1136, pixelSize = 2f },
			new GUIResolution.Device { name = "iPad", width = 1536, height = 2048, pixelSize = 1f },
			new GUIResolution.Device { name = "Phone", width = 1080, height = 1920, pixelSize = 1f },
		};
	}
}
