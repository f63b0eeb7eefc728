/*
 * Runs one race from intro to end. Awake publishes the static instance, and Start loads saved
 * flags and gives first-time players starting items. The Play coroutine animates the intro and
 * then calls StartPlaying, which sets up the tutorial and the race. After that, Update calls
 * UpdateGame each frame to add distance, raise speed, spawn random enemies and move the cloud
 * particles. SaveMe revives the player mid-race, ResetGame ends a race, and EndPlaying clears the
 * flags so UpdateGame stops. Most race state is shared through GameAttribute.gameAttribute and the
 * static instance that other components read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AlleTro;
using Purchases;

/// <summary>
/// A single scene object. Other components reach it through the static instance, and its Inspector
/// fields hold the tuning values for speed, spawning and scoring.
/// </summary>
public class GameController : MonoBehaviour {

	public CameraFollow cameraFol;

	[Space(10)]
	[Header ("------ DEVELOPMENT ------")]
	public int selectPlayer;

	[Space(10)]
	[Header ("------ DEPENDENT ------")]
	private float enemyFollowDistance;

	void Awake(){
		// Assigned in Awake so that other components' Start methods can already use
		// GameController.instance. The four particle objects stay hidden until InitParticles runs
		// for a race.
		instance = this;

		instance.billParticles.SetActive (false);
		instance.roadParticles.SetActive (false);
		instance.newspaperParticles.SetActive (false);
		instance.dustParticles.SetActive (false);
	}

	void Start(){

		firstPlay = GameData.LoadFirstPlay ();
		saveMeUsed = GameData.LoadUsedSaveMe ();
		tutorial = GameData.LoadTutorial ();

		// Gives the getter a value before the first race. InitGame replaces it per vehicle.
		enemyFollowDistance = enemyFollowDistanceDefault;

		raceMultiplyValue = minfullMultiplyValue;

		cloudParticles.SetActive (false);

		// Counts are set to zero before three of each item is added. A first play therefore starts
		// from the same stock of three, not from leftover stored counts plus three.
		if (firstPlay) {
			ShopCharacter.Instance.SetImpulsesOwned (0);
			ShopCharacter.Instance.SetShieldsOwned (0);
			ShopCharacter.Instance.SetFullMultiplysOwned (0);

			ShopCharacter.Instance.AddImpulses (3);
			ShopCharacter.Instance.AddShields (3);
			ShopCharacter.Instance.AddFullMultiplys (3);
		}
			
		coinsx2 = GameData.LoadCoinsx2();
		noAds = GameData.LoadNoAds ();

		// The lane borders depend only on the fixed lane positions and size, so they are computed
		// once per scene.
		InitCrossBorders ();
		GameAttribute.Instance.OnPauseStateChanged += OnPause;
	}

	/// <summary>
	/// Called once, at the end of the Play intro coroutine. TutorialInit runs before InitGame so
	/// that tutorial state and tutorialStep are set before UpdateGame starts reading them.
	/// </summary>
	public void StartPlaying(){
		if (Application.isPlaying) {
			// Persistent count of races started, kept in PlayerPrefs and saved right away.
			PlayerPrefs.SetInt ("Races", PlayerPrefs.GetInt ("Races", 0) + 1);
			PlayerPrefs.Save ();

			gameplay = true;
			TutorialInit ();
			InitGame ();
		}
	}

	/// <summary>
	/// Pause handler subscribed in Start. The weather emitters and gameplay sounds follow
	/// GameAttribute's pause flag.
	/// </summary>
	public void OnPause(){
		snowParticles.GetComponent<EllipsoidParticleEmitter>().emit = !GameAttribute.gameAttribute.pause;
		rainParticles.GetComponent<EllipsoidParticleEmitter>().emit = !GameAttribute.gameAttribute.pause;

		if (GameAttribute.gameAttribute.pause) {
			SoundManager.Instance.PauseGameplaySounds ();
		} else {
			SoundManager.Instance.ResumeGameplaySounds ();
		}
	}

	/// <summary>
	/// Clears updateGame, gameplay and initialized so Update stops driving the race. It also zeroes
	/// countAddSpeed and distanceCheck so the next race starts its speed steps from the beginning.
	/// </summary>
	public void EndPlaying(){
		if (OnGameFinished != null){
			OnGameFinished();
		}

		updateGame = false;
		gameplay = false;
		initialized = false;

		InitTimes ();
		GameAttribute.gameAttribute.Reset ();
		GameAttribute.gameAttribute.pause = false;
		DisableEnemies ();
		GUIController.instance.StopPlaying ();
		countAddSpeed = 0;
		distanceCheck = 0;
		cloudParticles.SetActive(false);
		GameData.DisableFirstTimeUseBehaviourIfNecessary ();
	}

	void Update(){
		// raceTime stops while a boss is on screen. Enemy wave timing and tutorial delays are
		// measured against raceTime, so they pause too.
		if (gameplay && !BossManager.Instance.BossHasAppeared) {
			raceTime += Time.deltaTime;
		}
		// While the save-me countdown is paused, the stored deadline moves later by the frame
		// time, which keeps the remaining countdown the same.
		if (pauseSaveMe) {
			waitTimeSM += Time.deltaTime;
		}
		if (updateGame) {
			UpdateGame ();
		}
    }

    public bool IsInitialized() {
        return initialized;
    }

	/// <summary>
	/// Sets up each race. The order matters: timers, then camera distance, particles, player,
	/// follower enemy, GameAttribute, and only then the flags that let UpdateGame run.
	/// </summary>
	private void InitGame(){
			
		InitTimes ();

		// The first threshold for adding a second random enemy. With the defaults it is between 70
		// and 90 seconds of race time.
		moreEnemiesTime = Random.Range(moreEnemiesTimeMin [0], moreEnemiesTimeMax [0]);
		enemyWaves = false;

		// Starts with one random enemy allowed, or none if EnemyManager allows none. If none are
		// allowed, random enemies are never enabled, because UpdateGame also requires
		// MaxRandomEnemies > 0.
		numEnemies = (EnemyManager.Instance.MaxRandomEnemies > 0) ? 1 : 0;

		if (Purchases.PurchasesManager.Instance.Vehicles [ShopCharacter.instance.GetSelectedCar ()].CameraNearer) {
			CameraFollow.instance.TargetDistance = CameraFollow.instance.distanceSmall;
            enemyFollowDistance = enemyFollowDistanceSmall;
		} else {
			CameraFollow.instance.TargetDistance = CameraFollow.instance.distanceDefault;
            enemyFollowDistance = enemyFollowDistanceDefault;
        }

        InitParticles ();

        InitPlayer ();
		InitEnemyFollow ();

        // We had to add this here because otherwise enemies were lost during the next game.
        enemyRandomXL = EnemyManager.Instance.SpecialEnemy;

        GameAttribute.gameAttribute.Init ();

		initialized = true;
		// Random enemies are enabled later by UpdateGame, once raceTime passes
		// initEnemyRandomTime.
		enemyRandInitialized = false;
		updateGame = true;

		if (OnPlay != null){
			OnPlay ();
		}
    }

	/// <summary>
	/// Each spawn timer starts at minus two thirds of its minimum interval. With billMinTime = 60,
	/// billTime starts at -40.
	/// </summary>
	private void InitTimes(){
		raceTime = 0;
		billTime = -(billMinTime / 1.5f);
		missionSymbolTime = -(missionSymbolMinTime / 1.5f);
		magicBoxTime = -(magicBoxMinTime / 1.5f);
		collectTime = -(collectMinTime / 1.5f);
		magicBoxCount = 0;
		verticalObstacleTime = -(verticalObstacleMinTime / 1.5f);
		verticalCoinsTime = -(verticalCoinsMinTime / 1.5f);
		BoosterManager.Instance.InitBoosterTimes ();
	}

	private void InitParticles(){
		// Puts the clouds 90 units ahead of the camera along z. UpdateParticles keeps them at that
		// offset every frame.
		cloudParticles.transform.position = new Vector3 (cloudParticles.transform.position.x,
														cloudParticles.transform.position.y,
														CameraFollow.instance.transform.position.z + 90.0f);
		cloudParticles.SetActive (true);

		billParticles.SetActive (false);
		roadParticles.SetActive (false);
		newspaperParticles.SetActive (false);
		dustParticles.SetActive (false);
	}

	/// <summary>
	/// Takes the controller from ShopCharacter's current player object and registers that object
	/// with ColliderSpawnCheck before initialising it.
	/// </summary>
	private void InitPlayer() {
		selectPlayer = GameData.LoadSelectPlayer ();

		player = ShopCharacter.instance.GetPlayer().GetComponent<Controller>();
		ColliderSpawnCheck.instance.SetPlayer(player.gameObject);
		GetPlayerController ().InitPlayer ();
	}

	private void InitCamera() {
		// Called by Play only after the intro animation ends, so the camera follows the player
		// only from then on.
		cameraFol.Init(ShopCharacter.instance.GetPlayer().transform);
	}

	private void InitEnemyFollow(){
        enemyFollow = EnemyManager.Instance.FollowerEnemy;
		enemyFollow.Enable ();
		// The follower's Run coroutine is started on this component, not on the follower.
		StartCoroutine(enemyFollow.Run());
	}

	/// <summary>
	/// Rebuilds the list from EnemyManager for each race. Every enemy, the XL one included, is
	/// enabled at posStartEnemies, the parked point (0, 100, -100).
	/// </summary>
	private void InitEnemyRandom(){
		enemyRandom.Clear ();

        foreach (GameObject enemyObject in EnemyManager.Instance.GetAllRandomEnemies()) {
            ControllerEnemyRandom enemy = enemyObject.GetComponent<ControllerEnemyRandom>();
            enemyRandom.Add(enemy);
			enemy.EnableAt (posStartEnemies);
        }

        enemyRandomXL = EnemyManager.Instance.SpecialEnemy;
		enemyRandomXL.EnableAt (posStartEnemies);

		// XL spawn timing in UpdateEnemies counts from this moment.
		enemyXLtime = Time.time;
	}

	/// <summary>
	/// Used by SaveMe. It moves the enemies back to their parked points instead of enabling them
	/// again; StopRandomEnemies runs just before it.
	/// </summary>
	private void ResetEnemies(){
		
		enemyFollow.transform.position = new Vector3(100f, 1000f, 100f);
		enemyRandom.Clear ();

        foreach (GameObject enemyObject in EnemyManager.Instance.GetAllRandomEnemies()) {
            ControllerEnemyRandom enemy = enemyObject.GetComponent<ControllerEnemyRandom>();
            enemyRandom.Add(enemy);
			enemy.transform.position = posStartEnemies;
        }

        enemyRandomXL = EnemyManager.Instance.SpecialEnemy;
		enemyRandomXL.transform.position = posStartEnemies;
	}

	/// <summary>
	/// Adds to the owned count and writes the new total to disk at once. GotShield and
	/// GotFullMultiply below work the same way.
	/// </summary>
	public void GotImpulse(int amount){
		ShopCharacter.instance.SetImpulsesOwned(ShopCharacter.instance.GetImpulsesOwned() + amount);
		GameData.SaveImpulses (ShopCharacter.instance.GetImpulsesOwned());
		GameData.SaveToDisk ();
	}

	public void GotShield(int amount){
		ShopCharacter.instance.SetShieldsOwned(ShopCharacter.instance.GetShieldsOwned() + amount);
		GameData.SaveShields (ShopCharacter.instance.GetShieldsOwned());
		GameData.SaveToDisk ();
	}

	public void GotFullMultiply(int amount){
		ShopCharacter.instance.SetFullMultiplysOwned(ShopCharacter.instance.GetFullMultiplysOwned() + amount);
		GameData.SaveFullMultiplys (ShopCharacter.instance.GetFullMultiplysOwned());
		GameData.SaveToDisk ();
	}

	/// <summary>
	/// Checks the same flags again, plus PlayerIsRunning. So nothing advances while paused, with no
	/// life left, before pattern loading ends, or after ResetGame clears isPlaying.
	/// </summary>
	private void UpdateGame(){

		if (updateGame && gameplay && PlayerIsRunning()) {
			if (!enemyRandInitialized && EnemyManager.Instance.MaxRandomEnemies > 0 && instance.raceTime > initEnemyRandomTime){
				// During the tutorial, random enemies wait until the step reaches "enemy" and one
				// second has passed since the last step was done.
				if (!IsDoingTutorial() || (tutorialStep >= GetTutorialStepInd("enemy") && raceTime - tutorialStepDoneTime > 1.0f)){
					InitEnemyRandom();
					enemyRandInitialized = true;
				}
			}

			TutorialUpdateGUI ();

            // No distance or score is gained while the tutorial runs.
            if (!IsDoingTutorial())
            {
                UpdateDistance();
            }
            
			UpdateSpeed ();
			UpdateEnemies ();
			UpdateParticles ();
		}
	}

		
	/// <summary>
	/// Example: mission reward 1, full multiply active with raceMultiplyValue 1 gives 2, and
	/// multiply active with multiplyValue 2 gives 4. At speed 10 and a 0.02 s frame, that adds 0.8.
	/// The multiply effect scales the full-multiply bonus too, because it is applied after it.
	/// </summary>
	private void UpdateDistance(){
		float scoreMultiply = Missions.instance.GetScoreMultiplyReward();
		if (instance.GetPlayerController().IsFullMultiplyActive ()){
			scoreMultiply += instance.raceMultiplyValue;
		}
		if (instance.GetPlayerController().IsMultiplyActive ()){
			scoreMultiply *= GameAttribute.gameAttribute.multiplyValue;
		}
		float dist = GameAttribute.gameAttribute.speed * Time.deltaTime * scoreMultiply;

		// A frame that would reach scoreMax adds nothing, not even a partial amount, and the
		// missions get nothing either.
		if (GameAttribute.gameAttribute.distance + dist < scoreMax) {
			GameAttribute.gameAttribute.distance += dist;
			Missions.instance.AddDistance(dist);
		}
		// Scanning starts at the saved achievement index. Each threshold crossed while the platform
		// is authenticated is unlocked and saves i + 1, so already-unlocked achievements are skipped
		// in later frames; one crossed while not authenticated is unlocked on a later crossing.
		for(int i = GameData.LoadPlayerAchievements(); i < AppEventHandler.AchievementPoints.Length; ++i) {
			if(GameAttribute.gameAttribute.distance >= AppEventHandler.AchievementPoints[i]) {
				if(AppEventHandler.IsPlayerGameCenterAuthenticated()) {
					Bridge.UnlockAchievement(AppEventHandler.Achievements[i]);
					GameData.SavePlayerAchievements(i + 1);
				}
			}
		}
		// Flips on every call, so it tracks whether UpdateDistance ran an odd or even number of
		// times.
		wasUpdatedLastFrame = !wasUpdatedLastFrame;
	}

	/// <summary>
	/// distanceCheck counts distance without score multipliers. With the defaults, the speed rises
	/// by 0.1 every 20 units. At speed 10 that is every 2 seconds, until 20 is reached.
	/// </summary>
	private void UpdateSpeed(){
		distanceCheck += GameAttribute.gameAttribute.speed * Time.deltaTime;
		if (distanceCheck >= speedAddEveryDistance){
			// The increase is skipped while GameAttribute reports a side hit not yet recovered, or
			// during the tutorial. The distance counter is still reset, so that step is lost, not
			// delayed.
			if (GameAttribute.gameAttribute.speed + speedAdd <= speedMax && GameAttribute.gameAttribute.SideHitRestored () && !IsDoingTutorial()){
				GameAttribute.gameAttribute.speed += speedAdd;
				countAddSpeed++;
			}
			// Speed at or above the cap is pulled back to speedMax, except while a sprint is
			// active, which may keep the speed above the cap.
			if (GameAttribute.gameAttribute.speed >= speedMax && !instance.GetPlayerController ().IsSprintActive ()){
				GameAttribute.gameAttribute.speed = speedMax;
			}

			// Any distance past the threshold is dropped, not carried into the next step.
			distanceCheck = 0;
		}
	}

	/// <summary>
	/// At most one spawn attempt per frame. An attempt needs 2 seconds since the last successful
	/// spawn and passes a newEnemyOdds percent roll (85 by default).
	/// </summary>
	private void UpdateEnemies(){
		// Do not update enemies if the boss is on the screen
		if (BossManager.Instance.BossHasAppeared) {
			return;
		}

		if (enemyRandInitialized && instance.raceTime > initEnemyRandomTime + 0.1f){
			if (Time.time - newEnemyTime > 2){
				if (Random.Range(0, 100) < newEnemyOdds){
					// During the tutorial, an enemy runs only while the police hit count still
					// equals the value recorded when the tutorial started, and only until one has
					// run.
					if (!instance.IsDoingTutorial() || (Missions.Instance.PoliceHits == policeHitsBeforeTutorialStart && !tutorialPoliceInitialized)){

						int i = 0;
						bool enemyRun = false;

						// Growth phase. Each time raceTime passes moreEnemiesTime, one more enemy
						// is allowed. With the two default entries, 1 becomes 2 after 70 to 90 s,
						// and 2 becomes 3 after the next threshold of 120 to 150 s, if
						// EnemyManager allows that many.
						if (numEnemies <= moreEnemiesTimeMin.Length && numEnemies < EnemyManager.Instance.MaxRandomEnemies && !enemyWaves){
							if (raceTime > moreEnemiesTime){
                                if (numEnemies < moreEnemiesTimeMin.Length) {
								    moreEnemiesTime = Random.Range(moreEnemiesTimeMin[numEnemies], moreEnemiesTimeMax[numEnemies]);
                                }
								numEnemies++;
							}
						} else {
							// Wave phase, entered once the count goes past the arrays or reaches
							// MaxRandomEnemies. enemyWaves is never cleared during a race, so the
							// growth phase does not come back.
							if (!enemyWaves) {
								enemyWaves = true;
								waveEnemiesTime = raceTime + Random.Range (waveEnemiesDurationMin, waveEnemiesDurationMax);
							}
							if (raceTime > waveEnemiesTime) {
                                // At the maximum, the count drops by one for half as long (22.5 to
                                // 30 s by default), then rises again for 45 to 60 s. It keeps
                                // switching between max - 1 and max.
                                if (numEnemies >= EnemyManager.Instance.MaxRandomEnemies) {
									numEnemies = EnemyManager.Instance.MaxRandomEnemies - 1;
									waveEnemiesTime = raceTime + Random.Range (waveEnemiesDurationMin / 2, waveEnemiesDurationMax / 2);
								} else {
									numEnemies++;
									waveEnemiesTime = raceTime + Random.Range (waveEnemiesDurationMin, waveEnemiesDurationMax);
								}
							}
						}
                        
                        // The XL enemy is forced once enemyXLtimeMax (60 s) has passed since its
                        // last run or since it was enabled. Between 45 and 60 s it gets a 5
                        // percent chance on each attempt. If it runs, the regular loop below is
                        // skipped for this attempt.
                        if (Time.time - enemyXLtime > enemyXLtimeMax || (Time.time - enemyXLtime > enemyXLtimeMin && Random.Range(0, 100) < enemyXLodds)){
							if (enemyRandomXL.isAvailable()){
								if (enemyRandomXL.Run()){
									enemyRun = true;
									newEnemyTime = Time.time;
									enemyXLtime = Time.time;
								}
							}
						}
						
						// Tries the first numEnemies entries in list order. The first one that is
						// available and whose Run succeeds is the only enemy started.
						for (; i < numEnemies && !enemyRun; i++){
							var enemy = enemyRandom[i];
							if (enemy.isAvailable()){
								if (enemy.Run()){
									tutorialPoliceInitialized = true;
									enemyRun = true;
									newEnemyTime = Time.time;
								}
							}
						}
					}
				}
			}
		}
	}

	private void UpdateParticles(){
		cloudParticles.transform.position = new Vector3 (cloudParticles.transform.position.x,
														cloudParticles.transform.position.y,
														CameraFollow.instance.transform.position.z + 90.0f);
	}

	public void SetWaitTimeSaveMe(){
		// Stores an absolute deadline three seconds ahead by default. Update pushes it later while
		// the countdown is paused.
		waitTimeSM = Time.time + saveMeTime;
	}

	public float GetWaitTimeSaveMe(){
		return this.waitTimeSM;
	}

	public void ResetSaveMe(){
		waitTimeSM = 0;
		pauseSaveMe = false;
		SoundManager.Instance.Stop ("SaveMe");
	}

	public void PauseSaveMeCountDown(){
		pauseSaveMe = true;
		SoundManager.Instance.Pause ("SaveMe");
	}

	public void ResumeSaveMeCountDown(){
		pauseSaveMe = false;
		SoundManager.Instance.Play ("SaveMe");
	}

	/// <summary>
	/// Revives the player. During the tutorial it restarts the tutorial from step 0 and skips the
	/// charge and mission bookkeeping. The first save-me ever is free and stored; later ones
	/// increase saveMeCount, which sets the cost.
	/// </summary>
	public void SaveMe(){
		instance.GetPlayerController ().StopCoroutine ("Dead");

        if (this.IsDoingTutorial()) {
            TutorialInit();
        } else {
            GUIController.instance.EnablePauseBtt();

            if (!saveMeUsed) {
                saveMeUsed = true;
                GameData.SaveUsedSaveMe(true);
                GameData.SaveToDisk();
            }
            else {
                GameAttribute.gameAttribute.saveMeCount++;
            }

            Missions.Instance.OnPlayerUsesSaveMe();

            SoundManager.Instance.Play("BuyClick");
        }

		GameAttribute.gameAttribute.ResetAttributesSaveMe ();
		GameAttribute.gameAttribute.ResetSceneElements ();
		CameraFollow.instance.Reset ();
		// Enemies are stopped before ResetEnemies moves them, and the speed is restored without
		// active effects before the player's animation and input are started again.
		StopRandomEnemies ();
		ResetEnemies ();
		GameAttribute.gameAttribute.ResetController ();
		GameAttribute.gameAttribute.speed = GameAttribute.gameAttribute.GetSpeedWithoutEffects ();
		instance.GetPlayerController ().UpdateAnimationSpeed (1.0f);
		instance.GetPlayerController ().EnableUpdateAction ();
		instance.GetPlayerController ().StartCoroutine (instance.GetPlayerController ().Flashing ());
		instance.GetPlayerController ().GetAnimatorController ().CharacterRun ();
		GetEnemyFollowController ().TurnPoliceLightsOff ();
		GetEnemyFollowController ().EnableUpdateAction ();

        if (this.OnPlayerUsedSaveMe != null) {
            this.OnPlayerUsedSaveMe();
        }

        GUIController.instance.ShowConsumiblesBtt();
    }

	/// <summary>
	/// Returns 0 until the first save-me ever has been used, a flag that stays saved across
	/// sessions. After that it returns saveMeCount + 1, so the cost rises by one with each paid
	/// use.
	/// </summary>
	public int GetSaveMeCost(){
        if (saveMeUsed) {
		    return GameAttribute.gameAttribute.saveMeCount + 1;
        }
        return 0;
	}

	/// <summary>
	/// Ends the race from the player's side. Clearing isPlaying stops UpdateGame through
	/// PlayerIsOnGameplay, but the gameplay flags themselves are cleared only by EndPlaying. The
	/// race is saved to disk before the GUI end-race coroutine starts.
	/// </summary>
	public void ResetGame(){
		if (OnGameFinished != null){
			OnGameFinished();
		}

		player.ResetImpulses();

		GameAttribute.gameAttribute.isPlaying = false;
		SettingMaterial.instance.ResetCurve ();
		GetPlayerController().StopAllCoroutines();
		GetPlayerController().enabled = false;

		GameData.SaveRace ();
		GameData.SaveToDisk ();
		GUIController.instance.StartCoroutine (GUIController.instance.EndRace ());

		pauseSaveMe = false;
		AppEventHandler.UpdateAddRaces ();
		GameData.DisableFirstTimeUseBehaviourIfNecessary ();
	}

	/// <summary>
	/// Switches after every shown ad, so static and video ads alternate. It is not saved, so each
	/// session begins with a static ad.
	/// </summary>
	private bool isVideoAd = false;
	public IEnumerator OnScorePanelOpened(){

		// Shows an ad only on iPhone or Android, once the race counter reaches RacesBetweenAds,
		// and only if noAds is not set. Both counters are reset after showing.
		if (AppEventHandler.GetAddRaces () >= AppEventHandler.RacesBetweenAds) {
			if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android) {
				if (!instance.noAds) {

					if (Time.timeScale == 0) {
						yield return new WaitForFixedUpdate ();
					}
					// WaitForSeconds counts scaled time, so this half-second delay passes only
					// while timeScale is not zero.
					yield return new WaitForSeconds (0.5f);

					if (Time.timeScale == 0) {
						yield return new WaitForFixedUpdate ();
					}
					if (!isVideoAd) {
						Bridge.showHZInterstitialAd ("score-menu");
						Bridge.logEventGoogleAnalytics ("Ads", "Show Static", "score-menu");
					} else {
						Bridge.showHZVideoAd ("score-menu");
						Bridge.logEventGoogleAnalytics ("Ads", "Show Video", "score-menu");
					}

					AppEventHandler.ResetAdvertisingTimer ();
					AppEventHandler.ResetAddRaces ();
					isVideoAd = !isVideoAd;
				}
			}
		}
	}

	public void DisableEnemies(){
		// The follower is null until a race has run InitEnemyFollow, so EndPlaying can be called
		// before any race.
		if (GetEnemyFollowController () != null) {
			GetEnemyFollowController ().Disable ();
		}
		DisableRandomEnemies();
	}

	public void DisableRandomEnemies(){
		for (int i = 0; i < enemyRandom.Count; i++){
			enemyRandom[i].Disable ();
		}
		if (enemyRandomXL != null) {
			enemyRandomXL.Disable ();
		}
	}

    /// <summary>
    /// Returns a new list each call, with running random enemies in list order and the XL enemy
    /// last. Changes to it do not affect the stored enemies.
    /// </summary>
    public List<Controller> GetActiveEnemies() {
        List<Controller> activeEnemies = new List<Controller>();
        foreach (ControllerEnemyRandom enemy in this.enemyRandom) {
            if (enemy.IsRunning()) {
                activeEnemies.Add(enemy);
            }
        }
        if (this.enemyRandomXL.IsRunning()) {
            activeEnemies.Add(this.enemyRandomXL);
        }
        return activeEnemies;
    }

	public void StopRandomEnemies(){
		for (int i = 0; i < enemyRandom.Count; i++){
			enemyRandom[i].Stop(Constants.VectorZero);
		}
		enemyRandomXL.Stop (Constants.VectorZero);	
	}

	public List<ControllerEnemyRandom> GetEnemyRandomController(){
		return enemyRandom;
	}

	public ControllerEnemyRandom GetEnemyRandomControllerXL(){
		return enemyRandomXL;
	}

	public ControllerEnemyFollow GetEnemyFollowController(){
		return enemyFollow;
	}

	public Controller GetPlayerController(){
		return player;
	}

	/// <summary>
	/// A tutorial step from the Inspector. Its id is matched against the fixed strings "left",
	/// "right", "nitro", "jump", "enemy" and "shield". The done flag is private, so it is not
	/// serialized, and TutorialInit clears it.
	/// </summary>
	[System.Serializable]
	public class TutorialStep{
		public string id_NeverChange;
		public GameObject gui;
		public string text;
		private bool done;

		public string GetId(){
			return id_NeverChange;
		}

		public void SetDone(bool done){
			this.done = done;
		}

		public bool IsDone(){
			return done;
		}
	}
	[Space(10)]
	[Header ("------ TUTORIAL ------")]
	private bool tutorial;
	/// <summary>
	/// raceTime when the last step was done. The GUI waits 0.5 s after it, and random enemies wait
	/// 1 s.
	/// </summary>
	private float tutorialStepDoneTime;
	[HideInInspector]
	public int tutorialStep;
	public TutorialStep[] tutorialSteps;
	private float tutorialBlinkCont;
	/// <summary>
	/// Blink state for the "nitro" hint: shown while true, hidden while false, with
	/// tutorialBlinkCont timing the switch.
	/// </summary>
	private bool tutorialBlink = true;
	public GameObject tutorialColliders;
	/// <summary>
	/// Set only by PassFirstStep and PassSecondStep. TutorialStepDone ignores completions of steps
	/// 0 and 1 until the matching flag is set.
	/// </summary>
	private bool inStep1;
	private bool inStep2;
	[HideInInspector]
	public int tutorialGUIoffset = 350;
    /// <summary>
    /// Saved police hit total at tutorial start. UpdateEnemies lets an enemy run only while the
    /// current count still equals it.
    /// </summary>
    private int policeHitsBeforeTutorialStart;
    private bool tutorialPoliceInitialized = false;

	/// <summary>
	/// Runs at every StartPlaying and on a save-me during the tutorial. Every step is reset, all
	/// hints hidden and the tutorial colliders enabled. With no tutorial, the colliders are
	/// disabled instead.
	/// </summary>
	public void TutorialInit(){
		if (tutorial) { 
            OnTutorialStart();
            policeHitsBeforeTutorialStart = GameData.LoadTotalPoliceHits();
            GUIController.instance.EnableTutorial ();
			GUIController.instance.DisableTutorialBack ();
			GUIController.instance.DisableTutorialText ();
			tutorialStep = 0;
			tutorialStepDoneTime = 0;
            tutorialPoliceInitialized = false;

            foreach (TutorialStep step in tutorialSteps){
				step.SetDone (false);
				if (step.gui != null) {
					step.gui.SetActive (false);
				}
			}

			inStep1 = false;
			inStep2 = false;
			foreach (Transform collider in tutorialColliders.transform){
				collider.gameObject.SetActive (true);
			}
		} else {
			tutorialStep = 9999999;
			GUIController.instance.DisableTutorial ();
			foreach (Transform collider in tutorialColliders.transform){
				collider.gameObject.SetActive (false);
			}

			Bridge.logEventGoogleAnalytics ("Game", "Level1", "Start");
		}
	}

	public void TutorialHide(){
		foreach (TutorialStep step in tutorialSteps){
			if (step.gui != null) {
				step.gui.SetActive (false);
			}
		}

		GUIController.instance.DisableTutorialBack ();
		GUIController.instance.DisableTutorialText ();
	}

	/// <summary>
	/// Goes through the steps in array order. Done steps are hidden, the first step not done is
	/// drawn by TutorialGUIStep, and later steps are hidden.
	/// </summary>
	private void TutorialUpdateGUI(){
		if (tutorialStep < tutorialSteps.Length) {
			bool stepShown = false;
			foreach (TutorialStep step in tutorialSteps) {

				// While the player already stands in the target lane of the current step (left for
				// step 0, middle or right for step 1), every hint is hidden and the panel and text
				// are turned off.
				if (step.IsDone () || IsInCorrectTutorialLane()) {
					if (step.gui != null) {
						step.gui.SetActive (false);
					}
				} else {
					if (stepShown){
						if (step.gui != null) {
							step.gui.SetActive (false);
						}
					} else {
						// A step with no gui object gets its panel and text turned off here. The
						// branches in TutorialGUIStep that would turn them back on all need a gui
						// object.
						if (step.gui == null) {
                            GUIController.Instance.DisableTutorialBack ();
							GUIController.instance.DisableTutorialText ();
						}
						stepShown = true;

						TutorialGUIStep (step);
					}
				}
			}

			if (!stepShown) {
                GUIController.instance.DisableTutorialBack ();
				GUIController.instance.DisableTutorialText ();
			}
		} else {
			GUIController.instance.DisableTutorialBack ();
			GUIController.instance.DisableTutorialText ();
		}
	}

	private bool IsInCorrectTutorialLane(){
		if (tutorialStep == 0 && player.GetPositionStand () == Controller.Position.Left) {
			return true;
		} else if (tutorialStep == 1) {
			if (player.GetPositionStand () == Controller.Position.Middle || player.GetPositionStand () == Controller.Position.Right) {
				return true;
			}
		}
		return false;
	}
		
	/// <summary>
	/// Draws one step's hint each frame. "enemy" waits for the first random enemy to be running and
	/// not yet reaching the player, and input is blocked until then. Other steps except "shield"
	/// appear 0.5 s after the previous step. The "shield" step is not handled here.
	/// </summary>
	private void TutorialGUIStep(TutorialStep step){
		bool animGoingLeftOrRight = false;
		int animDirection = -1;
		bool blink = false;

		if (step.GetId () == "enemy") {
			if (enemyRandInitialized && enemyRandom[0].IsRunning () && !enemyRandom[0].IsReachingPlayer() && step.gui != null){
				player.EnableInput ();
				UISprite sprite = step.gui.GetComponent<UISprite>();
				// An enemy to the right of the player shows a flipped sprite sliding right.
				// Otherwise it slides left.
				if (enemyRandom[0].transform.position.x > GetPlayerController().transform.position.x){
					if (!step.gui.activeSelf) {
						sprite.leftAnchor.absolute = -tutorialGUIoffset;
						sprite.rightAnchor.absolute = -tutorialGUIoffset + sprite.width;
					}
					sprite.flip = UIBasicSprite.Flip.Horizontally;
					animDirection = 1;
				} else {
					if (!step.gui.activeSelf) {
						sprite.leftAnchor.absolute = tutorialGUIoffset - sprite.width;
						sprite.rightAnchor.absolute = tutorialGUIoffset;
					}
					sprite.flip = UIBasicSprite.Flip.Nothing;
					animDirection = -1;
				}
				step.gui.SetActive (true);
				GUIController.instance.EnableTutorialBack ();
				GUIController.instance.EnableTutorialText (step.text);
				animGoingLeftOrRight = true;
			} else {
				player.BlockInput ();
				if (step.gui != null) {
					step.gui.SetActive (false);
				}
				GUIController.instance.DisableTutorialBack ();
				GUIController.instance.DisableTutorialText ();
			}
		} else if (step.GetId () != "shield") {
			if (instance.raceTime - tutorialStepDoneTime > 0.5f && step.gui != null){
				UISprite sprite = step.gui.GetComponent<UISprite>();

				if (step.GetId () == "left"){
					if (!step.gui.activeSelf) {
						sprite.leftAnchor.absolute = tutorialGUIoffset - sprite.width;
						sprite.rightAnchor.absolute = tutorialGUIoffset;
					}
					animDirection = -1;
					animGoingLeftOrRight = true;
				} else if (step.GetId () == "right"){
					if (!step.gui.activeSelf) {
						sprite.leftAnchor.absolute = -tutorialGUIoffset;
						sprite.rightAnchor.absolute = -tutorialGUIoffset + sprite.width;
					}
					animDirection = 1;
					animGoingLeftOrRight = true;
				} else if (step.GetId () == "nitro"){
					blink = true;
				} else if (step.GetId () == "jump"){
					animDirection = 0;
					animGoingLeftOrRight = true;
				}
				step.gui.SetActive (true);
				GUIController.instance.EnableTutorialBack ();
				GUIController.instance.EnableTutorialText (step.text);
			} else {
				GUIController.instance.DisableTutorialBack ();
				GUIController.instance.DisableTutorialText ();
			}
		}

		if (animGoingLeftOrRight && step.gui != null) {
			UISprite sprite = step.gui.GetComponent<UISprite>();
			// Moves 5 units per frame. With offset 350 and width 100, a left slide starts at
			// anchors 250..350 and jumps back once the left anchor passes -350. The right slide
			// mirrors this.
			if (animDirection == -1){
				if (sprite.leftAnchor.absolute < -tutorialGUIoffset) {
					sprite.leftAnchor.absolute = tutorialGUIoffset - sprite.width;
					sprite.rightAnchor.absolute = tutorialGUIoffset;
				} else {
					sprite.leftAnchor.absolute -= 5;
					sprite.rightAnchor.absolute -= 5;
				}
			} else if (animDirection == 1){
				if (sprite.leftAnchor.absolute > tutorialGUIoffset - sprite.width) {
					sprite.leftAnchor.absolute = -tutorialGUIoffset;
					sprite.rightAnchor.absolute = -tutorialGUIoffset + sprite.width;
				} else {
					sprite.leftAnchor.absolute += 5;
					sprite.rightAnchor.absolute += 5;
				}
			} else if (animDirection == 0){
				if (sprite.bottomAnchor.absolute > -95) {
					sprite.bottomAnchor.absolute = -tutorialGUIoffset + 140;
					sprite.topAnchor.absolute = -tutorialGUIoffset + 160 + sprite.width;
				} else {
					sprite.bottomAnchor.absolute += 2;
					sprite.topAnchor.absolute += 2;
				}
			}
		}

		// The counter rises 0.08 per frame while shown and falls 0.2 per frame while hidden. That
		// gives roughly 14 frames on and 7 frames off.
		if (blink && step.gui != null) {
			if (tutorialBlink) {
				step.gui.SetActive (true);
				if (tutorialBlinkCont < 1){
					tutorialBlinkCont += 0.08f;
				} else {
					tutorialBlink = false;
				}
			} else {
				step.gui.SetActive (false);
				if (tutorialBlinkCont > 0){
					tutorialBlinkCont -= 0.2f;
				} else {
					tutorialBlink = true;
				}
			}
		}
	}

	/// <summary>
	/// Steps must be done in array order. Scanning from the start, the first step not done must
	/// match idStepDone, or the call is ignored. Input is enabled again even when the call is
	/// ignored.
	/// </summary>
	public void TutorialStepDone(string idStepDone, string label) {
		player.EnableInput ();
		if (tutorialStep < tutorialSteps.Length) {
			for (int index = 0; index < tutorialSteps.Length; index++) {
				if (tutorialSteps[index].GetId () == idStepDone && !tutorialSteps[index].IsDone ()) {
					if (tutorialStep == 0 && !inStep1 || tutorialStep == 1 && !inStep2) {
						return;
					}
					tutorialSteps[index].SetDone (true);
					// Sets the next step index. When this passes the last step, EndTutorial is
					// started below.
					tutorialStep = index + 1;
					tutorialStepDoneTime = instance.raceTime;
					Bridge.logEventGoogleAnalytics ("Tutorial", "Step" + tutorialStep, label);
					break;
				} else if (tutorialSteps[index].GetId () != idStepDone && !tutorialSteps[index].IsDone ()) {
					return;
				}
			}

			if (tutorialStep >= tutorialSteps.Length){
				StartCoroutine ("EndTutorial");
			}
		}
	}
	/// <summary>
	/// Hides every hint and waits 5 s of scaled time, then keeps waiting while the game is paused.
	/// Only then does it save the tutorial and first-play flags as done and notify the pattern
	/// system, the GUI and subscribers.
	/// </summary>
	public IEnumerator EndTutorial(){

		foreach (TutorialStep step in tutorialSteps){
			if (step.gui != null) {
				step.gui.SetActive (false);
			}
		}

		if (Time.timeScale == 0) {
			yield return new WaitForFixedUpdate ();
		}

		yield return new WaitForSeconds (5.0f);

		if (Time.timeScale == 0) {
			yield return new WaitForFixedUpdate ();
		}

		while (GameAttribute.gameAttribute.pause){
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			} else {
				yield return 0;
			}
		}

		tutorial = false;
		GameData.SaveTutorial (false);
		GameData.SaveFirstPlay (false);
		GameData.SaveToDisk ();
		PatternSystem.instance.TutorialDone ();
		GUIController.instance.OnTutorialFinished ();
		if (OnTutorialFinished != null) {
			OnTutorialFinished ();
		}

		Bridge.logEventGoogleAnalytics ("Game", "Level1", "Start_ftue");
	}

	/// <summary>
	/// Linear search by id. Returns -1 if no step has that id.
	/// </summary>
	public int GetTutorialStepInd(string id){
		int i = 0;
		for (; i < tutorialSteps.Length && tutorialSteps [i].id_NeverChange != id; i++);
		return i < tutorialSteps.Length ? i : -1;
	}

	/// <summary>
	/// Allows step 0 to count, then reports it as done. PassSecondStep does the same for step 1.
	/// </summary>
	public void PassFirstStep() {
		inStep1 = true;
        instance.TutorialStepDone ("left", "SlideLeft");
    }

	public void PassSecondStep (){
		inStep2 = true;
        instance.TutorialStepDone ("right", "SlideRightx2");
    }

	public bool IsSecondStepPassed(){
		return inStep2;
	}

	/// <summary>
	/// Sets the flag and stores it, so the next race's TutorialInit starts the tutorial again.
	/// </summary>
	public void TutorialReset(){
		tutorial = true;
		GameData.SaveTutorial (true);
	}

	public bool Tutorial {
		get {
			return tutorial;
		}
		set {
			this.tutorial = value;
		}
	}

	public bool IsDoingTutorial(){
		return tutorial;
	}

    public bool IsPlaying() {
        return this.gameplay;
    }
	/// <summary>
	/// Example: 25 speed increases of 0.1 give a total rise of 2.5.
	/// </summary>
	public float GetSpeedTotalInc(){
		return this.speedAdd * this.countAddSpeed;
	}
	public float GetLeftLaneX(){
		return -1.8f;
	}
	public float GetMiddleLaneX(){
		return 0f;
	}
	public float GetRightLaneX(){
		return 1.8f;
	}
	public float GetSizeLaneX(){
		return LanePosition.LaneSize;
	}

	/// <summary>
	/// Four x borders framing the three lanes, starting half a lane left of the left lane's centre.
	/// With a lane size of 1.8 they would be -2.7, -0.9, 0.9 and 2.7.
	/// </summary>
	private void InitCrossBorders(){
		crossBorders = new float[4];
		crossBorders [0] = GetLeftLaneX () - GetSizeLaneX () / 2f;
		crossBorders [1] = crossBorders [0] + GetSizeLaneX ();
		crossBorders [2] = crossBorders [1] + GetSizeLaneX ();
		crossBorders [3] = crossBorders [2] + GetSizeLaneX ();
	}

	public float[] GetCrossBorders(){
		return crossBorders;
	}

	public float GetEnemyFollowDistance() {
		return enemyFollowDistance;
	}

	/// <summary>
	/// Intro sequence. It waits one frame and starts the menu animations. At 40 percent of the
	/// camera's "Ini" clip it moves the follower forward until it is within 8 units of the player.
	/// Until the clip ends it moves both vehicles together, then starts the camera and waits for it
	/// to face forward before StartPlaying.
	/// </summary>
	public IEnumerator Play(){
		// While timeScale is zero, Time.time does not advance, so the time-based loops below keep
		// waiting.
		if (Time.timeScale == 0) {
			yield return new WaitForFixedUpdate ();
		} else {
			yield return 0;
		}

		SettingMaterial.instance.SnowMoving ();
		SettingMaterial.instance.StartCoroutine (SettingMaterial.instance.SmoothStartWeather ());
		GUIController.instance.StartPlaying ();
		MainMenuSceneController.Instance.StartAnimation ();
		SoundManager.Instance.Play ("Bank");

		float animIniTime = Time.time;
		float animLength = CameraFollow.instance.transform.GetComponent<Animation>().GetClip("Ini").length;
		float delta = 0.017f;
		VehicleData[] vehicles = PurchasesManager.Instance.Vehicles;

		while (Time.time - animIniTime < animLength / 2.5f) {
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			} else {
				yield return 0;
			}
		}

		MainMenuSceneController.Instance.StartEnemyAnimation ();

		GameObject playerVehicle = vehicles [ShopCharacter.instance.GetSelectedCar ()].Vehicle;
		GameObject enemyVehicle = EnemyManager.Instance.FollowerEnemy.gameObject;
		// A fixed distance per frame, not scaled by frame time. With a starterSpeed of 10 it would
		// be 0.17 units.
		float step = delta * GameAttribute.gameAttribute.starterSpeed;
		float maxGap = 8f;

		playerVehicle.GetComponent<Controller>().EnablePilot ();
		MainMenuSceneController.Instance.DisableSkinDommy ();

		while (Mathf.Abs (playerVehicle.transform.position.z - enemyVehicle.transform.position.z) > maxGap) {
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			} else {
				yield return 0;
			}
			enemyVehicle.transform.position += new Vector3 (0f, 0f, step);
		}

		MainMenuSceneController.Instance.AnimationRace (ShopCharacter.instance.GetSelectedCar ());

		while (Time.time - animIniTime < animLength - 0.01f) {
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			} else {
				yield return 0;
			}
			MoveIntroVehicles (playerVehicle, enemyVehicle, step, maxGap);
		}

		SoundManager.Instance.Play ("InitSkid");
		SoundManager.Instance.Play ("InitSkidBang");
		MainMenuSceneController.Instance.EndEnemyAnimation ();
		MainMenuSceneController.Instance.EndAnimation ();
		InitCamera ();

		while (!CameraFollow.instance.IsLookingForward ()) {
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			} else {
				yield return 0;
			}
			MoveIntroVehicles (playerVehicle, enemyVehicle, step, maxGap);
		}

		if (!tutorial) {
			GUIController.instance.EnablePauseBtt ();
			GUIController.instance.ShowConsumiblesBtt ();
		}

		StartPlaying ();
	}

	/// <summary>
	/// The enemy always moves one full step. While the gap is over half of maxGap, the player moves
	/// only part of a step. Example: gap 6 and maxGap 8 give ratio 0.25, so the enemy gains 0.75 of
	/// a step. Any gap over maxGap makes the ratio negative, and Lerp clamps that to zero.
	/// </summary>
	private void MoveIntroVehicles(GameObject playerVehicle, GameObject enemyVehicle, float step, float maxGap){
		float gap = Mathf.Abs (playerVehicle.transform.position.z - enemyVehicle.transform.position.z);
		if (gap > maxGap / 2f) {
			float ratio = (maxGap - gap) / maxGap;
			playerVehicle.transform.position += new Vector3 (0f, 0f, Mathf.Lerp (0f, step, ratio));
		} else {
			playerVehicle.transform.position += new Vector3 (0f, 0f, step);
		}
		enemyVehicle.transform.position += new Vector3 (0f, 0f, step);
	}

	public bool PlayerIsRunning(){
		return GameAttribute.gameAttribute.life > 0 && PlayerIsOnGameplay ();
	}

	public bool PlayerIsOnGameplay(){
		// True only when not paused, GameAttribute reports playing, and the pattern system has
		// finished loading.
		return !GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete ();
	}

	public void ResetFullMultiplyValue(){
		raceMultiplyValue = minfullMultiplyValue;
	}

	[Space(10)]
	[Header ("------ CROSS ------")]
	public CrossStop[] crossStops;
	/// <summary>
	/// Filled once by InitCrossBorders in Start and returned as the same array to every caller.
	/// </summary>
	private float[] crossBorders;

	[System.Serializable]
	public class CrossStop{
		public int[] stop = new int[2];
	}

	[Space(10)]
	[Header ("------ INSTANCE ------")]
    public static GameController instance;
    public static GameController Instance {
        get {
            return instance;
        }
    }

	[Space(10)]
	[Header ("------ ANIMATIONS ------")]
	public AnimationClip itemBwClip;
	public AnimationClip itemFwClip;

	[Space(10)]
	[Header ("------ PARTICLES ------")]
	public GameObject cloudParticles;
	public GameObject billParticles;
	public GameObject roadParticles;
	public GameObject newspaperParticles;
	public GameObject dustParticles;
	public GameObject rainParticles;
	public GameObject snowParticles;
	public GameObject lightningParticles;

	[Space(10)]
	[Header ("------ MODIFY DEVELOPMENT ------")]
	[SpaceAttribute] //Speed
	public float speedAddEveryDistance = 20.0f; 
	public float speedAdd = 0.1f;
	public float speedMax = 20f;
	public float speedLessSideHit = 2.7f;

	[SpaceAttribute] //Others
	public int shieldHits = 1;
	public int minfullMultiplyValue = 1;

	[Space(10)]
	[Header ("--- Game Depending ---")]
	[SpaceAttribute]
	public float saveMeTime = 3.0f;
	public float resumeTime = 3.0f; //in menu
	/// <summary>
	/// Distance cap. UpdateDistance drops any frame's gain that would reach it.
	/// </summary>
	public float scoreMax = 1000000000.0f;
	public int consumibleItemsMax = 9999;

	[Space(10)]
	[Header ("--- Distance ---")]
	[SpaceAttribute]
    public float scoreAddObs = 50.0f;
    public float scoreAddEnemy = 500.0f;
    public float scoreAddEnemyXL = 1000.0f;
    public float scoreAddItem = 100.0f;
	public float scoreAddRamp = 50.0f;
	public float scoreAddRampBus = 100.0f;
	public float scoreAddFall = 100.0f;

	[Space(10)]
	[Header ("--- Coins ---")]
	[SpaceAttribute]
	public int coinsAddEnemy = 10;
	public int coinsAddEnemyXL = 100;

	[Space(10)]
	[Header ("--- Start ---")]
	[SpaceAttribute]
	public Vector3 posStart = new Vector3 (0, 1.1f, 0);
	public Vector3 posStartSaveMe = new Vector3 (0, 1.1f, 14);
	/// <summary>
	/// Parked point where random enemies wait before they run and after a save-me reset.
	/// </summary>
	Vector3 posStartEnemies = new Vector3(0, 100, -100);
	public float enemyFollowDistanceDefault = 4f;
    public float enemyFollowDistanceSmall = 3.2f;

    [Space(10)]
	[Header ("--- Enemy Follow ---")]
	[SpaceAttribute]
	public float newEnemyOdds = 85;
	public float enemyXLtimeMin = 45f;
	public float enemyXLtimeMax = 60f;
	public float enemyXLodds = 5f;

	[Space(10)]
	[Header ("--- Enemy Random ---")]
	[SpaceAttribute]
	public float[] moreEnemiesTimeMin = new float[2] {70.0f, 120.0f};
	public float[] moreEnemiesTimeMax = new float[2] {90.0f, 150.0f};
	/// <summary>
	/// Time.time of the last enemy that ran. Spawn attempts need 2 seconds after it.
	/// </summary>
	private float newEnemyTime;
	private float enemyXLtime;
	private float moreEnemiesTime;
	private float waveEnemiesTime;
	private bool enemyWaves;
	/// <summary>
	/// How many of the first entries in enemyRandom UpdateEnemies may pick from.
	/// </summary>
	private int numEnemies;

	[Space(10)]
	[Header ("--- Waves of enemies ---")]
	[SpaceAttribute]
	public float waveEnemiesDurationMin = 45.0f; // maintain wave
	public float waveEnemiesDurationMax = 60.0f;
	public float enemyStayDuration = 1; // resting time between waves
	public float enemyStayTime = 60;

	[Space(10)]
	[Header ("--- Others ---")]
	[SpaceAttribute]
	public bool nearCrossStop = true;
	public float nearCrossDistBefore = 30.0f;
	public float nearCrossDistAfter;
	/// <summary>
	/// Race seconds before random enemies are enabled; spawning starts 0.1 s later.
	/// </summary>
	private float initEnemyRandomTime = 2f;
	private bool gameplay;
	private bool updateGame;
	private bool initialized;
	private float percentCount;
	private float distanceCheck;
	private bool enemyRandInitialized;
	/// <summary>
	/// Absolute save-me deadline from SetWaitTimeSaveMe. Update moves it later while pauseSaveMe is
	/// set.
	/// </summary>
	private float waitTimeSM;
	private bool pauseSaveMe;
	private bool wasUpdatedLastFrame;

	/// <summary>
	/// Each event starts with an empty handler, so invoking it never finds it null.
	/// </summary>
	public event System.Action OnPlayerUsedSaveMe = delegate { };
	public event System.Action OnPlay = delegate { };
	public event System.Action OnGameFinished = delegate { };
	public event System.Action OnTutorialStart = delegate { };
	public event System.Action OnTutorialFinished = delegate { };

	[Space(10)]
	[Header ("------ MISSIONS INTERVALS ------")]
	public float missionSymbolMinTime = 15.0f;
	public float magicBoxMinTime = 60.0f;
	public float magicBoxOdds = 4.0f;
	public float collectMinTime = 60.0f;
	public float collectOdds = 50.0f;
	public float billMinTime = 60.0f;
	public float billOdds = 50.0f;
	public float verticalObstacleMinTime = 15.0f;
	public float verticalObstacleIniTime = 60.0f;
	public float verticalObstacleMoreTime = 180.0f;
	public float verticalCoinsMinTime = 60.0f;
	public float verticalCoinsIniTime = 70.0f;

	[Space(10)]
	[Header ("------ INTERNAL ------")]
	[HideInInspector]
	public float raceTime;
	[HideInInspector]
	public int countAddSpeed;
	[HideInInspector]
	public Controller player;
	[HideInInspector]
	public ControllerEnemyFollow enemyFollow;
	[HideInInspector]
	public List<ControllerEnemyRandom> enemyRandom;
	[HideInInspector]
	public ControllerEnemyRandom enemyRandomXL;
	[HideInInspector]
	public float missionSymbolTime;
	[HideInInspector]
	public float magicBoxTime;
	[HideInInspector]
	public float collectTime;
	[HideInInspector]
	public int magicBoxCount;
	[HideInInspector]
	public float billTime;
	[HideInInspector]
	public float verticalObstacleTime;
	[HideInInspector]
	public float verticalCoinsTime;

	[HideInInspector]
	public bool firstPlay;
	[HideInInspector]
	public bool saveMeUsed;
	[HideInInspector]
	public bool coinsx2;
	[HideInInspector]
	public bool noAds;
	[HideInInspector]
	public int coinMultiplyValue = 1;
	[HideInInspector]
	public int billMultiplyValue = 1;
	/// <summary>
	/// Added to the score multiplier while full multiply is active. ResetFullMultiplyValue and
	/// Start set it back to minfullMultiplyValue.
	/// </summary>
	[HideInInspector]
	public int raceMultiplyValue = 1;
	[HideInInspector]
	public int raceShieldHits;
	[HideInInspector]
	public int raceTapTurbo;    
}
