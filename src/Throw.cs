/*
 * Makes a throwable item that is knocked away when a controller touches it or when a moving
 * obstacle runs into it. ThrowItem launches it through ThrowClon. The hit sound plays if the
 * player threw it or if the item is within audible range of the player.
 */
using UnityEngine;

public class Throw : ObstacleType {

	private void Start() {
		base.Start();
		
		SetItemType();
	}
	
    protected override void SetItemType() {
        itemType = Item.TypeItem.Throw;
    }


	public override void ItemGet(Controller controller) {
        // Contacts are ignored unless more than a second has passed since throwTime.
        if (Time.time - throwTime > 1f) {
            ThrowItem(GetHitDir(controller), controller);
        }
    }

	public void ThrowItem(Vector3 hitDirection, Controller controller = null) {
        MoveItem(hitDirection, controller);

        if ((controller != null && controller.GetType() == typeof(Controller)) || ((transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance)) {
            SoundManager.Instance.Play("HitThrowObj");
        }
    }

    private void MoveItem(Vector3 hitDir, Controller controller) {
		float dirX = hitDir.x;
		// A hit with no sideways part gets a random x of ±0.1, so the item always leaves to one
		// side.
		if (dirX == 0) {
			if (Random.Range(0, 2) == 0) {
				dirX = 0.1f;
			} else {
				dirX = -0.1f;
			}
		}

		// Throws with no controller, or from a random enemy reaching the player, use a steeper arc
		// (y 2 against 0.85) and the extra flag.
		if (controller == null || (controller.GetType() == typeof(ControllerEnemyRandom) && ((ControllerEnemyRandom) controller).IsReachingPlayer())) {
            ThrowClon(this, new Vector3(dirX, 2.0f, 1.0f).normalized, 8, -10, 30, true);
        } else {
            ThrowClon(this, new Vector3(dirX, 0.85f, 1.0f).normalized, 10, -10, 5);
        }
	}
}
