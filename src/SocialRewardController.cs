/*
 * Grants a one-time coin reward for visiting each listed social network page. Start builds the
 * network table, fetches the buttons and reward labels from GUIController, and then shows a button
 * for each unclaimed network. For each of those it asks the bridge whether the network's app is
 * installed, so a visit opens the app instead of the web page. A click opens the page and, with a
 * network connection, records the reward as claimed on disk. The coins and a thank-you dialog
 * follow when the application next becomes active.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialRewardController : MonoBehaviour
{
	[SerializeField]
	private GameObject rewardClaimedParticles;
	private Dictionary<string, SocialNetworkInfo> socialNetworkDictionary;
	private static string facebookPackageId = "com.facebook.katana";
	private static string twitterPackageId = "com.twitter.android";
	private static string googlePlusPackageId = "com.google.android.apps.plus";
	private static string facebookPackageUrl = "fb://facewebmodal/f?href=https://www.facebook.com/ExampleStudioPage";

	[SerializeField]
	private int coinsReward = 200;
	private Dictionary<string, UILabel> socialNetworkLabelRewards;
	private Dictionary<string, GameObject> socialNetworkButtons;

	void Start()
	{
		rewardClaimedParticles.SetActive(false);
		initSocialNetworkDictionary();
		// This must run before enableSocialNetworksButtons, which indexes both GUI dictionaries by
		// network name.
		getGuiObjectsReferences();
		enableSocialNetworksButtons();
	}

	private void enableSocialNetworksButtons()
	{
		AlleTro.Bridge.addEventListener("PACKAGE_INSTALLED");
		AlleTro.Bridge.OnPackageInstalled += checkPackageInstalled;

		foreach(string socialNetwork in socialNetworkDictionary.Keys)
		{
			// Off Android the GooglePlus button is hidden without being recorded as claimed.
			if(socialNetwork == "GooglePlus" && Application.platform != RuntimePlatform.Android)
			{
				socialNetworkButtons["GooglePlus"].SetActive(false);
			}
			else
			{
				initGuiFor(socialNetwork);
			}
		}
	}

	void OnDestroy()
	{
		// The bridge's event is static and outlives this object.
		AlleTro.Bridge.OnPackageInstalled -= checkPackageInstalled;
	}

	private void checkPackageInstalled(string packageId, bool installed)
	{
		foreach(string socialNetwork in socialNetworkDictionary.Keys)
		{
			// Replies are matched on PackageId; a reply with installed set to false changes
			// nothing.
			if(socialNetworkDictionary[socialNetwork].PackageId == packageId && installed)
			{
				socialNetworkDictionary[socialNetwork].PackageIsInstalled();
			}
		}
	}

	private void disableButtonOf(string socialNetworkName)
	{
		socialNetworkButtons[socialNetworkName].SetActive(false);
		GameData.SocialNetworkRewardClaimed(socialNetworkName, true);
		GameData.SaveToDisk();
	}

	public void OnClickFacebookButton()
	{
		onClickSocialNetwork("Facebook");
	}
	
	public void OnClickTwitterButton()
	{
		onClickSocialNetwork("Twitter");
	}

	public void OnClickGoogleButton()
	{
		onClickSocialNetwork("GooglePlus");
	}

	private void onClickSocialNetwork(string socialNetworkName)
	{	
		Debug.Log(socialNetworkDictionary[socialNetworkName].Url);		
		AlleTro.Bridge.openUrl(socialNetworkDictionary[socialNetworkName].Url);
	
		// Without a connection the page still opens, but nothing is claimed and the button stays.
		if(deviceHasInternetConnection)
		{
			disableButtonOf(socialNetworkName);
			rewardClaimedParticles.SetActive(false);
			// The reward waits for the application to become active again, which is taken as the
			// player's return.
			AppEventHandler.Instance.OnApplicationDidBecameActive += onPlayerReturnedFromSocialNetwork;
		}
	}
	
	private void onPlayerReturnedFromSocialNetwork()
	{
		TranslationsManager translationsManager = TranslationsManager.Instance;
	
		Dialog.Create(translationsManager.GetTranslationWithFullId("TEXTOS/SOCIAL_REWARD_TITLE"),
		              translationsManager.GetTranslationWithFullId("TEXTOS/SOCIAL_REWARD_THANKS"),
		              translationsManager.GetTranslationWithFullId("TEXTOS/SOCIAL_REWARD_CLAIM_BUTTON"),
		              string.Empty).OnComplete += onSocialRewardClaimed;
		
		// Unsubscribing makes this handler run once per claim. The coins are added right away,
		// before the dialog is answered, and onSocialRewardClaimed only adds a sound and
		// particles.
		AppEventHandler.Instance.OnApplicationDidBecameActive -= onPlayerReturnedFromSocialNetwork;
		ShopCharacter.instance.AddCoins(coinsReward, "SocialReward");
	}
	
	private void onSocialRewardClaimed(bool dialogAccepted)
	{
		SoundManager.Instance.Play("BuyClick");
		rewardClaimedParticles.SetActive(true);
	}

	private bool deviceHasInternetConnection
	{
		get 
		{
			return Application.internetReachability != NetworkReachability.NotReachable;
		}
	}
	
	private void getGuiObjectsReferences()
	{	
		socialNetworkButtons = GUIController.instance.GetSocialButtons();
		socialNetworkLabelRewards = GUIController.instance.GetSocialRewardLabels();
	}

	private void initGuiFor(string socialNetworkName)
	{
		bool buttonEnabled = !GameData.IsSocialNetworkRewardClaimed(socialNetworkName);
		
		if(buttonEnabled)
		{
			socialNetworkLabelRewards[socialNetworkName].text = coinsReward.ToString();
			// The package id doubles as the name sent here, and checkPackageInstalled matches
			// replies by PackageId, so the two must stay equal.
			AlleTro.Bridge.CheckIsPackageInstalled(socialNetworkDictionary[socialNetworkName].PackageName);
		}

		socialNetworkButtons[socialNetworkName].SetActive(buttonEnabled);
	}

	private void initSocialNetworkDictionary()
	{
		socialNetworkDictionary = new Dictionary<string, SocialNetworkInfo>();

		socialNetworkDictionary.Add("Facebook", new SocialNetworkInfo(
			"https://www.facebook.com/ExampleStudioPage", 
			facebookPackageId, 
			facebookPackageId, 
			facebookPackageUrl));

		socialNetworkDictionary.Add("Twitter", new SocialNetworkInfo(
			"https://twitter.com/examplestudiopage",
			twitterPackageId,
			twitterPackageId,
			"twitter://user?user_id=123456789"));

		socialNetworkDictionary.Add("GooglePlus", new SocialNetworkInfo(
			"https://plus.google.com/+ExampleStudioPage/posts",
			googlePlusPackageId,
			googlePlusPackageId,
			"https://plus.google.com/+ExampleStudioPage/posts"));
	}
}
