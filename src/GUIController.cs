/*
 * Drives the game's NGUI screens from one singleton MonoBehaviour: the main menu, the player,
 * mission and shop tabs, the in-race HUD, pause, save-me, score, reward box, info, news and dialog
 * panels. Most Open* methods call HideAll first, activate one panel, then replay the position
 * tween and spark of the selected down-bar button while resetting the others. Update polls game
 * state each frame to refresh HUD counters, run the reward-box state machine, move 3D reward
 * models onto their 2D backs and close timed info screens. EndRace chains the post-race panels,
 * waiting for each to close before opening the next. Shared fields hold the box flags, the
 * floating score text, the resume countdown and the banner rotation, so the order of these calls
 * matters.
 */
using UnityEngine;
using System.Collections;
using ArabicSupport;
using AlleTro;
using UnityStandardAssets.ImageEffects;
using System.Collections.Generic;

/// <summary>
/// Nearly all public fields are inspector-wired scene references grouped by Header; other scripts
/// reach the single live instance through the static instance field and the Instance property.
/// </summary>
public class GUIController : MonoBehaviour {
	/// <summary>
	/// Space uses order 0 and Header order 1, so Unity draws the gap above each heading in the
	/// inspector rather than below it.
	/// </summary>
	[Header("Cameras", order=1)]
	[Space(10, order=0)]
	public GameObject cameraScore;
	public GameObject cameraShop;
	public GameObject cameraItemBox;
	public GameObject cameraGUI;
	public GameObject cameraGUI3D;
	/// <summary>
	/// Filled in Start from the shop camera's scene position; the skin and car tabs put the camera
	/// back here each time they open.
	/// </summary>
	private Vector3 cameraShopIniPos;
	
	[Header("Panels", order=1)]
	[Space(10, order=0)]
	public GameObject panelIni;
	public GameObject panelPlayer;
	public GameObject panelMission;
	public GameObject panelShop;
	public GameObject panelPlay;
	public GameObject panelSaveMe;
	public GameObject panelPause;
	public GameObject panelScore;
	public GameObject panelOptions;
	public GameObject panelReward;
	public GameObject panelInfoMission;
	public GameObject panelInfoRecord;
	public GameObject panelNews;
	public GameObject panelDialog;
	public GameObject panelRateMe;

	[Header("Panel Ini", order = 1)]
    [Space(10, order = 0)]
    public GameObject mailButton;
	/// <summary>
	/// Enabled or disabled by FreeBox depending on ShopCharacter's free-box availability; the two
	/// labels below pick between the first-time and repeat wording.
	/// </summary>
	public UIButton freeBoxButton;
	public UILabel freeBoxFirstText;
	public UILabel freeBoxText;
	public UILabel playLabel;
	
	/// <summary>
	/// Both text meshes always receive the same string from SetHighScore; they are shown only by
	/// OpenPanelIni and HideAll turns them off.
	/// </summary>
	public TextMesh highscore3D;
	public TextMesh highscore3D_back;


    [Space(10, order = 0)]
    public GameObject facebookButton;
	public UILabel facebookRw;
    public GameObject twitterButton;
	public UILabel twitterRw;
    public GameObject googlePlusButton;
	public UILabel googlePlusRw;

	/// <summary>
	/// Lets the mail and social buttons slide in only on the first OpenPanelIni of a session; later
	/// visits show them already in place.
	/// </summary>
	private bool animIniDone;

    [Header("Panel Player", order = 1)]
    [Space(10, order = 0)]
	public GameObject panelSkin;
	public GameObject panelCar;
	public GameObject panelUpgrades;
	public GameObject carSpark;
	public GameObject skinSpark;
	public GameObject upgradeSpark;


	[Header("Panel Mission", order=1)]
    [Space(10, order = 0)]
	public GameObject panelMissionGP;
	public GameObject panelMissionDaily;
	public GameObject panelMissionCollect;
    [Space(10, order = 0)]
	public UISprite[] alertMission;
	public GameObject gpSpark;
	public GameObject dailySpark;
	public GameObject weeklySpark;


	[Header("Missions Collect", order=1)]
    [Space(10, order = 0)]
	public  UILabel timeCL;
	public UISprite[] arrowCL;
	/// <summary>
	/// Sprite names swapped onto arrowCL by UpdateCollectMission: green marks the current weekly
	/// mission, gray marks both finished and upcoming ones.
	/// </summary>
	public string arrowCLgray;
	public string arrowCLgreen;
	public UISprite[] doneCL;
	public UISprite[] completeCL;
	public UISprite[] incompleteCL;
	public UILabel[] amountCL;
	/// <summary>
	/// Captured in Awake from the first amount label before any code recolors it, so
	/// not-yet-finished missions can get back their designed color after finished ones are turned
	/// white.
	/// </summary>
	private Color amountCLcolor;
	public UISprite[] iconCL;
	public UISprite[] rewardCL;
	public UILabel[] amountRewardCL;

	public UISprite titleIconCL;
	public UILabel titleTextCL;
	public UILabel titleText2CL;
	public UILabel titleDescCL;

	/// <summary>
	/// Each entry gets a translated prefix followed by its 1-based position in
	/// UpdateCollectMission.
	/// </summary>
	public UILabel[] indCL;
	public UISprite[] rayosCL;

	public GameObject titleIconCL_3D;
	public UISprite titleIconCL_Back;
	/// <summary>
	/// Paired by index with rewardCL_Back; UpdateCollectMissionGUI re-places each model over its
	/// back sprite on every frame while the collect tab is open.
	/// </summary>
	public GameObject[] rewardCL_3D;
	public UISprite[] rewardCL_Back;


	[Header("Missions Daily Main Menu", order=1)]
    [Space(10, order = 0)]
	public UILabel symbolDMLabel1;
	public UILabel symbolDMLabel2;
	public UILabel symbolDMLabel3;
	public UILabel symbolDMLabel4;
    [Space(10, order = 0)]
	public UISprite symbolDMComplete1;
	public UISprite symbolDMComplete2;
	public UISprite symbolDMComplete3;
	public UISprite symbolDMComplete4;
    [Space(10, order = 0)]
	public Transform titleParentDM;
	public UILabel titleDMText;
	public Transform daysParentDM;
	public UILabel timeDM;
    [Space(10, order = 0)]
	public UILabel[] dayDM;
	public UILabel[] rewardDM;
	public UISprite[] iconDM;
	public UISprite[] completeDM;
	public UISprite[] currentDM;
	public UISprite[] doneDM;
	public GameObject rewardDM1;
	public UISprite rewardDM1_Back;
	public GameObject rewardDM2;
	public UISprite rewardDM2_Back;


	[Header("Missions Daily Pause", order=1)]
    [Space(10, order = 0)]
	public UILabel titleDM2Text;
    [Space(10, order = 0)]
	public UILabel symbolDM2Label1;
	public UILabel symbolDM2Label2;
	public UILabel symbolDM2Label3;
	public UILabel symbolDM2Label4;
    [Space(10, order = 0)]
	public UISprite symbolDM2Complete1;
	public UISprite symbolDM2Complete2;
	public UISprite symbolDM2Complete3;
	public UISprite symbolDM2Complete4;
    [Space(10, order = 0)]
	public UILabel timeDM2;
    [Space(10, order = 0)]
	public UILabel amountDMpause;
	public UISprite rewardDMpause;
	/// <summary>
	/// Name 2 is used on the pause panel for the final reward slot, which has no amount; name 1 for
	/// every slot that shows a number.
	/// </summary>
	public string spriteRewardName1;
	public string spriteRewardName2;
	public GameObject reward3D;
	public GameObject reward23D;


	[Header("Missions GP Main Menu", order=1)]
    [Space(10, order = 0)]
	public UIButton[] buyMissionButtons;
	public UISprite[] buyMissionIconsMM;
	public UILabel[] buyMissionPrices;
	public UILabel[] buyMissionLabelsMM;
	public UISlider progressBarMissionsMM;
	public UISprite[] arrowMissionsMM;
	public UILabel[] numberArrowMissionsMM;
	public UISprite[] completeMissionsMM;
	public UILabel rewardMissionsMM;
	public UISprite[] backMissionMM;
	
	public UISprite missionTitleMM;
    public UILabel missionTitleTextMM;
    public UILabel missionTitleText2MM;
	public UISprite[] missionStarsMM;
	
    [Space(10, order = 0)]
	public string arrowCompleteSprite;
    public string arrowIncompleteSprite;
	

	[Header("Missions GP Pause", order=1)]
    [Space(10, order = 0)]
	public UILabel[] missionLabelsGP;
	public UISlider progressBarMissionsGP;
	public UISprite[] arrowMissionsGP;
	public UILabel[] numberArrowMissionsGP;
	public UISprite[] completeMissionsGP;
	public UISprite[] uncompleteMissionsGP;
	public UILabel rewardMissionsGP;
	public UISprite[] backMissionGP;
	
	public UILabel missionTitleTextGP;
    public UILabel missionTitleText2GP;
	

	[Header("Panel Shop",order=1)]
    [Space(10, order = 0)]
	public GameObject panelCoins;
	public GameObject panelBills;
	public GameObject panelBuyConsum;
	public GameObject panelBuyBox;
	public GameObject panelBuyBoxInfo;
    [Space(10, order = 0)]
	public GameObject consumSpark;
	public GameObject boxSpark;
	public GameObject coinSpark;
	public GameObject billSpark;
	public GameObject impulseSpark;
	public GameObject shieldSpark;
	public GameObject fullmultSpark;
	
	[Header("Panel Buy Box Info", order=1)]
    [Space(10, order = 0)]
	public GameObject boxInfoReward13D;
	public GameObject boxInfoReward13D_2;
	public GameObject boxInfoReward13D_3;
	public GameObject boxInfoReward13D_4;
	public UISprite boxInfoReward1Back;
	public GameObject boxInfoReward23D;
	public UISprite boxInfoReward2Back;
	public GameObject boxInfoReward33D;
	public UISprite boxInfoReward3Back;
	public GameObject boxInfoReward43D;
	public GameObject boxInfoReward43D_2;
	public UISprite boxInfoReward4Back;
	
	
    [Space(10, order = 0)]
	public UILabel[] buyCoinsPrice;
	public UILabel[] buyCoinsAmount;
	public UILabel[] buyBillsPrice;
	public UILabel[] buyBillsAmount;

	public GameObject[] buyCoinsButtons;
	public GameObject[] buyBillsButtons;

	/// <summary>
	/// Replayed from scratch whenever the coins or bucks tab is opened, giving the tab title a
	/// pop-in.
	/// </summary>
	public TweenScale coinsShopTitle;
	public TweenScale coinsShopTitleText;
	public TweenScale bucksShopTitle;
	public TweenScale bucksShopTitleText;


    [Space(10, order = 0)]
	public UILabel impulsePrice;
	public UILabel impulseAmount;
	public UISprite impulseCoinPrice;
	public UISprite impulseBillPrice;
	public UILabel shieldPrice;
	public UILabel shieldAmount;
	public UISprite shieldCoinPrice;
	public UISprite shieldBillPrice;
	public UILabel fullMultiplyPrice;
	public UILabel fullMultiplyAmount;
	public UISprite fullMultiplyCoinPrice;
	public UISprite fullMultiplyBillPrice;

    [Space(10, order = 0)]
	public UILabel boxPrice;
	public UISprite boxCoinPrice;
	public UISprite boxBillPrice;
	/// <summary>
	/// Its worldCenter, nudged up by 0.1, is where OpenPanelBuyBox places the 3D box model.
	/// </summary>
	public UITexture boxBack;
	public UISprite boxTitle;
	public UILabel boxTitleText;
	
    [Space(10, order = 0)]
	public GameObject box3D;


    [Space(10, order = 0)] 
	public UIButton buySkinBtt;
	public UIButton buyCarBtt;
	public UIButton buyUpgradeBtt;
	
    [Space(10, order = 0)]
	public UIButton buyMissionGpBtt;
	public UIButton buyMissionDailyBtt;
	public UIButton buyMissionCollectBtt;

    [Space(10, order = 0)]
	public UIButton buyCoinsBtt;
	public UIButton buyBillsBtt;
	public UIButton buyConsumBtt;
	public UIButton buyBoxBtt;



	[Header("Panel Options",order=1)]
    [Space(10, order = 0)]
	public GameObject soundBttMM;
	public GameObject restoreButton;
	public GameObject restoreLabel;

    [Space(10, order = 0)]
	public GameObject soundOptions;
	public GameObject rankingOptions;
	public GameObject rateUsOptions;
	public GameObject restoreOptions;
	public GameObject leaderboardText;

	
	[Header("Panel Play",order=1)]
    [Space(10, order = 0)]
	public UIButton pauseBtt;
	public UILabel x2score;
	public UILabel score;
	public UILabel coins;
	public UILabel bills;
	public UILabel collects; 
	public GameObject billIconSpark;
	public GameObject collectIconSpark;

    [Space(10, order = 0)]
	public UISprite coinIcon;
	public UISprite billIcon;
	public UISprite collectIcon;

    [Space(10, order = 0)]
	public GameObject tutorial;
	public UISprite tutorialBack;
	public UILabel tutorialText;
	
	 [Space(10, order = 0)]
	public UISprite missionRewardHub;
	public UISprite missionRewardDM;
	public UISprite missionRewardM;
	public UISprite missionRewardCL;
	public UISprite dailyMissionHub;
	public UILabel dailyMissionHubText1;
	public UISprite dailyMissionHubDone1;
	public UILabel dailyMissionHubText2;
	public UISprite dailyMissionHubDone2;
	public UILabel dailyMissionHubText3;
	public UISprite dailyMissionHubDone3;
	public UILabel dailyMissionHubText4;
	public UISprite dailyMissionHubDone4;
	/// <summary>
	/// Set by ShowRewardHud and ShowSymbolsHud to the hub that slid in last, with hubTime holding
	/// when it started.
	/// </summary>
	private UISprite showingHud;
	private float hubTime = 0f;
	private int hubMaxAnchorLeft = -700;
	private int hubMinAnchorLeft = 100;
	private int hubWidthAnchor;
    private int hubDeltaAnchor = 20;
    public GameObject rewardHubSpark;
	public GameObject dailyHubSpark;
	
	
    [Space(10, order = 0)]
	public GameObject panelConsumibles;
	public UILabel consTotalCoins;
	public GameObject showConsumibles;
	public UIButton showConsumiblesBtt;
	public UILabel showConsumiblesLabel;
	/// <summary>
	/// Seconds the consumables button stays up; UpdateConsumiblesBtt adds deltaTime while playing,
	/// so with the default 5 it hides about five seconds of play after ShowConsumiblesBtt.
	/// </summary>
	public float showConsumiblesDuration = 5;
	private float showConsumiblesTime = 0;

	
    [Space(10, order = 0)]
	private Color32 defHighScoreColor;
	public Color32 newHighScoreColor;
	public Color32 scoreAddColor;
	public Color32 coinsAddColor;
	
	//Scores flashing
    [Space(10, order = 0)]
	public UILabel textAdd;
	/// <summary>
	/// Time.time when the current pop-up began; scCountDown is measured from this value.
	/// </summary>
	private float textAddTime = 0;
	/// <summary>
	/// Only one message can wait: a second TextAdd call while one is showing replaces any earlier
	/// queued text.
	/// </summary>
	private string nextTextAdd = string.Empty;
	private bool textAdding = false;
	private int textAddIniTop = 0;
	private int textAddIniBottom = 0;
	private float textAddAlpha;
	private bool nextTextAddCoins;
	/// <summary>
	/// Total lifetime in seconds of the current pop-up; fading starts after scCountDown divided by
	/// 2.5.
	/// </summary>
	private float scCountDown = 0;
	/// <summary>
	/// Alpha removed on each WaitForTextAdd call once fading starts.
	/// </summary>
	private float incAlpha = 0;

	
	//X2 color change in the main menu
    [Space(10, order = 0)]
	private float x2ColorTime = 0;

	
	[Header("Panel Save Me",order=1)]
    [Space(10, order = 0)]
	public UISprite saveMeCountDown;
	public UILabel saveMeTotalBills;
	public UILabel saveMeCostBills;
	public UILabel saveMeVideoCostBills;
	public UILabel saveMeHighscore;
	public UIButton saveMeVideo;
    public UIWidget saveMeBucksButtons;

	[Header("Panel Pause",order=1)]
    [Space(10, order = 0)]
	public GameObject soundBttGP;
    private string resumeText;
	/// <summary>
	/// Resume stores Time.time here and the countdown length in countDown; WaitForResume unpauses
	/// the game after countDown plus 0.8 s.
	/// </summary>
	private float resumeTime = 0;
	private bool resuming = false;
    private float countDown = 0f;

	
	[Header("Panel Score",order=1)]
    [Space(10, order = 0)]
	public UILabel highScore;
	public UILabel finalScore;
	public UILabel finalCoins;
	public UILabel finalBills;
	/// <summary>
	/// Three banner slots rotated across score screens by ShowBanner; the index-to-offer mapping is
	/// fixed by isValidBanner.
	/// </summary>
	public GameObject[] banners;
	public GameObject[] bannersBtt;
	public UILabel[] bannerPrice;
	public UILabel[] banner1Amounts;
	public UILabel[] starterPackAmounts;
	
    [Space(10, order = 0)]
	public GameObject skinScore3D;
	
	[Header("Panel Reward",order=1)]
    [Space(10, order = 0)]
	
	[Space(10, order = 0)]
	public UILabel textBoxItem;
	public UILabel textBoxOpen;
	public UILabel textBoxClose;
	public UILabel textRewardClItem;
	public UILabel textRewardClDesc;
	public UILabel textRewardClNum;
	public GameObject box;
	public GameObject boxInfoButton;
	public GameObject boxParticles;
    public GameObject boxInParticles;
	public GameObject boxItemBack;
	public GameObject boxItemBack2;
	public GameObject boxImpulse;
	public GameObject boxShield;
	public GameObject boxFullMultiply;
	public GameObject boxCoin;
	public GameObject boxBill;
	public GameObject boxPackCoin;
	public GameObject boxPackBill;
	[SerializeField] 
	private Transform vehicleTransformInPanelReward;
	[SerializeField]
	private Transform characterTransformInPanelReward;

	/// <summary>
	/// Reference time for the reward-box sequence; set when a box is tapped open or when a mission
	/// reward panel appears.
	/// </summary>
	private float boxOpenTime = 0f;
	/// <summary>
	/// Items are drawn from the box one second after it starts opening.
	/// </summary>
	private float boxOpenWaitItem = 1f;
	/// <summary>
	/// With zero delay the opening sound plays on the first frame after the box opens.
	/// </summary>
	private float boxOpenWaitSound = 0f;
	/// <summary>
	/// The reward sound follows 1.15 s after opening.
	/// </summary>
	private float boxOpenWaitSoundItem = 1.15f;
	/// <summary>
	/// The reward panel closes by itself 12 s after boxOpenTime once items are given and the close
	/// text is enabled.
	/// </summary>
	private float boxEndWait = 12f;
	private bool boxOpenSoundDone = false;
	private bool boxOpenSoundItemDone = false;
	private bool boxOpened = false;
	private bool boxEnded = false;
	/// <summary>
	/// Guards ShopCharacter.UseBox so a box is consumed only once per opening.
	/// </summary>
	private bool boxItemsGiven = false;
	
	[Header("Panel Info Mission",order=1)]
    [Space(10, order = 0)]
	public UILabel[] infoMissionLabels;
	public UISlider progressBarInfoMissions;
	public UISprite[] arrowInfoMissions;
	public UILabel[] numberArrowInfoMissions;
	public UISprite[] completeInfoMissions;
	public UISprite[] uncompleteInfoMissions;
	public UILabel rewardInfoMissions;
	public UISprite[] backInfoMission;
	
	public UILabel infoMissionTitleText;
    public UILabel infoMissionTitleText2;

    /// <summary>
    /// Start time of ChangeInfoMissionGroup; CheckCloseInfoMissionScreen closes the info panel 4.5
    /// s after it.
    /// </summary>
    private float changeInfoMissionGroupTime = 0;
    /// <summary>
    /// Keeps CheckCloseInfoMissionScreen from starting a second shrink coroutine while one is
    /// running.
    /// </summary>
    private bool closingPanelInfoMission = false;

	[Header("Panel Info Record",order=1)]
    [Space(10, order = 0)]
	public GameObject skinRecord3D;
	public UISprite skinRecordBack;
	public UILabel recordLb;
	
    [Header("Panel News",order=1)]
    [Space(10, order = 0)]
	private float waitNews = 3.0f;
	private float timeNews = 0;
	
  	[Header("Panel Dialog",order=1)]
    [Space(10, order = 0)]
	public UILabel dialogTitle;
	public UILabel dialogMessage;
	public UILabel dialogYes;
	public UILabel dialogNo;
	/// <summary>
	/// Read in Start from the yes button's anchors so OpenPanelDialog can restore the two-button
	/// layout after centering a lone yes button.
	/// </summary>
	private int dialogYesAnchorLeft;
	private int dialogYesAnchorRight;
	
	[Header("Panel Wait Buying",order=1)]
    [Space(10, order = 0)]
	public GUIWait guiWait;
	
	[Header("Miscelaneus",order=1)]
    [Space(10, order = 0)]
	public UILabel[] totalCoins;
	public UILabel[] totalBills;
	
	/// <summary>
	/// Time.time of the last HUD refresh in Update; refreshes are skipped until more than 0.01 s
	/// has passed.
	/// </summary>
	private float updateTime = 0; 
    /// <summary>
    /// Set by EndRace when a record is reached; exposed through ShowRecordLabel.
    /// </summary>
    private bool showRecordLabel = false; 
	
	//Animations
    [Header("Animations", order = 1)]
    [Space(10, order = 0)] 
	public GameObject countDownAnim;
	public GameObject goAnim;
	
	/// <summary>
	/// Assigned in Awake, so other scripts may use it from their Start but not from their own
	/// Awake.
	/// </summary>
	public static GUIController instance;
	
	
	//IOS - ANDROID
    [Header("IOS - ANDROID", order = 1)]
    [Space(10, order = 0)]    
    public const string crossParse = "CrossAndroid";


	//Texts
    [Space(30)]
    public const string textBuy = "BUY";

    /// <summary>
    /// Null until OwnText first loads the translation, then reused.
    /// </summary>
    private string ownText = null;

    //Power Ups
    public class PowerUpAnchor {
        public UIRect.AnchorPoint topAnchor;
        public UIRect.AnchorPoint bottomAnchor;

        public PowerUpAnchor(UIRect.AnchorPoint topAnchor, UIRect.AnchorPoint bottomAnchor) {
            this.topAnchor = topAnchor;
            this.bottomAnchor = bottomAnchor;
        }
    }

	/// <summary>
	/// Chooses which layout OpenPanelReward builds: the openable box, the collect-mission reward or
	/// the daily-mission reward.
	/// </summary>
	public enum RewardType {
		Box = 0,
		Collect = 1,
		DailyMission = 2,
	}

	/// <summary>
	/// Looked up on the GUI cameras in Start; EnableBlur and DisableBlur toggle both together
	/// behind dialogs and news.
	/// </summary>
	private Blur blurNGUI; 
	private Blur blurNGUI3D; 

	/// <summary>
	/// Layer index given to every transform of the selected vehicle when the car tab opens.
	/// </summary>
	private static int playerLayer = 10;

	[Space(30)]
    public string downBarNormalButtonSpriteName = "button_dawn_bar";
    public string downBarActiveButtonSpriteName = "button_dawn_bar_active";

	public bool ShowRecordLabel {
		get { return this.showRecordLabel; }
		set { showRecordLabel = value; }
	}

	public static GUIController Instance
	{
		get {return instance;}
	}

	/// <summary>
	/// Lazily loads the translated owned-items text from the first localization source;
	/// SetImpulseAmount and its siblings use it as a string.Format pattern with the count as
	/// argument 0.
	/// </summary>
	public string OwnText{
		get {

			if (ownText == null ){
				ownText = I2.Loc.LocalizationManager.Sources[0].GetTermTranslation("TEXTOS/ITEMS_OWNED");

			}
			return ownText;
		}
		
	}
	
	/// EVENTOS

	public delegate void LoadScreenDisappearedEventHandler( );
    /// <summary>
    /// Both callbacks start as empty lambdas, so Invoke works even when nothing has subscribed.
    /// </summary>
    public event LoadScreenDisappearedEventHandler OnLoadScreenDisappeared = ( ) => { };
	public System.Action OnPlayerOpenedBox = () => { };

	/// <summary>
	/// Runs before any Start: publishes the instance, hides the restore and leaderboard controls by
	/// default, and stops the listed tweens from playing until PlayTween calls them; amountCL must
	/// contain at least one label.
	/// </summary>
	void Awake(){
		instance = this; 
		EnableAndroidGUI();
		DisableTweens(); 
		countDownAnim.SetActive(false);
		goAnim.SetActive(false);
		amountCLcolor = amountCL[0].color;
	}	

	// Use this for initialization
	void Start () {
		// The score, shop and item-box cameras start off and are switched on only by the panels
		// that need them.
		cameraScore.SetActive(false);
		cameraShop.SetActive(false);
		cameraItemBox.SetActive(false);
		// Must be read before any tab moves the shop camera.
		cameraShopIniPos = cameraShop.transform.position;

		// Both GUI cameras are expected to carry a Blur component; blur starts off.
		blurNGUI = cameraGUI.GetComponent<Blur>();
		blurNGUI3D = cameraGUI3D.GetComponent<Blur>();
		DisableBlur();

		// Saves the yes button's designed anchors before OpenPanelDialog can change them.
		dialogYesAnchorLeft = dialogYes.transform.parent.GetComponent<UISprite>().leftAnchor.absolute;
		dialogYesAnchorRight = dialogYes.transform.parent.GetComponent<UISprite>().rightAnchor.absolute;

		// Wallet labels show the saved totals from the first frame.
		SetTotalCoins (GameData.LoadCoin ());		
		SetTotalBills (GameData.LoadBill ());
		defHighScoreColor = highScore.color;

		// "N0" adds thousands separators and the Replace turns commas into dots, so 12500 becomes
		// "x12.500" under a culture that groups with commas; CoinPacks must have at least as many
		// entries as there are amount labels.
		for (int i=0; i<buyCoinsAmount.Length; i++) {
			this.buyCoinsAmount[i].text = "x" + Purchases.PurchasesManager.Instance.CoinPacks[i].CoinsAmount.ToString("N0").Replace(",",".");
		}
		for (int i=0; i<buyBillsAmount.Length; i++) {
			this.buyBillsAmount[i].text = "x" + Purchases.PurchasesManager.Instance.BuckPacks[i].BucksAmount.ToString("N0").Replace(",",".");
		}
		// Prices stay "BUY" until SetCoinsAndBills can read localized store prices.
		for (int i=0; i<buyCoinsPrice.Length; i++) {
			this.buyCoinsPrice[i].text = textBuy;
		}
		for (int i=0; i<buyBillsPrice.Length; i++) {
			this.buyBillsPrice[i].text = textBuy;
		}

		// Captures the pop-up's resting anchors and alpha so every TextAdd starts from the same
		// place and opacity.
		this.textAddIniTop = textAdd.topAnchor.absolute;
		this.textAddIniBottom = textAdd.bottomAnchor.absolute;
		this.textAddAlpha = textAdd.color.a;
		
		// Rebases tween endpoints on the current widget positions; it needs the layout already in
		// place, so it runs in Start after Awake has disabled the tweens.
		InitTweens();
		
		this.SetHighScore(GameData.LoadHighScore());
		
		// All banners start hidden; ShowBanner activates the single one chosen when the score
		// screen opens.
		for (int i=0; i<banners.Length; i++) {
			banners[i].SetActive(false);
		}

		// Everything is hidden first; the tutorial flag then decides between starting play
		// directly or showing the main menu.
		HideAll();
		if(GameData.LoadTutorial()){
			SetSceneIni();
			StartCoroutine(waitInitForStartingTutorial());
		}else
			OpenPanelIni();
		// Subscribers learn the load screen is gone only after the first panel has been chosen.
		this.OnLoadScreenDisappeared.Invoke ();
        // The 3D GUI camera is switched on after HideAll, so the 3D elements it renders are
        // visible from the first screen.
        cameraGUI3D.SetActive(true);
	}
	
	/// <summary>
	/// Waits one fixed update so other objects finish their Start before the tutorial presses Play.
	/// </summary>
	private IEnumerator waitInitForStartingTutorial(){
		yield return new WaitForFixedUpdate();
		GUICallbacks.Instance.OnClickPlay ();
	}
	
	// Update is called once per frame
	void Update () {
				// The news timer only counts once pattern loading has finished; after three
				// seconds OpenPanelNews is called on each frame the main menu is shown and decides
				// by itself whether news appears.
				if (PatternSystem.instance.GetLoadingComplete ()) {
						timeNews += Time.deltaTime;
						if (timeNews > waitNews && this.IsPanelIni ()) {
								OpenPanelNews ();
						}
				}
		
		// HUD counters, multiplier flashing, the consumables button, the resume countdown and the
		// floating text all advance only inside this throttled block, so they stand still whenever
		// the game is not playing.
		if (GameController.instance.IsPlaying() &&  Time.time - updateTime > 0.01f){
			updateTime = Time.time;
			score.text = string.Empty + (int)GameAttribute.gameAttribute.distance;
			coins.text = string.Empty + GameAttribute.gameAttribute.coin;
			bills.text = string.Empty + GameAttribute.gameAttribute.bill;
			// Shows collect progress as current/target, for example "3/10".
			collects.text = string.Empty + CollectMission.instance.GetCurrentAmount() + "/" + CollectMission.instance.GetMissionAmount();
			this.FlashScore();
			this.UpdateConsumiblesBtt();
			this.WaitForResume();
			this.WaitForTextAdd();
			
		}
		
		// These checks run on every frame whatever the state, because each one tests for its own
		// panel before doing work.
		UpdateBoxScreen();
		UpdateDailyMissionGUI();
		UpdateCollectMissionGUI();
		
		UpdateInfoMissionScreen();
		UpdateInfoRecordScreen();
	}
	
	/// <summary>
	/// Hides the restore-purchases controls and the leaderboard text; EnableiOSGUI below shows them
	/// again.
	/// </summary>
	public void EnableAndroidGUI (){	
		this.restoreButton.SetActive(false);
		this.restoreLabel.SetActive(false);
		this.leaderboardText.SetActive(false);
	}
	
	public void EnableiOSGUI (){
		this.restoreButton.SetActive(true);	
		this.restoreLabel.SetActive(true);
		this.leaderboardText.SetActive(true);
	}
	
	private void ShowAll(){
		this.SetAllPanelsActiveIf(true);
	}
	
	private void HideAll(){
		this.SetAllPanelsActiveIf(false);
	}
	
	/// <summary>
	/// Toggles the listed top-level panels, sub-panels, shop camera and high-score texts together;
	/// hiding also turns off the wait overlay and blur, so callers re-enable only what they need.
	/// </summary>
	private void SetAllPanelsActiveIf(bool active){
		panelIni.SetActive (active);
		panelPlayer.SetActive (active);
		panelMission.SetActive (active);
		panelShop.SetActive (active);
		panelPlay.SetActive (active);
		panelSaveMe.SetActive (active);
		panelPause.SetActive (active);
		panelScore.SetActive (active);
		panelOptions.SetActive (active);
		panelReward.SetActive(active);
		panelInfoMission.SetActive(active);
		panelInfoRecord.SetActive(active);
		panelNews.SetActive(active);
		panelDialog.SetActive(active);
		panelRateMe.SetActive(active);

		panelCar.SetActive (active);
		panelUpgrades.SetActive (active);
		panelMissionGP.SetActive (active);
		panelMissionDaily.SetActive (active);
		panelMissionCollect.SetActive (active);
		panelCoins.SetActive (active);
		panelBills.SetActive (active);
		panelBuyConsum.SetActive (active);
		panelBuyBox.SetActive (active);
		panelBuyBoxInfo.SetActive (active);
		panelConsumibles.SetActive (active);
		cameraShop.SetActive(active);
		highscore3D.gameObject.SetActive(active);
		highscore3D_back.gameObject.SetActive(active);
		
		// When showing, the wait overlay is enabled too.
		if (active ){
			this.guiWait.Enable();
		} else {
			this.guiWait.Disable();
			cameraShop.SetActive(false);
			highscore3D.gameObject.SetActive(false);
			highscore3D_back.gameObject.SetActive(false);
			this.DisableBlur();
		}
	}
	
	/*-----ANIMATIONS-----*/
	private void DisableTweens(){
		DisableTween (this.buySkinBtt.GetComponent<TweenPosition>());
		DisableTween (this.buyCarBtt.GetComponent<TweenPosition>());
		DisableTween (this.buyUpgradeBtt.GetComponent<TweenPosition>());
		DisableTween (this.buyMissionGpBtt.GetComponent<TweenPosition>());
		DisableTween (this.buyMissionDailyBtt.GetComponent<TweenPosition>());
		DisableTween (this.buyMissionCollectBtt.GetComponent<TweenPosition>());
		DisableTween (this.buyCoinsBtt.GetComponent<TweenPosition>());
		DisableTween (this.buyBillsBtt.GetComponent<TweenPosition>());
		DisableTween (this.buyConsumBtt.GetComponent<TweenPosition>());
		DisableTween (this.buyBoxBtt.GetComponent<TweenPosition>());
		DisableTween (this.mailButton.GetComponent<TweenPosition>());
		DisableTween (this.facebookButton.GetComponent<TweenPosition>());
        DisableTween (this.twitterButton.GetComponent<TweenPosition>());
        DisableTween (this.googlePlusButton.GetComponent<TweenPosition>());
        DisableTween (this.playLabel.GetComponent<TweenPosition>());
        DisableTween (this.textBoxOpen.GetComponent<TweenPosition>());
        DisableTween (this.soundOptions.GetComponent<TweenPosition>());
        DisableTween (this.rankingOptions.GetComponent<TweenPosition>());
        DisableTween (this.rateUsOptions.GetComponent<TweenPosition>());
        DisableTween (this.restoreOptions.GetComponent<TweenPosition>());
        DisableTween (this.carSpark.GetComponent<TweenPosition>());
        DisableTween (this.skinSpark.GetComponent<TweenPosition>());
        DisableTween (this.upgradeSpark.GetComponent<TweenPosition>());
        DisableTween (this.gpSpark.GetComponent<TweenPosition>());
        DisableTween (this.dailySpark.GetComponent<TweenPosition>());
        DisableTween (this.weeklySpark.GetComponent<TweenPosition>());
        DisableTween (this.consumSpark.GetComponent<TweenPosition>());
        DisableTween (this.boxSpark.GetComponent<TweenPosition>());
        DisableTween (this.coinSpark.GetComponent<TweenPosition>());
        DisableTween (this.billSpark.GetComponent<TweenPosition>());
        DisableTween (this.dailyHubSpark.GetComponent<TweenPosition>());
        DisableTween (this.rewardHubSpark.GetComponent<TweenPosition>());
        DisableTween (this.billIconSpark.GetComponent<TweenPosition>());
        DisableTween (this.collectIconSpark.GetComponent<TweenPosition>());
        DisableTween (this.shieldSpark.GetComponent<TweenPosition>());
        DisableTween (this.fullmultSpark.GetComponent<TweenPosition>());
        DisableTween (this.impulseSpark.GetComponent<TweenPosition>());
	}
	
	/// <summary>
	/// A null tween throws here, so each object passed in needs the component.
	/// </summary>
	private void DisableTween(TweenPosition tween){
		tween.enabled = false;
	}
	
	/// <summary>
	/// Widgets that slide out from where they are placed use InitTweenFrom; widgets that slide into
	/// their placed position use InitTweenTo.
	/// </summary>
	private void InitTweens(){
		InitTweenFrom(this.buySkinBtt.GetComponent<TweenPosition>());
		InitTweenFrom(this.buyCarBtt.GetComponent<TweenPosition>());
		InitTweenFrom(this.buyUpgradeBtt.GetComponent<TweenPosition>());
		InitTweenFrom(this.buyMissionGpBtt.GetComponent<TweenPosition>());
		InitTweenFrom(this.buyMissionDailyBtt.GetComponent<TweenPosition>());
		InitTweenFrom(this.buyMissionCollectBtt.GetComponent<TweenPosition>());
		InitTweenFrom(this.buyCoinsBtt.GetComponent<TweenPosition>());
		InitTweenFrom(this.buyBillsBtt.GetComponent<TweenPosition>());
		InitTweenFrom(this.buyConsumBtt.GetComponent<TweenPosition>());
		InitTweenFrom(this.buyBoxBtt.GetComponent<TweenPosition>());
		InitTweenTo(this.mailButton.GetComponent<TweenPosition>());
		InitTweenTo(this.facebookButton.GetComponent<TweenPosition>());
        InitTweenTo(this.twitterButton.GetComponent<TweenPosition>());
        InitTweenTo(this.googlePlusButton.GetComponent<TweenPosition>());
        InitTweenFrom(this.playLabel.GetComponent<TweenPosition>());
        InitTweenFrom(this.textBoxOpen.GetComponent<TweenPosition>());
        InitTweenTo(this.soundOptions.GetComponent<TweenPosition>());
        InitTweenTo(this.rankingOptions.GetComponent<TweenPosition>());
        InitTweenTo(this.rateUsOptions.GetComponent<TweenPosition>());
        InitTweenTo(this.restoreOptions.GetComponent<TweenPosition>());
	}
	
	/// <summary>
	/// Moves both endpoints so "from" equals the current position and the travel is kept: from
	/// (0,0), to (0,50) with the widget at (10,0) becomes from (10,0), to (10,50).
	/// </summary>
	private void InitTweenFrom(TweenPosition tween){
		Vector3 previousFrom = tween.from;
		tween.from = tween.transform.localPosition;
		tween.to = tween.to + (tween.from - previousFrom);
	}
	
	/// <summary>
	/// Mirror of InitTweenFrom anchored on "to": to (0,0), from (-100,0) with the widget at (20,5)
	/// becomes to (20,5), from (-80,5).
	/// </summary>
	private void InitTweenTo(TweenPosition tween){
		Vector3 previousTo = tween.to;
		tween.to = tween.transform.localPosition;
		tween.from = tween.from + (tween.to - previousTo);
	}
	
	/// <summary>
	/// Converts a 2D widget's world position to a screen point with the GUI camera, then places the
	/// 3D object at that screen point two units beyond the 3D camera's near clip plane, so it
	/// appears drawn over the widget.
	/// </summary>
	private void Set3D(Vector3 elem2Dpos, GameObject elem3D){
		Vector3 pos = this.cameraGUI.GetComponent<Camera>().WorldToScreenPoint(elem2Dpos);
		pos.z = cameraGUI3D.GetComponent<Camera>().nearClipPlane + 2.0f;
		elem3D.transform.position = cameraGUI3D.GetComponent<Camera>().ScreenToWorldPoint(pos);
	}
	
	private void EnableCameraGUI3D(){
		cameraGUI3D.SetActive(true);
	}
	
	/*-----PANEL INIT.-----*/
	float openOptionsTime = -1;
	public void OpenPanelIni(){

        // If options opened less than 0.1 s ago and are still shown, the call is ignored, so a
        // request arriving in that window leaves options up.
        if(IsPanelOptions() && (Time.time - this.openOptionsTime < 0.1f)){
            return;
        }
        
        // Main menu order: hide everything, re-enable mail and free-box buttons, rebuild the menu
        // scene, then refresh and show the high score.
        HideAll();
		EnableMailBtt();
		FreeBox();
		SetSceneIni();
		this.SetHighScore(GameData.LoadHighScore());
		highscore3D.gameObject.SetActive(true);
		highscore3D_back.gameObject.SetActive(true);
		
		panelIni.SetActive(true);
		// On mobile, the rewarded ad for the "free-box" placement is fetched ahead of time if none
		// is ready.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			if(!AlleTro.Bridge.isAvailableHZIncentivizedAd("free-box")){
				AlleTro.Bridge.fetchHZIncentivizedAd("free-box");
			}		
		}
		
		if(!this.animIniDone){
			animIniDone = true;
			 // Panel Ini
			 PlayTween(this.mailButton.GetComponent<TweenPosition>());
			 PlayTween(this.facebookButton.GetComponent<TweenPosition>());
             PlayTween(this.twitterButton.GetComponent<TweenPosition>());
             PlayTween(this.googlePlusButton.GetComponent<TweenPosition>());
         }
			
		// The play label tween replays on every visit, unlike the social buttons.
		PlayTween(this.playLabel.GetComponent<TweenPosition>());
		
		
		// Weather is restored here; the player tab turns it off.
		SettingMaterial.instance.SnowNormal();
		SettingMaterial.instance.StartCoroutine (SettingMaterial.instance.SmoothStartWeather());
		Bridge.logEventGoogleAnalytics ("MainMenu", "Start", "Start",null);
		Bridge.logScreenGoogleAnalytics ("Main Menu", null);
		GameData.DisableFirstTimeUseBehaviourIfNecessary();
	}
	
	/// <summary>
	/// Uses the saved car if it is unlocked; otherwise calls BuyCar(0) before the menu scene is
	/// built, then hides the pilot.
	/// </summary>
	public void SetSceneIni(){
		if(ShopCharacter.instance.IsPlayerUnlocked(ShopCharacter.instance.GetSelectedCar()))
			ShopCharacter.instance.InitSelectedCar(ShopCharacter.instance.GetSelectedCar());
		else
			ShopCharacter.instance.BuyCar(0);
		MainMenuSceneController.Instance.InitMainMenuScene();
		MainMenuSceneController.Instance.DisablePilot();
	}
	
	/// <summary>
	/// The IsPanel* checks use activeInHierarchy, so a panel under an inactive parent counts as
	/// closed.
	/// </summary>
	public bool IsPanelIni(){
		return panelIni.activeInHierarchy;
	}
	
	/*-----PANEL INIT - Free Box-----*/
	public void EnableMailBtt(){
		// Restores the white default color along with the enabled state.
		this.mailButton.GetComponent<UIButton>().enabled = true;
		this.mailButton.GetComponent<UIButton>().defaultColor = Color.white;
	}
	
	public void DisableMailBtt(){
		this.mailButton.GetComponent<UIButton>().enabled = false;
	}
	
	public void EnableFreeBoxBtt(){
		this.freeBoxButton.enabled = true;
		// A free-box count of zero selects the first-time wording; any other count shows the
		// regular text.
		bool first = GameData.LoadFreeBoxCount() == 0;
		this.freeBoxFirstText.enabled = first;
		this.freeBoxText.enabled = !first;
	}
	
	public void DisableFreeBoxBtt(){
		this.freeBoxButton.enabled = false;
		this.freeBoxFirstText.enabled = false;
		this.freeBoxText.enabled = false;
	}

	/// <summary>
	/// An expired cooldown is reset first, so availability is judged after the reset.
	/// </summary>
	public void FreeBox(){
		if(ShopCharacter.instance.IsFreeBoxResetTime()){
			ShopCharacter.instance.ResetFreeBox();
		}
		
		if(ShopCharacter.instance.IsFreeBoxAvailable()){
			this.EnableFreeBoxBtt();
		}else{
			this.DisableFreeBoxBtt();
		}
	}

	/*-----PANEL PLAYER-----*/
	public void OpenPanelPlayer(){
		HideAll();
		panelPlayer.SetActive(true);
		
		MainMenuSceneController.Instance.EnablePilot();
		
		OpenPanelCar();
		
		SettingMaterial.instance.DisableWeather();
	}
	
	public bool IsPanelPlayer(){
		return panelPlayer.activeInHierarchy;
	}
	
	/*-----PANEL SKINS-----*/
	public void OpenPanelSkin(){
		panelCar.SetActive(false);
        panelUpgrades.SetActive(false);
        panelSkin.SetActive(true);
        
        cameraShop.SetActive(true);
		cameraShop.transform.position = cameraShopIniPos;
		
		PlayTween(this.buySkinBtt.GetComponent<TweenPosition>());
		this.buyCarBtt.GetComponent<TweenPosition>().ResetToBeginning();
		this.buyUpgradeBtt.GetComponent<TweenPosition>().ResetToBeginning();
		this.buyCarBtt.GetComponent<TweenPosition>().enabled = false;
		this.buyUpgradeBtt.GetComponent<TweenPosition>().enabled = false;
		
		PlayTween(this.skinSpark.GetComponent<TweenPosition>());
		this.carSpark.GetComponent<TweenPosition>().ResetToBeginning();
		this.upgradeSpark.GetComponent<TweenPosition>().ResetToBeginning();
		this.carSpark.GetComponent<TweenPosition>().enabled = false;
		this.upgradeSpark.GetComponent<TweenPosition>().enabled = false;

		setDownBarButtonSelected (buySkinBtt);
		setDownBarButtonUnselected (buyCarBtt);
		setDownBarButtonUnselected (buyUpgradeBtt);
		Bridge.logScreenGoogleAnalytics ("Skins", null);
	}
	
	public bool IsPanelSkin(){
		return panelSkin.activeInHierarchy;
	}
	
	/*-----PANEL CARS*/
	public void OpenPanelCar(){
		this.panelSkin.SetActive(false);
		GameObject model = Purchases.PurchasesManager.Instance.Vehicles[ShopCharacter.Instance.GetSelectedCar()].ShopInfo.Model;
			Transform[] children = model.GetComponentsInChildren<Transform>(true);
		for(int i=0;i<children.Length;i++){
			children[i].gameObject.layer = playerLayer;
			if(children[i].tag.Equals("Shadow")){
				children[i].gameObject.SetActive(true);
			}
		}
        panelCar.SetActive(true);
        panelUpgrades.SetActive(false);
        
        cameraShop.SetActive(true);
		cameraShop.transform.position = cameraShopIniPos;
        
		PlayTween(this.buyCarBtt.GetComponent<TweenPosition>());
		this.buySkinBtt.GetComponent<TweenPosition>().ResetToBeginning();
		this.buyUpgradeBtt.GetComponent<TweenPosition>().ResetToBeginning();
		this.buySkinBtt.GetComponent<TweenPosition>().enabled = false;
		this.buyUpgradeBtt.GetComponent<TweenPosition>().enabled = false;
		
        PlayTween(this.carSpark.GetComponent<TweenPosition>());
        this.skinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.upgradeSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.skinSpark.GetComponent<TweenPosition>().enabled = false;
        this.upgradeSpark.GetComponent<TweenPosition>().enabled = false;

		setDownBarButtonSelected (buyCarBtt);
		setDownBarButtonUnselected (buySkinBtt);
		setDownBarButtonUnselected (buyUpgradeBtt);
		Bridge.logScreenGoogleAnalytics ("Cars", null);
	}
	
	public bool IsPanelCar(){
		return panelCar.activeInHierarchy;
	}
	
	/*-----PANEL UPGRADES-----*/
	public void OpenPanelOffers(){
		panelSkin.SetActive(false);
		panelCar.SetActive(false);
        panelUpgrades.SetActive(true);

        PlayTween(this.buyUpgradeBtt.GetComponent<TweenPosition>());
        this.buySkinBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyCarBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buySkinBtt.GetComponent<TweenPosition>().enabled = false;
        this.buyCarBtt.GetComponent<TweenPosition>().enabled = false;

        PlayTween(this.upgradeSpark.GetComponent<TweenPosition>());
        this.skinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.carSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.skinSpark.GetComponent<TweenPosition>().enabled = false;
        this.carSpark.GetComponent<TweenPosition>().enabled = false;

		setDownBarButtonSelected (buyUpgradeBtt);
		setDownBarButtonUnselected (buySkinBtt);
		setDownBarButtonUnselected (buyCarBtt);
		Bridge.logScreenGoogleAnalytics ("Offers", null);
	}
	
	public bool IsPanelUpgrades(){
		return panelUpgrades.activeInHierarchy;
	}
	
	/*-----PANEL MISSION-----*/
	public void OpenPanelMission(){
		HideAll();
		panelMission.SetActive(true);
		OpenPanelMissionGP (true);
	}
	
	public bool IsPanelMission(){
		return panelMission.activeInHierarchy;
	}
	
	/*-----PANEL MISSION GP-----*/
	public void OpenPanelMissionGP(bool logScreen = true){
		UpdateMissions();
		
		panelMissionGP.SetActive(true);
		panelMissionDaily.SetActive(false);
		panelMissionCollect.SetActive(false);

		PlayTween(this.buyMissionGpBtt.GetComponent<TweenPosition>());
		this.buyMissionDailyBtt.GetComponent<TweenPosition>().ResetToBeginning();
		this.buyMissionCollectBtt.GetComponent<TweenPosition>().ResetToBeginning();
		this.buyMissionDailyBtt.GetComponent<TweenPosition>().enabled = false;
		this.buyMissionCollectBtt.GetComponent<TweenPosition>().enabled = false;
		
		// Each pop-in element is restarted and then forced to zero scale, so it stays invisible
		// until its tween's next update sets the scale.
		PlayTween(this.missionTitleMM.GetComponent<TweenScale>());
		PlayTween(this.missionTitleTextMM.GetComponent<TweenScale>());
        this.missionTitleTextMM.transform.localScale = Constants.VectorZero;
		PlayTween(this.missionTitleText2MM.GetComponent<TweenScale>());
        this.missionTitleText2MM.transform.localScale = Constants.VectorZero;

		foreach(UISprite star in missionStarsMM){
			TweenScale tween = star.GetComponent<TweenScale>();
			PlayTween(tween);
			tween.transform.localScale = Constants.VectorZero;

		}
		foreach(TweenScale tween in progressBarMissionsMM.GetComponentsInChildren<TweenScale>()){
			PlayTween(tween);
			tween.transform.localScale = Constants.VectorZero;
		}
		foreach(UISprite backMission in backMissionMM){
			PlayTween(backMission.GetComponent<TweenScale>());
			backMission.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
		}

		PlayTween(this.gpSpark.GetComponent<TweenPosition>());
		this.dailySpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.weeklySpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.dailySpark.GetComponent<TweenPosition>().enabled = false;
        this.weeklySpark.GetComponent<TweenPosition>().enabled = false;

		setDownBarButtonSelected (buyMissionGpBtt);
		setDownBarButtonUnselected (buyMissionCollectBtt);
		setDownBarButtonUnselected (buyMissionDailyBtt);
		if(logScreen){
			Bridge.logScreenGoogleAnalytics ("Gameplay Missions", null);
		}
	}
	
	public bool IsPanelMissionGP(){
		return panelMissionGP.activeInHierarchy;
	}
	
	/*-----PANEL MISSION DAILY-----*/
	public void OpenPanelMissionDaily(){
		DailyMission.instance.CheckTimeDailyMission();
		
		panelMissionGP.SetActive(false);
		panelMissionDaily.SetActive(true);
		panelMissionCollect.SetActive(false);

		PlayTween(this.buyMissionDailyBtt.GetComponent<TweenPosition>());
		this.buyMissionGpBtt.GetComponent<TweenPosition>().ResetToBeginning();
		this.buyMissionCollectBtt.GetComponent<TweenPosition>().ResetToBeginning();
		this.buyMissionGpBtt.GetComponent<TweenPosition>().enabled = false;
		this.buyMissionCollectBtt.GetComponent<TweenPosition>().enabled = false;

        PlayTween(this.titleDMText.GetComponent<TweenScale>());
        this.titleDMText.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;

        PlayTween(this.symbolDMLabel1.transform.parent.GetComponent<TweenScale>());
        this.symbolDMLabel1.transform.parent.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
        PlayTween(this.symbolDMLabel2.parent.GetComponent<TweenScale>());
        this.symbolDMLabel2.transform.parent.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
        PlayTween(this.symbolDMLabel3.transform.parent.GetComponent<TweenScale>());
        this.symbolDMLabel3.transform.parent.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
        PlayTween(this.symbolDMLabel4.transform.parent.GetComponent<TweenScale>());
        this.symbolDMLabel4.transform.parent.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
        
        PlayTween(this.timeDM.GetComponent<TweenScale>());
        this.timeDM.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
		for(int i=0;i<dayDM.Length;i++){
			PlayTween(dayDM[i].transform.parent.GetComponent<TweenScale>());
			dayDM[i].transform.parent.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
		}
		
		PlayTween(this.rewardDM1_Back.GetComponent<TweenScale>());
        this.rewardDM1_Back.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
        PlayTween(this.rewardDM2_Back.GetComponent<TweenScale>());
        this.rewardDM2_Back.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;

        PlayTween(this.dailySpark.GetComponent<TweenPosition>());
        this.gpSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.weeklySpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.gpSpark.GetComponent<TweenPosition>().enabled = false;
        this.weeklySpark.GetComponent<TweenPosition>().enabled = false;
		
		// The 3D reward models stay hidden for half a second while the panel pops in.
		StartCoroutine(EnableDMRewards());
		UpdateDailyMission();
		setDownBarButtonSelected (buyMissionDailyBtt);
		setDownBarButtonUnselected (buyMissionCollectBtt);
		setDownBarButtonUnselected (buyMissionGpBtt);
		Bridge.logScreenGoogleAnalytics ("Daily Missions", null);
	}
	
	public bool IsPanelMissionDaily(){
		return panelMissionDaily.activeInHierarchy;
	}
	
	/*-----PANEL MISSION COLLECT-----*/
	public void OpenPanelMissionCollect(){
		CollectMission.instance.CheckTimeCollectMission();
		
		panelMissionGP.SetActive(false);
		panelMissionDaily.SetActive(false);
		panelMissionCollect.SetActive(true);

		PlayTween(this.buyMissionCollectBtt.GetComponent<TweenPosition>());
		this.buyMissionGpBtt.GetComponent<TweenPosition>().ResetToBeginning();
		this.buyMissionDailyBtt.GetComponent<TweenPosition>().ResetToBeginning();
		this.buyMissionGpBtt.GetComponent<TweenPosition>().enabled = false;
		this.buyMissionDailyBtt.GetComponent<TweenPosition>().enabled = false;

        PlayTween(this.titleIconCL.GetComponent<TweenScale>());
        this.titleIconCL.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;

        PlayTween(this.titleTextCL.GetComponent<TweenScale>());
        this.titleTextCL.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;

        PlayTween(titleText2CL.GetComponent<TweenScale>());
        titleText2CL.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;

        PlayTween(timeCL.GetComponent<TweenScale>());
        timeCL.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;

        PlayTween(titleDescCL.GetComponent<TweenScale>());
        titleDescCL.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;

        foreach (UISprite c in completeCL) {
            PlayTween(c.transform.parent.GetComponent<TweenScale>());
            c.transform.parent.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
        }

		PlayTween(this.weeklySpark.GetComponent<TweenPosition>());
		this.gpSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.dailySpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.gpSpark.GetComponent<TweenPosition>().enabled = false;
        this.dailySpark.GetComponent<TweenPosition>().enabled = false;

		// Rows are filled before the reward amounts are re-enabled by EnableCollectAmounts.
		UpdateCollectMission();
		StartCoroutine(EnableCollectAmounts());
		setDownBarButtonSelected (buyMissionCollectBtt);
		setDownBarButtonUnselected (buyMissionGpBtt);
		setDownBarButtonUnselected (buyMissionDailyBtt);
		Bridge.logScreenGoogleAnalytics ("Collect Missions", null);
	}
	
	public bool IsPanelMissionCollect(){
		return panelMissionCollect.activeInHierarchy;
	}

	/// <summary>
	/// Hides both 3D rewards, waits until 0.5 s of Time.time has passed, then shows them; each wait
	/// step is one frame, or a fixed update when time scale is zero.
	/// </summary>
	public IEnumerator EnableDMRewards(){
		this.rewardDM1.SetActive(false); 
		this.rewardDM2.SetActive(false);
		float startTime = Time.time;
		while(Time.time - startTime < 0.5f){
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}else{
				yield return 0;
			}
		}
		this.rewardDM1.SetActive(true);
        this.rewardDM2.SetActive(true);
	}
	
	/// <summary>
	/// Same half-second delay as EnableDMRewards, applied to the reward amount labels of the
	/// collect tab.
	/// </summary>
	public IEnumerator EnableCollectAmounts(){
		for(int i=0;i<amountRewardCL.Length;i++){
			amountRewardCL[i].enabled = false;
		}
		float startTime = Time.time;
		while(Time.time - startTime < 0.5f){
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}else{
				yield return 0;
			}
		}
		for(int i=0;i<amountRewardCL.Length;i++){
			amountRewardCL[i].enabled = true;
		}
	}

	/// <summary>
	/// Shrinks every back sprite by 0.2 per step starting from the first one's x scale, so from
	/// scale 1 it takes about five steps to reach zero, then reopens the tab with the new group and
	/// without logging.
	/// </summary>
	public IEnumerator ChangeMissionGroup(){
		Vector3 scale = backMissionMM[0].transform.localScale; float dif = 0.2f;
		while(scale.x > 0){
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}else{
				yield return 0;
			}
			scale -= new Vector3(dif,dif,dif);
			foreach(UISprite backMission in backMissionMM){
				backMission.transform.localScale = scale;
			}
		}
		this.OpenPanelMissionGP(false);
	}
	
	/// <summary>
	/// Two cases: when all missions are done, the group before GetFirstMissionInGroup is shown
	/// fully completed with the current multiplier; otherwise each mission of the current group
	/// shows done or buyable, and the reward shows the next multiplier. Menu and pause lists are
	/// written together.
	/// </summary>
	public void UpdateMissions(){
		float nMissionsDoneInGroup = 0;
		if(Missions.instance.AllMissionsDone()){
			rewardMissionsMM.text = "X" + Missions.instance.GetScoreMultiplyReward();
			rewardMissionsGP.text = "X" + Missions.instance.GetScoreMultiplyReward();
			for(int i=0;i<Missions.instance.GetNumMissionsInGroup();i++){
				// With the first mission index at 6 and 3 missions per group, this gives 3, 4 and
				// 5, the last completed group.
				int indexCurrentMissionInSequence = (Missions.instance.GetFirstMissionInGroup() - Missions.instance.GetNumMissionsInGroup()) + i;
				buyMissionLabelsMM[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(indexCurrentMissionInSequence));
				this.buyMissionButtons[i].gameObject.SetActive(false);
				arrowMissionsMM[i].spriteName = arrowCompleteSprite;
				numberArrowMissionsMM[i].text = string.Empty + (i+1);
				this.completeMissionsMM[i].gameObject.SetActive(true);

				this.missionLabelsGP[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(indexCurrentMissionInSequence));
				// Label width is two thirds of its back sprite, so a 300-wide back yields a
				// 200-wide label.
				missionLabelsGP[i].width = (int) (backMissionGP[i].width / 1.5f);
				this.missionLabelsGP[i].height = backMissionGP[i].height;
				arrowMissionsGP[i].spriteName = arrowCompleteSprite;
				numberArrowMissionsGP[i].text = string.Empty + (i+1);
				this.uncompleteMissionsGP[i].gameObject.SetActive(false);
				this.completeMissionsGP[i].gameObject.SetActive(true);
			}
			nMissionsDoneInGroup = Missions.instance.GetNumMissionsInGroup();
		}else{
			// Shows what finishing this group would give, so a current multiplier of 2 is shown as
			// "X3".
			rewardMissionsMM.text = "X" + (Missions.instance.GetScoreMultiplyReward() + 1);
			rewardMissionsGP.text = "X" + (Missions.instance.GetScoreMultiplyReward() + 1);
			for(int i=0;i<Missions.instance.GetNumMissionsInGroup();i++){
				int indexCurrentMissionInGroup = Missions.instance.GetFirstMissionInGroup() + i;
				if(GameData.LoadMissionDone(indexCurrentMissionInGroup)){
					buyMissionLabelsMM[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(indexCurrentMissionInGroup));
					this.buyMissionButtons[i].gameObject.SetActive(false);
					arrowMissionsMM[i].spriteName = arrowCompleteSprite;
					numberArrowMissionsMM[i].text = string.Empty + (i+1);
					this.completeMissionsMM[i].gameObject.SetActive(true);
					
					missionLabelsGP[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(indexCurrentMissionInGroup));
					missionLabelsGP[i].width = (int) (backMissionGP[i].width / 1.5f);
					this.missionLabelsGP[i].height = backMissionGP[i].height;
					arrowMissionsGP[i].spriteName = arrowCompleteSprite;
					numberArrowMissionsGP[i].text = string.Empty + (i+1);
					this.uncompleteMissionsGP[i].gameObject.SetActive(false);
					this.completeMissionsGP[i].gameObject.SetActive(true);
					nMissionsDoneInGroup++;
				}else{
					// The price is looked up by the mission's absolute index, not its position in
					// the group.
					this.buyMissionPrices[i].text = string.Empty + ShopCharacter.instance.missionPrice[indexCurrentMissionInGroup];
					this.buyMissionPrices[i].color = Color.white;
					buyMissionLabelsMM[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(indexCurrentMissionInGroup));
					this.buyMissionButtons[i].gameObject.SetActive(true);
					arrowMissionsMM[i].spriteName = arrowIncompleteSprite;
					numberArrowMissionsMM[i].text = string.Empty + (i+1);
					this.completeMissionsMM[i].gameObject.SetActive(false);

					missionLabelsGP[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(indexCurrentMissionInGroup));
					missionLabelsGP[i].width = (int) (backMissionGP[i].width / 1.5f);
					this.missionLabelsGP[i].height = backMissionGP[i].height;
					arrowMissionsGP[i].spriteName = arrowIncompleteSprite;
					numberArrowMissionsGP[i].text = string.Empty + (i+1);
					this.uncompleteMissionsGP[i].gameObject.SetActive(true);
					this.completeMissionsGP[i].gameObject.SetActive(false);
				}
			}
		}
		// nMissionsDoneInGroup is a float, so this divides as floats: 2 done of 3 gives a bar at
		// about 0.67.
		this.progressBarMissionsMM.value = nMissionsDoneInGroup / Missions.instance.GetNumMissionsInGroup();
		this.progressBarMissionsGP.value = nMissionsDoneInGroup / Missions.instance.GetNumMissionsInGroup();
	}

	/// <summary>
	/// Three cases, mirrored on the menu and pause sets: done and claimed shows gray zeros with no
	/// checks and the timer; done but unclaimed shows the symbols, all checks and no timer; not
	/// done shows the symbols, a check per finished symbol and the timer.
	/// </summary>
	public void UpdateDailyMission(){
		if(DailyMission.instance.IsDailyMissionDone()){
			if(DailyMission.instance.IsDailyMissionRewardDone()){
				symbolDMLabel1.text = "0";
				symbolDMLabel2.text = "0";
				symbolDMLabel3.text = "0";
				symbolDMLabel4.text = "0";
				symbolDMLabel1.color = Color.gray;
				symbolDMLabel2.color = Color.gray;
				symbolDMLabel3.color = Color.gray;
				symbolDMLabel4.color = Color.gray;
				this.symbolDMComplete1.enabled = false;
				this.symbolDMComplete2.enabled = false;
				this.symbolDMComplete3.enabled = false;
				this.symbolDMComplete4.enabled = false;
				this.timeDM.gameObject.SetActive(true);
				symbolDM2Label1.text = "0";
				symbolDM2Label2.text = "0";
				symbolDM2Label3.text = "0";
				symbolDM2Label4.text = "0";
				symbolDM2Label1.color = Color.gray;
				symbolDM2Label2.color = Color.gray;
				symbolDM2Label3.color = Color.gray;
				symbolDM2Label4.color = Color.gray;
				this.symbolDM2Complete1.enabled = false;
				this.symbolDM2Complete2.enabled = false;
				this.symbolDM2Complete3.enabled = false;
				this.symbolDM2Complete4.enabled = false;
				this.timeDM2.gameObject.SetActive(true);
			}else{
				symbolDMLabel1.text = DailyMission.instance.GetSymbol1();
				symbolDMLabel2.text = DailyMission.instance.GetSymbol2();
				symbolDMLabel3.text = DailyMission.instance.GetSymbol3();
				symbolDMLabel4.text = DailyMission.instance.GetSymbol4();
				symbolDMLabel1.color = Color.white;
				symbolDMLabel2.color = Color.white;
				symbolDMLabel3.color = Color.white;
				symbolDMLabel4.color = Color.white;
				this.symbolDMComplete1.enabled = true;
				this.symbolDMComplete2.enabled = true;
				this.symbolDMComplete3.enabled = true;
				this.symbolDMComplete4.enabled = true;
				this.timeDM.gameObject.SetActive(false);
				symbolDM2Label1.text = DailyMission.instance.GetSymbol1();
				symbolDM2Label2.text = DailyMission.instance.GetSymbol2();
				symbolDM2Label3.text = DailyMission.instance.GetSymbol3();
				symbolDM2Label4.text = DailyMission.instance.GetSymbol4();
				symbolDM2Label1.color = Color.white;
				symbolDM2Label2.color = Color.white;
				symbolDM2Label3.color = Color.white;
				symbolDM2Label4.color = Color.white;
				this.symbolDM2Complete1.enabled = true;
				this.symbolDM2Complete2.enabled = true;
				this.symbolDM2Complete3.enabled = true;
				this.symbolDM2Complete4.enabled = true;
				this.timeDM2.gameObject.SetActive(false);
			}
		}else{
			symbolDMLabel1.text = DailyMission.instance.GetSymbol1();
			symbolDMLabel2.text = DailyMission.instance.GetSymbol2();
			symbolDMLabel3.text = DailyMission.instance.GetSymbol3();
			symbolDMLabel4.text = DailyMission.instance.GetSymbol4();
			symbolDMLabel1.color = Color.white;
			symbolDMLabel2.color = Color.white;
			symbolDMLabel3.color = Color.white;
			symbolDMLabel4.color = Color.white;

			symbolDM2Label1.text = DailyMission.instance.GetSymbol1();
			symbolDM2Label2.text = DailyMission.instance.GetSymbol2();
			symbolDM2Label3.text = DailyMission.instance.GetSymbol3();
			symbolDM2Label4.text = DailyMission.instance.GetSymbol4();
			symbolDM2Label1.color = Color.white;
			symbolDM2Label2.color = Color.white;
			symbolDM2Label3.color = Color.white;
			symbolDM2Label4.color = Color.white;
			
			if(DailyMission.instance.GetSymbolDone1()){
				symbolDMComplete1.enabled = true;
				symbolDM2Complete1.enabled = true;
			}else{
				symbolDMComplete1.enabled = false;
				symbolDM2Complete1.enabled = false;
			}
			if(DailyMission.instance.GetSymbolDone2()){
				symbolDMComplete2.enabled = true;
				symbolDM2Complete2.enabled = true;
			}else{
				symbolDMComplete2.enabled = false;
				symbolDM2Complete2.enabled = false;
			}
			if(DailyMission.instance.GetSymbolDone3()){
				symbolDMComplete3.enabled = true;
				symbolDM2Complete3.enabled = true;
			}else{
				symbolDMComplete3.enabled = false;
				symbolDM2Complete3.enabled = false;
			}
			if(DailyMission.instance.GetSymbolDone4()){
				symbolDMComplete4.enabled = true;
				symbolDM2Complete4.enabled = true;
			}else{
				symbolDMComplete4.enabled = false;
				symbolDM2Complete4.enabled = false;
			}
			timeDM.gameObject.SetActive(true);
			timeDM2.gameObject.SetActive(true);
		}
		// Reward slots are refreshed on both panels after the symbols.
		UpdateDailyMissionReward();
	}

	public void UpdateDailyMissionReward(){
		UpdateDailyMissionRewardMM();
		UpdateDailyMissionRewardPause();
	}
	
	/// <summary>
	/// Lays out the daily reward track around the saved day index: earlier days are greyed and
	/// marked done, the current day shows the current marker until its reward is claimed, later
	/// days are normal. With day 2 claimed, days 0 to 2 are grey with done marks and day 3 onward
	/// is normal.
	/// </summary>
	public void UpdateDailyMissionRewardMM(){
		int reward = GameData.LoadDailyMissionReward();
		for(int i=0;i<DailyMission.instance.rewards.Length;i++){
				Color normalColor = Color.white;
				Color greyedColor = new Color(0.5f,0.5f,0.5f,1);
				// All day labels but the last say "day N:", with the current day getting its own
				// translated term; the last label always reads "day N+", marking the final
				// repeating slot.
				if(i < dayDM.Length-1){
					UILabel day = dayDM[i];
					if(i == reward){
						day.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_85");
					}else{
						day.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_86") + " " + (i+1) + ":";
					}
				}else{
					dayDM[i].text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_86") + " " + (i+1) + "+";
				}
				if(i < rewardDM.Length){
					UILabel rewardLabel = rewardDM[i];
					// The last reward label shows a translated term instead of a number.
					if(i < rewardDM.Length-1){
						rewardLabel.text = DailyMission.instance.rewards[i].amount.ToString(); }
					else{
						rewardLabel.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_95");
					}
				}
				if(i < iconDM.Length){
					UISprite icon = iconDM[i];
					if(i == reward){
						if(DailyMission.instance.IsDailyMissionDone() && DailyMission.instance.IsDailyMissionRewardDone()){
							icon.color = greyedColor;
						}else{
							icon.color = normalColor;
						}
					}else if(i > reward){
						icon.color = normalColor;
					}else{
						icon.color = greyedColor;
					}
				}
				if(i < completeDM.Length){
					UISprite complete = completeDM[i];
					if(i == reward){
						if(DailyMission.instance.IsDailyMissionDone() && DailyMission.instance.IsDailyMissionRewardDone()){
							complete.gameObject.SetActive(true);
						}else{
							complete.gameObject.SetActive(false);
						}
					}else if(i > reward){
						complete.gameObject.SetActive(false);
					}else{
						complete.gameObject.SetActive(true);
					}
				}
				if(i < currentDM.Length){
					UISprite current = currentDM[i];
					if(i == reward){
						if(DailyMission.instance.IsDailyMissionDone() && DailyMission.instance.IsDailyMissionRewardDone()){
							current.gameObject.SetActive(false);
						}else{
							current.gameObject.SetActive(true);
						}
					}else{
						current.gameObject.SetActive(false);
					}
				}
				if(i < doneDM.Length){
					UISprite done = doneDM[i];
					if(i == reward){
						if(DailyMission.instance.IsDailyMissionDone() && DailyMission.instance.IsDailyMissionRewardDone()){
							done.gameObject.SetActive(true);
						}else{
							done.gameObject.SetActive(false);
						}
					}else if(i < reward){
						done.gameObject.SetActive(true);
					}else{
						done.gameObject.SetActive(false);
					}
				}
		}
	}

	/// <summary>
	/// Pause-panel reward preview: the special sprite and model without an amount when the saved
	/// day is the last slot or the claimed day is next to last; the next day's amount once today's
	/// is claimed; otherwise today's amount. With 5 labels and day 1 claimed, rewards[2].amount is
	/// shown.
	/// </summary>
	public void UpdateDailyMissionRewardPause(){
		int reward = GameData.LoadDailyMissionReward();
		if(reward == rewardDM.Length-1 || 
			(DailyMission.instance.IsDailyMissionDone() && 
					DailyMission.instance.IsDailyMissionRewardDone() && 
					reward == rewardDM.Length-2)){
			this.amountDMpause.text = string.Empty;
			this.rewardDMpause.spriteName = this.spriteRewardName2;
			this.reward3D.SetActive(false);
			this.reward23D.SetActive(true);
		}else if(DailyMission.instance.IsDailyMissionDone() && 
				DailyMission.instance.IsDailyMissionRewardDone() && 
				reward < DailyMission.instance.rewards.Length-1){
			this.amountDMpause.text = DailyMission.instance.rewards[reward+1].amount.ToString();
			this.rewardDMpause.spriteName = this.spriteRewardName1;
			this.reward3D.SetActive(true);
			this.reward23D.SetActive(false);
		}else{
			this.amountDMpause.text = DailyMission.instance.rewards[reward].amount.ToString();
			this.rewardDMpause.spriteName = this.spriteRewardName1;
			this.reward3D.SetActive(true);
			this.reward23D.SetActive(false);
		}
	}

	
	/// <summary>
	/// Only one panel updates per frame: the menu tab refreshes its timer and pins both 3D rewards
	/// to their backs, the pause panel refreshes only its timer.
	/// </summary>
	public void UpdateDailyMissionGUI(){
		if(IsPanelMissionDaily() && timeDM.gameObject.activeInHierarchy){
			timeDM.text = DailyMission.instance.GetTimeLeftStr();
			Set3D(rewardDM1_Back.worldCenter,rewardDM1);
			Set3D(rewardDM2_Back.worldCenter,rewardDM2);
		}else if(IsPanelPause() && timeDM2.gameObject.activeInHierarchy){
			timeDM2.text = DailyMission.instance.GetTimeLeftStr();
		}
	}
	
	/// <summary>
	/// Runs each frame while the collect tab is open, since the 2D backs can move during their
	/// pop-in tweens.
	/// </summary>
	public void UpdateCollectMissionGUI(){
		if(IsPanelMissionCollect()){
			Set3D(titleIconCL_Back.worldCenter,titleIconCL_3D);
			for(int i=0;i<rewardCL_3D.Length;i++){
				Set3D(rewardCL_Back[i].worldCenter,rewardCL_3D[i]);
			}
		}
	}
	
	/// <summary>
	/// Each weekly mission is drawn by its place relative to the current one: the current one gets
	/// a green arrow and live progress, earlier ones are grayed with a success or failure mark and
	/// "0/target", later ones show their reward. The row arrays must be at least as long as
	/// CollectMission.missions.
	/// </summary>
	public void UpdateCollectMission(){
		timeCL.text = CollectMission.instance.GetTimeLeftStr();
		for(int i=0;i<CollectMission.instance.missions.Length;i++){
			// Row prefixes are translated only when a language source is loaded; otherwise the old
			// text stays.
			if(Missions.instance.GetLanguageSource() != null){
				indCL[i].text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_91") + " " + (i+1);
			}
			
			
			if(i == CollectMission.instance.GetCurrentMission()){
				arrowCL[i].spriteName = arrowCLgreen;
				// Once the current mission is finished it looks like a past mission but still
				// shows the live amount instead of "0/target".
				if(CollectMission.instance.IsCollectMissionDone()){
					doneCL[i].gameObject.SetActive(true);
					amountCL[i].text = string.Empty + CollectMission.instance.GetCurrentAmount() + "/" + CollectMission.instance.missions[i].amount;
					amountCL[i].color = Color.white;
					iconCL[i].color = Color.gray;
					rewardCL[i].color = Color.gray;
					rewardCL_3D[i].SetActive(false);
					amountRewardCL[i].text = string.Empty;
					rayosCL[i].gameObject.SetActive(false);
					if(CollectMission.instance.IsMissionSucceed(i)){
						completeCL[i].gameObject.SetActive(true);
						incompleteCL[i].gameObject.SetActive(false);
					}else{
						completeCL[i].gameObject.SetActive(false);
						incompleteCL[i].gameObject.SetActive(true);
					}
				}else{
					doneCL[i].gameObject.SetActive(false);
					amountCL[i].text = string.Empty + CollectMission.instance.GetCurrentAmount() + "/" + CollectMission.instance.missions[i].amount;
					amountCL[i].color = amountCLcolor;
					iconCL[i].color = Color.white;
					rewardCL[i].color = Color.white;
					rewardCL_3D[i].SetActive(true);
					amountRewardCL[i].text = "X"+CollectMission.instance.missions[i].reward.amount;
					rayosCL[i].gameObject.SetActive(true);
					completeCL[i].gameObject.SetActive(false);
					incompleteCL[i].gameObject.SetActive(false);
				}
			}else if(i < CollectMission.instance.GetCurrentMission()){
				arrowCL[i].spriteName = arrowCLgray;
				doneCL[i].gameObject.SetActive(true);
				amountCL[i].text = "0/" + CollectMission.instance.missions[i].amount;
				amountCL[i].color = Color.white;
				iconCL[i].color = Color.gray;
				rewardCL[i].color = Color.gray;
				rewardCL_3D[i].SetActive(false);
				amountRewardCL[i].text = string.Empty;
				rayosCL[i].gameObject.SetActive(false);
				if(CollectMission.instance.IsMissionSucceed(i)){
					completeCL[i].gameObject.SetActive(true);
					incompleteCL[i].gameObject.SetActive(false);
				}else{
					completeCL[i].gameObject.SetActive(false);
					incompleteCL[i].gameObject.SetActive(true);
				}
			}else{
				arrowCL[i].spriteName = arrowCLgray;
				doneCL[i].gameObject.SetActive(false);
				amountCL[i].text = "0/" + CollectMission.instance.missions[i].amount;
				amountCL[i].color = amountCLcolor;
				iconCL[i].color = Color.white;
				rewardCL[i].color = Color.white;
				rewardCL_3D[i].SetActive(true);
				amountRewardCL[i].text = "X" + CollectMission.instance.missions[i].reward.amount;
				rayosCL[i].gameObject.SetActive(true);
				completeCL[i].gameObject.SetActive(false);
				incompleteCL[i].gameObject.SetActive(false);
			}
		}
	}

	/*-----PANEL SHOP-----*/
	public void OpenPanelShop(){
		if(GameController.instance.IsPlaying()){
			cameraScore.SetActive(false);
			GameController.instance.EndPlaying();
		}
		HideAll();
		panelShop.SetActive(true);
	}
	
	public bool IsPanelShop(){
		return panelShop.activeInHierarchy;
	}
	
	/*-----PANEL SHOP - Coins-----*/
	public void OpenPanelCoins(){
		OpenPanelShop();
		SetCoinsAndBills();
		
		panelCoins.SetActive(true);
		panelBills.SetActive(false);
		panelBuyConsum.SetActive(false);
		panelBuyBox.SetActive(false);
		
        PlayTween(this.buyCoinsBtt.GetComponent<TweenPosition>());
        this.buyBillsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyConsumBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyBoxBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyBillsBtt.GetComponent<TweenPosition>().enabled = false;
        this.buyConsumBtt.GetComponent<TweenPosition>().enabled = false;
        this.buyBoxBtt.GetComponent<TweenPosition>().enabled = false;

        PlayTween(this.coinSpark.GetComponent<TweenPosition>());
        this.consumSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.boxSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.billSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.consumSpark.GetComponent<TweenPosition>().enabled = false;
        this.boxSpark.GetComponent<TweenPosition>().enabled = false;
        this.billSpark.GetComponent<TweenPosition>().enabled = false;


        PlayTween(this.coinsShopTitle);
        PlayTween(this.coinsShopTitleText);

		setDownBarButtonSelected (buyCoinsBtt);
		setDownBarButtonUnselected (buyBillsBtt);
		setDownBarButtonUnselected (buyConsumBtt);
		setDownBarButtonUnselected (buyBoxBtt);
		Bridge.logScreenGoogleAnalytics ("Buy Coins", null);
	}

	/// <summary>
	/// Selection hides the button's own sprite and shows its child named "Active"; each down-bar
	/// button needs that child or Find returns null.
	/// </summary>
	private void setDownBarButtonSelected(UIButton button){
		button.GetComponent<UISprite> ().enabled = false;
		button.transform.Find ("Active").gameObject.SetActive (true);
	}

	private void setDownBarButtonUnselected(UIButton button){
		button.GetComponent<UISprite> ().enabled = true;
		button.transform.Find ("Active").gameObject.SetActive (false);
	}
	
	public bool IsPanelCoins(){
		return panelCoins.activeInHierarchy;
	}
	
	/*-----PANEL SHOP - Bills-----*/
	public void OpenPanelBills(){
		OpenPanelShop();
		SetCoinsAndBills();
		
		panelCoins.SetActive(false);
		panelBills.SetActive(true);
		panelBuyConsum.SetActive(false);
		panelBuyBox.SetActive(false);
		

        PlayTween(this.buyBillsBtt.GetComponent<TweenPosition>());
		this.buyCoinsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyConsumBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyBoxBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyCoinsBtt.GetComponent<TweenPosition>().enabled = false;
        this.buyConsumBtt.GetComponent<TweenPosition>().enabled = false;
        this.buyBoxBtt.GetComponent<TweenPosition>().enabled = false;
		
		PlayTween(this.billSpark.GetComponent<TweenPosition>());
        this.consumSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.boxSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.coinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.consumSpark.GetComponent<TweenPosition>().enabled = false;
        this.boxSpark.GetComponent<TweenPosition>().enabled = false;
        this.coinSpark.GetComponent<TweenPosition>().enabled = false;

		
		PlayTween(this.bucksShopTitle);
		PlayTween(this.bucksShopTitleText);

		setDownBarButtonSelected (buyBillsBtt);
		setDownBarButtonUnselected (buyCoinsBtt);
		setDownBarButtonUnselected (buyConsumBtt);
		setDownBarButtonUnselected (buyBoxBtt);
		Bridge.logScreenGoogleAnalytics ("Buy Bills", null);
	}
	
	public bool IsPanelBills(){
		return panelBills.activeInHierarchy;
	}
	
	/*-----PANEL SHOP - Buy Consumibles-----*/
	public void OpenPanelBuyConsum(){
		// Prices and owned counts for single-use items are refreshed on every visit.
		OpenPanelShop();
		InitSingleUseItemsCost();
		
		panelCoins.SetActive(false);
		panelBills.SetActive(false);
		panelBuyConsum.SetActive(true);
		panelBuyBox.SetActive(false);
		
		PlayTween(this.buyConsumBtt.GetComponent<TweenPosition>());
        this.buyCoinsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyBillsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyBoxBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyCoinsBtt.GetComponent<TweenPosition>().enabled = false;
        this.buyBillsBtt.GetComponent<TweenPosition>().enabled = false;
        this.buyBoxBtt.GetComponent<TweenPosition>().enabled = false;
		
		PlayTween(this.consumSpark.GetComponent<TweenPosition>());
        this.boxSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.coinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.billSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.boxSpark.GetComponent<TweenPosition>().enabled = false;
        this.coinSpark.GetComponent<TweenPosition>().enabled = false;
        this.billSpark.GetComponent<TweenPosition>().enabled = false;

		setDownBarButtonSelected (buyConsumBtt);
		setDownBarButtonUnselected (buyBillsBtt);
		setDownBarButtonUnselected (buyCoinsBtt);
		setDownBarButtonUnselected (buyBoxBtt);
		Bridge.logScreenGoogleAnalytics ("Buy Consumibles", null);
	}
	
	/// <summary>
	/// Replay the spark over one consumable's buy button.
	/// </summary>
	public void ImpulseSpark(){
		PlayTween(this.impulseSpark.GetComponent<TweenPosition>());
	}
	
	public void ShieldSpark(){
		PlayTween(this.shieldSpark.GetComponent<TweenPosition>());
	}
	
	public void FullMultSpark(){
		PlayTween(this.fullmultSpark.GetComponent<TweenPosition>());
	}
	
	public bool IsPanelBuyConsum(){
        return panelBuyConsum.activeInHierarchy;
    }
	
	/*-----PANEL SHOP - Buy Box-----*/
	public void OpenPanelBuyBox(){
		OpenPanelShop();
		ClosePanelBuyBoxInfo();
		SetBoxCost(ShopCharacter.instance.box.price,ShopCharacter.instance.box.priceType);
		panelCoins.SetActive(false);
		panelBills.SetActive(false);
		panelBuyConsum.SetActive(false);
		panelBuyBox.SetActive(true);

		PlayTween(this.buyBoxBtt.GetComponent<TweenPosition>());
        this.buyCoinsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyBillsBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyConsumBtt.GetComponent<TweenPosition>().ResetToBeginning();
        this.buyCoinsBtt.GetComponent<TweenPosition>().enabled = false;
        this.buyBillsBtt.GetComponent<TweenPosition>().enabled = false;
        this.buyConsumBtt.GetComponent<TweenPosition>().enabled = false;
		
		PlayTween(this.boxTitle.GetComponent<TweenScale>());
        this.boxTitle.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
		PlayTween(this.boxTitleText.GetComponent<TweenScale>());
		this.boxTitleText.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
		
		// The 3D box sits 0.1 world units above the center of its back texture.
		Set3D(this.boxBack.worldCenter + new Vector3(0,0.1f,0),box3D);

		// Box scale is chosen by device name: 300 for iPhone4, 400 for iPhone5 and 250 for every
		// other name or when no device is known.
		GUIResolution.Device dev = GUIResolution.instance.GetDevice();
		if(dev != null){
			switch(dev.name){
		    case "iPad2x":
		      box3D.transform.localScale = new Vector3(250,250,250);
		      break;

		    case "iPad":
		      box3D.transform.localScale = new Vector3(250,250,250);
		      break;

		    case "iPhone4":
		      box3D.transform.localScale = new Vector3(300,300,300);
		      break;

		    case "iPhone5":
		      box3D.transform.localScale = new Vector3(400,400,400);
		      break;

		    case "Nexus7":
		      box3D.transform.localScale = new Vector3(250,250,250);
		      break;

		    default:
		      box3D.transform.localScale = new Vector3(250,250,250);
		      break;
			}
		}else{
			box3D.transform.localScale = new Vector3(250,250,250);
		}

		
		PlayTween(this.boxSpark.GetComponent<TweenPosition>());
        this.consumSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.coinSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.billSpark.GetComponent<TweenPosition>().ResetToBeginning();
        this.consumSpark.GetComponent<TweenPosition>().enabled = false;
        this.coinSpark.GetComponent<TweenPosition>().enabled = false;
        this.billSpark.GetComponent<TweenPosition>().enabled = false;

		setDownBarButtonSelected (buyBoxBtt);
		setDownBarButtonUnselected (buyBillsBtt);
		setDownBarButtonUnselected (buyConsumBtt);
		setDownBarButtonUnselected (buyCoinsBtt);
		Bridge.logScreenGoogleAnalytics ("Buy Box", null);
	}

	public bool IsPanelBuyBox(){
		return panelBuyBox.activeInHierarchy;
	}

	/// <summary>
	/// Hides the shop box, turns off the follow camera's Camera component and lays out preview
	/// models over the four reward backs; reward 4 gets two models left and right of center, reward
	/// 1 gets four in a 2x2 grid. Offsets and scales depend on device name.
	/// </summary>
	public void OpenPanelBuyBoxInfo(){
		CameraFollow.instance.gameObject.GetComponent<Camera>().enabled = false;
		this.panelBuyBox.SetActive(false);
		this.box.SetActive(false);
		this.panelBuyBoxInfo.SetActive(true);

		GUIResolution.Device dev = GUIResolution.instance.GetDevice();
		if(dev != null){
			switch(dev.name){
		    case "iPad2x":
		      // On tablets the two models sit 0.3 world units either side of the back's center.
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.3f,0,0),boxInfoReward43D);
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.3f,0,0),boxInfoReward43D_2);
		      Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);
		      Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,0.1f,0),boxInfoReward13D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,0.1f,0),boxInfoReward13D_2);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,-0.1f,0),boxInfoReward13D_3);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,-0.1f,0),boxInfoReward13D_4);
		      boxInfoReward13D.transform.localScale = new Vector3(190,190,190);
		      boxInfoReward13D_2.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward13D_3.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward13D_4.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
		      boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
		      boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
		      boxInfoReward43D_2.transform.localScale = new Vector3(190,190,190);
		      break;

		    case "iPad":
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.3f,0,0),boxInfoReward43D);
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.3f,0,0),boxInfoReward43D_2);
		      Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);
		      Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,0.1f,0),boxInfoReward13D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,0.1f,0),boxInfoReward13D_2);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,-0.1f,0),boxInfoReward13D_3);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,-0.1f,0),boxInfoReward13D_4);
		      boxInfoReward13D.transform.localScale = new Vector3(190,190,190);
		      boxInfoReward13D_2.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward13D_3.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward13D_4.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
		      boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
		      boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
		      boxInfoReward43D_2.transform.localScale = new Vector3(190,190,190);
		      break;

		    case "iPhone4":
		      // iPhone4 uses tighter spacing: 0.27 for reward 4 and 0.08 horizontally for the grid
		      // of reward 1.
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.27f,0,0),boxInfoReward43D);
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.27f,0,0),boxInfoReward43D_2);
		      Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);
		      Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.08f,0.1f,0),boxInfoReward13D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.08f,0.1f,0),boxInfoReward13D_2);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.08f,-0.1f,0),boxInfoReward13D_3);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.08f,-0.1f,0),boxInfoReward13D_4);
		      boxInfoReward13D.transform.localScale = new Vector3(220,220,220);
		      boxInfoReward13D_2.transform.localScale = new Vector3(140,140,140);
		      boxInfoReward13D_3.transform.localScale = new Vector3(140,140,140);
		      boxInfoReward13D_4.transform.localScale = new Vector3(140,140,140);
		      boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
		      boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
		      boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
		      boxInfoReward43D_2.transform.localScale = new Vector3(200,200,200);
		      break;

		    case "iPhone5":
		      // iPhone5 spaces reward 4 by 0.25 and enlarges the main reward-1 model to 240.
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.25f,0,0),boxInfoReward43D);
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.25f,0,0),boxInfoReward43D_2);
		      Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);
		      Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.08f,0.1f,0),boxInfoReward13D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.08f,0.1f,0),boxInfoReward13D_2);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.08f,-0.1f,0),boxInfoReward13D_3);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.08f,-0.1f,0),boxInfoReward13D_4);
		      boxInfoReward13D.transform.localScale = new Vector3(240,240,240);
		      boxInfoReward13D_2.transform.localScale = new Vector3(140,140,140);
		      boxInfoReward13D_3.transform.localScale = new Vector3(140,140,140);
		      boxInfoReward13D_4.transform.localScale = new Vector3(140,140,140);
		      boxInfoReward23D.transform.localScale = new Vector3(200,200,200);
		      boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
		      boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
		      boxInfoReward43D_2.transform.localScale = new Vector3(200,200,200);
		      break;

		    case "Nexus7":
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.3f,0,0),boxInfoReward43D);
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.3f,0,0),boxInfoReward43D_2);
		      Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);
		      Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,0.1f,0),boxInfoReward13D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,0.1f,0),boxInfoReward13D_2);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,-0.1f,0),boxInfoReward13D_3);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,-0.1f,0),boxInfoReward13D_4);
		      boxInfoReward13D.transform.localScale = new Vector3(190,190,190);
		      boxInfoReward13D_2.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward13D_3.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward13D_4.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
		      boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
		      boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
		      boxInfoReward43D_2.transform.localScale = new Vector3(190,190,190);
		      break;

		    default:
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.3f,0,0),boxInfoReward43D);
		      Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.3f,0,0),boxInfoReward43D_2);
		      Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);
		      Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,0.1f,0),boxInfoReward13D);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,0.1f,0),boxInfoReward13D_2);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,-0.1f,0),boxInfoReward13D_3);
		      Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,-0.1f,0),boxInfoReward13D_4);
		      boxInfoReward13D.transform.localScale = new Vector3(190,190,190);
		      boxInfoReward13D_2.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward13D_3.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward13D_4.transform.localScale = new Vector3(130,130,130);
		      boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
		      boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
		      boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
		      boxInfoReward43D_2.transform.localScale = new Vector3(190,190,190);
		      break;
			}
		}else{
			Set3D(boxInfoReward4Back.worldCenter + new Vector3(0.3f,0,0),boxInfoReward43D);
			Set3D(boxInfoReward4Back.worldCenter + new Vector3(-0.3f,0,0),boxInfoReward43D_2);
			Set3D(boxInfoReward3Back.worldCenter,boxInfoReward33D);
			Set3D(boxInfoReward2Back.worldCenter,boxInfoReward23D);
			Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,0.1f,0),boxInfoReward13D);
			Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,0.1f,0),boxInfoReward13D_2);
			Set3D(boxInfoReward1Back.worldCenter + new Vector3(0.1f,-0.1f,0),boxInfoReward13D_3);
			Set3D(boxInfoReward1Back.worldCenter + new Vector3(-0.1f,-0.1f,0),boxInfoReward13D_4);
			boxInfoReward13D.transform.localScale = new Vector3(190,190,190);
			boxInfoReward13D_2.transform.localScale = new Vector3(130,130,130);
			boxInfoReward13D_3.transform.localScale = new Vector3(130,130,130);
			boxInfoReward13D_4.transform.localScale = new Vector3(130,130,130);
			boxInfoReward23D.transform.localScale = new Vector3(220,200,220);
			boxInfoReward33D.transform.localScale = new Vector3(120,120,120);
			boxInfoReward43D.transform.localScale = new Vector3(200,200,200);
			boxInfoReward43D_2.transform.localScale = new Vector3(190,190,190);
		}
		
		Bridge.logScreenGoogleAnalytics ("Buy Box Info", null);
	}
	
	/// <summary>
	/// Restores the follow camera and the box tab, then resets the box pose: Open is set to time 0,
	/// played and sampled once so the closed first frame is applied, stopped, and Idle started.
	/// </summary>
	public void ClosePanelBuyBoxInfo(){
		CameraFollow.instance.gameObject.GetComponent<Camera>().enabled = true;
		this.panelBuyBox.SetActive(true);
		this.box.SetActive(true);
		Animation anim = box.GetComponent<Animation>();
		anim["Open"].normalizedTime = 0 ;
		anim.Play("Open");
		anim.Sample();
		anim.Stop();
		anim.Play("Idle");
		this.panelBuyBoxInfo.SetActive(false);
	}
	
	public bool IsPanelBuyBoxInfo(){
		return panelBuyBoxInfo.activeInHierarchy;
	}
	
	/*-----PANEL SHOP - Setting Generic Data-----*/
	public void SetCoinsAndBills(){
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android){
			if(Bridge.IsStoreLoaded && Bridge.IsConnected){
				for(int i=0;i<Purchases.PurchasesManager.Instance.CoinPacks.Length;i++){
					buyCoinsPrice[i].text = Bridge.getProductLocalizedPrice(Purchases.PurchasesManager.Instance.CoinPacks[i].Id);
				}
				for(int i=0;i<Purchases.PurchasesManager.Instance.BuckPacks.Length;i++){
					buyBillsPrice[i].text = Bridge.getProductLocalizedPrice(Purchases.PurchasesManager.Instance.BuckPacks[i].Id);
				}
			}else{
				Bridge.loadStore();
			}
		}
	}
	
	/// <summary>
	/// Each cost setter re-enables its buy button; the owned counts come from saved data.
	/// </summary>
	public void InitSingleUseItemsCost(){
		SetImpulseCost(ShopCharacter.instance.impulse.price,ShopCharacter.instance.impulse.priceType);
		SetShieldCost(ShopCharacter.instance.shield.price,ShopCharacter.instance.shield.priceType);
		SetFullMultiplyCost(ShopCharacter.instance.fullMultiply.price,ShopCharacter.instance.fullMultiply.priceType);
		SetImpulseAmount(GameData.LoadImpulses());
		SetShieldAmount(GameData.LoadShields());
		SetFullMultiplyAmount(GameData.LoadFullMultiplys());
	}
	
	/// <summary>
	/// The buy button is the label's parent; the coin or bill icon follows priceType, and any other
	/// currency leaves both icons as they were.
	/// </summary>
	public void SetImpulseCost(int amount, Purchases.CurrencyType priceType){
		this.impulsePrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		this.impulsePrice.text = string.Empty + amount;
		if(priceType == Purchases.CurrencyType.Coin){
			this.impulseCoinPrice.gameObject.SetActive(true);
			this.impulseBillPrice.gameObject.SetActive(false);
		}else if(priceType == Purchases.CurrencyType.Buck){
			this.impulseCoinPrice.gameObject.SetActive(false);
			this.impulseBillPrice.gameObject.SetActive(true);
		}
	}
	
	public void SetShieldCost(int amount, Purchases.CurrencyType priceType){
		this.shieldPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		this.shieldPrice.text = string.Empty + amount;
		if(priceType == Purchases.CurrencyType.Coin){
			this.shieldCoinPrice.gameObject.SetActive(true);
			this.shieldBillPrice.gameObject.SetActive(false);
		}else if(priceType == Purchases.CurrencyType.Buck){
			this.shieldCoinPrice.gameObject.SetActive(false);
			this.shieldBillPrice.gameObject.SetActive(true);
		}
	}
	
	public void SetFullMultiplyCost(int amount, Purchases.CurrencyType priceType){
		this.fullMultiplyPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		this.fullMultiplyPrice.text = string.Empty + amount;
		if(priceType == Purchases.CurrencyType.Coin){
			this.fullMultiplyCoinPrice.gameObject.SetActive(true);
			this.fullMultiplyBillPrice.gameObject.SetActive(false);
		}else if(priceType == Purchases.CurrencyType.Buck){
			this.fullMultiplyCoinPrice.gameObject.SetActive(false);
			this.fullMultiplyBillPrice.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// OwnText is used as the format pattern, with the owned count filling argument 0.
	/// </summary>
	public void SetImpulseAmount(int amount){
		this.impulseAmount.text = string.Format(OwnText, amount.ToString());
	}
	
	public void SetShieldAmount(int amount){
		this.shieldAmount.text = string.Format(OwnText, amount.ToString());
	}
	
	public void SetFullMultiplyAmount(int amount){
		this.fullMultiplyAmount.text = string.Format(OwnText, amount.ToString());
	}
	
	/// <summary>
	/// Same pattern as the consumable cost setters, for the box price.
	/// </summary>
	public void SetBoxCost(int amount, Purchases.CurrencyType priceType){
		this.boxPrice.transform.parent.GetComponent<UIButton>().isEnabled = true;
		this.boxPrice.text = string.Empty + amount;
		if(priceType == Purchases.CurrencyType.Coin){
			this.boxCoinPrice.gameObject.SetActive(true);
			this.boxBillPrice.gameObject.SetActive(false);
		}else if(priceType == Purchases.CurrencyType.Buck){
			this.boxCoinPrice.gameObject.SetActive(false);
			this.boxBillPrice.gameObject.SetActive(true);
		}
	}
	
	/*-----PANEL OPTIONS-----*/
	public void OpenPanelOptions(){
		HideAll();
		panelOptions.SetActive(true);
		UpdateSoundBtt();
		PlayTween(this.soundOptions.GetComponent<TweenPosition>());
		PlayTween(this.rankingOptions.GetComponent<TweenPosition>());
		PlayTween(this.rateUsOptions.GetComponent<TweenPosition>());
		PlayTween(this.restoreOptions.GetComponent<TweenPosition>());
		Bridge.logScreenGoogleAnalytics ("Options", null);
        this.openOptionsTime = Time.time;
	}
	
	public bool IsPanelOptions(){
		return panelOptions.activeInHierarchy;
	}
	
	/// <summary>
	/// Both sound buttons, on the main menu and on pause, need "ON" and "OFF" children; exactly one
	/// of each pair is shown, based on the saved sound setting.
	/// </summary>
	public void UpdateSoundBtt(){
		GameObject onBtt = soundBttMM.transform.Find ("ON").gameObject;
		GameObject offBtt = soundBttMM.transform.Find ("OFF").gameObject;
		if (GameData.LoadSound ()) {
			onBtt.SetActive(true);
			offBtt.SetActive(false);
		} else {
			onBtt.SetActive(false);
			offBtt.SetActive(true);
		}
		onBtt = soundBttGP.transform.Find ("ON").gameObject;
		offBtt = soundBttGP.transform.Find ("OFF").gameObject;
		if (GameData.LoadSound ()) {
			onBtt.SetActive(true);
			offBtt.SetActive(false);
		} else {
			onBtt.SetActive(false);
			offBtt.SetActive(true);
		}
	}
	
	/*-----PANEL PLAY-----*/
	public void OpenPanelPlay(){
		HideAll();
		panelPlay.SetActive(true);

		this.coinIcon.GetComponent<TweenScale>().enabled = false;
		this.billIcon.GetComponent<TweenScale>().enabled = false;
		this.collectIcon.GetComponent<TweenScale>().enabled = false;
		this.billIconSpark.GetComponent<TweenPosition>().ResetToBeginning();
		this.billIconSpark.SetActive(false);
		this.collectIconSpark.GetComponent<TweenPosition>().ResetToBeginning();
		this.collectIconSpark.SetActive(false);

		BoosterTimerViewController.Instance.OpenPanelPlay ();
		PowerUpDisplayController.Instance.UpdatePowerUps ();

		Bridge.logScreenGoogleAnalytics ("Gameplay", null);
	}
	
	public bool IsPanelPlay(){
		return panelPlay.activeInHierarchy;
	}
	
	/// <summary>
	/// Ends any current run, then restarts GameController's "Play" coroutine by name; stopping
	/// first keeps two copies from running.
	/// </summary>
	public void Play(){
		HideAll();
		GameController.instance.EndPlaying();
		GameController.instance.StopCoroutine ("Play");
		GameController.instance.StartCoroutine("Play");
	}
	
	/// <summary>
	/// During the tutorial the pause button is removed entirely; otherwise it is shown but disabled
	/// until EnablePauseBtt runs. HUD counters are zeroed and both mission timers are checked
	/// before the race.
	/// </summary>
	public void StartPlaying(){
		OpenPanelPlay();
		HideConsumiblesBtt();
		panelConsumibles.SetActive(false);
		this.missionRewardHub.gameObject.SetActive(false);
		this.dailyMissionHub.gameObject.SetActive(false);

		if(GameData.LoadTutorial()){
			pauseBtt.gameObject.SetActive(false);
		}else{
			DisablePauseBtt();
		}

		ShowScoreReward();
		HideHud();
		GameController.instance.TutorialHide();
		this.textAdd.gameObject.SetActive(false);
		BoosterTimerViewController.Instance.StartPlaying ();
		this.score.text = string.Empty + 0;
		this.coins.text = string.Empty + 0;
		this.bills.text = string.Empty + 0;
		this.collects.text = "0/0";
		DailyMission.instance.CheckTimeDailyMission();
		CollectMission.instance.CheckTimeCollectMission();
	}
	
	/// <summary>
	/// A running countdown is aborted before the score sound is stopped and the shop character
	/// reset.
	/// </summary>
	public void StopPlaying(){
		if(IsCountDownEnabled()){
			AbortCountDown();
		}
		SoundManager.Instance.Stop("Score");
		ShopCharacter.instance.Init();
	}
	
	/// <summary>
	/// Restores full volume, cancels a running tutorial, resets impulses and returns to the main
	/// menu before ending play; a bucks balance event is logged only when bucks were earned, and an
	/// unclaimed daily reward is given on the way out.
	/// </summary>
	public void Home(){
		AudioListener.volume = 1;
		if(GameController.instance.IsDoingTutorial()){
			GameController.instance.StopCoroutine("EndTutorial");
			GameController.instance.TutorialInit();
			this.goAnim.SetActive(false);
		}
		GameController.Instance.GetPlayerController ().ResetImpulses ();
        GameAttribute.gameAttribute.isPlaying = false;
		this.OpenPanelIni();
		GameController.instance.EndPlaying();
		SettingMaterial.instance.ResetCurve();
		
		SetTotalBills (GameData.LoadBill ());
		
		if ( GameAttribute.gameAttribute.bill > 0) {
			Bridge.logEventGoogleAnalytics ("BucksBalanceChange", "Gameplay-"+GameAttribute.gameAttribute.bill,
				GameData.LoadBill().ToString(), null);
		}
		GameData.SaveMissionsAttributes();
		
		if (DailyMission.instance.IsDailyMissionDone() && 
		    !DailyMission.instance.IsDailyMissionRewardDone()) {
			DailyMission.instance.GiveReward();
		}
	}
	
	/// <summary>
	/// Post-race sequence, each step waiting while its panel is shown: the record screen, the
	/// magic-box reward, the daily reward, the collect reward, the mission group change, and
	/// finally the score screen with counting labels.
	/// </summary>
	public IEnumerator EndRace(){
		HideAll();
		int raceScore = (int)GameAttribute.gameAttribute.distance;
		// A new record is detected when the truncated distance equals the saved high score.
		if(raceScore == GameData.LoadHighScore()){
			GameData.OnRecordAchieved();
			ShowRecordLabel = true;
			this.OpenPanelInfoRecord();
			while(IsPanelInfoRecord()){
				if(Time.timeScale == 0){
					yield return new WaitForFixedUpdate();
				}else{
					yield return 0;
				}
			}
		}
		// Only one box panel opens here, however large magicBoxCount is.
		if(GameController.instance.magicBoxCount > 0){
			OpenPanelReward(GUIController.RewardType.Box);
			while(IsPanelReward()){
				if(Time.timeScale == 0){
					yield return new WaitForFixedUpdate();
				}else{
					yield return 0;
				}
			}
		}

		if(DailyMission.instance.IsDailyMissionDone() && 
		  !DailyMission.instance.IsDailyMissionRewardDone()){
			DailyMission.instance.GiveReward();
			while(IsPanelReward()){
				if(Time.timeScale == 0){
					yield return new WaitForFixedUpdate();
				}else{
					yield return 0;
				}
			}
		}

		if(CollectMission.instance.IsCollectMissionDone() && 
		   !CollectMission.instance.IsCollectMissionRewardDone()){
			CollectMission.instance.GiveReward();
			while(IsPanelReward()){
				if(Time.timeScale == 0){
					yield return new WaitForFixedUpdate();
				}else{
					yield return 0;
				}
			}
		}
		
		// A group that differs from the one at race start means a mission group was completed
		// during this race.
		if(Missions.instance.GetMissionGroup() != Missions.instance.GetMissionGroupRace()){
			OpenPanelInfoMission();
			StartCoroutine(ChangeInfoMissionGroup());
			while(IsPanelInfoMission()){
				if(Time.timeScale == 0){
					yield return new WaitForFixedUpdate();
				}else{
					yield return 0;
				}
			}
		}
		OpenPanelScore();
		GameController.Instance.StartCoroutine (GameController.Instance.OnScorePanelOpened ());
		bool labelsUpdated = false;
		while(GameController.instance.IsPlaying()){
			if(!labelsUpdated){
				int ncoin = 0;
				int nbill = 0;
				int nscore = 0;
				// Subtracting the amounts earned this run from the saved totals gives the pre-race
				// totals, so the wallet labels count up from there.
				int prevTotalCoins = GameData.LoadCoin() - GameAttribute.gameAttribute.coin;
                int prevTotalBills = GameData.LoadBill() - GameAttribute.gameAttribute.bill;
				// Each counter steps by a hundredth of its total, rounded up: a distance of 2350
				// steps by 24 and 37 coins step by 1, so the score fills in about 98 frames and
				// the coins in 37.
				int incScore = (int) Mathf.Ceil (GameAttribute.gameAttribute.distance / 100f);
				int incCoin = (int) Mathf.Ceil(GameAttribute.gameAttribute.coin / 100f);
				int incBill = (int)Mathf.Ceil(GameAttribute.gameAttribute.bill / 100f);
				SoundManager.Instance.Play("Score");
				while((ncoin < GameAttribute.gameAttribute.coin || nbill < GameAttribute.gameAttribute.bill 
				       || nscore < GameAttribute.gameAttribute.distance) && GameController.instance.IsPlaying()){
					finalScore.text = string.Empty + nscore;
					finalCoins.text = string.Empty + ncoin;
					finalBills.text = string.Empty + nbill;
					SetTotalCoins(prevTotalCoins + ncoin);
					SetTotalBills(prevTotalBills + nbill);
					if(nscore < GameAttribute.gameAttribute.distance){
						nscore += incScore;
					}else{
						nscore = (int) GameAttribute.gameAttribute.distance;
					}
					if(ncoin < GameAttribute.gameAttribute.coin){
						ncoin += incCoin;
					}else{
						ncoin = GameAttribute.gameAttribute.coin;
					}
					if(nbill < GameAttribute.gameAttribute.bill){
						nbill += incBill;
					}else{
						nbill = GameAttribute.gameAttribute.bill;
					}

					if(Time.timeScale == 0){
						yield return new WaitForFixedUpdate();
					}else{
						yield return 0;
					}
				}
				// Exact final values are written once counting stops, then the outer loop just
				// waits until play ends.
				SoundManager.Instance.Stop("Score");
				finalScore.text = string.Empty + (int)GameAttribute.gameAttribute.distance;
				finalCoins.text = string.Empty + GameAttribute.gameAttribute.coin;
				finalBills.text = string.Empty + GameAttribute.gameAttribute.bill;
				SetTotalCoins(GameData.LoadCoin());
				SetTotalBills(GameData.LoadBill());
				labelsUpdated = true;
			}
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}else{
				yield return 0;
			}
		}
	}
	 
	/// <summary>
	/// Re-activates the button and returns its child sprites to the default color; DisablePauseBtt
	/// greys them but leaves the button visible.
	/// </summary>
	public void EnablePauseBtt(){
		pauseBtt.isEnabled = true;
		pauseBtt.gameObject.SetActive(true);
		foreach(UISprite sprite in pauseBtt.GetComponentsInChildren<UISprite>()){
			sprite.color = pauseBtt.defaultColor;
		}
	}
	
	public void DisablePauseBtt(){
		pauseBtt.isEnabled = false;
		foreach(UISprite sprite in pauseBtt.GetComponentsInChildren<UISprite>()){
			sprite.color = pauseBtt.disabledColor;
		}
	}
	
	/// <summary>
	/// The consumables panel keeps its own coin label, so it is updated alongside the shared ones.
	/// </summary>
	public void SetTotalCoins(int amount){
		foreach(UILabel label in totalCoins){
			label.text = string.Empty + amount;
		}
		consTotalCoins.text = string.Empty + amount;
	}
	
	public void SetTotalBills(int amount){
		foreach(UILabel label in totalBills){
			label.text = string.Empty + amount;
		}
	}
	
	public void EnableTutorial(){
		this.tutorial.SetActive(true);
	}
	
	public void DisableTutorial(){
		this.tutorial.SetActive(false);
	}
	
	public void EnableTutorialBack(){
		this.tutorialBack.enabled = true;
	}
	
	public void DisableTutorialBack(){
		this.tutorialBack.enabled = false;
	}
	
	public void EnableTutorialText(string text){
		tutorialText.enabled = true;
		tutorialText.text = text;
	}
	
	public void DisableTutorialText(){
		tutorialText.enabled = false;
	}

	/// <summary>
	/// The tween component is enabled before playing, since OpenPanelPlay disables it at the start
	/// of each run.
	/// </summary>
	public void HighlightCoinIcon(){
		TweenScale tween = this.coinIcon.GetComponent<TweenScale>();
		tween.enabled = true;
		PlayTween (tween);
	}

	public void HighlightBillIcon(){
		TweenScale tween = this.billIcon.GetComponent<TweenScale>();
		tween.enabled = true;
		PlayTween (tween);
		billIconSpark.SetActive(true);
		PlayTween(this.billIconSpark.GetComponent<TweenPosition>());
	}
	
	public void HighlightCollectIcon(){
		TweenScale tween = this.collectIcon.GetComponent<TweenScale>();
		tween.enabled = true;
		PlayTween (tween);
		collectIconSpark.SetActive(true);
		PlayTween(this.collectIconSpark.GetComponent<TweenPosition>());
	}
	
	/// <summary>
	/// Multiplier shown at race start: the mission reward, doubled when multiply is active, plus
	/// raceMultiplyValue when full multiply is active. A reward of 3 with multiply active and a
	/// race value of 2 gives "X8"; with a reward of 1 and no full multiply it shows "X1".
	/// </summary>
	public void ShowScoreReward(){
		if(Missions.instance.GetScoreMultiplyReward() > 1 || 
			(GameController.instance.GetPlayerController() != null &&
			GameController.instance.GetPlayerController().IsFullMultiplyActive())){
			int multiplier = Missions.instance.GetScoreMultiplyReward();
			if(GameController.instance.GetPlayerController() != null &&
			GameController.instance.GetPlayerController().IsMultiplyActive()){multiplier *= 2;}
			if(GameController.instance.GetPlayerController() != null &&
			GameController.instance.GetPlayerController().IsFullMultiplyActive()){multiplier += GameController.instance.raceMultiplyValue; }
			this.x2score.text = "X" + multiplier;
			this.x2score.color = Color.white;
		}else{
			this.x2score.text = "X1";
		}

	}
	
	/// <summary>
	/// Rewinds both hubs, then slides in the reward hub with only the icons for the mission types
	/// that paid out.
	/// </summary>
	public void ShowRewardHud(bool isDailyMission, bool isGPMission, bool isCollectMission){
		HideHud();
		hubTime = Time.time;
		showingHud = this.missionRewardHub;
		showingHud.gameObject.SetActive(true);
		PlayTween(showingHud.GetComponent<TweenPosition>());

		this.missionRewardDM.gameObject.SetActive(isDailyMission);
		this.missionRewardM.gameObject.SetActive(isGPMission);
		this.missionRewardCL.gameObject.SetActive(isCollectMission);
		PlayTween(this.rewardHubSpark.GetComponent<TweenPosition>());
	}
	
	/// <summary>
	/// Rewinding the tweens puts both hubs back at their start positions.
	/// </summary>
	private void HideHud(){
		this.missionRewardHub.GetComponent<TweenPosition>().ResetToBeginning();
		this.dailyMissionHub.GetComponent<TweenPosition>().ResetToBeginning();
	}
	
	/// <summary>
	/// Slides in the daily-mission hub with each symbol and a check for every symbol already found.
	/// </summary>
	public void ShowSymbolsHud(){
		showingHud = this.dailyMissionHub;
		showingHud.gameObject.SetActive(true);
		hubTime = Time.time;
		PlayTween (showingHud.GetComponent<TweenPosition>());
		this.dailyMissionHubText1.text = DailyMission.instance.GetSymbol1();
		this.dailyMissionHubText2.text = DailyMission.instance.GetSymbol2();
		this.dailyMissionHubText3.text = DailyMission.instance.GetSymbol3();
		this.dailyMissionHubText4.text = DailyMission.instance.GetSymbol4();
		
		if(DailyMission.instance.GetSymbolDone1()){
			this.dailyMissionHubDone1.enabled = true;
		}else{
			this.dailyMissionHubDone1.enabled = false;
		}
		if(DailyMission.instance.GetSymbolDone2()){
			this.dailyMissionHubDone2.enabled = true;
		}else{
			this.dailyMissionHubDone2.enabled = false;
		}
		if(DailyMission.instance.GetSymbolDone3()){
			this.dailyMissionHubDone3.enabled = true;
		}else{
			this.dailyMissionHubDone3.enabled = false;
		}
		if(DailyMission.instance.GetSymbolDone4()){
			this.dailyMissionHubDone4.enabled = true;
		}else{
			this.dailyMissionHubDone4.enabled = false;
		}
		this.PlayTween(this.dailyHubSpark.GetComponent<TweenPosition>());
	}

	
	/// <summary>
	/// If a pop-up is showing, the new text is queued and the current one is cut short to end 0.2 s
	/// from now, or 0.5 s for coins, with a faster fade; otherwise the pop-up starts with a
	/// one-second lifetime in the score or coin color at its initial alpha and position.
	/// </summary>
	public void TextAdd(string text, bool addCoins){
		if(this.textAdd.gameObject.activeInHierarchy){
			this.nextTextAdd = text;
			this.nextTextAddCoins = addCoins;
			float timeLeft = 0.2f;
			if(addCoins)timeLeft = 0.5f;
			// Because the countdown is measured from textAddTime, adding the time already elapsed
			// makes the current message end timeLeft seconds from now.
			scCountDown = (Time.time - textAddTime) + timeLeft;
			incAlpha = 0.1f;
		}else{
			this.textAdding = true;
			this.textAddTime = Time.time;
			this.scCountDown = 1.0f;
			this.incAlpha = 0.04f;
			this.textAdd.gameObject.SetActive(true);
			this.textAdd.text = text;
			if(addCoins){
				this.textAdd.color = coinsAddColor;
			}else{
				this.textAdd.color = scoreAddColor;
			}
			this.textAdd.color = new Color(this.textAdd.color.r,
			                               this.textAdd.color.g, 
			                               this.textAdd.color.b, 
			                               this.textAddAlpha);
			this.textAdd.topAnchor.absolute = this.textAddIniTop;
			this.textAdd.bottomAnchor.absolute = this.textAddIniBottom;
		}		
	}
	
	/// <summary>
	/// Called from the throttled Update block: lifts the pop-up 4 units per call and, after 40% of
	/// its lifetime, lowers alpha by incAlpha, clamped at zero. With a 1 s lifetime and a 0.04
	/// step, fading starts after 0.4 s and takes 25 calls from full opacity.
	/// </summary>
	private void WaitForTextAdd(){
			if(this.textAdding){
			this.textAdd.topAnchor.absolute += 4;
			this.textAdd.bottomAnchor.absolute += 4;
			if(Time.time - this.textAddTime > scCountDown/2.5f){
				if((this.textAdd.color.a - incAlpha) > 0){
					this.textAdd.color = new Color(this.textAdd.color.r,
					                               this.textAdd.color.g, 
					                               this.textAdd.color.b, 
					                               this.textAdd.color.a - incAlpha);
				}else{
					this.textAdd.color = new Color(this.textAdd.color.r,
					                               this.textAdd.color.g, 
					                               this.textAdd.color.b, 
					                               0);
				}	
			}
			// ResetTextAdd clears textAdding before its first yield, so this starts it only once
			// per pop-up.
			if(Time.time - this.textAddTime > scCountDown){
				StartCoroutine(ResetTextAdd());
			}
		}
	}
	
	/// <summary>
	/// Resets the pop-up state, waits a frame, hides it, and if text was queued waits one more
	/// frame and shows it; because the label is then inactive, TextAdd takes its fresh-start
	/// branch.
	/// </summary>
	private IEnumerator ResetTextAdd(){
		this.textAdd.text = string.Empty;
		this.textAddTime = 0;
		this.scCountDown = 0;
		this.textAdding = false;
		this.textAdd.topAnchor.absolute = this.textAddIniTop;
		this.textAdd.bottomAnchor.absolute = this.textAddIniBottom;
		if(Time.timeScale == 0){
			yield return new WaitForFixedUpdate();
		}else{
			yield return 0;
		}
		this.textAdd.gameObject.SetActive(false);
		if(this.nextTextAdd != string.Empty){
			if(Time.timeScale == 0){
					yield return new WaitForFixedUpdate();
				}else{
					yield return 0;
				}
			TextAdd(this.nextTextAdd, this.nextTextAddCoins);
			this.nextTextAdd = string.Empty;
			this.nextTextAddCoins = false;
		}
	}

	/// <summary>
	/// The label is shown only when no mission or full multiplier already shows it; the value is
	/// (mission reward plus raceMultiplyValue when full multiply is active) times multiplyValue, so
	/// a reward of 1 and a multiplyValue of 2 gives "X2".
	/// </summary>
	public void StartScoreX2(){
		if(Missions.instance.GetScoreMultiplyReward() <= 1 && 
			(GameController.instance.GetPlayerController() == null ||
			!GameController.instance.GetPlayerController().IsFullMultiplyActive())){
			x2score.gameObject.SetActive(true);
		}
		int multiplier = Missions.instance.GetScoreMultiplyReward();
		if(GameController.instance.GetPlayerController() != null &&
		GameController.instance.GetPlayerController().IsFullMultiplyActive()){ multiplier += GameController.instance.raceMultiplyValue; }
		multiplier = multiplier * GameAttribute.Instance.multiplyValue;
		x2score.text = "X" + multiplier;
		x2score.color = Color.white;
		x2ColorTime = Time.time;
	}

	/// <summary>
	/// While multiply is active the label swaps between white and yellow every 0.2 s; it runs only
	/// from the throttled Update block.
	/// </summary>
	public void FlashScore(){
		if(GameController.instance.GetPlayerController().IsMultiplyActive() && Time.time - x2ColorTime > 0.2f){
			if(x2score.color == Color.white){
				x2score.color = Color.yellow;
			}else{
				x2score.color = Color.white;
			}
			x2ColorTime = Time.time;
		}
	}
	
	/// <summary>
	/// Back to the value without multiply: "X1" when nothing else applies, otherwise the mission
	/// reward plus raceMultiplyValue if full multiply is active.
	/// </summary>
	public void EndScoreX2(){
		if(Missions.instance.GetScoreMultiplyReward() <= 1 &&
			(GameController.instance.GetPlayerController() == null ||
			 !GameController.instance.GetPlayerController().IsFullMultiplyActive())){
			x2score.text = "X1";
		}else{
			int multiplier = Missions.instance.GetScoreMultiplyReward();
		if(GameController.instance.GetPlayerController() != null &&
		GameController.instance.GetPlayerController().IsFullMultiplyActive()){ multiplier += GameController.instance.raceMultiplyValue; }
			x2score.text = "X" + multiplier;
			x2score.color = Color.white;
		}
	}
	
	/// <summary>
	/// Plays the Go sound and animation; DisableGo hides it again.
	/// </summary>
	public void EnableGo(){
		SoundManager.Instance.Play("Go");
		goAnim.SetActive(true);
		StartCoroutine(DisableGo());
	}
	
	
	/// <summary>
	/// WaitForSeconds counts scaled time, so while time scale is zero the Go animation stays up.
	/// </summary>
	public IEnumerator DisableGo(){
		if(Time.timeScale == 0){
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForSeconds(2.0f);
		if(Time.timeScale == 0){
			yield return new WaitForFixedUpdate();
		}
		goAnim.SetActive(false);
	}
	
	/// <summary>
	/// Never shown during the tutorial; each call restarts the visibility timer.
	/// </summary>
	public void ShowConsumiblesBtt(){
		if(!GameController.instance.IsDoingTutorial()){
			showConsumibles.SetActive(true);
			showConsumiblesTime = 0;
		}
	}
	
	public bool IsShowingConsumiblesBtt(){
		return showConsumibles.activeInHierarchy;
	}
	
	/// <summary>
	/// The button is greyed and disabled while the game is paused, and hides once
	/// showConsumiblesDuration of play has passed or the player has no life left.
	/// </summary>
	private void UpdateConsumiblesBtt(){
		if(IsShowingConsumiblesBtt()){
			if(GameAttribute.gameAttribute.pause){
				this.showConsumiblesBtt.enabled = false;
				this.showConsumiblesBtt.defaultColor = Color.gray;
				this.showConsumiblesLabel.color = Color.gray;
			}else{
				this.showConsumiblesBtt.enabled = true;
				this.showConsumiblesBtt.defaultColor = Color.white;
				this.showConsumiblesLabel.color = Color.white;
			}
			if(GameController.instance.IsPlaying()){
				showConsumiblesTime += Time.deltaTime;
				if(showConsumiblesTime > showConsumiblesDuration || 
				   GameAttribute.gameAttribute.life <= 0){
					HideConsumiblesBtt();
				}
			}
		}
	}
	
	public void HideConsumiblesBtt(){
		showConsumibles.SetActive(false);
	}
	
	/// <summary>
	/// Opening the power-up panel pauses the game and disables the pause button;
	/// ClosePanelConsumibles undoes both and refreshes the power-up display.
	/// </summary>
	public void OpenPanelConsumibles(){
		DisablePauseBtt();
		HideConsumiblesBtt();
		UsePowerUpViewController.Instance.StartPanelPowerUps ();
		panelConsumibles.SetActive(true);
		GameAttribute.gameAttribute.Pause();
	}
	
	public void ClosePanelConsumibles(){
		panelConsumibles.SetActive(false);
		PowerUpDisplayController.Instance.UpdatePowerUps ();
		EnablePauseBtt();
		GameAttribute.gameAttribute.Resume();
	}
	
	public bool IsPanelConsumibles(){
		return panelConsumibles.activeInHierarchy;
	}

	/// <summary>
	/// True only when impulse, shield and full multiply are all in use at once.
	/// </summary>
	private bool allConsumiblesUsed() {
		return ShopCharacter.instance.IsUsingImpulse() &&
				ShopCharacter.instance.IsUsingShield() &&
				ShopCharacter.instance.IsUsingFullMultiply();
	}
	
	/// <summary>
	/// A running resume countdown is cancelled first, so pausing during it returns to a clean
	/// pause; missions and daily symbols are refreshed before the panel's pop-in tweens start, and
	/// the game is paused last.
	/// </summary>
	public void Pause(){
		if(resuming){
			ResetResume();
		}
		UpdateDailyMission();
		HideAll();
		panelPause.SetActive(true);
		UpdateMissions();
		UpdateSoundBtt();
		PlayTween(this.missionTitleTextGP.GetComponent<TweenScale>());
		this.missionTitleTextGP.transform.localScale = Constants.VectorZero;
		PlayTween(this.missionTitleText2GP.GetComponent<TweenScale>());
		this.missionTitleText2GP.transform.localScale = Constants.VectorZero;
		foreach(TweenScale tween in progressBarMissionsGP.GetComponentsInChildren<TweenScale>()){
			PlayTween(tween);
			tween.transform.localScale = Constants.VectorZero;
		}
		foreach(UISprite backMission in backMissionGP){
			PlayTween(backMission.GetComponent<TweenScale>());
			backMission.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
		}
		
		PlayTween(this.titleDM2Text.GetComponent<TweenScale>());
        this.titleDM2Text.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;

        PlayTween(this.symbolDM2Label1.transform.parent.GetComponent<TweenScale>());
        this.symbolDM2Label1.transform.parent.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
        PlayTween(this.symbolDM2Label2.transform.parent.GetComponent<TweenScale>());
        this.symbolDM2Label2.transform.parent.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
        PlayTween(this.symbolDM2Label3.transform.parent.GetComponent<TweenScale>());
        this.symbolDM2Label3.transform.parent.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
        PlayTween(this.symbolDM2Label4.transform.parent.GetComponent<TweenScale>());
        this.symbolDM2Label4.transform.parent.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
        
        PlayTween(this.timeDM2.GetComponent<TweenScale>());
        this.timeDM2.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
		StartCoroutine(EnableDM2Rewards());
		Set3D(this.rewardDMpause.worldCenter,this.reward3D);
		Set3D(this.rewardDMpause.worldCenter,this.reward23D);
		GameAttribute.gameAttribute.Pause();
		Bridge.logScreenGoogleAnalytics ("Pause", null);
	}
	
	/// <summary>
	/// The game stays paused until WaitForResume sees count plus 0.8 s pass, so a count of 3
	/// resumes after 3.8 s.
	/// </summary>
	public void Resume(float count){
		OpenPanelPlay();
		this.resuming = true;
		this.resumeTime = Time.time;
		this.countDown = count;
		EnableCountDown();
	}
	
	public bool IsPanelPause(){
		return panelPause.activeInHierarchy;
	}
	
	public bool IsResuming(){
		return resuming;
	}
	
	/// <summary>
	/// Runs only inside Update's playing block.
	/// </summary>
	private void WaitForResume(){
		if(this.resuming){
			if(Time.time - this.resumeTime >= (this.countDown + 0.8f)){
				GameAttribute.gameAttribute.Resume();
				this.ResetResume();
			}
		}
	}
	
	/// <summary>
	/// Also aborts the countdown animation and sound.
	/// </summary>
	private void ResetResume(){
		this.resumeTime = 0;
        this.countDown = 0;
		this.resuming = false;
		this.AbortCountDown();
	}

	/// <summary>
	/// Hides the pause reward and its amount for half a second, then lets
	/// UpdateDailyMissionRewardPause choose which model and amount to show.
	/// </summary>
	public IEnumerator EnableDM2Rewards(){
		this.reward3D.SetActive(false);
		this.reward23D.SetActive(false);
		this.amountDMpause.text = string.Empty;

		float startTime = Time.time;
		while(Time.time - startTime < 0.5f){
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}else{
				yield return 0;
			}
		}
		this.UpdateDailyMissionRewardPause();
	}
	
	/*-----PANEL COUNTDOWN-----*/
	public void EnableCountDown(){
		if(IsCountDownEnabled()){
			AbortCountDown();
		}
		SoundManager.Instance.Play("CountDown");
		countDownAnim.SetActive(true);
		StartCoroutine("DisableCountDown");
	}
	
	/// <summary>
	/// Hides the countdown animation after four seconds of scaled time.
	/// </summary>
	public IEnumerator DisableCountDown(){
		if(Time.timeScale == 0){
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForSeconds(4.0f);
		if(Time.timeScale == 0){
			yield return new WaitForFixedUpdate();
		}
		countDownAnim.SetActive(false);
	}
	
	public void AbortCountDown(){
		SoundManager.Instance.Stop("CountDown");
		StopCoroutine("DisableCountDown");
		countDownAnim.SetActive(false);
	}
	
	public bool IsCountDownEnabled(){
		return countDownAnim.activeInHierarchy;
	}
	/*-----PANEL SAVE ME-----*/
	public void SaveMeOn(float time){
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer){
			if(!AlleTro.Bridge.isAvailableHZIncentivizedAd("save-me")){
				AlleTro.Bridge.fetchHZIncentivizedAd("save-me");
			}
		}
		// Offers the saved bucks plus those picked up in this run.
		this.saveMeTotalBills.text = string.Empty + (GameData.LoadBill() + GameAttribute.gameAttribute.bill);
		this.saveMeVideoCostBills.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_102");
		if(GameData.LoadUsedSaveMe()){
			this.saveMeCostBills.text = string.Empty + GameController.instance.GetSaveMeCost();
			if(GameAttribute.gameAttribute.saveMeCount == 0){
				this.saveMeVideo.gameObject.SetActive(true);
				this.saveMeBucksButtons.leftAnchor.Set(0.01f,0);
				this.saveMeBucksButtons.rightAnchor.Set(0.5f,0);
			}else{
				this.saveMeVideo.gameObject.SetActive(false);
				this.saveMeBucksButtons.leftAnchor.Set(0.25f,0);
				this.saveMeBucksButtons.rightAnchor.Set(0.75f,0);
			}
		}else{
			saveMeCostBills.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_102");
			this.saveMeVideo.gameObject.SetActive(false);
			this.saveMeBucksButtons.leftAnchor.Set(0.25f,0);
			this.saveMeBucksButtons.rightAnchor.Set(0.75f,0);
		}
		if(GameData.LoadHighScore() < GameAttribute.gameAttribute.distance){
			saveMeHighscore.text =  Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_52")+'\n'+Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_53");
			this.saveMeHighscore.gameObject.SetActive(true);
		}else{
			this.saveMeHighscore.gameObject.SetActive(false);
		}
		panelPlay.SetActive(false);
		panelSaveMe.SetActive(true);
		GameController.instance.TutorialHide();
		SoundManager.Instance.Play("SaveMe");
	}
	
	/// <summary>
	/// Fill goes from full to empty as time falls: 2.5 s left of a 5 s window gives 0.5.
	/// </summary>
	public void SaveMeUpdate(float time){
		this.saveMeCountDown.fillAmount = time/GameController.instance.saveMeTime;
	}
	
	public void SaveMeOff(){
		panelPlay.SetActive(true);
		panelSaveMe.SetActive(false);
		SoundManager.Instance.Stop("SaveMe");
	}
	
	public bool IsPanelSaveMe(){
		return panelSaveMe.activeInHierarchy;
	}
	/*-----PANEL SCORE-----*/
	public void OpenPanelScore(){
		this.SetHighScore(GameData.LoadHighScore());
		HideAll ();
		panelScore.SetActive(true);
		ShowBanner();

		GameObject model = Purchases.PurchasesManager.Instance.Vehicles[ShopCharacter.Instance.GetSelectedCar()].ShopInfo.Model;
		if(this.skinScore3D.transform.childCount == 0 ||
			(this.skinScore3D.transform.childCount > 0 &&
			!this.skinScore3D.transform.GetChild(0).name.Contains (model.name))){
			model.transform.parent = this.skinScore3D.transform;
			model.transform.localPosition = new Vector3(-36,-350.0f,30.0f);
			model.transform.localRotation = Quaternion.identity;
			model.transform.localScale = new Vector3(400,400,400);
			if(!model.activeSelf){
				model.SetActive(true);
			}
			Transform[] children = model.GetComponentsInChildren<Transform>();
			for(int i=0;i<children.Length;i++){
				children[i].gameObject.layer = this.skinScore3D.layer;
				if(children[i].name == "Shadow"){
					children[i].gameObject.SetActive(false);
				}
			}
		}
		Bridge.logEventGoogleAnalytics ("Score", BossManager.Instance.LevelReachedLastGame, GameAttribute.gameAttribute.distance.ToString (), null);
		Bridge.logScreenGoogleAnalytics ("Score", null);
	}
	
	public bool IsPanelScore(){
		return panelScore.activeInHierarchy;
	}
	
	/// <summary>
	/// The same two-line text goes to both meshes.
	/// </summary>
	public void SetHighScore(int amount){
		this.highscore3D.text = "HIGH SCORE" + '\n' + amount;
		this.highscore3D_back.text = "HIGH SCORE" + '\n' + amount;
	}
	
	/// <summary>
	/// Shows the saved banner if it is valid, or the next valid one, fills the pack contents for
	/// banners 0 and 2 (which list items in different orders), then saves the following valid index
	/// so the next score screen shows another banner.
	/// </summary>
	public void ShowBanner(){
		this.SetBannerPrices();
		int currBanner = GameData.LoadPack();
		if(!this.isValidBanner(currBanner)){
				currBanner = this.selectNextBanner(currBanner);
		}
		
		for (int i=0; i<banners.Length; i++) {
			if(i == currBanner){
				banners[i].SetActive(true);
			}else{
				banners[i].SetActive(false);
			}
		}
		if (currBanner == 2) {
			Purchases.Pack pack = Purchases.PurchasesManager.Instance.GetPackWithId("com.lc.samurai.assassin.free.boostpackoffer");
			this.banner1Amounts[0].text = "X" + pack.ImpulsesAmount;
			this.banner1Amounts[1].text = "X" + pack.MultipliersAmount;
			this.banner1Amounts[2].text = "X" + pack.ShieldsAmount;
			this.banner1Amounts[3].text = "X" + pack.BucksAmount;
			this.banner1Amounts[4].text = "X" + pack.CoinsAmount;
		}else if(currBanner == 0){
			Purchases.Pack pack = Purchases.PurchasesManager.Instance.GetPackWithId("com.lc.samurai.assassin.free.boostpackoffer");
			this.starterPackAmounts[0].text = "X" + pack.ImpulsesAmount;
			this.starterPackAmounts[1].text = "X" + pack.ShieldsAmount;
			this.starterPackAmounts[2].text = "X" + pack.MultipliersAmount;
			this.starterPackAmounts[3].text = "X" + pack.BucksAmount;
			this.starterPackAmounts[4].text = "X" + pack.CoinsAmount;
		}
		GameData.SavePack(this.selectNextBanner(currBanner));
	}
	
	/// <summary>
	/// Steps cyclically until a valid index is found: with three banners, index 2 wraps to 0. If
	/// only one banner is valid it can return the index it started from.
	/// </summary>
	private int selectNextBanner(int bannerIndex){
		do{
			if(bannerIndex < banners.Length-1){
				bannerIndex ++;
			}else{
				bannerIndex = 0;
			}
		}while(!this.isValidBanner(bannerIndex));
		return bannerIndex;
	}
	
	/// <summary>
	/// Banner 1 is valid while not all players are unlocked by pack or shop; banner 0 while the
	/// starter pack is locked; banner 2 once it is unlocked. One of 0 and 2 is always valid, so
	/// selectNextBanner finds an index.
	/// </summary>
	private bool isValidBanner(int bannerIndex){
		return (bannerIndex == 1 &&
				!(GameData.IsPackUnlocked("AllPlayers") || GameData.IsPackUnlocked("AllPlayersShop") || ShopCharacter.instance.AllPlayersUnlocked())) ||
				 (bannerIndex == 0 &&
				 !ShopCharacter.Instance.IsStarterPackUnlocked()) ||
				 (bannerIndex == 2 &&
				 ShopCharacter.Instance.IsStarterPackUnlocked());
	}

	/// <summary>
	/// Banner prices come from the store on mobile when it is loaded and connected; otherwise a
	/// store load is started where possible and "BUY" is shown.
	/// </summary>
	public void SetBannerPrices(){
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android){
			if(Bridge.IsStoreLoaded && Bridge.IsConnected){
				bannerPrice[0].text = Bridge.getProductLocalizedPrice("com.lc.samurai.assassin.free.boostpackoffer");
				bannerPrice[1].text = Bridge.getProductLocalizedPrice("com.lc.samurai.assassin.free.unlockalloffer");
				bannerPrice[2].text = Bridge.getProductLocalizedPrice("com.lc.samurai.assassin.free.starterpackoffer");
			}else{
				Bridge.loadStore();
				bannerPrice[0].text = textBuy;
				bannerPrice[1].text = textBuy;
				bannerPrice[2].text = textBuy;
			}
		}else{
			bannerPrice[0].text = textBuy;
			bannerPrice[1].text = textBuy;
			bannerPrice[2].text = textBuy;
		}
	}
	
	/*-----PANEL INFO MISSION-----*/
	public void OpenPanelInfoMission(){
		panelInfoMission.SetActive(true);
		PlayTween(this.infoMissionTitleText.GetComponent<TweenScale>());
		PlayTween(this.infoMissionTitleText2.GetComponent<TweenScale>());
		foreach(TweenScale tween in progressBarInfoMissions.GetComponentsInChildren<TweenScale>()){
			PlayTween(tween);
			tween.transform.localScale = Constants.VectorZero;
		}
		foreach(UISprite backMission in backInfoMission){
			PlayTween(backMission.GetComponent<TweenScale>());
			backMission.GetComponent<TweenScale>().transform.localScale = Constants.VectorZero;
		}
		Bridge.logScreenGoogleAnalytics ("Info Mission", null);
	}
	
	/// <summary>
	/// Sets the closing flag for the whole shrink, so CheckCloseInfoMissionScreen cannot start it
	/// twice; the panel is deactivated once the backs reach zero scale.
	/// </summary>
	public IEnumerator ClosePanelInfoMission(){
		this.closingPanelInfoMission = true;
		Vector3 scale = backInfoMission[0].transform.localScale; float dif = 0.2f;
		while(scale.x > 0){
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}else{
				yield return 0;
			}
			scale -= new Vector3(dif,dif,dif);
			foreach(UISprite backMission in backInfoMission){
				backMission.transform.localScale = scale;
			}
		}
		this.panelInfoMission.SetActive(false);
		this.closingPanelInfoMission = false;
	}
	
	public bool IsPanelInfoMission(){
		return panelInfoMission.activeInHierarchy;
	}
	
	/// <summary>
	/// Shows the old group for two seconds, shrinks the backs, then rebuilds the list with saved
	/// results and reopens the panel; the stored start time also sets when the panel auto-closes.
	/// </summary>
	public IEnumerator ChangeInfoMissionGroup(){
		this.changeInfoMissionGroupTime = Time.time;
		while(Time.time - changeInfoMissionGroupTime < 2){
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}else{
				yield return 0;
			}
		}
		Vector3 scale = backInfoMission[0].transform.localScale; float dif = 0.2f;
		while(scale.x > 0){
			if(Time.timeScale == 0){
				yield return new WaitForFixedUpdate();
			}else{
				yield return 0;
			}
			scale -= new Vector3(dif,dif,dif);
			foreach(UISprite backMission in backInfoMission){
				backMission.transform.localScale = scale;
			}
		}
		this.UpdateInfoMissions(true);
		this.OpenPanelInfoMission();
	}
	
	public void UpdateInfoMissionScreen(){
		if(IsPanelInfoMission()){
			CheckCloseInfoMissionScreen();
		}
	}
	
	/// <summary>
	/// Closes 4.5 s after ChangeInfoMissionGroup started, leaving about 2.5 s to read the new
	/// group.
	/// </summary>
	private void CheckCloseInfoMissionScreen(){
		if(Time.time - changeInfoMissionGroupTime > 4.5f &&
		   !this.closingPanelInfoMission){
		     StartCoroutine(ClosePanelInfoMission());
	   	}
	}
	
	
	/// <summary>
	/// With missionGroupDone false every mission in the current group is drawn as complete; with
	/// true each uses its saved done flag. When all missions are done the previous group is shown,
	/// as in UpdateMissions.
	/// </summary>
	public void UpdateInfoMissions(bool missionGroupDone){
		float nMissionsDoneInGroup = 0;
		if(Missions.instance.AllMissionsDone()){
			rewardInfoMissions.text = "X" + Missions.instance.GetScoreMultiplyReward();
			for(int i=0;i<Missions.instance.GetNumMissionsInGroup();i++){
				int indexCurrentMissionInSequence = (Missions.instance.GetFirstMissionInGroup() - Missions.instance.GetNumMissionsInGroup()) + i;
				infoMissionLabels[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(indexCurrentMissionInSequence));
				infoMissionLabels[i].width = (int) (backInfoMission[i].width / 1.5f);
				this.infoMissionLabels[i].height = backInfoMission[i].height;
				arrowInfoMissions[i].spriteName = arrowCompleteSprite;
				numberArrowInfoMissions[i].text = string.Empty + (i+1);
				this.completeInfoMissions[i].gameObject.SetActive(true);
				this.uncompleteInfoMissions[i].gameObject.SetActive(false);
			}
			nMissionsDoneInGroup = Missions.instance.GetNumMissionsInGroup();
		}else{
			rewardInfoMissions.text = "X" + (Missions.instance.GetScoreMultiplyReward() + 1);
			for(int i=0;i<Missions.instance.GetNumMissionsInGroup();i++){
				int indexCurrentMissionInGroup = Missions.instance.GetFirstMissionInGroup() + i;
				if(GameData.LoadMissionDone(indexCurrentMissionInGroup)  || !missionGroupDone){
					infoMissionLabels[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(indexCurrentMissionInGroup));
					infoMissionLabels[i].width = (int) (backInfoMission[i].width / 1.5f);
					this.infoMissionLabels[i].height = backInfoMission[i].height;
					arrowInfoMissions[i].spriteName = arrowCompleteSprite;
					numberArrowInfoMissions[i].text = string.Empty + (i+1);
					this.completeInfoMissions[i].gameObject.SetActive(true);
					this.uncompleteInfoMissions[i].gameObject.SetActive(false);
					nMissionsDoneInGroup++;
				}else{
					infoMissionLabels[i].GetComponent<I2.Loc.Localize>().SetTerm(Missions.instance.GetKey(indexCurrentMissionInGroup));
					infoMissionLabels[i].width = (int) (backInfoMission[i].width / 1.5f);
					this.infoMissionLabels[i].height = backInfoMission[i].height;
					infoMissionLabels[i].color = Color.white;
					arrowInfoMissions[i].spriteName = arrowIncompleteSprite;
					numberArrowInfoMissions[i].text = string.Empty + (i+1);
					this.completeInfoMissions[i].gameObject.SetActive(false);
					this.uncompleteInfoMissions[i].gameObject.SetActive(true);
				}
			}
		}
		this.progressBarInfoMissions.value = nMissionsDoneInGroup / Missions.instance.GetNumMissionsInGroup();
	}
	
	/*---PANEL INFO RECORD-----*/
	public void OpenPanelInfoRecord(){
		this.panelInfoRecord.SetActive(true);
		this.recordLb.text = string.Empty + (int)GameAttribute.gameAttribute.distance;
		GameObject model = Purchases.PurchasesManager.Instance.Vehicles[ShopCharacter.Instance.GetSelectedCar()].ShopInfo.Model;
		if(this.skinRecord3D.transform.childCount == 0 ||
			(this.skinRecord3D.transform.childCount > 0 &&
			!this.skinRecord3D.transform.GetChild(0).name.Contains (model.name))){
			model.transform.parent = this.skinRecord3D.transform;
			model.transform.localPosition = new Vector3(0.0f,-0.5f,0.0f);
			model.transform.localRotation = Quaternion.Euler(Vector3.up * 120);
			model.transform.localScale = Constants.VectorOne;
			if(!model.activeSelf){
				model.SetActive(true);
			}
			Transform[] children = model.GetComponentsInChildren<Transform>();
			for(int i=0;i<children.Length;i++){
				children[i].gameObject.layer = this.skinRecord3D.layer;
				if(children[i].name == "Shadow"){
					children[i].gameObject.SetActive(false);
				}
			}
		}
		Set3D(this.skinRecordBack.worldCenter,this.skinRecord3D);	
		SoundManager.Instance.Play("NewRecord");
		Bridge.logScreenGoogleAnalytics ("Info Record", null);
	}
	
	public void ClosePanelInfoRecord(){
		this.panelInfoRecord.SetActive(false);
	}
	
	public bool IsPanelInfoRecord(){
		return panelInfoRecord.activeInHierarchy;
	}
	
	public void UpdateInfoRecordScreen(){
		if(IsPanelInfoRecord()){
			CheckCloseInfoRecordScreen();
		}
	}
	
	/// <summary>
	/// Any new touch or left click dismisses the record screen, which lets EndRace continue.
	/// </summary>
	private void CheckCloseInfoRecordScreen(){
		if(Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began){
			ClosePanelInfoRecord();
		}else if(Input.GetMouseButtonDown(0)){
			ClosePanelInfoRecord();
		}
	}

	/*-----PANEL REWARD-----*/
	public void OpenPanelReward(RewardType type){
		if(this.IsPanelBuyBox()){
			box3D.SetActive(false);
		}
		panelReward.SetActive(true);
		this.boxInfoButton.SetActive(false);
		Bridge.logScreenGoogleAnalytics ("Reward", null);
		if(type == RewardType.Collect){
			OpenPanelRewardCL();
		}else if(type == RewardType.Box){
			OpenPanelRewardBox();
		}else if(type == RewardType.DailyMission){
			OpenPanelRewardDM();
		}
	}
	
	public bool IsPanelReward(){
		return panelReward.activeInHierarchy;
	}
	
	
	/// <summary>
	/// Resets all box flags so the state machine starts from a closed box: the box idles, the item
	/// models and texts are hidden and shop models are disabled until the player taps.
	/// </summary>
	private void OpenPanelRewardBox(){
		this.textBoxOpen.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_62");
		this.textBoxOpen.gameObject.SetActive(true);
		PlayTween(this.textBoxOpen.GetComponent<TweenPosition>());
		this.textBoxClose.gameObject.SetActive(false);
		this.textBoxItem.gameObject.SetActive(false);
		this.textRewardClItem.gameObject.SetActive(false);
		this.textRewardClDesc.gameObject.SetActive(false);
		this.textRewardClNum.gameObject.SetActive(false);
		cameraItemBox.SetActive(true);
		boxOpened = false;
		boxEnded = false;
		boxItemsGiven = false;
		boxOpenSoundDone = false;
		boxOpenSoundItemDone = false;
		boxInfoButton.SetActive(true);
		box.SetActive(true);
		Animation anim = box.GetComponent<Animation>();
		anim["Open"].normalizedTime = 0 ;
		anim.Play("Open");
		anim.Sample();
		anim.Stop();
		anim.Play("Idle");
		
		boxParticles.SetActive(false);
		boxInParticles.SetActive(false);
		
		boxItemBack.SetActive(false);
		boxItemBack2.SetActive(false);

		boxImpulse.SetActive(false);
		boxShield.SetActive(false);
		boxFullMultiply.SetActive(false);
		
		boxCoin.SetActive(false);
		boxBill.SetActive(false);
		boxPackCoin.SetActive(false);
		boxPackBill.SetActive(false);
		
		foreach (Purchases.VehicleData vehicle in Purchases.PurchasesManager.Instance.Vehicles) {
			vehicle.ShopInfo.DisableModelIfInstantiated();
		}
		foreach(Purchases.CharacterData character in Purchases.PurchasesManager.Instance.Characters) {
			character.ShopInfo.DisableModelIfInstantiated();
		}
	}
	
	/// <summary>
	/// Sets every box flag to true so the state machine skips opening and gives nothing; the daily
	/// reward shows at once, and only coin and bill rewards get a model and text.
	/// </summary>
	private void OpenPanelRewardDM(){
		this.textBoxOpen.gameObject.SetActive(false);
		this.textBoxClose.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_114");
		this.textBoxClose.gameObject.SetActive(true);
		this.textBoxItem.gameObject.SetActive(true);
		this.textRewardClItem.gameObject.SetActive(false);
		this.textRewardClDesc.gameObject.SetActive(false);
		this.textRewardClNum.gameObject.SetActive(false);
		cameraItemBox.SetActive(true);
		boxOpened = true;
		boxEnded = true;
		boxItemsGiven = true;
		boxOpenSoundDone = true;
		boxOpenSoundItemDone = true;
		
		box.SetActive(false);
		boxParticles.SetActive(true);
        
        boxInParticles.SetActive(false);
		
		boxItemBack.SetActive(true);
		boxItemBack2.SetActive(true);

		boxImpulse.SetActive(false);
		boxShield.SetActive(false);
		boxFullMultiply.SetActive(false);
		
		boxCoin.SetActive(false);
		boxBill.SetActive(false);
		boxPackCoin.SetActive(false);
		boxPackBill.SetActive(false);

		foreach (Purchases.VehicleData vehicle in Purchases.PurchasesManager.Instance.Vehicles) {
			vehicle.ShopInfo.DisableModelIfInstantiated();
		}
		foreach(Purchases.CharacterData character in Purchases.PurchasesManager.Instance.Characters) {
			character.ShopInfo.DisableModelIfInstantiated();
		}

		switch(DailyMission.instance.GetReward().item){
			case DailyMission.RewardType.Coin:
				boxCoin.SetActive(true);
				this.textBoxItem.text = DailyMission.instance.GetReward().amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_59");
			break;
			case DailyMission.RewardType.Bill:
				boxBill.SetActive(true);
				this.textBoxItem.text = DailyMission.instance.GetReward().amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_61");
			break;
		}
		// Restarts the reference time so the panel auto-closes 12 s after it appears.
		boxOpenTime = Time.time;
	}
	
	/// <summary>
	/// Same shortcut as the daily layout, showing the collect progress and the reward's model with
	/// singular or plural wording for shields and bills.
	/// </summary>
	private void OpenPanelRewardCL(){
		this.textBoxOpen.gameObject.SetActive(false);
		this.textBoxClose.gameObject.SetActive(false);
		this.textBoxItem.gameObject.SetActive(false);
        this.textRewardClItem.gameObject.SetActive(true);
		this.textRewardClDesc.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_115");
		this.textRewardClDesc.gameObject.SetActive(true);
		this.textRewardClNum.text = CollectMission.instance.GetCurrentAmount() + "/" + CollectMission.instance.GetMissionAmount();
		this.textRewardClNum.gameObject.SetActive(true);
		cameraItemBox.SetActive(true);
		boxOpened = true;
		boxEnded = true;
		boxItemsGiven = true;
		boxOpenSoundDone = true;
		boxOpenSoundItemDone = true;
		
		box.SetActive(false);
		boxParticles.SetActive(true);
        boxInParticles.SetActive(false);
		
		boxItemBack.SetActive(true);
		boxItemBack2.SetActive(true);
		
		boxImpulse.SetActive(false);
		boxShield.SetActive(false);
		boxFullMultiply.SetActive(false);
		
		boxCoin.SetActive(false);
		boxBill.SetActive(false);
		boxPackCoin.SetActive(false);
		boxPackBill.SetActive(false);

		CollectMission.Reward reward = CollectMission.instance.GetReward();
		switch(reward.item){
			case CollectMission.RewardType.Impulse:
				boxImpulse.SetActive(true);
				this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_54");
			break;
			case CollectMission.RewardType.Shield:
				boxShield.SetActive(true);
				if(reward.amount == 1){
					this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_56");
				}else{
					this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_57");
				}
			break;
			case CollectMission.RewardType.Coin:
				boxCoin.SetActive(true);
				this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_59");
			break;
			case CollectMission.RewardType.Bill:
				boxBill.SetActive(true);
				if(reward.amount == 1){
					this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_60");
				}else{
					this.textRewardClItem.text = reward.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_61");
				}
			break;
		}

		foreach (Purchases.VehicleData vehicle in Purchases.PurchasesManager.Instance.Vehicles) {
			vehicle.ShopInfo.DisableModelIfInstantiated();
		}
		foreach(Purchases.CharacterData character in Purchases.PurchasesManager.Instance.Characters) {
			character.ShopInfo.DisableModelIfInstantiated();
		}
		boxOpenTime = Time.time;
	}

	/// <summary>
	/// Resets the box flags, brings back the shop box if its tab is open and then raises
	/// OnPlayerOpenedBox, which fires for mission rewards as well.
	/// </summary>
	public void ClosePanelRewardBox(){
		panelReward.SetActive(false);
		panelBuyBoxInfo.SetActive(false);
		cameraItemBox.SetActive(false);
		boxOpened = false;
		boxEnded = false;
		boxItemsGiven = false;
	    if(this.IsPanelBuyBox()){
			box3D.SetActive(true);
		}
		OnPlayerOpenedBox.Invoke ();
	}

	/// <summary>
	/// Order per frame: detect the end of the opening animation, give items after their delay, then
	/// check the auto-close timer.
	/// </summary>
	public void UpdateBoxScreen(){
		CheckBoxAnimationEnded();
		CheckGiveItems();
		CheckCloseBoxScreen();
	}

	/// <summary>
	/// The first tap opens the box; a later tap closes the panel once items are given and the close
	/// label component is enabled.
	/// </summary>
	public void OnPlayerTapsBoxRewardPanel(){
		CheckOpenBoxAnim();
		if(boxItemsGiven && this.textBoxClose.enabled){
			ClosePanelRewardBox();
		}
	}

	/// <summary>
	/// Acts only while the item-box camera is on and the box is still closed; it starts the open
	/// animation, the inner particles and the item timer.
	/// </summary>
	public void CheckOpenBoxAnim(){
		if(cameraItemBox.activeInHierarchy && !boxOpened){
			boxInfoButton.SetActive(false);
			boxItemBack.SetActive(true);
			boxItemBack2.SetActive(true);
			boxInParticles.SetActive(true);
			this.textBoxOpen.gameObject.SetActive(false);
			box.GetComponent<Animation>().CrossFade("Open");
			boxOpenTime = Time.time;
			boxOpened = true;
		}
	}
	
	/// <summary>
	/// When the open animation stops, the box is hidden and the close and item texts appear. The
	/// else-if makes the reward sound wait until a later frame than the opening sound even when
	/// both delays have passed.
	/// </summary>
	private void CheckBoxAnimationEnded(){
		if(cameraItemBox.activeInHierarchy && boxOpened && !boxEnded && !box.GetComponent<Animation>().isPlaying){
			box.SetActive(false);
			textBoxClose.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_63");
			textBoxClose.gameObject.SetActive(true);
			textBoxItem.gameObject.SetActive(true);
			boxEnded = true;
		}
		if(cameraItemBox.activeInHierarchy && boxOpened){
			if(Time.time - boxOpenTime > boxOpenWaitSound && !boxOpenSoundDone){
				SoundManager.Instance.Play("BoxOpen");
				boxOpenSoundDone = true;
			}else if(Time.time - boxOpenTime > boxOpenWaitSoundItem && !boxOpenSoundItemDone){
				SoundManager.Instance.Play("BoxReward");
				boxOpenSoundItemDone = true;
			}
		}
	}
	
	/// <summary>
	/// The analytics origin reads "Buy" when the shop is visible, "Video" when the main menu is,
	/// else "Ingame". One second after opening, one box item is drawn and shown; for cars and skins
	/// item.amount is the index into the vehicle or character list.
	/// </summary>
	private void CheckGiveItems(){
		string origin = "Ingame";
		if(panelShop.activeInHierarchy){
			origin = "Buy";
		}else if(panelIni.activeInHierarchy){
			origin = "Video";
		}
		if(cameraItemBox.activeInHierarchy && boxOpened && !boxItemsGiven && Time.time - boxOpenTime > boxOpenWaitItem){
			ShopCharacter.BoxItemInfo item = ShopCharacter.instance.UseBox();
			switch(item.item){
				case ShopCharacter.BoxItem.Impulse:
						Bridge.logEventGoogleAnalytics ("Safe", origin, "Item_SpeedBoost_"+item.amount, null);
						this.boxImpulse.SetActive(true);
						this.boxImpulse.GetComponent<Animator> ().Play ("Start");
						this.textBoxItem.text = item.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_54");
				break;
				case ShopCharacter.BoxItem.Shield:
						Bridge.logEventGoogleAnalytics ("Safe", origin, "Item_Shield_"+item.amount, null);
						this.boxShield.SetActive(true);
						this.boxShield.GetComponent<Animator> ().Play ("Start");
						if(item.amount == 1){
							this.textBoxItem.text = item.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_56");
						}else{
							this.textBoxItem.text = item.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_57");
						}
				break;
				case ShopCharacter.BoxItem.FullMultiply:
						Bridge.logEventGoogleAnalytics ("Safe", origin, "Item_Multiplier_"+item.amount, null);
						this.boxFullMultiply.SetActive(true);
						this.boxFullMultiply.GetComponent<Animator> ().Play ("Start");
						this.textBoxItem.text = item.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_58");
				break;
				case ShopCharacter.BoxItem.Coin:
						Bridge.logEventGoogleAnalytics ("Safe", origin, "Coins_"+item.amount, null);
						this.boxCoin.SetActive(true);
						this.boxCoin.GetComponent<Animator> ().Play ("Start");
						this.textBoxItem.text = item.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_59");
				break;
				case ShopCharacter.BoxItem.Bill:
						Bridge.logEventGoogleAnalytics ("Safe", origin, "Bucks_"+item.amount, null);
						this.boxBill.SetActive(true);
						this.boxBill.GetComponent<Animator> ().Play ("Start");
						if(item.amount == 1){
							this.textBoxItem.text = item.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_60");
						}else{
							this.textBoxItem.text = item.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_61");
						}
				break;
				case ShopCharacter.BoxItem.Car:
						Bridge.logEventGoogleAnalytics ("Safe", origin, "Car_"+Purchases.PurchasesManager.Instance.Vehicles[item.amount].Id, null);
						GameObject model = Purchases.PurchasesManager.Instance.Vehicles[item.amount].ShopInfo.Model;
						model.SetActive(true);
						model.transform.parent = this.vehicleTransformInPanelReward;
						model.transform.localEulerAngles = Constants.VectorZero;
						model.transform.localPosition = Constants.VectorZero;
						this.vehicleTransformInPanelReward.GetComponent<Animator>().Play("Start");
						this.textBoxItem.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_116");
				break;
				case ShopCharacter.BoxItem.Skin:
						Bridge.logEventGoogleAnalytics ("Safe", origin, "Skin_"+Purchases.PurchasesManager.Instance.Characters[item.amount].Id, null);
						GameObject modelChar = Purchases.PurchasesManager.Instance.Characters[item.amount].ShopInfo.Model;
						modelChar.SetActive(true);
						modelChar.transform.parent = this.characterTransformInPanelReward;
						modelChar.transform.localPosition = Constants.VectorZero;
						modelChar.transform.localEulerAngles = Constants.VectorZero;
						modelChar.transform.localScale = Constants.VectorOne;
						this.characterTransformInPanelReward.GetComponent<Animator>().Play("Start");
						this.textBoxItem.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_117");
				break;
				case ShopCharacter.BoxItem.Superpack_Coins:
						Bridge.logEventGoogleAnalytics ("Safe", origin, "Coins_"+item.amount, null);
						this.boxPackCoin.SetActive(true);
						this.boxPackCoin.GetComponent<Animator> ().Play ("Start");
						this.textBoxItem.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_118") + " " + item.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_59");
				break;
				case ShopCharacter.BoxItem.Superpack_Bills:
						Bridge.logEventGoogleAnalytics ("Safe", origin, "Bucks_"+item.amount, null);
						this.boxPackBill.SetActive(true);
						this.boxPackBill.GetComponent<Animator> ().Play ("Start");
						this.textBoxItem.text = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_118") + " " + item.amount + " " + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_61");
				break;

			}
			this.boxParticles.SetActive(true);
			boxItemsGiven = true;
		}
	}
	
	/// <summary>
	/// For opened boxes this fires 12 s after the tap; for mission rewards 12 s after the panel
	/// appeared.
	/// </summary>
	private void CheckCloseBoxScreen(){
		if(boxItemsGiven && this.textBoxClose.enabled && Time.time - boxOpenTime > this.boxEndWait){
			ClosePanelRewardBox();
		}
	}
	
	/*----PANEL NEWS-----*/
	public void OpenPanelNews(){
		if(AppEventHandler.FirstTimeNewVersion()){
			AppEventHandler.UpdateToNewVersion();
			panelNews.SetActive(true);
			EnableBlur();
			Bridge.logScreenGoogleAnalytics ("News", null);
		}else if(GameData.LoadBundleVersion() == string.Empty){
			AppEventHandler.UpdateToNewVersion();
		}
	}
	
	public void ClosePanelNews(){
		DisableBlur();
		this.OpenPanelIni();
	}
	
	public bool IsPanelNews(){
		return panelNews.activeInHierarchy; 
	}
	
	/*----PANEL DIALOG-----*/
	public void OpenPanelDialog(string title, string message,string yes, string no){
		panelDialog.SetActive(true);
		dialogTitle.text = title;
		dialogMessage.text = message;
		dialogYes.text = yes;
		dialogNo.text = no;
		if(no == string.Empty){
			dialogYes.transform.parent.GetComponent<UISprite>().leftAnchor.absolute = -dialogYesAnchorRight - 1;
			dialogYes.transform.parent.GetComponent<UISprite>().rightAnchor.absolute= dialogYesAnchorRight;
			dialogNo.transform.parent.gameObject.SetActive(false);
		}else{
			dialogYes.transform.parent.GetComponent<UISprite>().leftAnchor.absolute = dialogYesAnchorLeft;
			dialogYes.transform.parent.GetComponent<UISprite>().rightAnchor.absolute= dialogYesAnchorRight;
			dialogNo.transform.parent.gameObject.SetActive(true);
		}
		EnableBlur();
	}
	
	public void ClosePanelDialog(){
		panelDialog.SetActive(false);
		DisableBlur();
	}
	
	public bool IsPanelDialog(){
		return panelDialog.activeInHierarchy;
	}
	
	/*-----PANEL WAIT BUYING-----*/
	public void OpenPanelWait(){
		this.guiWait.OpenPanelWait();
	}
	
	public void ClosePanelWait(){
		this.guiWait.ClosePanelWait();
	}
	
	public bool IsPanelWait(){
		return this.guiWait.IsPanelWait();
	}

	/*-----BLUR-----*/
	public void EnableBlur(){
		this.blurNGUI.enabled = true; 
		this.blurNGUI3D.enabled = true; 
	}
	
	public void DisableBlur(){
		if(this.blurNGUI != null){
			this.blurNGUI.enabled = false; 
		}
		if(this.blurNGUI3D != null){
			this.blurNGUI3D.enabled = false; 
		}
	}
	
	public bool IsBlurEnabled(){
		return this.blurNGUI.enabled; 
	}
	
	/*----SOCIAL BUTTONS-----*/
	
	public Dictionary<string, GameObject> GetSocialButtons(){
		Dictionary<string, GameObject> buttons = new Dictionary<string, GameObject>();
		buttons.Add("Facebook",this.facebookButton);
		buttons.Add("Twitter",this.twitterButton);
		buttons.Add("GooglePlus",this.googlePlusButton);
		return buttons;
	}
	
	public Dictionary<string, UILabel> GetSocialRewardLabels(){
		Dictionary<string, UILabel> labels = new Dictionary<string, UILabel>();
		labels.Add("Facebook",this.facebookRw);
		labels.Add("Twitter",this.twitterRw);
		labels.Add("GooglePlus",this.googlePlusRw);
		return labels;
	}
	
	/*-----GENERIC-----*/
	public string GetActivePanelName(){
		if(this.IsPanelNews()){return "News";
		}else if(this.IsPanelPause()){return "Pause";
		}else if(this.IsPanelSaveMe()){return "SaveMe";
		}else if(this.IsPanelPlay()){return "Gameplay";
		}else if(this.IsPanelDialog()){return "BuyDialog";
		}else if(this.IsPanelWait()){return "Waiting";
		}else if(this.IsPanelInfoRecord()){return "NewRecord";
		}else if(this.IsPanelReward()){return "Reward";
		}else if(this.IsPanelScore()){return "Score";
		}else if(this.IsPanelCar()){return "PlayerCars";
		}else if(this.IsPanelSkin()){return "PlayerSkins";
		}else if(this.IsPanelUpgrades()){return "PlayerUpgrades";
		}else if(this.IsPanelCoins()){return "ShopCoinsPacks";
		}else if(this.IsPanelOptions()){return "Options";
		}else if(this.IsPanelMissionGP()){return "ScoreMultiplierMissions";
		}else if(this.IsPanelMissionDaily()){return "DailyMission";
		}else if(this.IsPanelMissionCollect()){return "WeeklyMissions";
		}else if(this.IsPanelInfoMission()){return "MissionComplete";
		}else if(this.IsPanelConsumibles()){return "GameplayConsumables";
		}else if(this.IsPanelBuyConsum()){return "ShopConsumables";
		}else if(this.IsPanelBuyBoxInfo()){return "BoxInfoRewards";
		}else if(this.IsPanelBuyBox()){return "ShopBox";
		}else if(this.IsPanelBills()){return "ShopBillsPacks";
		}else if(this.IsPanelIni()){return "HomeScreen";}
		else{return "Unknown";}
	}

	/// <summary>
	/// The reward panel and any shop tab count as premium screens.
	/// </summary>
	public bool PlayerIsOnPremiunScreen(){
		return this.IsPanelReward() || this.IsPanelShop();
	}

	/*-----TUTORIAL---*/
	public void OnTutorialFinished(){
		DisableTutorial();
		EnableGo();
		this.pauseBtt.gameObject.SetActive(true);
		EnablePauseBtt();
	}

	public bool IsPanelRateMe(){
		return panelRateMe.activeInHierarchy;
	}

	/// <summary>
	/// Null-tolerant: the tween is rewound to its start value and played forward, so repeated calls
	/// always replay the full animation.
	/// </summary>
	public void PlayTween(UITweener tween){
        if(tween != null){
            tween.ResetToBeginning();
            tween.PlayForward();
        }
	}
}
