/*
 * Drives one roaming enemy vehicle in a three-lane runner. Run places it 55 units ahead of the
 * player in a lane that is chosen at random, or set by the tutorial step. Each frame, UpdateAction
 * then steers it between lanes around obstacles and other characters (IAInput), sets its speed
 * while the player closes in (UpdateSpeed) and moves it. Stop, reached by a hit, by falling behind
 * the camera or by skidding to a halt after life runs out, turns off the lights and the update and
 * hands it to physics. GiveCoin flies the coin children to the player. EnableAt must run before
 * Run, because Run restores the coin transforms that EnableAt records.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ControllerEnemyRandom : Controller
{
	/// <summary>
	/// Read only in UseAbsorb, where it adds the extra XL particle effect once a coin reaches the
	/// player.
	/// </summary>
	public bool isEnemyRandomXL;
	/// <summary>
	/// When true, IAInput has a 5-in-1000 chance per call to try a lane change while still reaching
	/// the player; when false that chance is zero.
	/// </summary>
	public bool randomMoves;
	/// <summary>
	/// Coin objects this enemy carries. EnableAt records their starting local transforms once, Run
	/// restores them and UseAbsorb flies each one to the player and hides it.
	/// </summary>
	public GameObject[] giveCoin;

	/// <summary>
	/// Forward look-ahead for obstacles in the current lane. Divided by 1.5, it is also the
	/// clear-gap threshold for a two-lane move when not blocked.
	/// </summary>
	private float visibleDist = 5.0f;
	
	/// <summary>
	/// Alternates the side tried first from the middle lane: false tries left first, true tries
	/// right first, and each attempt flips it.
	/// </summary>
	private bool midCheckLeft;
	/// <summary>
	/// Cleared by UpdateSpeed once the enemy's z falls to or behind zReach, meaning the player has
	/// caught up.
	/// </summary>
	private bool reachingPlayer = true; //Default true
	private DirectionInput directInputNext;
	private DirectionInput directInputPrev;

	/// <summary>
	/// Largest z gap in front of or behind this car at which another character in the target lane
	/// still counts as in the way.
	/// </summary>
	private float distCheckCharacter = 1.0f;
	/// <summary>
	/// How far behind this car's back edge another character in the same lane counts as blocking
	/// it; FixPlayerBlocked uses this plus 3.
	/// </summary>
	private float distCheckBackCharacter = 5.0f;

	/// <summary>
	/// Look-ahead for adjacent lanes, set in EnableAt as visibleDist * 1.5 (7.5 with the default of
	/// 5).
	/// </summary>
	private float visibleDistDual;
	/// <summary>
	/// Near edge of the current-lane scan window in CheckFrontObstacle, measured from this car's
	/// front.
	/// </summary>
	private float minDist;

	/// <summary>
	/// When false, the next Dead call skips EnablePhysics and sets it back to true. EnemyHit clears
	/// it when the hitter is sprinting.
	/// </summary>
	private bool deadPhysics = true;
	/// <summary>
	/// True from a successful Run until Stop. It gates UpdateAction and isAvailable.
	/// </summary>
	private bool running;

	/// <summary>
	/// Race time at which reachingPlayer was cleared; UpdateSpeed compares it with
	/// enemyStayDuration to decide when to slow down.
	/// </summary>
	private float reachedPlayerTime;

	/// <summary>
	/// Set when a character sits close behind in the same lane. It makes UpdateSpeed speed up and
	/// raises the gap a two-lane move needs.
	/// </summary>
	private bool reachingPlayerBlocked;

	/// <summary>
	/// Catch-up target z. It starts at the player's z plus 0 or 1 and moves with the player by the
	/// difference from zPlayer each frame.
	/// </summary>
	private float zReach;
	private float zPlayer;
	/// <summary>
	/// Per-call speed step, GameController.speedAdd * 4, set in EnableAt.
	/// </summary>
	private float speedAdd;

	/// <summary>
	/// Lets a lane change ignore the target lane's front obstacle. It is reset after every lane
	/// decision.
	/// </summary>
	private bool forceChangeLayer;
	/// <summary>
	/// Speed at the moment skidding begins, or -1 when not yet captured. Skidding slows by a
	/// fiftieth of it per call.
	/// </summary>
	private float speedEnd;

	/// <summary>
	/// Skid yaw target. Zero means no angle has been picked yet.
	/// </summary>
	private float angleSkid;
	/// <summary>
	/// Time the after-death skid countdown began, or -1 when it has not started. skidWait is the
	/// random 0.1 to 0.5 s delay before skidding.
	/// </summary>
	private float skidTime;
	private float skidWait;

	/// <summary>
	/// True when the stopping hit came from the object whose name matches the player's.
	/// </summary>
	private bool stopByPlayer;

	/// <summary>
	/// Crossroad set through SetCrossRoad and cleared on each Run; IsNearCrossRoad measures against
	/// it.
	/// </summary>
	private Building crossRoad;

	/// <summary>
	/// Recomputed at the start of each IAInput. It changes how the front and side obstacle checks
	/// treat fall obstacles.
	/// </summary>
	private bool overContainer;

	/// <summary>
	/// Starting local position and scale of each giveCoin entry, captured once in EnableAt and
	/// guarded by coinInitialized.
	/// </summary>
	private Vector3[] coinPosIni;
	private Vector3[] coinScaleIni;
	private bool coinInitialized;

	void Update ()
	{
		if (GameAttribute.gameAttribute.life > 0 && !GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete () && IsRunning ()) {
			UpdateGroundInfo (); //When stop, still cheking
		}

		// Runs even when paused or not running, so physics-driven wrecks that drop behind the
		// camera are still put away.
		CheckLeftOut ();

		if (PhysicsEnabled ()) {
			UpdateDeadShadow ();
		}

		if (updateAction) {
			UpdateAction ();
		}
	}

	/// <summary>
	/// Items are only collected while running, not while the car is a physics wreck.
	/// </summary>
	protected override void GetItem (Item it)
	{
		if (IsRunning ()) {
			it.ItemGet (this);
		}
	}

	public override void EnableUpdateAction ()
	{
		// Setting y to half the box height minus the box centre puts the box bottom on y = 0. For
		// example, size.y 2 and center.y 0.2 give y = 0.8.
		updateAction = true;
		transform.position = new Vector3 (transform.position.x, GetBoxSize ().y / 2 - GetBoxCenter ().y, transform.position.z);
	}

	/// <summary>
	/// The order matters: lane input is chosen before CheckLane applies it, and FixHeight corrects
	/// y after the move.
	/// </summary>
	public override void UpdateAction ()
	{
		if (running && !GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete ()) {
			UpdateHeadLights ();
			ReachingPlayer ();
			IAInput ();
			CheckLane ();
			UpdateRamp ();
			UpdateObstacleFall ();
			MoveForward ();
			FixHeight ();
		}
	}

	/// <summary>
	/// Shared end of Stop: freezes the animation, hands the car to physics unless one skip was
	/// requested, and mutes its audio.
	/// </summary>
	private void Dead ()
	{
		UpdateAnimationSpeed (0);

		if (deadPhysics) {
			EnablePhysics ();
		} else {
			deadPhysics = true;
		}

		GetComponent<AudioSource> ().enabled = false;

		if (animatorController) {
			animatorController.CharacterDead ();
		}
	}

	/// <summary>
	/// Returns false without changes when the car is running, still under physics, or the spawn
	/// point fails ValidatePos. For example, a player at z 100 gives a spawn at z 155 and a zReach
	/// of 100 or 101.
	/// </summary>
	public bool Run ()
	{
		if (isAvailable ()) {
			if (animatorController) {
				animatorController.CharacterRun ();
			}

			Vector3 playerPos = GameController.instance.GetPlayerController ().transform.position;
			float posZ = playerPos.z + 55;
			float posX = ChooseLane ();
			transform.localRotation = Quaternion.LookRotation (Vector3.forward, Vector3.up);
			// Same ground-level y as in EnableUpdateAction.
			Vector3 nextPos = new Vector3 (posX, GetBoxSize ().y / 2 - GetBoxCenter ().y, posZ);

			if (ValidatePos (nextPos)) {

				transform.position = nextPos;

				if (particles != null) {
					particles.DisableAll ();
				}

				// Clears everything left from the previous run so a reused car starts fresh.
				obstacleHit = null;
				enemyHit = string.Empty;
				stopByPlayer = false;
				GetComponent<AudioSource> ().enabled = true;
				deadPhysics = true;
				angleSkid = 0;
				// -1 marks speedEnd and skidTime as not yet captured for UpdateSpeed.
				speedEnd = -1;
				skidTime = -1;
				forceMag = forceMagDefault;
				UpdateAnimationSpeed (1);
				zPlayer = playerPos.z;
				zReach = zPlayer + Random.Range (0, 2);
				ResetShadow ();
				RampReset ();
				crossRoad = null;
				reachingPlayer = true;
				reachingPlayerBlocked = false;
				TurnHeadLightsOn ();
				TurnPoliceLightsOn ();

				running = true;
				// Stops every UseAbsorb coroutine started by name in GiveCoin, so coins from a
				// previous run stop moving before they are reset.
				StopCoroutine (nameof(UseAbsorb));
				// Reads coinPosIni and coinScaleIni, so EnableAt must already have run for this
				// car.
				for (int i = 0; i < giveCoin.Length; i++) {
					giveCoin [i].transform.localPosition = coinPosIni [i];
					giveCoin [i].transform.localScale = coinScaleIni [i];
					giveCoin [i].SetActive (true);
				}

				StartCoroutine (WaitStart ());
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// otherMax is the top of what hit this car. When this car's bottom is above that top and it is
	/// airborne or raised, the air force magnitude is used for the wreck.
	/// </summary>
	public void Stop (Vector3 otherMax = default(Vector3))
	{
		if (AboveHit (otherMax)) {
			forceMag = forceMagAir;
		}

		// Matches the stored hitter name against the player's object name.
		stopByPlayer = GameController.instance.GetPlayerController () != null && enemyHit == GameController.instance.GetPlayerController ().name;

		TurnHeadLightsOff ();
		TurnPoliceLightsOff ();

		if (magnet != null) {
			magnet.SetActive (false);
		}

		// running is cleared before Dead, so IsRunning is already false while the death effects
		// run.
		running = false;
		Dead ();
		DisableUpdateAction ();
	}

	public void EnableAt (Vector3 position)
	{
		// Records the coins' authored transforms only on the first call, before any run has moved
		// or shrunk them.
		if (!coinInitialized) {
			coinInitialized = true;
			coinPosIni = new Vector3[giveCoin.Length];
			coinScaleIni = new Vector3[giveCoin.Length];
			for (int i = 0; i < giveCoin.Length; i++) {
				coinPosIni [i] = giveCoin [i].transform.localPosition;
				coinScaleIni [i] = giveCoin [i].transform.localScale;
			}
		}

		visibleDistDual = visibleDist * 1.5f;
		// Four times the game's speed step, used as this car's per-call speed change.
		speedAdd = GameController.instance.speedAdd * 4;
		transform.position = position;
		gameObject.SetActive (true);
	}

	public void Disable ()
	{
		// Goes through Stop so the lights, magnet and update are shut off before physics and the
		// object are disabled.
		Stop (new Vector3 ());
		DisablePhysics ();
		gameObject.SetActive (false);
	}

	/// <summary>
	/// In the tutorial, up to and including the "enemy" step gives the right lane and later steps
	/// give the left. Otherwise each lane has a one-in-three chance. The stand position is set
	/// along with the x it returns.
	/// </summary>
	private float ChooseLane ()
	{
		if (GameController.instance.IsDoingTutorial ()) {
			if (GameController.instance.tutorialStep <= GameController.instance.GetTutorialStepInd ("enemy")) {
				SetPositionStand (Position.Right);
				return GameController.instance.GetRightLaneX ();
			} else {
				SetPositionStand (Position.Left);
				return GameController.instance.GetLeftLaneX ();
			}
		} else {
			int pos = Random.Range (0, 3);
			if (pos == 0) {
				SetPositionStand (Position.Right);
				return GameController.instance.GetRightLaneX ();
			} else if (pos == 1) {
				SetPositionStand (Position.Left);
				return GameController.instance.GetLeftLaneX ();
			} else if (pos == 2) {
				SetPositionStand (Position.Middle);
				return GameController.instance.GetMiddleLaneX ();
			}
		}
		// Fallback only; Random.Range(0, 3) yields 0, 1 or 2.
		return 0;
	}

	/// <summary>
	/// Sets directInput for CheckLane to act on. Input is only produced when not already changing
	/// lane. A queued second step (directInputNext) is tried first. Otherwise a blocked front, a
	/// blocked car that FixPlayerBlocked lets pass, or a random chance while reaching triggers a
	/// search for a free adjacent lane.
	/// </summary>
	private void IAInput ()
	{
		if (GameAttribute.gameAttribute.life <= 0) {
			return;
		}

		overContainer = OverContainer ();
		bool changeRandomly;
		if (randomMoves) {
			// 5 out of 1000, about a 0.5% chance per call.
			changeRandomly = Random.Range (0, 1000) < 5;
		} else {
			changeRandomly = Random.Range (0, 1000) < 0;
		}
		// Cleared every call, so a lane change is requested only on the call that decides it.
		directInput = DirectionInput.Null;
		if (IsChangingLane ()) {
			if (GameController.instance.GetPlayerController ().GetPositionStand () == GetPositionStand () && directInputPrev != DirectionInput.Null) {
				directInput = directInputPrev;
				directInputPrev = DirectionInput.Null;
			}
		} else {

			directInputPrev = DirectionInput.Null;

			bool right = false;
			bool left = false;
			bool character;

			// Second half of a two-lane move planned on an earlier call. It runs only if the outer
			// lane is still free of obstacles and characters, and it is dropped either way.
			if (directInputNext != DirectionInput.Null) {
				Vector3 rightLanePos = new Vector3 (GameController.instance.GetRightLaneX (), transform.position.y, transform.position.z);
				Vector3 leftLanePos = new Vector3 (GameController.instance.GetLeftLaneX (), transform.position.y, transform.position.z);

				right = CheckSideObstacle (rightLanePos);
				left = CheckSideObstacle (leftLanePos);
				// && binds tighter than ||, so each side is a complete check for one direction.
				if (directInputNext == DirectionInput.Right && !right && !CheckCharacter (rightLanePos, Position.Right, distCheckCharacter) ||
					directInputNext == DirectionInput.Left && !left && !CheckCharacter (leftLanePos, Position.Left, distCheckCharacter)) {
					directInputPrev = directInput;
					directInput = directInputNext;
				}
				directInputNext = DirectionInput.Null;
			} else {

				Vector3 pos = transform.position;
				pos.x = GetCurrentLaneX ();
				Transform front = CheckFrontObstacle (pos, true);
				// Decides from the current lane centre, not the car's x during a move.
				if (front != null || FixPlayerBlocked () || changeRandomly && reachingPlayer) {

					// From the middle lane both sides are possible. A side counts only if it has
					// no obstacle or character alongside and no obstacle ahead within
					// visibleDistDual; forceChangeLayer drops that last condition.
					if (GetPositionStand () == Position.Middle) {
						if (!midCheckLeft) {
							bool changedLane = false;
							pos.x = GameController.instance.GetLeftLaneX ();
							left = CheckSideObstacle (pos);
							character = CheckCharacter (pos, Position.Left, distCheckCharacter);

							if (!character && !left) {
								if (CheckFrontObstacle (pos, false) == null || forceChangeLayer) {
									// A successful dodge clears the blocked state so UpdateSpeed
									// stops its boost.
									if (FixPlayerBlocked ()) {
										reachingPlayerBlocked = false;
									}
									directInputPrev = directInput;
									directInput = DirectionInput.Left;
									changedLane = true;
								}
							}

							if (!changedLane) {
								pos.x = GameController.instance.GetRightLaneX ();
								right = CheckSideObstacle (pos);
								character = CheckCharacter (pos, Position.Right, distCheckCharacter);
								if (!character && !right) {
									if (CheckFrontObstacle (pos, false) == null || forceChangeLayer) {
										if (FixPlayerBlocked ()) {
											reachingPlayerBlocked = false;
										}
										directInputPrev = directInput;
										directInput = DirectionInput.Right;
									}
								}
							}

							midCheckLeft = true;
						} else {
							bool changedLane = false;
							pos.x = GameController.instance.GetRightLaneX ();
							right = CheckSideObstacle (pos);
							character = CheckCharacter (pos, Position.Right, distCheckCharacter);

							if (!character && !right) {
								if (CheckFrontObstacle (pos, false) == null || forceChangeLayer) {
									if (FixPlayerBlocked ()) {
										reachingPlayerBlocked = false;
									}
									directInputPrev = directInput;
									directInput = DirectionInput.Right;
									changedLane = true;
								}
							}

							if (!changedLane) {
								pos.x = GameController.instance.GetLeftLaneX ();
								left = CheckSideObstacle (pos);
								character = CheckCharacter (pos, Position.Left, distCheckCharacter);
								if (!character && !left) {
									if (CheckFrontObstacle (pos, false) == null || forceChangeLayer) {
										if (FixPlayerBlocked ()) {
											reachingPlayerBlocked = false;
										}
										directInputPrev = directInput;
										directInput = DirectionInput.Left;
									}
								}
							}
							midCheckLeft = false;
						}
					} else if (positionStand == Position.Left) {
						pos.x = GameController.instance.GetMiddleLaneX ();
						right = CheckSideObstacle (pos);
						if (!right) {
							character = CheckCharacter (pos, Position.Middle, distCheckCharacter);
							if (!character) {
								Transform frontExt = CheckFrontObstacle (pos, false);
								if (frontExt == null || forceChangeLayer) { 
									if (FixPlayerBlocked ()) {
										reachingPlayerBlocked = false;
									}
									directInputPrev = directInput;
									directInput = DirectionInput.Right;
								} else if ((frontExt.GetComponent<Item> ().GetBoxMin ().z - GetBoxMax ().z > visibleDistDual / 1.5f && reachingPlayerBlocked) || (frontExt.GetComponent<Item> ().GetBoxMin ().z - GetBoxMax ().z > visibleDist / 1.5f && !reachingPlayerBlocked)) {
									pos.x = GameController.instance.GetRightLaneX ();
									character = CheckCharacter (pos, Position.Right, distCheckCharacter);
									// Parsed as (!character && no front obstacle) ||
									// forceChangeLayer.
									if (!character && CheckFrontObstacle (pos, false) == null || forceChangeLayer) {
										if (FixPlayerBlocked ()) {
											reachingPlayerBlocked = false;
										}
										directInputPrev = directInput;
										directInput = DirectionInput.Right;
										directInputNext = DirectionInput.Right;
									}
								}
							}
						}
					} else if (positionStand == Position.Right) {
						pos.x = GameController.instance.GetMiddleLaneX ();
						left = CheckSideObstacle (pos);
						if (!left) {
							character = CheckCharacter (pos, Position.Middle, distCheckCharacter);
							if (!character) {
								Transform frontExt = CheckFrontObstacle (pos, false);
								if (frontExt == null || forceChangeLayer) {
									if (FixPlayerBlocked ()) {
										reachingPlayerBlocked = false;
									}
									directInputPrev = directInput;
									directInput = DirectionInput.Left;
								} else if ((frontExt.GetComponent<Item> ().GetBoxMin ().z - GetBoxMax ().z > visibleDistDual / 1.5f && reachingPlayerBlocked) || (frontExt.GetComponent<Item> ().GetBoxMin ().z - GetBoxMax ().z > visibleDist / 1.5f && !reachingPlayerBlocked)) {
									pos.x = GameController.instance.GetLeftLaneX ();
									character = CheckCharacter (pos, Position.Left, distCheckCharacter);
									if (!character && CheckFrontObstacle (pos, false) == null || forceChangeLayer) {
										if (FixPlayerBlocked ()) {
											reachingPlayerBlocked = false;
										}
										directInputPrev = directInput;
										directInput = DirectionInput.Left;
										directInputNext = DirectionInput.Left;
									}
								}
							}
						}
					}
					// Reset whether or not a lane was found, so the override lasts for one
					// decision only.
					forceChangeLayer = false;
				}
			}
		}
	}

	/// <summary>
	/// Returns the first matching obstacle ahead, searching pattern obstacles, then other random
	/// enemies (current lane only), then the special enemy. The current lane is scanned from the
	/// front face plus minDist to plus visibleDist; other lanes from the front face to plus
	/// visibleDistDual. When over a container and nothing with a fall lies 5 units ahead, the first
	/// obstacle checked is returned regardless of where it is.
	/// </summary>
	private Transform CheckFrontObstacle (Vector3 origin, bool isCurrentLane)
	{
		float zMax = visibleDist;
		float zMin = minDist;

		if (!isCurrentLane) {
			zMax = visibleDistDual;
			zMin = 0;
		}

		Vector3 myMax = GetBoxMax () + new Vector3 (0, 0, zMax);
		Vector3 myMin = GetBoxMax () + new Vector3 (0, 0, zMin);

		List<GameObject> obstacles = PatternSystem.instance.GetActiveObstacles ();

		for (int i = 0; i < obstacles.Count; i++) {
			ObstacleType ob = obstacles [i].GetComponent<ObstacleType> ();
			if (ob != null) {
				if (FrontObstacleCondition (origin, myMin, myMax, ob, isCurrentLane) || (overContainer && CheckFrontEmptyContainer (origin, 5))) {
					return ob.transform;
				}
			}
		}

		if (isCurrentLane) {
			obstacles = EnemyManager.Instance.GetAllRandomEnemies ();
			for (int i = 0; i < obstacles.Count; i++) {
				ObstacleType ob = obstacles [i].GetComponent<ObstacleType> ();
				if (ob != null) {
					if (FrontObstacleCondition (origin, myMin, myMax, ob, isCurrentLane) || (overContainer && CheckFrontEmptyContainer (origin, 5))) {
						return ob.transform;
					}
				}
			}
		}

		ObstacleType obSpec = EnemyManager.Instance.SpecialEnemy.GetComponent<ObstacleType> ();
		if (obSpec != null) {
			if (FrontObstacleCondition (origin, myMin, myMax, obSpec, isCurrentLane) || (overContainer && CheckFrontEmptyContainer (origin, 5))) {
				return obSpec.transform;
			}
		}

		return null;
	}

	/// <summary>
	/// The x test passes if the obstacle covers the lane centre or either point half a lane width
	/// minus 0.1 to each side. The z test then needs overlap with the window: for the current lane
	/// only a far-end straddle or full containment counts, while other lanes also accept straddling
	/// the near end or covering the whole window.
	/// </summary>
	private bool FrontObstacleCondition (Vector3 origin, Vector3 myMin, Vector3 myMax, ObstacleType it, bool isCurrentLane)
	{
		Vector3 max = it.GetBoxMax ();
		Vector3 min = it.GetBoxMin ();
		float dist = GameController.instance.GetSizeLaneX () / 2 - .1f;
		bool ramp = it.IsRamp;
		// A ramp counts as near when its start is within visibleDist of this car's front.
		bool rampCheck = ramp && min.z - GetBoxMax ().z < visibleDist;

		ControllerEnemyRandom enemyRandom = it.GetComponent<ControllerEnemyRandom> ();

		if ((max.x > origin.x && min.x < origin.x) ||
			(max.x > origin.x - dist && min.x < origin.x - dist) ||
			(max.x > origin.x + dist && min.x < origin.x + dist)) {
			if (((max.z > myMin.z && min.z < myMin.z && !isCurrentLane) || (max.z > myMax.z && min.z < myMax.z) ||
				(max.z < myMax.z && min.z > myMin.z) || (max.z > myMax.z && min.z < myMin.z && !isCurrentLane))) {
				// Plain Obstacle items count only when they are not a running random enemy, so
				// moving traffic is not treated as a fixed block.
				if ((it.itemType == Item.TypeItem.Obstacle && (enemyRandom == null || !enemyRandom.IsRunning ())) ||
					it.itemType == Item.TypeItem.Moving_Obstacle || it.itemType == Item.TypeItem.Cross_Moving_Obstacle || it.itemType == Item.TypeItem.Obstacle_Barricade || it.itemType == Item.TypeItem.Vertical_Obstacle || it.itemType == Item.TypeItem.TunnelWall) { //Enemy IA
					// Ramps never block the current lane. In another lane they count only when
					// near.
					if (!ramp || (rampCheck && !isCurrentLane)) {
						if (!isCurrentLane || !it.HasObstacleFall () || !IsRamp ()) { //It will be enable if it isn't above a ramp
							if (!overContainer || !it.HasObstacleFall ()) {
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Finds a ramp whose x span covers origin and which overlaps the z window from this car's
	/// front to visibleDist * 2 ahead (10 with the default).
	/// </summary>
	private Transform CheckFrontRamp (Vector3 origin)
	{
		float zMax = visibleDist * 2;
		Vector3 myMax = GetBoxMax () + new Vector3 (0, 0, zMax);
		Vector3 myMin = GetBoxMax ();

		List<GameObject> obstacles = PatternSystem.instance.GetActiveObstacles ();

		for (int i = 0; i < obstacles.Count; i++) {
			ObstacleType ob = obstacles [i].GetComponent<ObstacleType> ();
			if (ob != null) {
				bool ramp = ob.IsRamp;
				Vector3 max = ob.GetBoxMax ();
				Vector3 min = ob.GetBoxMin ();
				if (max.x > origin.x && min.x < origin.x) {
					if ((max.z > myMin.z && min.z < myMin.z) || (max.z > myMax.z && min.z < myMax.z) || (max.z < myMax.z && min.z > myMin.z) || (max.z > myMax.z && min.z < myMin.z)) {
						if (ramp) {
							return ob.transform;
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Returns false when a fall obstacle covers origin in x and spans the point distAtFront ahead
	/// of this car's front; returns true otherwise, including when there are no obstacles.
	/// </summary>
	private bool CheckFrontEmptyContainer (Vector3 origin, float distAtFront)
	{
		Vector3 myMax = GetBoxMax () + new Vector3 (0, 0, distAtFront);

		List<GameObject> obstacles = PatternSystem.instance.GetActiveObstacles ();

		for (int i = 0; i < obstacles.Count; i++) {
			Item it = obstacles [i].GetComponent<Item> ();
			if (it != null) {
				bool fall = it.HasObstacleFall ();
				Vector3 max = it.GetBoxMax ();
				Vector3 min = it.GetBoxMin ();

				if (fall && max.x > origin.x && min.x < origin.x && max.z > myMax.z && min.z < myMax.z) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Tests the target lane at this car's own z extent, across pattern obstacles, other random
	/// enemies and the special enemy.
	/// </summary>
	private bool CheckSideObstacle (Vector3 origin)
	{
		Vector3 myMax = GetBoxMax ();
		Vector3 myMin = GetBoxMin ();

		List<GameObject> obstacles = PatternSystem.instance.GetActiveObstacles ();

		for (int i = 0; i < obstacles.Count; i++) {
			Item it = obstacles [i].GetComponent<Item> ();
			if (it != null) {
				if (SideObstacleCondition (origin, myMin, myMax, it) || (overContainer && CheckFrontEmptyContainer (origin, 0))) {
					return true;
				}
			}
		}

		obstacles = EnemyManager.Instance.GetAllRandomEnemies ();
		for (int i = 0; i < obstacles.Count; i++) {
			Item it = obstacles [i].GetComponent<Item> ();
			if (it != null) {
				if (SideObstacleCondition (origin, myMin, myMax, it) || (overContainer && CheckFrontEmptyContainer (origin, 0))) {
					return true;
				}
			}
		}

		Item itSpec = EnemyManager.Instance.SpecialEnemy.GetComponent<Item> ();
		if (itSpec != null) {
			if (SideObstacleCondition (origin, myMin, myMax, itSpec) || (overContainer && CheckFrontEmptyContainer (origin, 0))) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Same type and overlap rules as FrontObstacleCondition but against this car's own z span,
	/// with no ramp exceptions.
	/// </summary>
	private bool SideObstacleCondition (Vector3 origin, Vector3 myMin, Vector3 myMax, Item it)
	{
		Vector3 max = it.GetBoxMax ();
		Vector3 min = it.GetBoxMin ();

		ControllerEnemyRandom enemyRandom = it.GetComponent<ControllerEnemyRandom> ();

		if (max.x > origin.x && min.x < origin.x) {
			if ((max.z > myMin.z && min.z < myMin.z) || (max.z > myMax.z && min.z < myMax.z) || (max.z < myMax.z && min.z > myMin.z) || (max.z > myMax.z && min.z < myMin.z)) {
				if ((it.itemType == Item.TypeItem.Obstacle && (enemyRandom == null || !enemyRandom.IsRunning ())) ||
					it.itemType == Item.TypeItem.Moving_Obstacle || it.itemType == Item.TypeItem.Cross_Moving_Obstacle || it.itemType == Item.TypeItem.Obstacle_Barricade || it.itemType == Item.TypeItem.Vertical_Obstacle || it.itemType == Item.TypeItem.TunnelWall) { //Enemy IA
					if (!overContainer || !it.HasObstacleFall ()) {
						return true;
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Checks the player, every other running random enemy and the XL enemy. Other cars are told
	/// apart from this one by comparing positions.
	/// </summary>
	private bool CheckCharacter (Vector3 origin, Position originStand, float dist)
	{
		Vector3 myMax = GetBoxMax ();
		Vector3 myMin = GetBoxMin ();
		Controller player = GameController.instance.GetPlayerController ();
		Vector3 max = player.GetBoxMax ();
		Vector3 min = player.GetBoxMin ();

		if (CheckCharacterCondition (player, originStand, dist, myMax, myMin, max, min)) {
			return true;
		}

		for (int i = 0; i < GameController.instance.GetEnemyRandomController ().Count; i++) {
			ControllerEnemyRandom enemy = GameController.instance.GetEnemyRandomController () [i];
			max = enemy.GetBoxMax ();
			min = enemy.GetBoxMin ();

			if (enemy.transform.position != transform.position && enemy.IsRunning ()) {
				if (CheckCharacterCondition (enemy, originStand, dist, myMax, myMin, max, min)) {
					return true;
				}
			}
		}

		ControllerEnemyRandom enemyXL = GameController.instance.GetEnemyRandomControllerXL ();
		max = enemyXL.GetBoxMax ();
		min = enemyXL.GetBoxMin ();

		if (enemyXL.transform.position != transform.position && enemyXL.IsRunning ()) {
			if (CheckCharacterCondition (enemyXL, originStand, dist, myMax, myMin, max, min)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True when the character is in originStand and either starts within dist ahead of this car's
	/// front, ends within dist behind its back, or overlaps it in z. For example, with dist 1, a
	/// front of 10 and the other's back at 10.5, the gap is 0.5 and the result is true.
	/// </summary>
	private bool CheckCharacterCondition (Controller character, Position originStand, float dist, Vector3 myMax, Vector3 myMin, Vector3 max, Vector3 min)
	{
		if (character.GetPositionStand () == originStand) {
			if (myMax.z - min.z < 0 && Mathf.Abs (myMax.z - min.z) < dist) {
				return true;
			} else if (myMin.z - max.z > 0 && myMin.z - max.z < dist) {
				return true;
			} else if ((max.z > myMin.z && min.z < myMin.z) || (max.z > myMax.z && min.z < myMax.z) ||
						(max.z < myMax.z && min.z > myMin.z) || (max.z > myMax.z && min.z < myMin.z)) {
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// posBack is this car's back-edge z. A character in originStand counts when its pivot is
	/// behind that edge by more than 0 and less than dist. For example, posBack 20, player z 16 and
	/// dist 5 give 4, which is true.
	/// </summary>
	private bool CheckBackCharacter (Vector3 origin, Position originStand, float dist)
	{
		float posBack = transform.position.z + GetBoxCenter ().z - GetBoxSize ().z / 2;

		if (GameController.instance.GetPlayerController ().GetPositionStand () == originStand) {
			if (posBack - GameController.instance.GetPlayerController ().transform.position.z < dist) {
				if (posBack - GameController.instance.GetPlayerController ().transform.position.z > 0) {
					return true;
				}
			}
		}

		for (int i = 0; i < GameController.instance.GetEnemyRandomController ().Count; i++) {
			ControllerEnemyRandom enemy = GameController.instance.GetEnemyRandomController () [i];
			if (enemy.transform.position != transform.position && enemy.IsRunning () && enemy.GetPositionStand () == originStand) {
				if (posBack - enemy.transform.position.z < dist) {
					if (posBack - enemy.transform.position.z > 0) {
						return true;
					}
				}
			}
		}

		ControllerEnemyRandom enemyXL = GameController.instance.GetEnemyRandomControllerXL ();
		if (enemyXL.transform.position != transform.position && enemyXL.IsRunning () && enemyXL.GetPositionStand () == originStand) {
			if (posBack - enemyXL.transform.position.z < dist) {
				if (posBack - enemyXL.transform.position.z > 0) {
					return true;
				}
			}
		}
		return false;
	}

	private void CheckLeftOut ()
	{
		float botLimit = 5;
		// Cleans up once the car is more than 5 units behind the camera.
		if (GameController.instance.cameraFol.transform.position.z - botLimit > transform.position.z) {
			if (PhysicsEnabled () || IsRunning ()) {
				Stop (new Vector3 ());
				DisablePhysics ();
			}
		}
	}

	/// <summary>
	/// Rejects a spawn point whose x lies inside a blocking obstacle and whose z is within a
	/// margin. With a box z of 4, a normal obstacle blocks from min.z - 40 to max.z + 20, a fall
	/// obstacle blocks 80 on both sides, and a cross-moving obstacle uses the near-cross distances
	/// plus 10. Other enemies block within one box length.
	/// </summary>
	private bool ValidatePos (Vector3 pos)
	{
		List<GameObject> obstacles = PatternSystem.instance.GetActiveObstacles ();
		for (int i = 0; i < obstacles.Count; i++) {
			Item it = obstacles [i].GetComponent<Item> ();
			Vector3 max = it.GetBoxMax ();
			Vector3 min = it.GetBoxMin ();

			ControllerEnemyRandom enemyRandom = it.GetComponent<ControllerEnemyRandom> ();

			float distZ;
			float distZLess;
			if (it.HasObstacleFall ()) {
				distZ = GetBoxSize ().z * 20;
				distZLess = GetBoxSize ().z * 20;
			} else if (it.itemType == Item.TypeItem.Cross_Moving_Obstacle) {
				distZ = GameController.instance.nearCrossDistAfter + 10;
				distZLess = GameController.instance.nearCrossDistBefore + 10;
			} else {
				distZ = GetBoxSize ().z * 5;
				distZLess = GetBoxSize ().z * 10;
			}

			if (max.x > pos.x && min.x < pos.x && max.z + distZ > pos.z && min.z - distZLess < pos.z) {
				if (it.itemType == Item.TypeItem.Obstacle && (enemyRandom == null || !enemyRandom.IsRunning ()) ||
					it.itemType == Item.TypeItem.Moving_Obstacle || it.itemType == Item.TypeItem.Cross_Moving_Obstacle || it.itemType == Item.TypeItem.Obstacle_Barricade || it.itemType == Item.TypeItem.Vertical_Obstacle || it.itemType == Item.TypeItem.TunnelWall) { //Enemy IA
					return false;
				}
			}
		}

		obstacles = EnemyManager.Instance.GetAllRandomEnemies ();
		for (int i = 0; i < obstacles.Count; i++) {
			// Skips itself by comparing object names.
			if (obstacles [i].name != gameObject.name) {
				Item it = obstacles [i].GetComponent<Item> ();
				Vector3 max = it.GetBoxMax ();
				Vector3 min = it.GetBoxMin ();
				float dist = GetBoxSize ().z;

				if (max.x > pos.x && min.x < pos.x && max.z + dist > pos.z && min.z - dist < pos.z) {
					return false;
				}
			}
		}

		GameObject itSpec = EnemyManager.Instance.SpecialEnemyObject;
		if (itSpec.name != gameObject.name) {
			Item it = itSpec.GetComponent<Item> ();
			Vector3 max = it.GetBoxMax ();
			Vector3 min = it.GetBoxMin ();
			float dist = GetBoxSize ().z;

			if (max.x > pos.x && min.x < pos.x && max.z + dist > pos.z && min.z - dist < pos.z) {
				return false;
			}
		}

		return true;
	}

	public bool IsReachingPlayer ()
	{
		return reachingPlayer;
	}

	/// <summary>
	/// While reaching, turns the magnet on once within 30 units ahead of the player and latches the
	/// blocked flag when a character is close behind. The flag is cleared in FixPlayerBlocked or
	/// UpdateSpeed, not here.
	/// </summary>
	private void ReachingPlayer ()
	{
		if (reachingPlayer) {
			if (magnet != null && !magnet.activeSelf) {
				if (transform.position.z - GameController.instance.GetPlayerController ().transform.position.z < 30) {
					magnet.SetActive (true);
				}
			}

			if (CheckBackCharacter (transform.position, GetPositionStand (), distCheckBackCharacter)) {
				reachingPlayerBlocked = true;
			}
		}
	}

	/// <summary>
	/// Looks 3 units further back than ReachingPlayer (8 by default). It reports a need to dodge
	/// only while blocked, faster than base speed minus the game's step, and off a ramp. With
	/// nothing behind, it clears the blocked flag.
	/// </summary>
	private bool FixPlayerBlocked ()
	{
		if (CheckBackCharacter (transform.position, GetPositionStand (), distCheckBackCharacter + 3)) {
			return reachingPlayerBlocked && speedMove > GameAttribute.gameAttribute.GetSpeedWithoutEffects () - GameController.instance.speedAdd && !IsRamp ();
		} else {
			reachingPlayerBlocked = false;
			return false;
		}
	}

	/// <summary>
	/// Three regimes. After death the car waits, skids and slows to a stop. While reaching, it
	/// eases toward half base speed (a third in the tutorial) or boosts toward full base speed when
	/// blocked or near a ramp or crossroad. After the player has caught up, it tracks the lower of
	/// current and base speed.
	/// </summary>
	protected override void UpdateSpeed ()
	{
		if (GameAttribute.gameAttribute.life <= 0) {
			if (skidTime == -1) {
				skidTime = Time.time;
				skidWait = Random.Range (.1f, .5f);
			} else {
				if (Time.time - skidTime < skidWait) {
					return;
				} else {
					Skid ();

					if (speedMove > 5) {
						if (speedEnd == -1) {
							speedEnd = speedMove;
						}

						// Constant deceleration. For example, speedEnd 20 removes 0.4 per call
						// until speed is 5 or less, at which point the car is stopped.
						if (speedMove - (speedEnd / 50) > 0) {
							speedMove -= speedEnd / 50;
						}
					} else {
						hitDir = Constants.VectorZero;
						SetTorqueMag (GetTorqueMagSkid ());
						Stop (new Vector3 ());
					}
				}
			}
		} else if (reachingPlayer) {
			// Shifts zReach by how far the player moved since the last call, so the target keeps
			// the same offset from the player.
			zReach += GameController.instance.GetPlayerController ().transform.position.z - zPlayer;
			zPlayer = GameController.instance.GetPlayerController ().transform.position.z;

			if (transform.position.z > zReach) {
				Transform frontExt = CheckFrontRamp (transform.position);
				if (reachingPlayerBlocked || frontExt != null || IsRamp () || IsNearCrossRoad (GameController.instance.nearCrossDistBefore, GameController.instance.nearCrossDistAfter)) {
					float speedAddFast = speedAdd * 2;
					if (speedMove + speedAddFast < GameAttribute.gameAttribute.GetSpeedWithoutEffects ()) {
						speedMove += speedAddFast;
					} else {
						speedMove = GameAttribute.gameAttribute.GetSpeedWithoutEffects ();
					}
				} else {
					float speedIni = 0;
					if (GameController.instance.IsDoingTutorial ()) {
						speedIni = GameAttribute.gameAttribute.GetSpeedWithoutEffects () / 3;
					} else {
						speedIni = GameAttribute.gameAttribute.GetSpeedWithoutEffects () / 2;
					}

					if (speedMove - speedAdd > speedIni) {
						speedMove -= speedAdd;
					} else {
						speedMove = speedIni;
					}
				}
			} else {
				// The player has caught up. Reaching mode ends and its time is recorded for the
				// stay check below.
				reachingPlayer = false;
				reachingPlayerBlocked = false;
				reachedPlayerTime = GameController.instance.raceTime;
			}
		} else {

			float speedLimit;
			if (GameAttribute.gameAttribute.speed < GameAttribute.gameAttribute.GetSpeedWithoutEffects ()) {
				speedLimit = GameAttribute.gameAttribute.speed;
			} else {
				speedLimit = GameAttribute.gameAttribute.GetSpeedWithoutEffects ();
			}

			// Early in the race and outside the tutorial, once the car has stayed past
			// enemyStayDuration since being caught, it slows by a tenth of its step per call and
			// falls back.
			if (GameController.instance.raceTime < GameController.instance.enemyStayTime && !GameController.instance.IsDoingTutorial () && !reachingPlayer && GameController.instance.raceTime - reachedPlayerTime > GameController.instance.enemyStayDuration) {
				speedMove -= speedAdd * .1f;
			} else if (speedMove + speedAdd * 2 < speedLimit) {
				speedMove += speedAdd * 2;
			} else {
				speedMove = speedLimit;
			}
		}
	}

	/// <summary>
	/// Picks an angle of 30 to 59 degrees once per skid: negative in the right lane, positive in
	/// the left and random in the middle. It then turns toward that yaw at a rate of 10 *
	/// deltaTime, keeping the other axes.
	/// </summary>
	private void Skid ()
	{
		if (angleSkid == 0) {
			if (GetPositionStand () == Position.Right) {
				angleSkid = -Random.Range (30, 60);
			} else if (GetPositionStand () == Position.Left) {
				angleSkid = Random.Range (30, 60);
			} else if (GetPositionStand () == Position.Middle) {
				if (Random.Range (0, 2) == 0) {
					angleSkid = -Random.Range (30, 60);
				} else {
					angleSkid = Random.Range (30, 60);
				}
			}
		}
		transform.localRotation = Quaternion.Slerp (transform.localRotation, Quaternion.Euler (transform.localRotation.eulerAngles.x, angleSkid, transform.localRotation.eulerAngles.z), 10 * Time.deltaTime);
	}

	private void FixHeight ()
	{
		// Only lifts the car back to ground level while reaching; it never lowers it.
		float posYNor = GetBoxSize ().y / 2 - GetBoxCenter ().y;
		if (reachingPlayer) {
			if (transform.position.y < posYNor) {
				transform.position = new Vector3 (transform.position.x, posYNor, transform.position.z);
			}
		}
	}

	protected override void EnemyHit (Transform other)
	{
		if (other.GetComponent<Controller>() != null) {
			// A sprinting hitter skips the physics handoff in Dead once.
			if (other.GetComponent<Controller> ().IsSprintActive ()) {
				deadPhysics = false;
			}
			Stop (other.GetComponent<Controller> ().GetBoxMax ());
		} else if (other.GetComponent<ControllerEnemyRandom>() != null) {
			GetItem (other.GetComponent<Item>());
		}
	}

	/// <summary>
	/// True when the car is airborne or more than 0.3 above ground, and its bottom is above the
	/// hitter's top minus 0.3.
	/// </summary>
	private bool AboveHit (Vector3 otherMax)
	{
		return (!IsGrounded () || GetGroundHeight () > .3) && GetBoxMin ().y > otherMax.y - .3;
	}

	public bool IsRunning ()
	{
		return running;
	}

	/// <summary>
	/// A car can be spawned only when it is neither running nor still a physics wreck.
	/// </summary>
	public bool isAvailable ()
	{
		return !IsRunning () && !PhysicsEnabled ();
	}

	public bool StopByPlayer ()
	{
		return stopByPlayer;
	}

	public void SetCrossRoad (Building crossRoad)
	{
		this.crossRoad = crossRoad;
	}

	/// <summary>
	/// True when this car's z span overlaps the crossroad extended by beforeDistZ behind and
	/// afterDistZ ahead. It is false without a crossroad.
	/// </summary>
	private bool IsNearCrossRoad (float beforeDistZ, float afterDistZ)
	{
		if (crossRoad != null && GetBoxMax ().z >= crossRoad.GetCrossMin ().z - beforeDistZ &&
			GetBoxMin ().z <= crossRoad.GetCrossMax ().z + afterDistZ) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// True when a plain Obstacle with a fall covers the current lane centre and overlaps this
	/// car's z span.
	/// </summary>
	private bool OverContainer ()
	{
		List<GameObject> obstacles = PatternSystem.instance.GetActiveObstacles ();

		for (int i = 0; i < obstacles.Count; i++) {
			Item it = obstacles [i].GetComponent<Item> ();

			Vector3 maxIt = it.GetBoxMax ();
			Vector3 minIt = it.GetBoxMin ();
			Vector3 max = GetBoxMax ();
			Vector3 min = GetBoxMin ();
			bool fall = it.HasObstacleFall ();

			Vector3 pos = transform.position;
			pos.x = GetCurrentLaneX ();


			if (maxIt.x > pos.x && minIt.x < pos.x)
				if ((maxIt.z > min.z && minIt.z < min.z) || (maxIt.z > max.z && minIt.z < max.z) ||
					(maxIt.z < max.z && minIt.z > min.z) || (maxIt.z > max.z && minIt.z < min.z))
					if (it.itemType == Item.TypeItem.Obstacle && fall) {
						return true;
					}
		}
		return false;
	}

	/// <summary>
	/// Starts one coroutine per coin, by name, so Run can stop them all with StopCoroutine.
	/// </summary>
	public void GiveCoin ()
	{
		for (int i = 0; i < giveCoin.Length; i++) {
			StartCoroutine (nameof(UseAbsorb), i);
		}
	}

	/// <summary>
	/// Coin i waits 0.08 * i seconds (coin 3 waits 0.24 s) so coins leave one after another. It
	/// then lerps toward a point 0.5 above the player with a rising factor, shrinks a tenth of its
	/// starting scale per frame once within 1.5 units, and hides itself once inside the player's
	/// bounds.
	/// </summary>
	public IEnumerator UseAbsorb (int coinNum)
	{
		float iniT = Time.time;
		while (Time.time - iniT < .08f * coinNum) {
			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			} else {
				yield return 0;
			}
		}
		

		GameObject coin = giveCoin [coinNum];
		float scX = coin.transform.localScale.x / 10;
		float scY = coin.transform.localScale.y / 10;
		float scZ = coin.transform.localScale.z / 10;

		Controller player = GameController.instance.GetPlayerController ();
		player.particles.EnableEnemyCoin (coin.transform.position + new Vector3 (0, 0, 2));
		bool isLoop = true;
		float speed = 0;
		// The lerp factor grows by a thirtieth of game speed per frame and stops growing once it
		// reaches twice the game speed.
		float maxSpeed = GameAttribute.gameAttribute.speed * 2;
		while (isLoop) {
			coin.transform.position = Vector3.Lerp (coin.transform.position, player.transform.position + new Vector3 (0, .5f, 0), speed * Time.smoothDeltaTime);

			if (speed < maxSpeed) {
				speed += GameAttribute.gameAttribute.speed / 30;
			}

			if (Vector3.Distance (player.transform.position, coin.transform.position) < 1.5f) {
				coin.transform.localScale -= new Vector3 (scX, scY, scZ);
			}

			// The loop ends only when the coin is inside the player's bounds; the coin is
			// deactivated after the loop.
			if (player.InsideBounds (coin.transform.position)) {
				isLoop = false;
				CoinSoundManager.Instance.PlayGetCoin ();
				player.particles.EnableEnemyHitCoins ();

				if (isEnemyRandomXL) {
					player.particles.EnableEnemyXLHitGetCoins ();
				}
			}

			if (Time.timeScale == 0) {
				yield return new WaitForFixedUpdate ();
			} else {
				yield return 0;
			}
		}
		coin.SetActive (false);
	}

	protected override void UpdateHeadLights ()
	{
		// Checks day or night at most once per second.
		if (Time.time - updateLightT > 1f) {
			updateLightT = Time.time;
			if (SettingMaterial.instance.IsNight ()) {
				TurnHeadLightsOn ();
			} else {
				TurnHeadLightsOff ();
			}
		}
	}
}
