/*
 * Drives the main-menu scene around the selected vehicle, which is taken from ShopCharacter and
 * PurchasesManager. Start sets up the vehicle first and then the scene, because the scene setup
 * reads the vehicle it just placed. Until StartAnimation runs, Update moves the camera back and
 * forth between a near and a far distance and blinks the vehicle's headlights. StartAnimation
 * stops both of these, then plays the camera, bank door and police animations. Particle objects
 * owned by GameController follow the camera's Z every frame.
 */
using UnityEngine;
using Purchases;
using System.Collections;

public class MainMenuSceneController : MonoBehaviour {
	[SerializeField] private float vehicleInitialPositionZ;
	[SerializeField] private Vector3 cameraRotation;
	[SerializeField] private float  	cameraInitialZ;
	[SerializeField] private float 	 	cameraInitialDistanceToVehicles;
	[SerializeField] private float  	cameraMaxDistanceToVehicles;
	[SerializeField] private float 	 	cameraMinDistanceToVehicles;
	[SerializeField] private float  	cameraHeight;
	[SerializeField] private AnimationClip vehicleMainMenuAnimation;
	[SerializeField] private AnimationClip vehicleRaceAnimation;
	[SerializeField] private GameObject sidewalksBehind;
	[SerializeField] private GameObject buildingsBehind;
	[SerializeField] private GameObject skinMainMenu;
	[SerializeField] private Animation[] bankDoors;
	[SerializeField] private Animation[] bankPolices;

	/// <summary>
	/// Flags raised by StartAnimation and StartEnemyAnimation and cleared by their End
	/// counterparts. Other code reads them through IsAnimation and IsEnemyAnimation.
	/// </summary>
	private bool anim = false;
	private bool enemyAnim = false;
	private float cameraCurrentDistanceToVehicle;
	private float cameraCurrentZ;
	/// <summary>
	/// While true, Update runs CamSpring. It is set again by InitMainMenuScene and cleared by
	/// StartAnimation.
	/// </summary>
	private bool cameraSpring = true;
	/// <summary>
	/// Direction of the camera's back-and-forth motion. cameraUpdateTime holds the last frame in
	/// which the distance changed, and the pause at each end is measured from it.
	/// </summary>
	private bool cameraIsGettingCloser;
	private float cameraUpdateTime;

	private bool headLightsOn;
	private float headLightsTime;
	private bool lightsMainMenu = true;
	private PurchasesManager purchasesManager;
	private Vector3 playerInitialPosition;
	private static MainMenuSceneController instance;
	
	public static MainMenuSceneController Instance	{
		get	{
			return instance;
		}
	}
	
	private void Awake(){
		instance = this;

		this.playerInitialPosition = new Vector3(0f, 0f, vehicleInitialPositionZ);

		this.purchasesManager = PurchasesManager.Instance;

		// The door and police animations are held stopped until InitMainMenuScene poses them and
		// StartAnimation plays them.
		for (int i = 0; i < bankDoors.Length; i++) {
			bankDoors[i].Stop();
		}

		for (int i = 0; i < bankPolices.Length; i++) {
			bankPolices[i].Stop();
		}
	}

	private void Start() {
		StartCoroutine(InitParticles());

		InitVehicle(ShopCharacter.Instance.GetSelectedCar());

		InitMainMenuScene();
	}

	/// <summary>
	/// Resets the camera and lights to the menu state, so it can be called again after a race as
	/// well as from Start. The camera is placed from the selected vehicle's position, so that
	/// vehicle must already exist.
	/// </summary>
	public void InitMainMenuScene() {
		cameraSpring 					= true;

		headLightsOn 					= false;
		headLightsTime 					= Time.time;
		lightsMainMenu 					= true;
		this.purchasesManager.Vehicles[ShopCharacter.Instance.GetSelectedCar()].Vehicle.GetComponent<Controller>().TurnPoliceLightsOn();

		cameraCurrentDistanceToVehicle 	= cameraInitialDistanceToVehicles;
		cameraCurrentZ 					= cameraInitialZ;
		CameraFollow.instance.transform.localRotation = Quaternion.Euler(cameraRotation.x, cameraRotation.y, cameraRotation.z);
		CameraFollow.instance.transform.localPosition = CamPos(CameraFollow.instance.transform.forward);

		// Rewind, Play, Sample and Stop apply the first frame of each clip without letting it run,
		// so doors and police start from their opening pose.
		for (int i = 0; i < this.bankDoors.Length; i++){
			this.bankDoors[i].Rewind();
			this.bankDoors[i].Play();
			this.bankDoors[i].Sample();
			this.bankDoors[i].Stop();
		}

		for (int i = 0; i < this.bankPolices.Length; i++){
			this.bankPolices[i].Rewind();
			this.bankPolices[i].Play();
			this.bankPolices[i].Sample();
			this.bankPolices[i].Stop();
		}
	}

	/// <summary>
	/// Passes true to InstantiateVehicleIf only for the chosen index. The vehicle's materials are
	/// then loaded, and its Controller is disabled with the police lights off so it stays still in
	/// the menu. After that comes its idle animation and finally its placement at the start
	/// position.
	/// </summary>
	public void InitVehicle(int index) {
		CharacterParticlesPool.Instance.ResetPool();
		for (int i = 0; i < this.purchasesManager.Vehicles.Length; i++){
			this.purchasesManager.Vehicles[i].InstantiateVehicleIf(i == index);
		}

		for (int i = 0; i < this.purchasesManager.Vehicles[index].NecessaryMaterialsOnCurvedShader.Length; ++i) {
			SettingMaterial.instance.LoadTemporalMaterial (this.purchasesManager.Vehicles[index].NecessaryMaterialsOnCurvedShader [i]);
		}
		Controller controller = this.purchasesManager.Vehicles[index].Vehicle.GetComponent<Controller>();
		controller.TurnPoliceLightsOff();
		controller.enabled = false;

		AnimationIni(index);
		initPlayerPos (index);

		InitSkinDommy();
	}

	void initPlayerPos(int carIndex){
		this.purchasesManager.Vehicles[carIndex].Vehicle.transform.position         	= this.playerInitialPosition;
		this.purchasesManager.Vehicles[carIndex].Vehicle.transform.localRotation     	= Constants.RotationZero;
	}

	public void InitSkinDommy(){

	}

	public void DisableSkinDommy(){

	}

	public Quaternion GetIniPlayerRot() {
		return Constants.RotationZero;
	}

	/// <summary>
	/// Waits until Time.time reaches 3 seconds. While the game is paused (timeScale 0) it waits on
	/// fixed updates instead of on frames. It then turns on the GameController particles and lines
	/// up the bill and dust particles with the camera.
	/// </summary>
	private IEnumerator InitParticles() {
		while (Time.time < 3f) {
			if ( Time.timeScale == 0f )
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}

		GameController.instance.billParticles.SetActive(true);
		// The bill particles sit 2.5 units behind the camera on Z. Update keeps the same offset
		// every frame.
		GameController.instance.billParticles.transform.position = new Vector3( GameController.instance.billParticles.transform.position.x, GameController.instance.billParticles.transform.position.y, CameraFollow.instance.transform.position.z - 2.5f );
		GameController.instance.roadParticles.SetActive(true);
		GameController.instance.newspaperParticles.SetActive(true);
		GameController.instance.dustParticles.SetActive(true);
		GameController.instance.dustParticles.transform.position = new Vector3( GameController.instance.dustParticles.transform.position.x, GameController.instance.dustParticles.transform.position.y, CameraFollow.instance.transform.position.z );
	}

	void Update() {
		CamSpring();
		if (lightsMainMenu) 
			PlayerHeadLights();
		GameController.instance.billParticles.transform.position = new Vector3( GameController.instance.billParticles.transform.position.x, GameController.instance.billParticles.transform.position.y, CameraFollow.instance.transform.position.z - 2.5f );
		GameController.instance.dustParticles.transform.position = new Vector3( GameController.instance.dustParticles.transform.position.x, GameController.instance.dustParticles.transform.position.y, CameraFollow.instance.transform.position.z );
	}

	/// <summary>
	/// Changes the distance by a fixed amount per frame, not per second. It moves toward the min or
	/// max distance, stays at the limit for reachTime (2 seconds), then reverses. For example, with
	/// a pixelSize of 1 the step is 0.0005 per frame.
	/// </summary>
	private void CamSpring() {
		if (cameraSpring) {
			float lerpAmmount = 0.0005f / GUIResolution.instance.GetDevice().pixelSize;
			float reachTime = 2f;

			if (cameraIsGettingCloser) {
				if (cameraCurrentDistanceToVehicle > cameraMinDistanceToVehicles) {
					cameraCurrentDistanceToVehicle -= lerpAmmount;
					cameraUpdateTime = Time.time;
				} else {
					if (Time.time - cameraUpdateTime > reachTime) 
						cameraIsGettingCloser = false;
				}
			} else {
				if (cameraCurrentDistanceToVehicle < cameraMaxDistanceToVehicles) {
					cameraCurrentDistanceToVehicle += lerpAmmount;
					cameraUpdateTime = Time.time;
				} else {
					if (Time.time - cameraUpdateTime > reachTime) 
						cameraIsGettingCloser = true;
				}
			}

			CameraFollow.instance.transform.position = CamPos(CameraFollow.instance.transform.forward);
		}
	}

	/// <summary>
	/// Starts at the vehicle's X and Z at cameraHeight, steps back along the camera's forward by
	/// the current distance, then shifts along world Z. For example, a vehicle at (0,0,10) with
	/// height 3, forward (0,0,1), distance 5 and Z offset 1 gives (0,3,6).
	/// </summary>
	private Vector3 CamPos(Vector3 camForward) {
		return new Vector3(this.purchasesManager.Vehicles[ShopCharacter.Instance.GetSelectedCar()].Vehicle.transform.position.x, cameraHeight, this.purchasesManager.Vehicles[ShopCharacter.Instance.GetSelectedCar()].Vehicle.transform.position.z)
			- camForward * cameraCurrentDistanceToVehicle
			+ Vector3.forward * cameraCurrentZ;
	}

	public void TurnSelectedVehicleLightsOn() {
		this.purchasesManager.Vehicles[ShopCharacter.Instance.GetSelectedCar()].Vehicle.GetComponent<Controller>().TurnPoliceLightsOn();
	}

	/// <summary>
	/// Models whose Animation object is tagged IdleAnimIni cross-fade into the main-menu clip.
	/// Other models have their animation stopped. In both cases every wheel stops turning.
	/// </summary>
	public void AnimationIni(int carIndex) {
		Animation vehicleAnimation = this.purchasesManager.Vehicles[carIndex].Vehicle.GetComponentInChildren<Animation>();
		AnimatorController animator = this.purchasesManager.Vehicles[carIndex].Vehicle.GetComponentInChildren<AnimatorController>();

		if (vehicleAnimation) {
			if (vehicleAnimation.gameObject.tag == "IdleAnimIni") {
				vehicleAnimation[vehicleMainMenuAnimation.name].speed = 1f;
				vehicleAnimation.CrossFade(vehicleMainMenuAnimation.name);
			} else {
				vehicleAnimation.Stop();
			}
		}

		if (animator) {
			animator.PlayerIdle();
		}

		WheelRotation[] wheels = this.purchasesManager.Vehicles[carIndex].Vehicle.GetComponentsInChildren<WheelRotation>();
		for (int i = 0; i < wheels.Length; i++)
			wheels[i].DisableRotation();
	}

	/// <summary>
	/// The race counterpart of AnimationIni. Tagged models cross-fade into the race clip, others
	/// play their default clip, and the wheels turn at speed 1.
	/// </summary>
	public void AnimationRace(int carIndex) {
		Animation vehicleAnimation = this.purchasesManager.Vehicles[carIndex].Vehicle.GetComponentInChildren<Animation>();

		if (vehicleAnimation) {
			if (vehicleAnimation.gameObject.tag == "IdleAnimIni") {
				vehicleAnimation[vehicleRaceAnimation.name].speed = 1f;
				vehicleAnimation.CrossFade(vehicleRaceAnimation.name);
			} else {
				vehicleAnimation.Play();
			}
		}

		WheelRotation[] wheels = this.purchasesManager.Vehicles[carIndex].Vehicle.GetComponentsInChildren<WheelRotation>();
		for (int i = 0; i < wheels.Length; i++)
			wheels[i].EnableRotation(1f);
	}

	/// <summary>
	/// Shows the follower enemy at local Z -5 with zero rotation. The string-based StopCoroutine
	/// calls only affect coroutines started by name on this behaviour.
	/// </summary>
	public void StartEnemyAnimation() {
		enemyAnim = true;
		EnemyManager.Instance.FollowerEnemy.gameObject.SetActive(true);

		this.StopCoroutine("WaitInput");
		this.StopCoroutine("MoveToCar");

		EnemyManager.Instance.FollowerEnemy.gameObject.transform.localPosition = new Vector3(0f, 0f, -5f);
		EnemyManager.Instance.FollowerEnemy.gameObject.transform.localRotation = Constants.RotationZero;
	}

	/// <summary>
	/// Stops the camera motion, the headlight blinking and every coroutine on this behaviour. It
	/// then sets the headlights of both the player and the follower enemy according to whether
	/// SettingMaterial reports night.
	/// </summary>
	public void StartAnimation() {
		anim = true;
		cameraSpring = false;
		lightsMainMenu = false;

		StopAllCoroutines();

		this.purchasesManager.Vehicles[ShopCharacter.Instance.GetSelectedCar()].Vehicle.GetComponent<Controller>().TurnPoliceLightsOff();
		if (SettingMaterial.instance.IsNight()) {
			this.purchasesManager.Vehicles[ShopCharacter.Instance.GetSelectedCar()].Vehicle.GetComponent<Controller>().TurnHeadLightsOn();
			EnemyManager.Instance.FollowerEnemy.gameObject.GetComponent<ControllerEnemyFollow>().TurnHeadLightsOn();
		} else {
			this.purchasesManager.Vehicles[ShopCharacter.Instance.GetSelectedCar()].Vehicle.GetComponent<Controller>().TurnHeadLightsOff();
			EnemyManager.Instance.FollowerEnemy.gameObject.GetComponent<ControllerEnemyFollow>().TurnHeadLightsOff();
		}

		CameraFollow.instance .GetComponent<Animation>().Play("Ini");

		for (int i = 0; i < this.bankDoors.Length; i++) {
			this.bankDoors[i].Play();
		}

		for (int i = 0; i < this.bankPolices.Length; i++) {
			this.bankPolices[i].Play();
		}

		if (GameController.instance.GetPlayerController() != null) {
			GameController.instance.GetPlayerController().DisablePilot();
		}
	}
	
	public void EndEnemyAnimation() {
		enemyAnim = false;
	}
	
	public void EndAnimation() {
		anim = false;
		CameraFollow.instance.GetComponent<Animation>().Stop();
	}
	
	public bool IsEnemyAnimation() {
		return enemyAnim;
	}
	
	public bool IsAnimation() {
		return anim;
	}

	public void EnablePilot(){
		Controller playerController = this.purchasesManager.Vehicles[ShopCharacter.Instance.GetSelectedCar()].Vehicle.GetComponent<Controller>();
		playerController.EnablePilot();
	}

	public void DisablePilot(){
		Controller playerController = this.purchasesManager.Vehicles[ShopCharacter.Instance.GetSelectedCar()].Vehicle.GetComponent<Controller>();
		playerController.DisablePilot();
	}

	/// <summary>
	/// Blinks the headlights. They stay on for the controller's headLightsOn seconds and off for
	/// its headLightsOff seconds. The current state is reapplied every frame. Because
	/// InitMainMenuScene starts in the off state, the first change comes after headLightsOff
	/// seconds.
	/// </summary>
	private void PlayerHeadLights() {
		Controller playerController = this.purchasesManager.Vehicles[ShopCharacter.Instance.GetSelectedCar()].Vehicle.GetComponent<Controller>();

		if (headLightsOn) {
			if (Time.time - headLightsTime > playerController.headLightsOn) {
				playerController.TurnHeadLightsOff();
				headLightsOn = false;
				headLightsTime = Time.time;
			} else {
				playerController.TurnHeadLightsOn();
			}
		} else {
			if (Time.time - headLightsTime > playerController.headLightsOff) {
				playerController.TurnHeadLightsOn();
				headLightsOn = true;
				headLightsTime = Time.time;
			} else {
				playerController.TurnHeadLightsOff();
			}
		}
	}

	public AnimationClip VehicleRaceAnimation{
		get {
			return this.vehicleRaceAnimation;
		}
	}

	public AnimationClip VehicleMainMenuAnimation{
		get{
			return this.vehicleMainMenuAnimation;
		}
	}
}
