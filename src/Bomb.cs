using UnityEngine;

/// <summary>
/// Obstacle that explodes on contact and throws the runner with an upward force.
/// </summary>
public class Bomb : ObstacleType {
	[SerializeField]
	private GameObject model;

	[SerializeField]
	private float expansiveForce;

	[SerializeField]
	private GameObject explossionParticles;

	/// <summary>
	/// The ground explossion effect.
	/// </summary>
	[SerializeField]
	private GameObject groundExplossion;


	[SerializeField]
	private GameObject shadow;

	[SerializeField]
	private GameObject hitGroundParticle;

	/// <summary>
	/// Every reuse starts with the model shown, the collider on, and the effects hidden.
	/// </summary>
	void OnEnable(){
		//start with explossion off.
		enableExplossionEffects(false);
		if(hitGroundParticle != null)
			hitGroundParticle.SetActive(false);
	}
	
	/// <summary>
	/// Skips the base Enable, so particles, the material and the itemActive flag are not touched
	/// here.
	/// </summary>
	public override void Enable(){
		gameObject.SetActive(true);
	}

	void OnTriggerEnter(Collider colliderHit){
		Controller ctrl=colliderHit.GetComponent<Controller>();
		if(ctrl==null){
			return;
		}

		// Exact type checks, so subclasses of these controllers match none of the branches.
		if(ctrl.GetType()==typeof(ControllerEnemyFollow)){
			HitObstacleEnemyF((ControllerEnemyFollow)ctrl);
		}else if(ctrl.GetType()==typeof(ControllerEnemyRandom)){
			HitObstacleEnemyR((ControllerEnemyRandom)ctrl);
			explode(colliderHit);
		}else if(ctrl.GetType()==typeof(Controller)){
			if(HitObstaclePlayer(ctrl)){
				explode(colliderHit);
			}
			// For the player, the effects turn on even when the hit is not counted, so the bomb
			// still disappears with a sound.
			enableExplossionEffects(true);
		}
	}	

	public override void ItemGet(Controller controller){

	}

	private void explode(Collider avatar){
		expansiveForceOn(avatar);
		enableExplossionEffects(true);
	}

	/// <summary>
	/// sets the three explossion effects that will be used in Hit
	/// </summary>
	/// <param name="enabled">If set to <c>true</c> enabled.</param>
	private void enableExplossionEffects(bool enabled){
		// Enabling the effects also disables the collider, so the bomb can trigger only once until
		// OnEnable resets it.
		explossionParticles.SetActive(enabled);
		model.SetActive(!enabled);
		GetComponent<Collider>().enabled=!enabled;
		groundExplossion.SetActive(enabled);
		// Pins the ground effect just above y = 0, assuming the ground sits at height zero.
		groundExplossion.transform.position = new Vector3(groundExplossion.transform.position.x, 0.01f, groundExplossion.transform.position.z);
		// plays spound. All the explossions use the sound.
		if(enabled){
			SoundManager.Instance.Play("Explossion");
		}
		if(shadow != null)
			shadow.SetActive(!enabled);
	}

	private void expansiveForceOn(Collider avatar){
		// Physics must be enabled before adding force, or the impulse does nothing on a kinematic
		// body.
		if(avatar.tag=="Player") {
			//for the player it enables the physics
			GameController.Instance.GetPlayerController().EnablePhysics();
		}
		//adds the force in the up direction
		avatar.attachedRigidbody.AddForce(Vector3.up*expansiveForce);
		//adds forward torque
		avatar.attachedRigidbody.AddTorque(2.5f, 0, 1, ForceMode.Impulse);
		// Setting life to zero makes the blast fatal for the player.
		if( avatar.tag == "Player")
			GameAttribute.gameAttribute.life = 0;
	}

	public void OnBarrelHitGround(){
		SoundManager.Instance.Play("ExplossiveBarrelHitGround");
		hitGroundParticle.transform.position = transform.position + Vector3.forward*0.1f;
		// Detached from the parent so the effect stays in place after the bomb moves or is hidden.
		hitGroundParticle.transform.parent = null;
		hitGroundParticle.SetActive(true);
	}
}
