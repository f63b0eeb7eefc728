/*
 * Maps a platform-neutral API onto Android services: the Google Play games connection and
 * leaderboards, in-app billing, local notifications, native popups, sharing and Heyzap ads.
 * Callers pass one of the string event ids to addEventListener, which subscribes a static adapter
 * to the matching plugin event. The adapter turns the plugin's result object into plain values and
 * raises one of the public static Action fields, most of which start as empty delegates so raising
 * them with no subscriber does nothing. For purchases, the choice between the TransactionResult
 * callback and the four-argument callback is made when the listener is added, so
 * OnGenericTransactionComplete must be assigned before addEventListener(ProductPurchased). Dialog
 * and Message wrap native popups in objects whose OnComplete fires when the user closes them, and
 * ProductTemplate copies store product details into a plain object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlleTro
{
	/// <summary>
	/// Every member is static, so all subscriptions and callbacks are shared by the whole program,
	/// and subscribing in one scene still delivers events after a scene change.
	/// </summary>
	public class Bridge
	{//This class links the actions from the bridge plugin to whatever we need to do

		/// <summary>
		/// showHZBannerAd turns TOP into the position string "top" and BOT into "bottom" before
		/// handing the options to Heyzap.
		/// </summary>
		public enum BannerPosition {TOP, BOT};
		/// <summary>
		/// These ids are the values addEventListener and removeEventListener switch on; an id with
		/// no case there, such as the application lifecycle ids, falls to the default branch and is
		/// ignored without error.
		/// </summary>
		public const string ApplicationDidBecomeActive 			= "APPLICATION_DID_BECOME_ACTIVE";
		public const string ApplicationDidEnterBackground 		= "APPLICATION_DID_ENTER_BACKGROUND";
		public const string ApplicationWillResignActive 		= "APPLICATION_WILL_RESIGN_ACTIVE";
		public const string PlayerDisconnected					= "PLAYER_DISCONNECTED";
		public const string PackageInstalled					= "PACKAGE_INSTALLED";
		public const string GameCenterPlayerAuthenticated 		= "GAME_CENTER_PLAYER_AUTHENTICATED";
		public const string GameCenterLeaderboardScoreLoaded	= "GAME_CENTER_LEADERBOARD_SCORE_LOADED";
		public const string AchievementsLoaded 					= "GAME_CENTER_ACHIEVEMENTS_LOADED";
		public const string LocalNotificationReceived			= "LOCAL_NOTIFICATION_RECEIVED";
		public const string DeviceTokenRecieved 				= "DEVICE_TOKEN_RECEIVED";
		public const string RemoteNotificationReceived			= "REMOTE_NOTIFICATION_RECEIVED";
		public const string Purchased 							= "Purchased";
		public const string Deferred 							= "Deferred";
		public const string Failed 								= "Failed";
		public const string Restored 							= "Restored";
		public const string SKErrorUnknown						= "SKErrorUnknown";
		public const string SKErrorClientInvalid				= "SKErrorClientInvalid";
		public const string SKErrorPaymentInvalid				= "SKErrorPaymentInvalid";
		public const string SKErrorStoreProductNotAvailable		= "SKErrorStoreProductNotAvailable";
		public const string SKErrorPaymentNotAllowed			= "SKErrorPaymentNotAllowed";
		public const string SKErrorPaymentCancelled				= "SKErrorPaymentCancelled";
		public const string BillingSetupFinished 				= "ON_BILLING_SETUP_FINISHED";
		public const string RetrieveProductFinished 			= "ON_RETRIEVE_PRODUC_FINISHED";
		public const string ProductConsumed 					= "ON_PRODUCT_CONSUMED";
		public const string ProductPurchased					= "ON_PRODUCT_PURCHASED";
		/// <summary>
		/// The three billing adapters translate each BillingResponseCodes value they recognise into
		/// one of these strings, which is then passed on as the error text of a transaction or
		/// consume callback.
		/// </summary>
		public const string BillingResponseResultUserCanceled	= "BILLING_RESPONSE_RESULT_USER_CANCELED";
		public const string BillingHelperUserCancelled			= "BILLINGHELPERR_USER_CANCELLED";
		public const string BillingResponseResultBillingUnavailable		= "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE";
		public const string BillingResponseResultItemAlreadyOwned		= "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED";
		public const string BillingResponseResultItemUnavailable		= "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE";
		public const string BillingResponseResultDeveloperError			= "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR";
		public const string BillingResponseResultError					= "BILLING_RESPONSE_RESULT_ERROR";
		public const string BillingResponseResultItemNotOwned			= "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED";
		public const string NoError								= "";
		/// <summary>
		/// Sent as the error text by OnValidationAction and OnConsumeValidationAction whenever the
		/// validate flag is false.
		/// </summary>
		public const string ValidationFailed					= "VALIDATION_FAILED";
		/// <summary>
		/// startHeyzapAds compares its flag argument against these two values to pick the matching
		/// Heyzap start flag.
		/// </summary>
		public const string FlagDisableAutomaticFetching		= "FLAG_DISABLE_AUTOMATIC_FETCHING";
		public const string FlagNoOptions						= "FLAG_NO_OPTIONS";
		/// <summary>
		/// setDisplayListenerHeyzapAds compares its tag argument against these four values to pick
		/// which ad type gets a display listener.
		/// </summary>
		public const string InterstitialAdDisplayListenerHeyzap	= "InterstitialAdDisplayListener";
		public const string VideoAdDisplayListenerHeyzap		= "VideoAdDisplayListener";
		public const string IncentivizedAdDisplayListenerHeyzap	= "IncentivizedAdDisplayListener";
		public const string BannerAdDisplayListenerHeyzap		= "BannerAdDisplayListener";

		/// <summary>
		/// Unlike the other callbacks this one starts as null rather than as an empty delegate, and
		/// addEventListener(ProductPurchased) checks it for subscribers to decide which purchase
		/// adapter to attach.
		/// </summary>
		public static Action<TransactionResult> OnGenericTransactionComplete;//Added to be able to get plenty info back from the transaction, for example the developer Payload

		public static void SubscribeInAppPurchases() {
		}

		public static void suscribeToListeners() {
		}

		/// <summary>
		/// Each case adds one adapter to one plugin event with +=, so calling this twice with the
		/// same id subscribes the adapter twice and its callback then fires twice for each plugin
		/// event.
		/// </summary>
		public static void addEventListener(string id) {
			switch (id) {
			case GameCenterPlayerAuthenticated :
				GooglePlayConnection.ActionConnectionResultReceived += OnGameCenterAuthDelegate;
				break;
			case GameCenterLeaderboardScoreLoaded :
				GooglePlayManager.ActionScoresListLoaded += OnScoreLoadedDelegate;
				break;
			case PlayerDisconnected :
				GooglePlayConnection.ActionPlayerDisconnected += OnPlayerDisconnectedDelegate;
				break;
			case BillingSetupFinished :
				AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnectedDelegate;
				break;
			case RetrieveProductFinished :
				AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinishedDelegate;
				break;
			case ProductConsumed :
				AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumedDelegate;
				break;
			case ProductPurchased :
				// The check runs only once, here. If OnGenericTransactionComplete has a handler
				// when this line runs, purchases go to the TransactionResult callback; a handler
				// assigned afterwards does not switch the route, and purchases keep going to
				// OnTransactionComplete.
				if (AlleTro.Bridge.OnGenericTransactionComplete != null && AlleTro.Bridge.OnGenericTransactionComplete.GetInvocationList ().Length > 0) {
					AndroidInAppPurchaseManager.ActionProductPurchased += OnGenericTransactionCompleteDelegate;
					Debug.Log ("OnTransaction Generic");
				} else {
					AndroidInAppPurchaseManager.ActionProductPurchased += OnTransactionCompleteDelegate;
					Debug.Log ("OnTransaction Normal");
				}
				break;
			case PackageInstalled:
				AndroidNativeUtility.OnPackageCheckResult += checkPackageInstalled;
				break;
			case LocalNotificationReceived :
				// The handler is attached before the launch notification id is requested, so it is
				// already in place when the plugin reports the id.
				AndroidNotificationManager.Instance.OnNotificationIdLoaded += onLocalNotificationReceived;
				AndroidNotificationManager.Instance.LocadAppLaunchNotificationId ();
				break;
			default :
				break;
			}
		}		
		
		/// <summary>
		/// Removing an adapter that was never added leaves the plugin event unchanged, and an id
		/// with no case is ignored.
		/// </summary>
		public static void removeEventListener(string eventID) {
			switch (eventID) {
			case GameCenterPlayerAuthenticated :
				GooglePlayConnection.ActionConnectionResultReceived -= OnGameCenterAuthDelegate;
				break;
			case GameCenterLeaderboardScoreLoaded :
				GooglePlayManager.ActionScoresListLoaded -= OnScoreLoadedDelegate;
				break;
			case PlayerDisconnected :
				GooglePlayConnection.ActionPlayerDisconnected -= OnPlayerDisconnectedDelegate;
				break;
			case BillingSetupFinished :
				AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnectedDelegate;
				break;
			case RetrieveProductFinished :
				AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinishedDelegate;
				break;
			case ProductConsumed :
				AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumedDelegate;
				break;
			case ProductPurchased :
				AndroidInAppPurchaseManager.ActionProductPurchased -= OnTransactionCompleteDelegate;
				break;
			case PackageInstalled:
				AndroidNativeUtility.OnPackageCheckResult -= checkPackageInstalled;
				break;
			default :
				break;
			}
		}

		/// <summary>
		/// The outcome of the connection reaches callers only through OnGameCenterAuth, and only
		/// after addEventListener(GameCenterPlayerAuthenticated) has been called.
		/// </summary>
		public static void initGameCenterManager() {
			GooglePlayConnection.Instance.Connect();
		}

		public static void LoadAchievements() {
		}
		
		/// <summary>
		/// The billing plugin's readiness can be read afterwards through IsConnected and
		/// IsStoreLoaded.
		/// </summary>
		public static void loadStore() {
			AndroidInAppPurchaseManager.Instance.LoadStore ();
		}

		public static void addProduct(string packId) {
			AndroidInAppPurchaseManager.Instance.AddProduct (packId);
		}

		/// <summary>
		/// The purchase result comes back asynchronously through the adapter chosen by
		/// addEventListener(ProductPurchased), not as a return value.
		/// </summary>
		public static void buyProduct(string productId) {
			AndroidInAppPurchaseManager.Instance.Purchase (productId);
		}
		
		public static void restorePurchases() {
		}

		/// <summary>
		/// Writes the key into the plugin's shared settings object, so it affects every later
		/// billing call made through that plugin.
		/// </summary>
		public static void setBase64(string base64) {
			AndroidNativeSettings.Instance.base64EncodedPublicKey = base64;
		}

		/// <summary>
		/// Returns the store's formatted price when the inventory holds details for the id;
		/// otherwise it returns the literal label "BUY", so callers can display the result
		/// directly.
		/// </summary>
		[Obsolete("This method is obsolete, use GetProductById instead")]
		public static string getProductLocalizedPrice(string productId) {
			var product = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(productId);
			if(product != null){
				return product.LocalizedPrice;
			}
			return "BUY";
		}

		/// <summary>
		/// Cast maps a missing product to null, so the caller gets null whenever the inventory has
		/// no details for the id, for example before product details have been retrieved.
		/// </summary>
		public static ProductTemplate GetProductById(string productId) {
			var product = AndroidInAppPurchaseManager.Instance.Inventory.GetProductDetails(productId);
			ProductTemplate productTemplate = ProductTemplate.Cast(product);
			if(productTemplate != null){
				return productTemplate;
			}
			return null;
		}
		
		public static void RetrieveProducDetails() {
			AndroidInAppPurchaseManager.Instance.RetrieveProducDetails ();
		}
		
		/// <summary>
		/// The answer comes from the inventory the plugin last loaded, not from a fresh store
		/// query.
		/// </summary>
		public static bool IsProductPurchased(string packId) {
			return AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased (packId);
		}
		
		public static void Consume(string packId) {
			AndroidInAppPurchaseManager.Instance.Consume (packId);
		}

		/// <summary>
		/// Sends one consume request per entry, in list order, and each result arrives separately
		/// through OnProductConsumed; a null list throws before any request is sent.
		/// </summary>
		public static void Consume(List<string> items) {
			foreach (string item in items) {
				Consume(item);
			}
		}

		/// <summary>
		/// Consumes the SKU of every purchase in the client's current inventory, and each outcome
		/// is reported separately through the ProductConsumed adapter.
		/// </summary>
		public static void ConsumeAllItems() {
			var purchases=AndroidInAppPurchaseManager.Client.Inventory.Purchases;

			foreach (GooglePurchaseTemplate purchase in purchases) {
				Consume(purchase.SKU);
			}
		}
		
		/// <summary>
		/// The answer arrives through OnPackageInstalled as a package name and a success flag, once
		/// addEventListener(PackageInstalled) has been called.
		/// </summary>
		public static void CheckIsPackageInstalled(string packageId) {
			AndroidNativeUtility.Instance.CheckIsPackageInstalled(packageId);
		}

		
		public static void RequestNotificationPermissions() {
		}
		
		public static void CancelAllLocalNotifications() {
			AndroidNotificationManager.Instance.CancelAllLocalNotifications ();
		}
		
		public static void ApplicationIconBadgeNumber(int badges) {
		}
		
		/// <summary>
		/// The application's product name becomes the notification title.
		/// </summary>
		public static int ScheduleNotification(int time, string message, bool sound, int badges) {
			return ScheduleNotification (time, message, sound, badges, Application.productName);
		}

		/// <summary>
		/// Only the name, message and time are passed to the plugin; sound and badges are accepted
		/// but not used. The returned value is the id the plugin assigns to the scheduled
		/// notification.
		/// </summary>
		public static int ScheduleNotification(int time, string message, bool sound, int badges, string name) {//Keept the same signature for backward compatibility
			return AndroidNotificationManager.Instance.ScheduleLocalNotification (name, message, time);
		}
		
		/// <summary>
		/// The getter only starts loading the launch notification id and always returns -1; the
		/// real id is delivered later through OnLocalNotificationReceived, once that listener has
		/// been added.
		/// </summary>
		public static int LaunchingNotificationId {
			get {
				AndroidNotificationManager.Instance.LocadAppLaunchNotificationId();
				return -1;
			}
		}
		
		/// <summary>
		/// Receives the id the plugin loaded and forwards it unchanged to
		/// OnLocalNotificationReceived.
		/// </summary>
		private static void onLocalNotificationReceived(int id) {
			OnLocalNotificationReceived (id);
		}
		
		public static void RegisterForRemoteNotifications() {
		}

		public static void showMessage(string title, string message) {
			AndroidMessage.Create (title, message);
		}
		
		/// <summary>
		/// Requests one player-centered all-time global score; the value reaches callers through
		/// OnScoreLoaded once the GameCenterLeaderboardScoreLoaded listener is attached.
		/// </summary>
		public static void loadCurrentPlayerScore(string leaderboardId) {
			GooglePlayManager.Instance.LoadPlayerCenteredScores (leaderboardId, GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL, 1);
		}
		
		public static void reportScore(long score, string leaderboardId) {
			GooglePlayManager.Instance.SubmitScoreById (leaderboardId, score);
		}
		
		public static void showLeaderboard(string leaderboardId) {
			GooglePlayManager.Instance.ShowLeaderBoardById (leaderboardId);
		}
		
		public static void showLeaderboards() {
			GooglePlayManager.Instance.ShowLeaderBoardsUI ();
		}

		public static void openUrl(string url) {			
			Application.OpenURL (url);
		}
		
		public static void sendMail(string subject, string email) {
			AndroidSocialGate.SendMail (string.Empty, string.Empty, subject, email);
		}
		
		public static void startShareIntent(string caption, string message) {
			AndroidSocialGate.StartShareIntent (caption, message);
		}
		
		/// <summary>
		/// The argument is opened as a URL without any change, so callers must pass a complete
		/// store link rather than a bare product id.
		/// </summary>
		public static void viewStoreProduct(string id) {//I don't have a reference for this method in android
			Application.OpenURL (id);
		}
		
		public static void showAppRating() {
		}

		public static void EnableImmersiveMode() {
			ImmersiveMode.Instance.EnableImmersiveMode();
		}
		
		public static void ShowAchievements(){
			GooglePlayManager.Instance.ShowAchievementsUI ();
		}
		
		public static void UnlockAchievement(string id){
			GooglePlayManager.Instance.UnlockAchievement (id);
		}
		
		public static void RegisterAchievement(string id){
			//not need for android
		}

		private static void startSessionGoogleAnalytics() {

		}

		public static void StopSessionGoogleAnalytics() {

		}

		public static void logEventGoogleAnalytics (string eventCategory, string eventAction, List<string> extraCustomDimensions = null) {

		}

		public static void logEventGoogleAnalytics (string eventCategory, string eventAction, string eventLabel, List<string> extraCustomDimensions = null) {

		}
		
		public static void logEventGoogleAnalytics (string eventCategory, string eventAction, string eventLabel, int eventValue, List<string> extraCustomDimensions = null) {

		}

		public static void logRealMoneyPurchase(string productId, int quantity, string affiliation, double price, string currencyCode, List<string> extraCustomDimensions = null) {

		}

		public static void logScreenGoogleAnalytics (string title, List<string> extraCustomDimensions = null) {

		}

		/// <summary>
		/// Whole seconds elapsed since the Unix epoch in UTC, rounded down; for example, 12.7
		/// elapsed seconds returns 12.0, still typed as a double.
		/// </summary>
		public static double secondsFromUnixStartUntillNow() {
			return Math.Floor(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalSeconds);
		}

		/// <summary>
		/// Same computation in milliseconds: 1234.9 elapsed milliseconds returns 1234.0.
		/// </summary>
		public static double milisecondsFromUnixStartUntillNow() {
			return Math.Floor(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc)).TotalMilliseconds);
		}

		private static void sendPendingEvents() {


		}

		public static string UserId { get { return string.Empty; } }

		/// <summary>
		/// A flag that matches neither constant makes no start call at all, so Heyzap is left
		/// unstarted.
		/// </summary>
		public static void startHeyzapAds(string ID, string flag) {
			switch (flag) {
			case FlagDisableAutomaticFetching:
				Heyzap.HeyzapAds.Start(ID, Heyzap.HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);
				break;
			case FlagNoOptions:
				Heyzap.HeyzapAds.Start (ID, Heyzap.HeyzapAds.FLAG_NO_OPTIONS);
				break;
			}
		}

		/// <summary>
		/// Hands Heyzap one of the four static forwarding methods below, each of which raises the
		/// matching public event. A tag that matches none of the four constants registers no
		/// listener.
		/// </summary>
		public static void setDisplayListenerHeyzapAds (string tag) {
			switch (tag) {
			case InterstitialAdDisplayListenerHeyzap:
				Heyzap.HZInterstitialAd.SetDisplayListener (InterstitialAdDisplayListener);
				break;
			case VideoAdDisplayListenerHeyzap:
				Heyzap.HZVideoAd.SetDisplayListener (VideoAdDisplayListener);
				break;
			case IncentivizedAdDisplayListenerHeyzap:
				Heyzap.HZIncentivizedAd.SetDisplayListener (IncentivizedAdDisplayListener);
				break;
			case BannerAdDisplayListenerHeyzap:
				Heyzap.HZBannerAd.SetDisplayListener (BannerAdDisplayListener);
				break;
			}
		}
		
		/// <summary>
		/// Each event starts with an empty handler, so raising it with no subscriber does nothing,
		/// and because they are events, outside code can only add or remove handlers.
		/// </summary>
		public static event Action<string, string> InterstitialAdDisplayListenerDelegate = delegate ( string a, string b){};
		public static event Action<string, string> VideoAdDisplayListenerDelegate = delegate ( string a, string b){};
		public static event Action<string, string> IncentivizedAdDisplayListenerDelegate = delegate ( string a, string b){};
		public static event Action<string, string> BannerAdDisplayListenerDelegate = delegate ( string a, string b){};

		/// <summary>
		/// This and the next three methods are the callbacks given to Heyzap; each one passes the
		/// ad state and tag unchanged to its matching event.
		/// </summary>
		public static void InterstitialAdDisplayListener (string state, string tag) {
			InterstitialAdDisplayListenerDelegate (state, tag);
		}

		public static void VideoAdDisplayListener (string state, string tag) {
			VideoAdDisplayListenerDelegate (state, tag);
		}

		public static void IncentivizedAdDisplayListener (string state, string tag) {
			IncentivizedAdDisplayListenerDelegate (state, tag);
		}

		public static void BannerAdDisplayListener (string state, string tag) {
			BannerAdDisplayListenerDelegate (state, tag);
		}

		public static void showMediationTestSuiteHeyzapAds () {
			Heyzap.HeyzapAds.ShowMediationTestSuite();
		}

		/// <summary>
		/// The tag is carried in the show options, so the display listener receives the same tag
		/// back with each state change.
		/// </summary>
		public static void showHZInterstitialAd (string tag) {
			Heyzap.HZInterstitialAd.ShowWithOptions (new Heyzap.HZShowOptions () {Tag=tag});
		}

		public static void showHZIncentivizedAd (string tag) {
			Heyzap.HZIncentivizedAd.ShowWithOptions (new Heyzap.HZIncentivizedShowOptions () {Tag=tag});
		}

		public static void showHZVideoAd (string tag) {
			Heyzap.HZVideoAd.ShowWithOptions (new Heyzap.HZShowOptions () {Tag=tag});
		}

		/// <summary>
		/// The argument is passed to Heyzap's fetch call unchanged.
		/// </summary>
		public static void fetchHZInterstitialAd (string adID) {
			Heyzap.HZInterstitialAd.Fetch (adID);
		}

		public static void fetchHZIncentivizedAd (string tag) {
			Heyzap.HZIncentivizedAd.Fetch (tag);
		}

		public static void fetchHZVideoAd (string tag) {
			Heyzap.HZVideoAd.Fetch (tag);
		}

		/// <summary>
		/// Reports whether Heyzap currently has an incentivized ad ready for the tag, so a caller
		/// can check before calling showHZIncentivizedAd.
		/// </summary>
		public static bool isAvailableHZIncentivizedAd (string tag) {
			return Heyzap.HZIncentivizedAd.IsAvailable (tag);
		}

		/// <summary>
		/// The rectangle is filled in by Heyzap, and the bool that Heyzap returns is passed
		/// straight back to the caller.
		/// </summary>
		public static bool hzGetCurrentBannerDimensions(out Rect _newRect) {
			_newRect = new Rect ();
			return Heyzap.HZBannerAd.GetCurrentBannerDimensions (out _newRect);
		}

		/// <summary>
		/// Builds a fresh options object for each call; bannerId is used as the Heyzap tag.
		/// </summary>
		public static void showHZBannerAd(BannerPosition bannerPos, string bannerId) {
			Heyzap.HZBannerShowOptions bannerOptions = new Heyzap.HZBannerShowOptions ();
			switch (bannerPos) {
			case BannerPosition.TOP:
				bannerOptions.Position = "top";
				break;
			case BannerPosition.BOT:
				bannerOptions.Position = "bottom";
				break;
			}
			bannerOptions.Tag = bannerId;
			Heyzap.HZBannerAd.ShowWithOptions (bannerOptions);
		}

		public static void hideHZBannerAd () {
			Heyzap.HZBannerAd.Hide();
		}

		/// <summary>
		/// Raised with four arguments; in every call made in this class the first argument is
		/// string.Empty, followed by the SKU, the translated error text and the success flag.
		/// </summary>
		public static Action<string, string, string, bool> OnTransactionComplete = delegate(string a, string b, string c, bool d){};
		public static Action<bool> OnStoreKitInitComplete = delegate(bool a){};
		public static Action<bool> OnRestoreComplete = delegate(bool a){};
		public static Action<bool> OnGameCenterAuth = delegate(bool a){};
		/// <summary>
		/// Arguments are the success flag and the current player's score narrowed to int.
		/// </summary>
		public static Action<bool, int> OnScoreLoaded = delegate(bool a, int b){};
		public static Action OnApplicationDidBecomeActive = delegate{};
		public static Action OnApplicationDidEnterBackground = delegate{};
		public static Action OnApplicationWillResignActive = delegate{};

		public static Action OnPlayerDisconnected = delegate{};
		
		public static Action<bool> OnBillingConnected = delegate(bool a){};
		public static Action<bool> OnRetrieveProductFinished = delegate(bool a){};
		public static Action<bool, string, string> OnProductConsumed = delegate(bool a, string b, string c){};
		public static Action<string, bool> OnPackageInstalled = delegate(string a, bool b){};
		public static Action OnProductViewDismissed = delegate(){};
		public static Action<int> OnLocalNotificationReceived = delegate(int a){};
		public static Action<List<AchievementInfo>> OnAchievementsLoaded = delegate(List<AchievementInfo> a){};
		public static Action<byte[], string> OnTokenReceived = delegate(byte[] a, string b){};
		
		/// <summary>
		/// Reduces the connection result to its success flag only.
		/// </summary>
		public static void OnGameCenterAuthDelegate(GooglePlayConnectionResult result) {
			OnGameCenterAuth(result.IsSuccess);
		}

		/// <summary>
		/// When the result, its leaderboard or the player's all-time global score is null, nothing
		/// is raised, so a caller waiting on OnScoreLoaded gets no call at all.
		/// </summary>
		public static void OnScoreLoadedDelegate(GP_LeaderboardResult result) {
			if (result != null) {
				GPLeaderBoard board = result.Leaderboard;

				if (result.Leaderboard != null) {
					GPScore score = board.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
					if (score != null) {
						// The long score is cast to int; in an unchecked context a score above
						// 2,147,483,647 wraps around to a negative number.
						OnScoreLoaded (result.isSuccess, (int)score.score);
					}
				}
			}
		}

		public static void OnPlayerDisconnectedDelegate () {
			OnPlayerDisconnected();
		}
		
		/// <summary>
		/// The adapter removes itself before raising the callback, so it reports only one billing
		/// setup result; a later setup needs addEventListener(BillingSetupFinished) to be called
		/// again.
		/// </summary>
		public static void OnBillingConnectedDelegate(BillingResult result) {
			AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnectedDelegate;
			OnBillingConnected(result.isSuccess);
		}
		
		/// <summary>
		/// Also one-shot: it detaches itself, so each product retrieval that should be reported
		/// needs the listener added again.
		/// </summary>
		public static void OnRetriveProductsFinishedDelegate(BillingResult result) {
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinishedDelegate;
			OnRetrieveProductFinished(result.isSuccess);
		}

		/// <summary>
		/// Translates the response code into one of the billing strings; any code not listed falls
		/// to the default branch and maps to string.Empty.
		/// </summary>
		public static void OnGenericTransactionCompleteDelegate(BillingResult result) {
			string nResult;
			switch (result.response) {
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED:
				nResult = AlleTro.Bridge.BillingResponseResultUserCanceled;
				break;
			case BillingResponseCodes.IABHELPER_USER_CANCELLED:
				nResult = AlleTro.Bridge.BillingHelperUserCancelled;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE:
				nResult = AlleTro.Bridge.BillingResponseResultBillingUnavailable;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED:
				nResult = AlleTro.Bridge.BillingResponseResultItemAlreadyOwned;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE:
				nResult = AlleTro.Bridge.BillingResponseResultItemUnavailable;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_DEVELOPER_ERROR:
				nResult = AlleTro.Bridge.BillingResponseResultDeveloperError;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ERROR:
				nResult = AlleTro.Bridge.BillingResponseResultError;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED:
				nResult = AlleTro.Bridge.BillingResponseResultItemNotOwned;
				break;
			default:
				nResult = string.Empty;
				break;
			}
			
			// The purchase's original JSON and signature are carried along with the SKU, so the
			// handler has the raw receipt data as well as the outcome.
			TransactionResult transactionResult = new TransactionResult(result.Purchase.SKU, result.IsSuccess, nResult, result.Purchase.OriginalJson, result.Purchase.Signature);
			
			if (result.IsSuccess) {
				OnGenericTransactionComplete(transactionResult);
			} else {
				OnGenericTransactionComplete(transactionResult);
			}
		}
		
		/// <summary>
		/// Uses the same code-to-string mapping as the generic adapter, but reports only the SKU,
		/// the translated text and the success flag.
		/// </summary>
		public static void OnTransactionCompleteDelegate(BillingResult result) {
			string nResult;
			switch (result.response) {
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED:
				nResult = AlleTro.Bridge.BillingResponseResultUserCanceled;
				break;
			case BillingResponseCodes.IABHELPER_USER_CANCELLED:
				nResult = AlleTro.Bridge.BillingHelperUserCancelled;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE:
				nResult = AlleTro.Bridge.BillingResponseResultBillingUnavailable;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED:
				nResult = AlleTro.Bridge.BillingResponseResultItemAlreadyOwned;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE:
				nResult = AlleTro.Bridge.BillingResponseResultItemUnavailable;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_DEVELOPER_ERROR:
				nResult = AlleTro.Bridge.BillingResponseResultDeveloperError;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ERROR:
				nResult = AlleTro.Bridge.BillingResponseResultError;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED:
				nResult = AlleTro.Bridge.BillingResponseResultItemNotOwned;
				break;
			default:
				nResult = string.Empty;
				break;
			}
			
			if (result.IsSuccess) {
				OnTransactionComplete(string.Empty, result.Purchase.SKU, nResult, result.isSuccess);
			} else {
				OnTransactionComplete(string.Empty, result.Purchase.SKU, nResult, result.isSuccess);
			}
		}


		/// <summary>
		/// When validation fails, the product is consumed first so the purchase does not stay
		/// owned, and then the failure is reported with ValidationFailed as its error text.
		/// </summary>
		private static void OnValidationAction(bool validate, string productIdentifier, string state) {
			Debug.Log("OnValidationAction " + validate + " " + productIdentifier);	
			if(validate == false) {
				AndroidInAppPurchaseManager.Client.Consume(productIdentifier);
			}
			OnTransactionComplete(string.Empty, productIdentifier, validate? string.Empty:ValidationFailed, validate);
		}

		/// <summary>
		/// Unlike the setup and retrieval adapters this one stays subscribed, so every consume
		/// result keeps arriving until removeEventListener(ProductConsumed) is called.
		/// </summary>
		public static void OnProductConsumedDelegate(BillingResult result) {
			string nResult;
			switch (result.response) {
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_USER_CANCELED:
				nResult = AlleTro.Bridge.BillingResponseResultUserCanceled;
				break;
			case BillingResponseCodes.IABHELPER_USER_CANCELLED:
				nResult = AlleTro.Bridge.BillingHelperUserCancelled;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE:
				nResult = AlleTro.Bridge.BillingResponseResultBillingUnavailable;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED:
				nResult = AlleTro.Bridge.BillingResponseResultItemAlreadyOwned;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE:
				nResult = AlleTro.Bridge.BillingResponseResultItemUnavailable;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_DEVELOPER_ERROR:
				nResult = AlleTro.Bridge.BillingResponseResultDeveloperError;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ERROR:
				nResult = AlleTro.Bridge.BillingResponseResultError;
				break;
			case BillingResponseCodes.BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED:
				nResult = AlleTro.Bridge.BillingResponseResultItemNotOwned;
				break;
			default:
				nResult = string.Empty;
				break;
			}
			
			if (result.IsSuccess) {
				OnProductConsumed(result.isSuccess, result.purchase.SKU, nResult);
			} else {
				OnProductConsumed(result.isSuccess, result.purchase.SKU, nResult);
			}
		}


		/// <summary>
		/// Reports a validation outcome as if it were a consume result, with ValidationFailed as
		/// the error text when validate is false.
		/// </summary>
		private static void OnConsumeValidationAction(bool validate, string productIdentifier, string state) {
			Debug.Log("OnConsumeValidationAction " + validate + " " + productIdentifier);
			OnProductConsumed(validate, productIdentifier, validate? string.Empty:ValidationFailed);
		}

		/// <summary>
		/// A null result is dropped without raising OnPackageInstalled.
		/// </summary>
		public static void checkPackageInstalled(AN_PackageCheckResult result) {
			if (result != null) {
				OnPackageInstalled(result.packageName, result.IsSucceeded);
			}
		}


		/// <summary>
		/// Reads the plugin's state on each access, so the value changes as the store finishes
		/// loading.
		/// </summary>
		public static bool IsStoreLoaded { 
			get { 
				return AndroidInAppPurchaseManager.Instance.IsInventoryLoaded;
			}
		}
		
		/// <summary>
		/// True only while the plugin's connection state is exactly STATE_CONNECTED; every other
		/// state, including one still connecting, reads as false.
		/// </summary>
		public static bool IsPlayerConnected {
			get {
				return GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED;
			}
		}

		/// <summary>
		/// Reports the billing plugin's own connection flag, which is separate from the Play games
		/// connection read by IsPlayerConnected.
		/// </summary>
		public static bool IsConnected {
			get { 
				return AndroidInAppPurchaseManager.Instance.IsConnected;
			}
		}
	}//End of Class Bridge

	/// <summary>
	/// Create returns the wrapper as soon as the native dialog is built, so OnComplete has to be
	/// assigned right after Create, before the user answers.
	/// </summary>
	public class Dialog
	{
		public Action<bool> OnComplete = delegate(bool a){};
		
		
		public static Dialog Create(string title, string message, string yes, string no) {
			Dialog dialog = new Dialog();
			AndroidDialog androidDialog = AndroidDialog.Create(title, message, yes, no);
			androidDialog.ActionComplete += dialog.OnDialogComplete;
			
			return dialog;
		}
		
		
		
		public void OnDialogComplete(AndroidDialogResult result) {
			// YES reports true, and every other result reports false.
			if(result == AndroidDialogResult.YES) {
				OnComplete(true);
			} else {
				OnComplete(false);
			}
		}
	}

	/// <summary>
	/// Shows a native message with a single "Ok" button and raises OnComplete when the user closes
	/// it.
	/// </summary>
	public class Message
	{
		public Action OnComplete = delegate(){};

		public static Message Create(string title, string content) {
			Message message = new Message();
			AndroidMessage androidMessage = AndroidMessage.Create(title, content, "Ok");
			androidMessage.OnComplete += message.OnMessageComplete;
			
			return message;
		}
		
		public void OnMessageComplete() {
			OnComplete();
		}
	}
	
	/// <summary>
	/// A plain copy of a store product's details, made so callers do not depend on the plugin's
	/// product type.
	/// </summary>
	public class ProductTemplate
	{
		public string SKU;
		public float price;
		public string title;

		//Start for the Android version
		public string description;
		/// <summary>
		/// Price in millionths of a currency unit, as Google Play reports it: 1,990,000 stands for
		/// 1.99.
		/// </summary>
		public long priceAmountMicros;
		public string priceCurrencyCode;
		
		/// <summary>
		/// The price already formatted by the store for display, currency symbol included.
		/// </summary>
		public string LocalizedPrice;
		
		public string originalJson;

		//End for the Android version
		
		//Creo al estilo de UIProductTemplate iOS
		public static ProductTemplate Cast(GoogleProductTemplate androidProduct){
			// A null input gives null, which lets GetProductById pass an inventory miss straight
			// through to its caller.
			if (androidProduct == null) {
				return null;
			}
			// Copies each field across once; the new object does not change if the plugin later
			// updates its product data.
			return new ProductTemplate {
				SKU = androidProduct.SKU,
				price = androidProduct.Price,
				title = androidProduct.Title,
				//Android Version stuff - Start
				description = androidProduct.Description,
				priceAmountMicros = androidProduct.PriceAmountMicros,
				priceCurrencyCode = androidProduct.PriceCurrencyCode,
				//Android Version stuff - End
				LocalizedPrice = androidProduct.LocalizedPrice,
				originalJson = androidProduct.OriginalJson
			};
		}
		
		/// <summary>
		/// Returns the float price copied from the plugin, not the micros amount.
		/// </summary>
		public float GetPrice() {
			return price;
		}

		/// <summary>
		/// Returns the currency code copied from the store, such as USD.
		/// </summary>
		public string GetCurrencyCode() {
			return priceCurrencyCode; 
		}
	}
}
