/*
 * Keeps the player's progress and settings in Unity PlayerPrefs under fixed string keys: currency,
 * high score, per-vehicle upgrade levels, unlock flags, mission counters, daily and collect
 * mission state, and timestamps. Flags are stored as the text "True"/"False" and read back with
 * bool.Parse, and times are DateTime tick counts stored as decimal strings. SaveRace takes a
 * finished run held in GameAttribute.gameAttribute, adds it to the stored totals, copies mission
 * progress and checks the high score. Most setters change only PlayerPrefs' in-memory values,
 * which reach disk when PlayerPrefs.Save runs (SaveToDisk and a few setters here) or when the
 * application quits normally. The leaderboard, nuts-from-save-me and package-to-buy values live
 * only in static fields.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class GameData : MonoBehaviour
{
	/// <summary>
	/// In-memory only, like showingLeaderboard and packageToBuy below: read and written through its
	/// Save/Load pair further down, never stored in PlayerPrefs, and back to its initial value on
	/// each new run of the app.
	/// </summary>
	private static bool buyingNutsFromSaveMe = false;
	private const bool showingLeaderboardDefaultValue = false;
	private static bool showingLeaderboard = showingLeaderboardDefaultValue;
	const string PackageToBuyDefaultValue = "";
	static string packageToBuy = PackageToBuyDefaultValue;

	//delegate to call on new highscore acchievement
	public static Action OnNewHighScoreAchieved = ()=>{};

	public GameData ()
	{

	}

	/// <summary>
	/// Flushes every pending PlayerPrefs change to disk; callers need it when a value must survive
	/// the process being killed before a normal quit.
	/// </summary>
	public static void SaveToDisk ()
	{
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Adds the finished run to storage. The stored coin and bill each grow by the run's amounts
	/// (stored 100 plus run 25 saves 125), mission totals are copied from Missions, and the
	/// distance replaces the high score only if it is strictly greater. Nothing here calls
	/// PlayerPrefs.Save.
	/// </summary>
	public static void SaveRace ()
	{
		// Both balances are read before any write, so the sums use the values stored before this
		// run.
		int coin = LoadCoin ();
		int bill = LoadBill ();

		SaveCoin (GameAttribute.gameAttribute.coin + coin);	
		// Only runs that earned coins are logged; the label carries the run's coins and the value
		// is the new stored balance, read back after SaveCoin.
		if (GameAttribute.gameAttribute.coin > 0)
		{
			AlleTro.Bridge.logEventGoogleAnalytics("CoinsBalanceChange",
			                                        "Gameplay+" + GameAttribute.gameAttribute.coin, LoadCoin().ToString(), null);
		}

		SaveBill (GameAttribute.gameAttribute.bill + bill);	

		// Still runs when Missions has no instance; that method then returns without writing.
		SaveMissionsAttributes ();

		int highScore = LoadHighScore ();
		// A tie with the stored score is not a new record. The cast below drops any fraction of
		// the distance, so 1234.7 is stored as 1234.
		if (GameAttribute.gameAttribute.distance > highScore) {
			SaveHighScore ((int)GameAttribute.gameAttribute.distance);
			// Subscribers run after the new score is stored, so a LoadHighScore call inside them
			// already sees it.
			OnNewHighScoreAchieved ();

			// The score is reported only for an authenticated Game Center player, and the value
			// reported is the one just saved.
			if(AppEventHandler.IsPlayerGameCenterAuthenticated())
			{
				AlleTro.Bridge.reportScore(LoadHighScore(), AppEventHandlerData.Instance.LeaderboardId);
			}
		}
	}

	public static void SaveCoin (int coin)
	{
		// Overwrites rather than adds; SaveRace does the adding.
		PlayerPrefs.SetInt ("Coin", coin);
	}
	public static int LoadCoin ()
	{
		return PlayerPrefs.GetInt ("Coin", 0);
	}
	public static void SaveBill (int bill)
	{
		PlayerPrefs.SetInt ("Bill", bill);
	}
	public static int LoadBill ()
	{
		return PlayerPrefs.GetInt ("Bill", 0);
	}

	public static void SaveHighScore (int score) 
	{
		PlayerPrefs.SetInt ("Highscore",score);
	}
	public static int LoadHighScore ()
	{
		return PlayerPrefs.GetInt ("Highscore", 0);
	}

	public static void SaveNitroLevel (int level, int vehicleIndex) 
	{
		// One key per vehicle index, e.g. vehicle 2 uses "Nitro_2"; a vehicle never upgraded reads
		// as level 0. Shield and MultScore levels follow the same pattern.
		PlayerPrefs.SetInt ("Nitro_" + vehicleIndex,level);
	}
	public static int LoadNitroLevel (int vehicleIndex)
	{
		return PlayerPrefs.GetInt ("Nitro_" + vehicleIndex, 0);
	}
	public static void SaveShieldLevel (int level, int vehicleIndex) 
	{
		PlayerPrefs.SetInt ("Shield_" + vehicleIndex,level);
	}
	public static int LoadShieldLevel (int vehicleIndex)
	{
		return PlayerPrefs.GetInt ("Shield_" + vehicleIndex, 0);
	}

	public static void SaveMultScoreLevel (int level, int vehicleIndex) 
	{
		PlayerPrefs.SetInt ("MultScore_" + vehicleIndex, level);
	}
	public static int LoadMultScoreLevel (int vehicleIndex)
	{
		return PlayerPrefs.GetInt ("MultScore_" + vehicleIndex, 0);
	}

	public static void SaveShields (int owned) 
	{
		// The owned count uses the bare key "Shield", which is separate from the per-vehicle
		// "Shield_" + index level keys above.
		PlayerPrefs.SetInt ("Shield",owned);
	}
	public static int LoadShields ()
	{
		return PlayerPrefs.GetInt ("Shield", 0);
	}

	public static void SaveFullMultiplys (int owned) 
	{
		PlayerPrefs.SetInt ("FullMultiply",owned);
	}
	public static int LoadFullMultiplys ()
	{
		return PlayerPrefs.GetInt ("FullMultiply", 0);
	}
	public static void SaveImpulses (int owned) 
	{
		PlayerPrefs.SetInt ("Impulse",owned);
	}
	public static int LoadImpulses ()
	{
		return PlayerPrefs.GetInt ("Impulse", 0);
	}

	public static void SaveSound (bool isEnabled)
	{
		// Flags are written as "True"/"False" text so the matching Load can bool.Parse them; any
		// other stored text makes the load throw FormatException.
		if (isEnabled)
			PlayerPrefs.SetString ("Sound", "True");
		else
			PlayerPrefs.SetString ("Sound", "False");
	}
	public static bool LoadSound ()
	{
		// Sound defaults to on when the key was never written.
		return bool.Parse (PlayerPrefs.GetString ("Sound", "True"));
	}

	public static void SaveSelectPlayer (int ind)
	{
		PlayerPrefs.SetInt ("SelectPlayer",ind);
	}
	public static int LoadSelectPlayer ()
	{
		return PlayerPrefs.GetInt ("SelectPlayer",0);
	}

	public static void SaveSelectSkin (int ind)
	{
		PlayerPrefs.SetInt ("SelectSkin",ind);
	}
	public static int LoadSelectSkin ()
	{
		return PlayerPrefs.GetInt ("SelectSkin",0);
	}

	public static void SaveNoAds(bool isUnlocked)
	{
		if (isUnlocked)
			PlayerPrefs.SetString ("NoAds", "True");
		else
			PlayerPrefs.SetString ("NoAds", "False");
	}
	public static bool LoadNoAds ()
	{
		// The NoAds and Coinsx2 flags default to off.
		return bool.Parse (PlayerPrefs.GetString ("NoAds", "False"));
	}

	public static void SaveCoinsx2(bool isUnlocked)
	{
		if (isUnlocked)
			PlayerPrefs.SetString ("Coinsx2", "True");
		else
			PlayerPrefs.SetString ("Coinsx2", "False");
	}
	public static bool LoadCoinsx2 ()
	{
		return bool.Parse (PlayerPrefs.GetString ("Coinsx2", "False"));
	}

	public static void SaveTutorial (bool isEnabled)
	{
		if (isEnabled)
			PlayerPrefs.SetString ("Tutorial", "True");
		else
			PlayerPrefs.SetString ("Tutorial", "False");
	}
	public static bool LoadTutorial ()
	{
		// Tutorial defaults to True. IsFirstLoad, IsFirstLaunch and
		// DisableFirstTimeUseBehaviourIfNecessary below all depend on this flag.
		return bool.Parse (PlayerPrefs.GetString ("Tutorial", "True"));
	}

	/// <summary>
	/// Vehicle unlocks use "Player_" + index and box unlocks use "PlayerBox_" + index; skins do the
	/// same with "Skin_" and "SkinBox_". All default to locked.
	/// </summary>
	public static void SaveUnlockCar (bool isEnabled, int vehicleIndex)
	{
		if (isEnabled)
			PlayerPrefs.SetString ("Player_" + vehicleIndex, "True");
		else
			PlayerPrefs.SetString ("Player_" + vehicleIndex, "False");
	}
	public static bool LoadUnlockCar (int vehicleIndex)
	{
		return bool.Parse (PlayerPrefs.GetString ("Player_" + vehicleIndex, "False"));
	}

	public static void SaveUnlockCarBox (bool isEnabled, int vehicleIndex)
	{
		if (isEnabled)
			PlayerPrefs.SetString ("PlayerBox_" + vehicleIndex, "True");
		else
			PlayerPrefs.SetString ("PlayerBox_" + vehicleIndex, "False");
	}
	public static bool LoadUnlockCarBox (int vehicleIndex)
	{
		return bool.Parse (PlayerPrefs.GetString ("PlayerBox_" + vehicleIndex, "False"));
	}

	public static void SaveUnlockSkin (bool isEnabled, int characterIndex)
	{
		if (isEnabled)
			PlayerPrefs.SetString ("Skin_" + characterIndex, "True");
		else
			PlayerPrefs.SetString ("Skin_" + characterIndex, "False");
	}
	public static bool LoadUnlockSkin (int characterIndex)
	{
		return bool.Parse (PlayerPrefs.GetString ("Skin_" + characterIndex, "False"));
	}

	public static void SaveUnlockSkinBox (bool isEnabled, int characterIndex)
	{
		if (isEnabled)
			PlayerPrefs.SetString ("SkinBox_" + characterIndex, "True");
		else
			PlayerPrefs.SetString ("SkinBox_" + characterIndex, "False");
	}
	public static bool LoadUnlockSkinBox (int characterIndex)
	{
		return bool.Parse (PlayerPrefs.GetString ("SkinBox_" + characterIndex, "False"));
	}

	/// <summary>
	/// The pack id itself is the key, so it shares one key space with every other entry here.
	/// Unlike most setters, this one flushes to disk at once.
	/// </summary>
	public static void SavePackUnlocked (string packDataId, bool isUnlocked)
	{
		PlayerPrefs.SetString (
			packDataId,
			isUnlocked ? "True" : "False"
		);
		
		PlayerPrefs.Save ();
	}

	public static bool IsPackUnlocked (string packDataId)
	{
		return bool.Parse (PlayerPrefs.GetString (packDataId, "False"));
	}

	public static void SaveFirstPlay (bool isFirstTime)
	{
		if (isFirstTime)
			PlayerPrefs.SetString ("FirstPlay", "True");
		else
			PlayerPrefs.SetString ("FirstPlay", "False");
	}
	public static bool LoadFirstPlay ()
	{
		return bool.Parse (PlayerPrefs.GetString ("FirstPlay", "True"));
	}

	public static void SaveUsedSaveMe (bool used)
	{
		if (used)
			PlayerPrefs.SetString ("UsedSaveMe", "True");
		else
			PlayerPrefs.SetString ("UsedSaveMe", "False");
	}
	public static bool LoadUsedSaveMe ()
	{
		return bool.Parse (PlayerPrefs.GetString ("UsedSaveMe", "False"));
	}

	public static void SavePlayerConnected (bool isPlayerConnected)
	{
		PlayerPrefs.SetString (
			"PlayerConnected",
			isPlayerConnected ? "True" : "False"
		);
	}

	public static bool LoadPlayerConnected ()
	{
		return bool.Parse (PlayerPrefs.GetString ("PlayerConnected", "False"));
	}

	public static void SavePlayerConnectionAttemps (int playerConnectionAttemps)
	{
		PlayerPrefs.SetInt ("PlayerConnectionAttemps", playerConnectionAttemps);
	}

	public static int LoadPlayerConnectionAttemps ()
	{
		return PlayerPrefs.GetInt ("PlayerConnectionAttemps", 0);
	}

	public static void SavePlayerAchievements (int achievements)
	{
		PlayerPrefs.SetInt ("PlayerAchievements", achievements);
	}

	public static int LoadPlayerAchievements ()
	{
		return PlayerPrefs.GetInt ("PlayerAchievements", 0);
	}

	public static void SaveShowingLeaderboard (bool isShowingLeaderboard)
	{
		// Kept only in the static field, so the value is lost on restart and never written to
		// PlayerPrefs.
		showingLeaderboard = isShowingLeaderboard;
	}

	public static bool LoadShowingLeaderboard ()
	{
		return showingLeaderboard;
	}

	public static void SaveNumReward(int nreward)
	{
		PlayerPrefs.SetInt ("NumReward",nreward);
	}
	public static int LoadNumReward ()
	{
		return PlayerPrefs.GetInt ("NumReward",0);
	}

	public static void SaveTimeDailyReward ()
	{
		// DateTime ticks are 100 ns units. They are stored as a decimal string because PlayerPrefs
		// has no 64-bit integer setter.
		long now = System.DateTime.UtcNow.Ticks;
		PlayerPrefs.SetString ("DailyRewardTime", "" + now);
	}
	public static long LoadTimeDailyReward ()
	{
		string saveTime = PlayerPrefs.GetString ("DailyRewardTime", "");
		// -1 means the time was never saved; a real tick count is never negative, so callers can
		// tell the two apart.
		return saveTime == "" ? -1 : long.Parse (saveTime);
	}

	public static void SaveTimeCrossPromotion ()
	{
		long now = System.DateTime.UtcNow.Ticks;
		PlayerPrefs.SetString ("LastCrossPromotionTime", "" + now);
	}
	public static long LoadTimeCrossPromotion ()
	{
		string saveTime = PlayerPrefs.GetString ("LastCrossPromotionTime", "");
		return saveTime == "" ? -1 : long.Parse (saveTime);
	}

	public static void SaveBuyingNutsFromSaveMe(bool isBuyingNuts)
	{
		buyingNutsFromSaveMe = isBuyingNuts;
	}

	public static bool LoadBuyingNutsFromSaveMe()
	{
		return buyingNutsFromSaveMe;
	}

	public static void SavePackageToBuy(string package)
	{
		packageToBuy = package;
	}

	public static string LoadPackageToBuy()
	{
		return packageToBuy;
	}

	public static void SaveMissionDone(int numMission, bool done)
	{
		// Stored as 1 or 0 under "Mission" + number, e.g. mission 3 uses "Mission3"; on load, only
		// the exact value 1 counts as done.
		PlayerPrefs.SetInt ("Mission" + numMission, done ? 1 : 0);
	}

	public static bool LoadMissionDone(int numMission)
	{
		return PlayerPrefs.GetInt ("Mission" + numMission, 0) == 1;
	}

	/// <summary>
	/// Copies Missions' cumulative progress into the TOTAL_ and USE_ keys, truncating each value to
	/// int; with no Missions instance nothing is written. USE_MAGIC_BOX is not among the keys
	/// copied.
	/// </summary>
	public static void SaveMissionsAttributes()
	{
		if (Missions.Instance == null) {
			return;
		}

		SaveTotalDistance ((int) Missions.Instance.GetMultipleRacesMissionProgress("TOTAL_DISTANCE"));
		SaveTotalPoliceHits ((int) Missions.Instance.GetMultipleRacesMissionProgress("TOTAL_POLICE_HIT"));
		SaveTotalFullMultiplys ((int) Missions.Instance.GetMultipleRacesMissionProgress("USE_FULLMULTIPLY"));
		SaveTotalImpulses ((int) Missions.Instance.GetMultipleRacesMissionProgress("USE_IMPULSE"));
		SaveTotalShields ((int) Missions.Instance.GetMultipleRacesMissionProgress("USE_SHIELD"));
	}

	public static void SaveMultipleRacesMissionProgress(string missionKey, int progress) 
	{
		// The key is used as given, so passing "TOTAL_DISTANCE" writes the same entry that
		// SaveTotalDistance and LoadTotalDistance use.
		PlayerPrefs.SetInt (missionKey, progress);
	}

	public static void SaveTotalDistance (int dist)
	{
		PlayerPrefs.SetInt ("TOTAL_DISTANCE", dist);
	}
	public static int LoadTotalDistance ()
	{
		return PlayerPrefs.GetInt ("TOTAL_DISTANCE", 0);
	}

	public static void SaveTotalPoliceHits (int hits)
	{
		PlayerPrefs.SetInt ("TOTAL_POLICE_HIT", hits);
	}
	public static int LoadTotalPoliceHits ()
	{
		return PlayerPrefs.GetInt ("TOTAL_POLICE_HIT", 0);
	}

	public static void SaveTotalFullMultiplys (int amount)
	{
		PlayerPrefs.SetInt ("USE_FULLMULTIPLY", amount);
	}
	public static int LoadTotalFullMultiplys ()
	{
		return PlayerPrefs.GetInt ("USE_FULLMULTIPLY", 0);
	}

	public static int LoadTotalMagicBoxes ()
	{
		return PlayerPrefs.GetInt ("USE_MAGIC_BOX", 0);
	}

	public static void SaveTotalMagicBoxes (int amount)
	{
		PlayerPrefs.SetInt ("USE_MAGIC_BOX", amount);
	}

	public static void SaveTotalImpulses (int amount)
	{
		PlayerPrefs.SetInt ("USE_IMPULSE", amount);
	}
	public static int LoadTotalImpulses ()
	{
		return PlayerPrefs.GetInt ("USE_IMPULSE", 0);
	}

	public static void SaveTotalShields (int amount)
	{
		PlayerPrefs.SetInt ("USE_SHIELD", amount);
	}
	public static int LoadTotalShields ()
	{
		return PlayerPrefs.GetInt ("USE_SHIELD", 0);
	}
	
	public static void SaveBundleVersion (string version)
	{
		PlayerPrefs.SetString ("BundleVersion", version);
	}
	public static string LoadBundleVersion ()
	{
		return PlayerPrefs.GetString ("BundleVersion", "");
	}

	public static void SaveDailyMissionRewardDone (bool isDone)
	{
		if (isDone)
			PlayerPrefs.SetString ("DailyMissionRewardDone", "True");
		else
			PlayerPrefs.SetString ("DailyMissionRewardDone", "False");
	}
	
	public static bool LoadDailyMissionRewardDone ()
	{
		return bool.Parse (PlayerPrefs.GetString ("DailyMissionRewardDone", "False"));
	}
	
	public static void SaveTimeDailyMission (long time)
	{
		// Unlike SaveTimeDailyReward, the caller supplies the tick value; the loader returns -1 if
		// none was saved.
		PlayerPrefs.SetString ("DailyMissionTime", "" + time);
	}
	public static long LoadTimeDailyMission ()
	{
		string saveTime = PlayerPrefs.GetString ("DailyMissionTime", "");
		return saveTime == "" ? -1 : long.Parse (saveTime);
	}
	
	public static void SaveDailyMissionReward (int reward)
	{
		PlayerPrefs.SetInt ("DailyMissionReward",reward);
	}
	public static int LoadDailyMissionReward ()
	{
		return PlayerPrefs.GetInt ("DailyMissionReward", 0);
	}
	
	public static void SaveDailyMissionSymbol1 (string symbol)
	{
		PlayerPrefs.SetString ("DailyMissionSymbol1", symbol);
	}
	public static string LoadDailyMissionSymbol1 ()
	{
		// Mission symbols default to the text "0" when never saved.
		return PlayerPrefs.GetString ("DailyMissionSymbol1", "0");
	}
	
	public static void SaveDailyMissionSymbol2 (string symbol)
	{
		PlayerPrefs.SetString ("DailyMissionSymbol2", symbol);
	}
	public static string LoadDailyMissionSymbol2 ()
	{
		return PlayerPrefs.GetString ("DailyMissionSymbol2", "0");
	}
	
	public static void SaveDailyMissionSymbol3 (string symbol)
	{
		PlayerPrefs.SetString ("DailyMissionSymbol3", symbol);
	}
	public static string LoadDailyMissionSymbol3 ()
	{
		return PlayerPrefs.GetString ("DailyMissionSymbol3", "0");
	}
	
	public static void SaveDailyMissionSymbol4 (string symbol)
	{
		PlayerPrefs.SetString ("DailyMissionSymbol4", symbol);
	}
	public static string LoadDailyMissionSymbol4 ()
	{
		return PlayerPrefs.GetString ("DailyMissionSymbol4", "0");
	}
	
	public static void SaveDailyMissionSymbolDone1 (bool isDone)
	{
		if (isDone)
			PlayerPrefs.SetString ("DailyMissionSymbolDone1", "True");
		else
			PlayerPrefs.SetString ("DailyMissionSymbolDone1", "False");
	}
	
	public static bool LoadDailyMissionSymbolDone1 ()
	{
		return bool.Parse (PlayerPrefs.GetString ("DailyMissionSymbolDone1", "False"));
	}
	
	public static void SaveDailyMissionSymbolDone2 (bool isDone)
	{
		if (isDone)
			PlayerPrefs.SetString ("DailyMissionSymbolDone2", "True");
		else
			PlayerPrefs.SetString ("DailyMissionSymbolDone2", "False");
	}
	
	public static bool LoadDailyMissionSymbolDone2 ()
	{
		return bool.Parse (PlayerPrefs.GetString ("DailyMissionSymbolDone2", "False"));
	}
	
	public static void SaveDailyMissionSymbolDone3 (bool isDone)
	{
		if (isDone)
			PlayerPrefs.SetString ("DailyMissionSymbolDone3", "True");
		else
			PlayerPrefs.SetString ("DailyMissionSymbolDone3", "False");
	}
	
	public static bool LoadDailyMissionSymbolDone3 ()
	{
		return bool.Parse (PlayerPrefs.GetString ("DailyMissionSymbolDone3", "False"));
	}
	
	public static void SaveDailyMissionSymbolDone4 (bool isDone)
	{
		if (isDone)
			PlayerPrefs.SetString ("DailyMissionSymbolDone4", "True");
		else
			PlayerPrefs.SetString ("DailyMissionSymbolDone4", "False");
	}
	
	public static bool LoadDailyMissionSymbolDone4 ()
	{
		return bool.Parse (PlayerPrefs.GetString ("DailyMissionSymbolDone4", "False"));
	}

	// Mision de coleccionar
	public static void SaveCollectMission (int missionIndex)
	{
		PlayerPrefs.SetInt ("CollectMission",missionIndex);
	}
	public static int LoadCollectMission ()
	{
		return PlayerPrefs.GetInt ("CollectMission", 0);
	}
	
	public static void SaveCollectAmount (int amount)
	{
		PlayerPrefs.SetInt ("CollectAmount",amount);
		// This setter flushes to disk at once, unlike the other collect-mission setters.
		PlayerPrefs.Save();
	}
	public static int LoadCollectAmount ()
	{
		return PlayerPrefs.GetInt ("CollectAmount", 0);
	}

	public static void SaveTimeCollectMission (long time)
	{
		PlayerPrefs.SetString ("CollectMissionTime", "" + time);
	}
	public static long LoadTimeCollectMission ()
	{
		string saveTime = PlayerPrefs.GetString ("CollectMissionTime", "");
		return saveTime == "" ? -1 : long.Parse (saveTime);
	}
	
	public static void SaveCollectMissionRewardDone (bool isDone)
	{
		if (isDone)
			PlayerPrefs.SetString ("CollectMissionRewardDone", "True");
		else
			PlayerPrefs.SetString ("CollectMissionRewardDone", "False");
	}
	
	public static bool LoadCollectMissionRewardDone ()
	{
		return bool.Parse (PlayerPrefs.GetString ("CollectMissionRewardDone", "False"));
	}
	
	public static void SaveCollectMissionSucceed (int missionIndex, bool isDone)
	{
		// The key uses missionIndex + 1, so index 0 maps to "CollectMission1Succeed"; it is
		// separate from the int key "CollectMission".
		if (isDone)
			PlayerPrefs.SetString ("CollectMission" + (missionIndex + 1) + "Succeed", "True");
		else
			PlayerPrefs.SetString ("CollectMission" + (missionIndex + 1) + "Succeed", "False");
	}
	
	public static bool LoadCollectMissionSucceed (int missionIndex)
	{
		return bool.Parse (PlayerPrefs.GetString ("CollectMission" + (missionIndex + 1) + "Succeed", "False"));
	}
	
	public static void SavePack (int bannerIndex)
	{
		PlayerPrefs.SetInt ("Pack",bannerIndex);
	}
	public static int LoadPack ()
	{
		return PlayerPrefs.GetInt ("Pack", 0);
	}

	// Social Network Buttons
	public static void SocialNetworkRewardClaimed (string socialNetworkName, bool enabled)
	{
		// The key is the given network name with "Button" appended; a network never claimed reads
		// as False.
		PlayerPrefs.SetString (socialNetworkName + "Button", enabled ? "True" : "False");
	}

	public static bool IsSocialNetworkRewardClaimed (string socialNetworkName)
	{
		return bool.Parse (PlayerPrefs.GetString (socialNetworkName + "Button", "False"));
	}

	public static void SaveFreeBoxCount (int count)
	{
		PlayerPrefs.SetInt ("FreeBoxCount", count);
	}
	public static int LoadFreeBoxCount ()
	{
		return PlayerPrefs.GetInt ("FreeBoxCount", 0);
	}
	
	public static void SaveFreeBoxUsedTime ()
	{
		long now = System.DateTime.UtcNow.Ticks;
		PlayerPrefs.SetString ("FreeBoxUsedTime", "" + now);
	}
	public static long LoadFreeBoxUsedTime ()
	{
		string saveTime = PlayerPrefs.GetString ("FreeBoxUsedTime", "");
		// Unlike the other timestamp loaders, a missing value reads as 0, the smallest possible
		// tick count, rather than -1.
		return saveTime == "" ? 0 : long.Parse (saveTime);
	}

	public static void SaveFreeBoxResetTime ()
	{
		long now = System.DateTime.UtcNow.Ticks;
		PlayerPrefs.SetString ("FreeBoxResetTime", "" + now);
	}
	public static long LoadFreeBoxResetTime ()
	{
		string saveTime = PlayerPrefs.GetString ("FreeBoxResetTime", "");
		return saveTime == "" ? 0 : long.Parse (saveTime);
	}

	/// <summary>
	/// Read-only check: true only while the IsFirstTimeUse key is absent and the tutorial flag is
	/// on. Once IsFirstTimeUse or IsFirstLaunch has run, the key exists and this returns false.
	/// </summary>
	public static bool IsFirstLoad()
	{
		int firstUse = PlayerPrefs.GetInt ("IsFirstTimeUse", -1);
		return firstUse == -1 && LoadTutorial ();
	}

	/// <summary>
	/// The IsFirstTimeUse key has three states: absent (-1 here) before any check, 1 after the
	/// first check, and 0 once DisableFirstTimeUseBehaviourIfNecessary sees the tutorial off. This
	/// method returns true for -1 and 1, and it turns -1 into 1 with an immediate disk write.
	/// </summary>
	public static bool IsFirstTimeUse()
	{
		int firstUse = PlayerPrefs.GetInt ("IsFirstTimeUse", -1);
		if (firstUse == -1) // Primera vez que se lanza el juego
		{
			PlayerPrefs.SetInt ("IsFirstTimeUse", 1);
			GameData.SaveToDisk ();
		}
		return firstUse == -1 || firstUse == 1; // Primera vez que se lanza el juego o durante las primeras partidas antes de terminar el tutorial
	}

	/// <summary>
	/// Also sets the key to 1 on its first call, but returns true only on that first call and only
	/// while the tutorial flag is on; a second call returns false.
	/// </summary>
	public static bool IsFirstLaunch()
	{
		int firstUse = PlayerPrefs.GetInt ("IsFirstTimeUse", -1);
		if (firstUse == -1) // Primera vez que se lanza el juego
		{
			PlayerPrefs.SetInt ("IsFirstTimeUse", 1);
			GameData.SaveToDisk ();
		}
		return firstUse == -1 && LoadTutorial (); // Primera vez que se lanza el juego y nunca se ha salido del Tutorial forzosamente
	}
	
	public static void DisableFirstTimeUseBehaviourIfNecessary ()
	{
		// GetInt without a default reads 0 when the key is missing, so an absent key is left
		// alone; only state 1 with the tutorial off moves to 0 and is flushed.
		if (PlayerPrefs.GetInt ("IsFirstTimeUse") == 1 && !LoadTutorial ())
		{
			PlayerPrefs.SetInt ("IsFirstTimeUse", 0);
			GameData.SaveToDisk ();
		}
	}

	/// <summary>
	/// Generates a GUID string the first time it is read and stores it, so later reads return the
	/// same id. The new value is not flushed here and reaches disk at the next Save or normal quit.
	/// </summary>
	public static string UserId {
		get {
			string userId = PlayerPrefs.GetString ("UserId");
			if (string.IsNullOrEmpty (userId)) {
				userId = Guid.NewGuid().ToString();
				PlayerPrefs.SetString("UserId", userId);
			}

			return userId;
		}
	}

	public static void OnRecordAchieved()
	{
		// Reads RecordsDone first and stores one more, e.g. 4 becomes 5, then flushes right away.
		PlayerPrefs.SetInt ("Records", RecordsDone + 1);
		PlayerPrefs.Save ();
	}

	public static int RecordsDone {
		get {
			return PlayerPrefs.GetInt ("Records", 0);
		}
	}
}
