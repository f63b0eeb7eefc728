/*
 * Moves a helicopter along its lane during gameplay and replaces the base lane change with a
 * coroutine that slides it sideways while banking up to 30 degrees, then re-centers it.
 */
using System.Collections;
using UnityEngine;

public class HelicopterMovementController: MovementController {

	protected override void Update () {

		if (GameController.Instance.PlayerIsOnGameplay () && IsRunning) {
			updateMovement (sideMovement + forwardMovement ());
				
			if (centerRotation) {
				this.transform.localRotation = Quaternion.Slerp (this.transform.localRotation, Quaternion.Euler (this.transform.localRotation.eulerAngles.x, this.transform.localRotation.eulerAngles.y, 0f), speedRotLane * Time.deltaTime);
			}
		}

	}

	protected override IEnumerator changeLane (LanePosition targetLane) {
		// Cleared so Update's roll leveling does not fight the bank during the move.
		centerRotation = false;

		currentLane = targetLane;

		if ((this.transform.position - GameController.Instance.GetPlayerController().transform.position).magnitude < SoundManager.Instance.MaxAudibleEnemyDistance) {
			SoundManager.Instance.Play ("Swap");
		}

		changingLane = true;
		while (hasToMove()) {

			float rotation = 0f;
			Vector3 direction = (this.transform.position.x > currentLane.CentralLanePosition) ? Vector3.left : Vector3.right;
			// Lerp clamps t to 1, so at 60 fps (t ≈ 3.3) the side speed jumps straight to 4.5 in
			// the lane's direction.
			sideMovement = Vector3.Lerp (sideMovement, direction * 4.5f, Time.deltaTime * 200f);

			if (hasToRotate()) {
				rotation = (this.transform.position.x > currentLane.CentralLanePosition) ? 30 : -30;
			}
			this.transform.localRotation = Quaternion.Slerp (this.transform.localRotation, Quaternion.Euler (this.transform.localRotation.eulerAngles.x, this.transform.localRotation.eulerAngles.y, rotation), speedRotLane * Time.deltaTime);

			yield return 0;
		}
		sideMovement = Vector3.zero;
		centerOnLane ();

		changingLane = false;
	}
}
