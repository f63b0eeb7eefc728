/*
 * Makes a static obstacle that is listed with the pattern system while enabled and, during the
 * tutorial, grows in from zero scale. A player hit goes through the base class unless the obstacle
 * has a ramp child and the player's x lies inside its box; in that case the player is sent up the
 * ramp. SetIsRamp looks for that child. The ramp-ground methods switch the colliders of
 * Ground-layer children on or off, but only when a ramp was found.
 */
using UnityEngine;
using System.Collections;

public class Obstacle : ObstacleType {

	/// <summary>
	/// Scale taken in Awake, before any scale-in, and used as the scale-in target.
	/// </summary>
	private Vector3 fullScale;

	private void Awake() {
		fullScale = transform.localScale;
	}

	private void Start() {
		base.Start();
		
		SetItemType();
	}
	
    protected override void SetItemType() {
        itemType = Item.TypeItem.Obstacle;
    }


	public override void Enable() {
        base.Enable();

        PatternSystem.instance.AddActiveObstacle(gameObject);

        // A scale-in started by name can only be stopped by name. Stopping first keeps two
        // coroutines from growing the same scale. The full scale taken in Awake is put back, so a
        // scale-in cut short, by this stop or by a deactivation, is not left as the new size.
        StopCoroutine("EnableScaling");
        transform.localScale = fullScale;

		// StartCoroutine cannot run on an inactive object, hence the activeSelf check.
		if(GameController.Instance.IsDoingTutorial() && gameObject.activeSelf) {
            StartCoroutine("EnableScaling");
        }
    }

	public override void Disable() {
        base.Disable();

        PatternSystem.instance.RemoveActiveObstacle(gameObject);
    }


	protected override bool HitObstaclePlayer (Controller player) {
		if (!GameAttribute.gameAttribute.ageless && GameAttribute.gameAttribute.life > 0) {
			// Only x is compared, and the bounds are strict, so a player standing exactly on an
			// edge counts as outside.
			bool playerInside = player.transform.position.x > GetBoxMin().x && player.transform.position.x < GetBoxMax().x;

			if (isRamp && playerInside) {
				player.TriggerRampIn(ramp.GetRamp().GetComponent<Ramp>());
                return false;
            }

            base.HitObstaclePlayer(player);
		}
		
		// False in every case; the base call's result is not used.
		return false;
	}
	
	public override bool SetIsRamp() {
		// Only direct children are scanned, and the first one on the Ramp layer is taken.
		isRamp = false;
		
		foreach (Transform child in transform) {
			if (child.gameObject.layer == LayerMask.NameToLayer("Ramp")) {
				isRamp = true;
				ramp = child.gameObject.GetComponent<Ramp>();
				
				return true;
			}
		}
		
		return false;
	}

	public override void EnableRampGround() {
		if (isRamp) {
			foreach (Transform child in transform) {
				if (child.gameObject.layer == LayerMask.NameToLayer("Ground")) {
					child.GetComponent<Collider>().enabled = true;
				}
			}
		}
	}

	public override void DisableRampGround() {
		if (isRamp) {
			foreach (Transform child in transform) {
				if (child.gameObject.layer == LayerMask.NameToLayer("Ground")) {
					child.GetComponent<Collider>().enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Each axis grows by a tenth of its target per frame and is clamped there, so a scale-in takes
	/// about ten frames. For example, an x of 2 goes 0.2, 0.4 and so on up to 2. An axis whose
	/// target is 0 stays at 0.
	/// </summary>
	private IEnumerator EnableScaling() {
		Vector3 scale = transform.localScale;
		float incX = scale.x / 10f;
		float incY = scale.y / 10f;
		float incZ = scale.z / 10f;

		transform.localScale = Constants.VectorZero;

		while(transform.localScale.x < scale.x || transform.localScale.y < scale.y || transform.localScale.z < scale.z) {
			transform.localScale = new Vector3(transform.localScale.x + incX, transform.localScale.y + incY, transform.localScale.z + incZ);

			if(transform.localScale.x > scale.x) {
				transform.localScale = new Vector3(scale.x, transform.localScale.y, transform.localScale.z);
			}
			if(transform.localScale.y > scale.y) {
				transform.localScale = new Vector3(transform.localScale.x, scale.y, transform.localScale.z);
			}
			if(transform.localScale.z > scale.z) {
				transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y, scale.z);
			}

			yield return 0;
		}

		// Snaps exactly to the target, dropping any rounding from the summed steps.
		transform.localScale = scale;
	}
}
