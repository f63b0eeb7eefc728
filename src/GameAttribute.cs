/*
 * Holds the run's state on a scene object named GameSingleton. This covers starting and current
 * values for speed, life and side hits, play and pause flags, and score and coin totals. Init and
 * the reset methods restore these values and restart a side-hit countdown coroutine that raises
 * speed and stops the following enemy. Pause and Resume freeze or restore the player and enemy
 * animations and raise OnPauseStateChanged. ScoreAdd and AddCoins apply mission, sprint and item
 * multipliers before updating totals, Missions and the HUD.
 */
using UnityEngine;
using System.Collections;

public class GameAttribute : MonoBehaviour {
	public delegate void PauseStateChangedEventHandler();
	public event PauseStateChangedEventHandler OnPauseStateChanged;

	//Consultar instancia Singleton
	public static GameAttribute gameAttribute;
	/// <summary>
	/// If Awake has not yet run, the getter looks up the object named GameSingleton by name.
	/// </summary>
	public static GameAttribute Instance {
		get {
			if (gameAttribute == null){
				gameAttribute = GameObject.Find("GameSingleton").GetComponent<GameAttribute>();
			}
			return gameAttribute;
		}
	}	
	void Awake (){
		//Tomamos la instancia del Singleton (No se crea, ya existe)
		gameAttribute = this;
	}

	void Start () {
		// The first side-hit countdown is half the normal one, so the default 20 gives 10.
		starterFirstSideHitCounterReset = starterSideHitCounterReset / 2f;
	}

	#region Attributes and counters
	//Inicial values for the attributes
	public float starterSpeed = 5;
	public float starterLife = 1;
	public float starterSideHit = 1;
	public float sideHitMax = 2;
	public float starterSideHitCounterReset = 20;
	public float starterSideHitCounterSlow = 5;
	[HideInInspector] public float starterFirstSideHitCounterReset; //First sidehit time count ot spawn enemy
	
	//Values for the attributes
	public float speed = 5;
	[HideInInspector] public float distance; // num metros
	[HideInInspector] public int coin;
	public int bill; // pasta de verdad
	[HideInInspector] public float life = 3;
	[HideInInspector] public float sideHit = 2;
	[HideInInspector] public float sideHitCounterReset = 20;
	[HideInInspector] public float sideHitCounterSlow = 5;
	
	//State variables;
	[HideInInspector] public bool isPlaying;	
	[HideInInspector] public bool pause;
	[HideInInspector] public bool suspended;
	[HideInInspector] public bool ageless;
	[HideInInspector] public bool deleyDetect;

	[HideInInspector] public int multiplyValue;

	[HideInInspector] public int saveMeCount;

	[HideInInspector] public bool firstTimeHitCounter;
	private bool speedRestored;
	
	/// <summary>
	/// Sets the mission group and refreshes its HUD, clears pattern counters and resets attributes.
	/// Only then does it start the first side-hit countdown with no speed to restore.
	/// </summary>
	public void Init () {
		Missions.instance.SetMissionGroupRace (Missions.instance.GetMissionGroup ());
		GUIController.instance.UpdateInfoMissions (false);
		
		PatternSystem.instance.ResetCounters ();
        
		ResetAttributes ();
		
		StartSideHitCounter(0, true);
	}
	
	public void ActiveShakeCamera () {
		CameraFollow.instance.ActiveShake();
	}
	
	#region SideHit
	/// <summary>
	/// Starts the following enemy's Run coroutine on this component, picks how long the countdown
	/// lasts, then runs UpdateSideHitCounter.
	/// </summary>
	public void StartSideHitCounter (float restoreSpeed, bool firstTime)
	{
		firstTimeHitCounter = firstTime;

		StartCoroutine (GameController.instance.GetEnemyFollowController ().Run ());

		// The tutorial uses the current slow counter as the reset time. This is read before that
		// counter is reset below.
		if (GameController.instance.IsDoingTutorial())
			sideHitCounterReset = sideHitCounterSlow;
		else if (firstTime)
			sideHitCounterReset = starterFirstSideHitCounterReset;
		else
			sideHitCounterReset = starterSideHitCounterReset;
		
		sideHitCounterSlow = starterSideHitCounterSlow;
		StartCoroutine (UpdateSideHitCounter (restoreSpeed));
	}
	
	/// <summary>
	/// Counts both timers down only while playing and not paused. It ends when both timers have run
	/// out, life is gone, or sideHit equals sideHitMax.
	/// </summary>
	private IEnumerator UpdateSideHitCounter (float restoreSpeed) {
		speedRestored = false;

		while ((sideHitCounterReset>0 || sideHitCounterSlow>0) && life > 0 && !SideHitRestored())
		{
			/* * * * to synchronize tutorial fade out and start side hit * * * */
			if (!gameAttribute.pause && gameAttribute.isPlaying) {
				/* * * * * */
				sideHitCounterReset -= Time.deltaTime;
				sideHitCounterSlow -= Time.deltaTime;
			}
			
			// restoreSpeed is added once, when the slow timer first runs out.
			if (!speedRestored && sideHitCounterSlow <= 0){
				speed += restoreSpeed;
				speedRestored = true;
			}
			
			// At a time scale of zero it waits for fixed updates instead of frames.
			if (Time.timeScale == 0)
				yield return new WaitForFixedUpdate();
			else
				yield return null;
		}

		// Stopping the following enemy happens however the loop ended.
		GameController.instance.GetEnemyFollowController().Stop ();

		// An early restore of side hits still grants the speed bonus if it was not already given.
		if (SideHitRestored() && !speedRestored) {
			speed += restoreSpeed;
			speedRestored = true;
		}
	}
	
	//Restore one side hit
	public void RestoreSideHit () {
		sideHit = sideHitMax;
	}
	
	//Check is sideHit has been restored
	public bool SideHitRestored () {
		// This is an exact float comparison. With the defaults, starting at 1 against a max of 2,
		// it is false until RestoreSideHit runs.
		return sideHit == sideHitMax;
	}

	public bool SideHitSpeedRestored () {
		return speedRestored;
	}
	
	public bool StarterFirstSideHitDone () {
		// This becomes true once the race time passes the halved first countdown.
		return (GameController.instance.raceTime>starterFirstSideHitCounterReset);
	}
	#endregion
	
	//Pause Functions
	public void Pause () {
		// Pausing sets player and enemy animation speeds to zero and switches to pause music
		// before the flag and event change.
		GameController.instance.GetPlayerController ().Animation (0);
        GameController.instance.GetPlayerController ().particles.PauseNitro ();
		GameController.instance.GetEnemyFollowController ().Animation (0);
		foreach (ControllerEnemyRandom controller in GameController.instance.GetEnemyRandomController ()) {
			controller.Animation (0);	
		}
		GameController.instance.GetEnemyRandomControllerXL ().Animation (0);

		SoundManager.Instance.PlayPauseMusic();
		pause = true;
		if (OnPauseStateChanged != null)
			OnPauseStateChanged();
    }
	
	public void Resume () {
		// Resume restores each controller's own animation speed.
		AudioListener.volume = 1;
		GameController.instance.GetPlayerController ().Animation (GameController.instance.GetPlayerController ().GetAnimationSpeed ());
		GameController.instance.GetPlayerController ().particles.ResumeNitro ();
		GameController.instance.GetEnemyFollowController ().Animation (GameController.instance.GetEnemyFollowController ().GetAnimationSpeed ());
		foreach (ControllerEnemyRandom controller in GameController.instance.GetEnemyRandomController ()) {
			controller.Animation (controller.GetAnimationSpeed ());
		}
		GameController.instance.GetEnemyRandomControllerXL ().Animation (GameController.instance.GetEnemyRandomControllerXL ().GetAnimationSpeed ());

		SoundManager.Instance.StopPauseMusic();
        pause = false; 
		if (OnPauseStateChanged != null)
			OnPauseStateChanged();
    }
	#region ResetGame Functions
	//Reset Values functions
	public void Reset () {
		PatternSystem.instance.ResetCounters ();
		ResetSceneElements ();
		if (CameraFollow.instance != null) {
			CameraFollow.instance.Reset ();
		}
		ResetController ();
		if (GameController.instance.GetPlayerController () != null) {
			GameController.instance.GetPlayerController ().EndFullMultiply();
		}
		// StopAllCoroutines also ends the side-hit countdown and the enemy Run coroutine, since
		// both were started on this component.
		StopAllCoroutines ();
	}
	
	
	public void ResetAttributes () {
		speed = starterSpeed;
		distance = 0;
		coin = 0;
		bill = 0;
		// Life starts from starterLife, so the field default of 3 is overwritten on every reset.
		life = starterLife;
		saveMeCount = 0;
		sideHit = starterSideHit;
		sideHitCounterReset = starterSideHitCounterReset;
		sideHitCounterSlow = starterSideHitCounterSlow;
		
	    pause = false;
		suspended = false;
		deleyDetect = false;
		ageless = false;
		isPlaying = true;
		Missions.instance.ResetMissionAttributes ();
	}	
	
	/// <summary>
	/// Continue after death: life, side hits and flags restart, but speed, distance and coins carry
	/// over.
	/// </summary>
	public void ResetAttributesSaveMe () {
		life = starterLife;
		sideHit = starterSideHit;
		StartSideHitCounter (0, true);
		
		pause = false;
		suspended = false;
		deleyDetect = false;
		ageless = false;
		isPlaying = true;
		PatternSystem.instance.ResetCountersSaveMe ();
	}
	
	public void ResetSceneElements () {
		PatternSystem.instance.Reseted ();
	}
	
	public void ResetController () {
		if (GameController.instance.GetPlayerController () != null) {
			GameController.instance.GetPlayerController ().Reset ();
			GameController.instance.GetPlayerController().jumpTime=0;
			GameController.instance.GetPlayerController().magnetTime=0;
			GameController.instance.GetPlayerController().scoreMultiplyTime=0;
			GameController.instance.GetPlayerController().sprintTime=0;
			GameController.instance.GetPlayerController().DisablePhysics ();
			GameController.instance.GetPlayerController().particles.DisableAll();
			GameController.instance.GetPlayerController().GetAnimatorController().PlayerIdle();
		}
		if (GameController.instance.GetEnemyFollowController () != null) {
			GameController.instance.GetEnemyFollowController ().Reset ();
	    	GameController.instance.GetEnemyFollowController ().DisablePhysics ();
		}

		SoundManager.Instance.FadeOut ("Nitro", 0.5f);
	}
	#endregion
	
	//Speed functions
	public float GetSpeedWithoutEffects () {
		// Example: starter speed 5 plus a total increase of 3 gives 8, which a speedMax of 7 caps
		// at 7.
		float speedWithoutEffects = starterSpeed + GameController.instance.GetSpeedTotalInc ();
		if (speedWithoutEffects > GameController.instance.speedMax) {
			speedWithoutEffects = GameController.instance.speedMax;		
		}
		return speedWithoutEffects;
	}
	
	
	public void ScoreAdd (float addScore, string text) {
		//ON TUTORIAL, NO SUMAMOS DISTANCIA
		if (!GameController.instance.IsDoingTutorial()) {
			// Example: a reward of 2 with sprint multiplyValue 3 gives 6. An active item adds
			// raceMultiplyValue, say 2, for 8. An addScore of 10 then appends "80" to the text.
			int addScoreMultiplyReward = Missions.instance.GetScoreMultiplyReward ();
			
			//MULTPLY BY SPRINT
			if (GameController.instance.GetPlayerController().IsMultiplyActive())
				addScoreMultiplyReward = addScoreMultiplyReward * multiplyValue;
			//MULTPLY BY ITEM
			if (GameController.instance.GetPlayerController().IsFullMultiplyActive())
				addScoreMultiplyReward += GameController.instance.raceMultiplyValue;
			
			text = text + (addScore * addScoreMultiplyReward);
			float multipliedScore = addScore * addScoreMultiplyReward;
			
			//MAX SCORE
			if (distance + multipliedScore < GameController.instance.scoreMax ) {		
				// A score that would reach scoreMax is dropped whole, not clamped.
				distance += multipliedScore;
				Missions.instance.AddDistance (multipliedScore);
				
				GUIController.instance.TextAdd (text, false);
			}
		}
	}
	
	public void AddCoins (float coinAmount) {
		int coinMultiply = GameController.Instance.coinMultiplyValue;
		if (GameController.Instance.coinsx2)
			coinMultiply = coinMultiply * 2;
		
		// coinAmount is cast to int before multiplying, but Missions receives the unrounded
		// product. For example, 1.5 coins at multiplier 2 add 2 here and 3 to Missions.
		coin += (int)coinAmount * coinMultiply;
		
		Missions.Instance.AddCoins(coinAmount*coinMultiply);
		
		GUIController.instance.HighlightCoinIcon ();
	}
	#endregion

	public void SlowSpeedTutorial() {
		float minSpeed = 0f;
		float speedToSubstract = 0.5f;

		//Restar velocidad + speedToSubstract
		if (speed-speedToSubstract > minSpeed)
			speed -= speedToSubstract ;
		else {
			// Speed falls by 0.5 per call with a floor of 0, so 0.3 becomes 0.
			speed = minSpeed;
		}

	}

	public void NormalSpeedTutorial() {
		speed = starterSpeed;
	}
}
