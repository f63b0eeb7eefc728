/*
 * Makes an obstacle that, once play starts, drives along its own forward axis at a random speed
 * until something stops it. Enable registers it with the pattern system and starts UseMovingItem,
 * which waits for play, picks the speed and raises itemActive and movingItem. Update then moves it
 * every frame. Every stop path, whether leaving play, striking another solid obstacle, a
 * non-kinematic player or random enemy, being taken, or Disable, runs ResetMovingItem, which
 * clears movingItem and silences animation and audio. Only UseMovingItem sets movingItem true
 * again.
 */
using UnityEngine;
using System.Collections;

public class MovingObstacle : ObstacleType {

	private bool movingItem = false;
	/// <summary>
	/// Signed speed in units per second, chosen once per run in UseMovingItem.
	/// </summary>
	private float randSpeed;


	private void Start() {
		base.Start();
		
		SetItemType();
	}
	
    protected override void SetItemType() {
        itemType = Item.TypeItem.Moving_Obstacle;
    }


	private void OnTriggerEnter(Collider collider) {
		// Collisions are ignored unless the obstacle is active and travelling.
		if (itemActive && movingItem) {
			if (collider.CompareTag("Item")) {
				Item.TypeItem collidingItemType = collider.transform.GetComponent<Item>().itemType;
				if (collidingItemType == Item.TypeItem.Obstacle
					|| collidingItemType == Item.TypeItem.Obstacle_Barricade
					|| collidingItemType == Item.TypeItem.Moving_Obstacle
					|| collidingItemType == Item.TypeItem.Cross_Moving_Obstacle
					|| collidingItemType == Item.TypeItem.Vertical_Obstacle
					|| collidingItemType == Item.TypeItem.TunnelWall) {
					
					ResetMovingItem();
				} else if (collidingItemType == Item.TypeItem.Throw) {
					// Uses this obstacle's throwTime, so throwables are knocked away only when
					// more than a second has passed since it.
					if (Time.time - throwTime > 1f) {
						collider.transform.GetComponent<Throw>().ThrowItem((collider.transform.position - transform.position).normalized, null);
					}
				}
			} else if (collider.transform.parent != null && collider.transform.parent.tag == "Item") {
				Item.TypeItem collidingParentItemType = collider.transform.parent.GetComponent<Item>().itemType;
				if (collidingParentItemType == Item.TypeItem.Obstacle
					|| collidingParentItemType == Item.TypeItem.Obstacle_Barricade
					|| collidingParentItemType == Item.TypeItem.Moving_Obstacle
					|| collidingParentItemType == Item.TypeItem.Cross_Moving_Obstacle
					|| collidingParentItemType == Item.TypeItem.Vertical_Obstacle
					|| collidingParentItemType == Item.TypeItem.TunnelWall) {
					
					ResetMovingItem();
				}
			} else if (collider.tag == "Player" ||
			          (collider.tag == "Enemy" && collider.GetComponent<ControllerEnemyRandom>() != null)) {
				// Kinematic bodies do not stop the obstacle.
				if (!collider.GetComponent<Rigidbody>().isKinematic) {
					ResetMovingItem();
				}
			}
		}
	}


	public override void Enable() {
        base.Enable();

        PatternSystem.instance.AddActiveObstacle(gameObject);

		StartCoroutine(UseMovingItem());
	}

	public override void ItemGet(Controller controller) {
		base.ItemGet(controller);

		// && binds tighter than ||, so only ControllerEnemyRandom needs the vulnerability check.
		// The exact-type tests mean the plain Controller and ControllerEnemyFollow always stop the
		// obstacle.
		if (controller.GetType() == typeof(Controller) || controller.GetType() == typeof(ControllerEnemyRandom) && enemyRVulnerable((ControllerEnemyRandom) controller, GameController.Instance.GetPlayerController()) || controller.GetType() == typeof(ControllerEnemyFollow)) {
			ResetMovingItem();
		}
	}

	
	private void Update () {
        ThrowingClon();
		MovingItem();
        UpdateLights();
	}

	public IEnumerator UseMovingItem() {
        // While timeScale is 0 the wait steps on fixed updates instead of frames.
        while (!GameAttribute.gameAttribute.isPlaying) {
            if (Time.timeScale == 0f) {
                yield return new WaitForFixedUpdate();
            } else {
                yield return 0;
            }
        }

		// For example, speedMove 6 gives 1.5 to 6, and speedMove -6 gives -6 to -1.5. When
		// speedMove is 0, randSpeed keeps its previous value.
		if (speedMove > 0f) {
			randSpeed = Random.Range(1.5f, speedMove);
		} else if (speedMove < 0f) {
			randSpeed = Random.Range(speedMove, -1.5f);
		}

		StartAnimation();
		GetComponent<AudioSource>().enabled = true;
		
		itemActive = true;
		movingItem = true;
	}

	private void MovingItem () {
		if (itemActive && movingItem) {
			if (!GameAttribute.gameAttribute.isPlaying) {
				ResetMovingItem();
			} else if (GameAttribute.gameAttribute.pause) {
				StopAnimation();
			} else {
				StartAnimation();

				// Translate works in local space, so the motion follows the obstacle's own forward
				// axis.
				Vector3 movement = Vector3.forward * randSpeed * Time.deltaTime;
				transform.Translate(movement);
			}
		} else if (movingItem) {
			ResetMovingItem();
		}
	}

	private void ResetMovingItem () {
		movingItem = false;
		
		StopAnimation();
		GetComponent<AudioSource>().enabled = false;
	}

	public override void Disable() {
        base.Disable();

		if (movingItem) {
			ResetMovingItem();
		}

        PatternSystem.instance.RemoveActiveObstacle(gameObject);
	}

}
