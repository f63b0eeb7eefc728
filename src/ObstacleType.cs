/*
 * Resolves what happens when a controller touches an obstacle, and drives the obstacle's visual
 * behaviour. ItemGet dispatches on the controller's exact runtime type. The player path decides
 * between a front and a side hit and applies shield, life and side-hit penalties; during a sprint
 * it instead throws a copy of the obstacle and awards score. The enemy paths handle ramps and
 * tunnel walls, and stop random enemies. ThrowClon creates the thrown copy, and ThrowingClon,
 * called from Update together with the light refresh, moves it each frame. Deaths are sent to
 * analytics with a label built from the pattern index and analyticsName.
 */
using UnityEngine;

public class ObstacleType : Item {
	protected delegate void PlayerDamagedCallback();
	[SerializeField]
	protected int decreaseLife;
	[SerializeField]
	protected float speedMove;
	[SerializeField]
	private float speedMoveAnim = 1f;
	[SerializeField]
	private GameObject[] lights;
	[SerializeField]
	private string analyticsName;
	[SerializeField]
	protected bool hitObstacleHide = true;
	/// <summary>
	/// Enemies farther ahead of the player than this in z cannot be crashed by obstacles.
	/// </summary>
	protected float distEnemyCrash = 40f;
	/// <summary>
	/// Time of the last throw; it is also copied into the clone so the clone's own Update can time
	/// when its collider turns solid.
	/// </summary>
	protected float throwTime;
	protected WheelRotation[] wheels;
	protected Animation anim;
	protected bool isRamp;
	public bool IsRamp {
		get{
			return(isRamp);
		}
	}
	protected Ramp ramp;
	private float updateLightT;

	/// <summary>
	/// Only the most recent thrown copy is kept; a new throw replaces the reference and the older
	/// copy is no longer moved.
	/// </summary>
	private GameObject clon;
	private Vector3 throwDir;
	private float throwMag;
	private float throwTorque;
	
	/// <summary>
	/// Elapsed parabola time for a thrown copy that has no rigidbody; it is reset to zero on each
	/// throw.
	/// </summary>
	private float tParab;
	
	protected void Start () {
		base.Start();
		anim = transform.GetComponentInChildren<Animation>();
		wheels = transform.GetComponentsInChildren<WheelRotation>(true);
		SetIsRamp();
		SetAnalyticsName();
	}

	/// <summary>
	/// Falls back to the item type's name so the death label always has a suffix.
	/// </summary>
	private void SetAnalyticsName() {
		if (string.IsNullOrEmpty(analyticsName)) {
			analyticsName = itemType.ToString();
		}
	}

	protected virtual void Update () {
		ThrowingClon();
		UpdateLights();
	}
	
	public override void Enable() {
		base.Enable();
		LightsOff();
	}
	
	/// <summary>
	/// Compares exact types, so a subclass of any of these controllers matches none of the branches
	/// and the contact is ignored.
	/// </summary>
	public override void ItemGet (Controller controller) {
		if (controller.GetType() == typeof(Controller)) 
			HitObstaclePlayer(controller);
		
		else if (controller.GetType() == typeof(ControllerEnemyFollow)) 
			HitObstacleEnemyF((ControllerEnemyFollow) controller);
		
		else if (controller.GetType() == typeof(ControllerEnemyRandom)) 
			HitObstacleEnemyR((ControllerEnemyRandom) controller);
	}

	/// <summary>
	/// Does nothing while the player is ageless or already has no life. Returns true only when the
	/// player is not sprinting and has no active shield; every other path leaves it false.
	/// </summary>
	protected virtual bool HitObstaclePlayer (Controller player) {
		bool hitLanded = false;
		//GAMEPLAY
		if (!GameAttribute.gameAttribute.ageless && GameAttribute.gameAttribute.life > 0) {
			//GAMEPLAY
			if (!player.IsSprintActive()) {
				hitLanded = !player.IsShieldActive();
				player.hitDir = GetHitDir(player);
				
				// A hit counts as frontal when the facing dot exceeds 0.8, or the player is
				// centred on the box near its front edge and the obstacle is not a ramp.
				if (FrontHit(player, Vector3.Dot(player.transform.forward, GetHitDir(player)))) {
					checkIfPlayerCollisionIsSavedByShield(player, playerDeathByFrontHit);
					GameAttribute.gameAttribute.ActiveShakeCamera();
					if (player.particles != null)
						player.particles.EnableCrash(transform.position, true, false, false);
				}
				else {
					player.sideHit = true;
					AnimatorController pAnim = player.GetAnimatorController();
					if (pAnim) {
						pAnim.CharacterHit();
					}
					GameAttribute.gameAttribute.ActiveShakeCamera();
					if (player.particles != null)
						player.particles.EnableCrash(transform.position, false, gameObject.layer == LayerMask.NameToLayer("Player"), false);
					
					checkIfPlayerCollisionIsSavedByShield(player, playerDamagedBySideHit);
				}
				
				// If the hit killed the player and the player's box centre is above the obstacle's
				// centre plus a third of its height, the air force magnitude is applied instead.
				if (GameAttribute.gameAttribute.life <= 0) {
					if (player.transform.position.y + player.GetBoxCenter().y > transform.position.y + GetBoxCenter().y + GetBoxSize().y/3f) {
						player.SetForceMag(player.GetForceMagAir());
					}
				}
			}
			else {
				// While sprinting, the obstacle is knocked toward the camera and hidden, unless it
				// is set to stay, in which case the player only takes the side-hit flag.
				if (hitObstacleHide) {
					if (player.particles != null)
						player.particles.EnableCrash(transform.position, false, false, true);
					ThrowClon(this, (GameController.Instance.cameraFol.transform.position - transform.position).normalized, 50, 0, 2f, false);
				}
				else {
					player.sideHit = true;
				}
				GameAttribute.gameAttribute.ActiveShakeCamera();
				if (itemType == TypeItem.Obstacle_Barricade) {
					player.AddEnemyScoreAndCoins(GameController.Instance.scoreAddEnemy, GameController.Instance.coinsAddEnemy, null);
				} 
				else if (itemType == TypeItem.Obstacle || itemType == TypeItem.Moving_Obstacle || itemType == TypeItem.Cross_Moving_Obstacle) {
					GameAttribute.gameAttribute.ScoreAdd(GameController.Instance.scoreAddObs, "OBSTACLE\n+");
				}
			}
			if (GameAttribute.gameAttribute.life <= 0) {
				SoundManager.Instance.Play("HitDead");					
			}
			else {
				SoundManager.Instance.ForcePlay("Hit");
			}
		}
		return hitLanded;
	}

	/// <summary>
	/// An active shield absorbs the hit by using up one shield hit, and may knock the obstacle
	/// away; the damage callback runs only when there is no shield.
	/// </summary>
	protected void checkIfPlayerCollisionIsSavedByShield(Controller player, PlayerDamagedCallback playerDamagedCallback)
	{
		if (player.IsShieldActive()) {
			player.DecreaseShieldHits();
			if (hitObstacleHide) {
				ThrowClon(this, (GameController.Instance.cameraFol.transform.position - transform.position).normalized, 50, 0, 2, false);
			}
		} else {
			playerDamagedCallback();
		}
	}

	protected void playerDeathByFrontHit() {
		SetDeathParameters("FrontHit");
	}

	/// <summary>
	/// The side-hit counter drops by decreaseLife. Starting from 3 with decreaseLife 1, the third
	/// side hit reaches 0 and kills the player; before that, each hit slows the player and restarts
	/// the side-hit counter.
	/// </summary>
	protected void playerDamagedBySideHit() {
		GameAttribute.gameAttribute.sideHit-= decreaseLife;
		if (GameAttribute.gameAttribute.sideHit <= 0) {
			SetDeathParameters("SideHit");
		} else {
			GameAttribute.gameAttribute.speed-= GameController.Instance.speedLessSideHit;
			GameAttribute.gameAttribute.StartSideHitCounter(GameController.Instance.speedLessSideHit, false);
		}
	}

	/// <summary>
	/// Takes life, drops any ramp ground, and logs the death cause, in that order.
	/// </summary>
	private void SetDeathParameters(string logDeadHit) {
		GameAttribute.gameAttribute.life -= decreaseLife;
		DisableRampGround();
		logDead(logDeadHit);
	}

	/// <summary>
	/// Ramps take priority when the enemy's x is inside the box, then tunnel walls, which only flag
	/// a side hit; otherwise a vulnerable enemy crashes and stops at the box's far corner.
	/// </summary>
	protected void HitObstacleEnemyR (ControllerEnemyRandom enemy) {
		Controller player = GameController.Instance.GetPlayerController();
		bool enemyInside = ((enemy.transform.position.x > GetBoxMin().x) && (enemy.transform.position.x < GetBoxMax().x));
		
		if (isRamp && enemyInside)
			enemy.TriggerRampIn(ramp.GetRamp().GetComponent<Ramp>());
		else if (itemType == TypeItem.TunnelWall) {
			enemy.sideHit = true;
		}
		else if (enemyRVulnerable(enemy, player)) {
			if (enemy.enemyParticles != null) {
				Vector3 hitDirection = GetHitDir(enemy);
				enemy.enemyParticles.EnableCrash(transform.position, FrontHit(enemy, Vector3.Dot(enemy.transform.forward, hitDirection)), false, false);
			}

			enemy.Stop(GetBoxMax());
			// The crash sound plays only when the enemy is within audible range of the player.
			if ((enemy.transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance) {
				SoundManager.Instance.Play("HitDead");
			}
		}
	}

	/// <summary>
	/// Excludes an enemy that is both changing lane and reaching the player. Any z gap below 40
	/// counts, including enemies behind the player.
	/// </summary>
	protected bool enemyRVulnerable(ControllerEnemyRandom enemy, Controller player) {
		return (!enemy.IsChangingLane() || !enemy.IsReachingPlayer()) && (enemy.transform.position.z - player.transform.position.z < distEnemyCrash);
	}

	protected void HitObstacleEnemyF (ControllerEnemyFollow enemy) {
		bool enemyInside = ((enemy.transform.position.x > GetBoxMin().x) && (enemy.transform.position.x < GetBoxMax().x));
		
		if (isRamp && enemyInside)
			enemy.TriggerRampIn(ramp.GetRamp().GetComponent<Ramp>());
	}
	
	/// <summary>
	/// Aims from just inside the player's front edge (half the box depth beyond its centre, minus
	/// 0.3) to the obstacle's back point, and takes the vertical part from the player's forward
	/// vector so that tilt does not skew the dot product.
	/// </summary>
	protected Vector3 GetHitDir (Controller controller) {
		Vector3 playerPos = controller.transform.position;
		playerPos.z += controller.GetBoxCenter().z + controller.GetBoxSize().z/2f- 0.3f;
		Vector3 obsPos = GetBackObs(controller);
		Vector3 dirObst = obsPos - playerPos;
		dirObst.y = controller.transform.forward.y;
		return dirObst.normalized;
	}
	
	/// <summary>
	/// When the player's x lies within the box, the target x is matched to it so the direction
	/// points straight ahead; a cross-moving obstacle the player is outside of is aimed at its x
	/// centre and near z face.
	/// </summary>
	private Vector3 GetBackObs(Controller controller) {
		Vector3 pPos = controller.transform.position;
		Vector3 pos = transform.position;
		
		if (((pPos.x > GetBoxMin().x) && (pPos.x < GetBoxMax().x)))
		    pos.x = pPos.x;
		else if (itemType == TypeItem.Cross_Moving_Obstacle) {
			pos.x = (GetBoxMax().x + GetBoxMin().x) / 2f;
			pos.z = GetBoxMin().z;
		}
		
		return pos;
	}

	protected bool AboveHit (Controller player) {
		return ((!player.IsGrounded() || player.GetGroundHeight() > 0.3) && player.GetBoxMin().y >= GetBoxMax().y);
	}
	
	protected bool FrontHit (Controller player, float dot) {
		// Tests both the player's pivot and a point half a box depth back from its centre along
		// forward, so a partly overlapping player still counts as centred.
		Vector3 posFront = player.transform.position + player.GetBoxCenter() - player.transform.forward * player.GetBoxSize().z/2f;
		bool center = ((player.transform.position.x > GetBoxMin().x) && (player.transform.position.x < GetBoxMax().x))
				||
				((posFront.x > GetBoxMin().x) && (posFront.x < GetBoxMax().x));
	    // The player's far z edge must lie no more than 1.5 units past the obstacle's near z face.
	    bool inDepthTriggerBound = player.GetBoxMax().z <= GetBoxMin().z + 1.5f;
		
		return (dot > 0.8 || (center && inDepthTriggerBound && !isRamp));
	}

	protected bool enemyIsNotFlyingOverPlayer (Controller player) {
		return transform.position.y <= player.transform.position.y + player.GetBoxCenter().y + player.GetBoxSize().y / 2;
	}

	public virtual bool SetIsRamp () {
		return false;
	}
	public virtual void EnableRampGround () {
		
	}
	public virtual void DisableRampGround () {
		
	}

	/// <summary>
	/// The level label becomes "Tutorial" during the tutorial, and an obstacle that also carries a
	/// random-enemy controller refreshes its pattern index before logging.
	/// </summary>
	protected void logDead (string hitType) {
		string currentLevel = BossManager.Instance.GameLevel.ToString();

		if (GameController.Instance.IsDoingTutorial()) { 
			currentLevel = "Tutorial";
		}

		if (GetComponent<ControllerEnemyRandom>() != null) {
			currentPatternIndex = PatternSystem.instance.CurrentItemPatternIndex;
		}

		AlleTro.Bridge.logEventGoogleAnalytics("Dead_" + currentLevel, hitType, getDeadEventLabel(), null);
	}

	/// <summary>
	/// With pattern index 3 and name "Bus" this gives "P3_Bus". Boss and crossing obstacles, or an
	/// index of -1, give "P*_name".
	/// </summary>
	private string getDeadEventLabel () {
		string label = "P";
		label += (analyticsName == "Boss" || analyticsName == "Cruce" || CurrentPatternIndex == -1) ? "*" : CurrentPatternIndex.ToString();
		return label + "_" + analyticsName;
	}

	protected void UpdateLights() {
		// Checks the day or night state at most once per second; obstacles with no lights skip it.
		if (lights.Length > 0 && Time.time - updateLightT > 1f) {
			updateLightT = Time.time;
			if (SettingMaterial.instance.IsNight())
				LightsOn();
			else
				LightsOff();
		}
	}
	
	protected void LightsOn () {
		for (int i = 0; i < lights.Length; i++) {
			lights[i].SetActive(true);
		}
	}
	
	protected void LightsOff () {
		for (int i = 0; i < lights.Length; i++) {
			lights[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// The direction is normalised and its x is then clamped to ±0.1 without renormalising, so
	/// throws stay mostly straight. The clone is taken from the last child tagged "ThrowModel", or
	/// from the whole object when there is no such child or physics is requested. The original is
	/// hidden at the end.
	/// </summary>
	public void ThrowClon (Item it, Vector3 dir, float magnitude, float torque, float timeDestroy, bool clonPhysics = false) {
		dir = dir.normalized;
		float maxXSpeed = 0.1f;
		if (dir.x > maxXSpeed) dir.x = maxXSpeed;
		else if (dir.x < -maxXSpeed) dir.x = -maxXSpeed;
		GameObject clonLowPoly = null;
		if (!clonPhysics) {
			Transform[] clons = it.gameObject.GetComponentsInChildren<Transform>();
			foreach (Transform t in clons) {
				if (t.tag == "ThrowModel")
					clonLowPoly = t.gameObject;
			}
		}
		if (clonLowPoly == null || clonPhysics) {
			clonLowPoly = it.gameObject;
		}
		
		clon = Instantiate(clonLowPoly, clonLowPoly.transform.position, clonLowPoly.transform.rotation);
		
		Rigidbody rig = clon.GetComponent<Rigidbody>();
		
		if (clonPhysics) {
			rig.isKinematic = false;
			rig.useGravity = true;
		}
		
		throwTime = Time.time;
		ObstacleType clonObstacle = clon.GetComponent<ObstacleType>();
		if (clonObstacle != null) {
			clonObstacle.throwTime = throwTime;
		}
		clon.layer = LayerMask.NameToLayer("Throw");
		
		// A timeDestroy of -1 keeps the clone alive indefinitely.
		if (timeDestroy != -1)
			Destroy(clon, timeDestroy);
		
		if (rig != null) {
			rig.isKinematic = false;
			rig.useGravity = true;
			rig.AddForce(dir*magnitude, ForceMode.Impulse);
			rig.AddTorque(transform.right*torque, ForceMode.Impulse);
		}
		else {
			// Without a rigidbody, the motion is scripted per frame; a magnitude of 50 moves the
			// clone 0.625 units per frame.
			throwDir = dir;
			throwMag = magnitude/80f;
			throwTorque = torque;
			tParab = 0;
		}
		Animation clonAnimation = clon.GetComponent<Animation>();
		
		if (clonAnimation != null)
			clonAnimation.enabled = false;
		
		HideObj();
	}
	
	/// <summary>
	/// Scripted clones move by a fixed step each frame and add a vertical offset of sin(10°)·t −
	/// t²/2. That offset is positive until about t = 0.35 s, so the clone rises briefly and then
	/// falls ever faster. Rigidbody clones only have their collider made solid once a second has
	/// passed since the throw.
	/// </summary>
	public void ThrowingClon () {
		if (clon != null) {
			if(clon.GetComponent<Rigidbody>() == null) {
				clon.transform.Translate(throwDir*throwMag, Space.World);
				clon.transform.Rotate(transform.right*throwTorque, Space.World);
				float velocidad		= 1;	//Velocidad
				float angulo		= 10;		//Angulo
				float gravedad		= 1;		//Gravedad
				float descenso		= 1;		//Controla el descenso del proyectil
				angulo = angulo * Mathf.PI / 180;
				float offsetY = velocidad * Mathf.Sin(angulo) * tParab - gravedad * Mathf.Pow(tParab, 2)/2;		
				
				clon.transform.position = clon.transform.position + new Vector3(0, offsetY, 0);
				tParab = tParab + Time.deltaTime*descenso;	//El controlador de descenso modifica el incremento de Tiempo
			}
			else if (Time.time - throwTime > 1) {
				Collider col =  clon.GetComponent<Collider>();
				if (col != null) {
					col.isTrigger = false;
				}
			}
		}
	}
	
	/// <summary>
	/// Runs only within 30 units of the player along z, and restarts the clip only when its speed
	/// differs from speedMoveAnim, so repeated calls don't reset it. The wheels spin backward when
	/// speedMove is negative.
	/// </summary>
	protected void StartAnimation () {
		if (GameController.Instance.GetPlayerController() != null)
		if (Mathf.Abs(GameController.Instance.GetPlayerController().transform.position.z - transform.position.z) < 30f) {
			if (anim != null) {
				if (GetAnimationSpeed() != speedMoveAnim) {
					anim.Play();
					if (anim[GameController.Instance.itemBwClip.name] != null)
						anim[GameController.Instance.itemBwClip.name].speed = speedMoveAnim;
					else if (anim[GameController.Instance.itemFwClip.name] != null)
						anim[GameController.Instance.itemFwClip.name].speed = speedMoveAnim;
				}
			}
			if (wheels != null && wheels.Length > 0) {
				for (int i = 0; i < wheels.Length; i++) {
					WheelRotation wheel = wheels[i];
					float speed = (speedMove >= 0) ? speedMoveAnim : -speedMoveAnim;
					wheel.EnableRotation(speed);
				}
			}
		}
	}
	
	protected void StopAnimation () {
		if (anim != null) {
			anim.Stop();
		}
		if (wheels != null && wheels.Length > 0) {
			for (int i = 0; i < wheels.Length; i++) {
				WheelRotation wheel = wheels[i];
				wheel.DisableRotation();
			}
		}
	}
	
	/// <summary>
	/// Prefers the backward clip, then the forward clip, then the first wheel's absolute speed. It
	/// returns 0 when an Animation exists but has neither clip.
	/// </summary>
	public float GetAnimationSpeed () {
		if (anim != null) {
			if (anim[GameController.Instance.itemBwClip.name] != null)
				return anim[GameController.Instance.itemBwClip.name].speed;
			else if (anim[GameController.Instance.itemFwClip.name] != null)
				return anim[GameController.Instance.itemFwClip.name].speed;
		}
		else if (wheels != null && wheels.Length > 0) {
			return Mathf.Abs(wheels[0].GetSpeed());
		}
		return 0f;
	}
}
