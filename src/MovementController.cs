using System.Collections;
using UnityEngine;

/// <summary>
/// Moves an object along the road at the game speed plus SpeedOffset, and from lane to lane.
/// </summary>
public class MovementController : MonoBehaviour {
	public float speedRotLane = 5f;
	public float sideSpeed = 4.5f;

	protected LanePosition currentLane = LanePosition.Middle;
	protected Vector3 sideMovement;
	protected bool changingLane;
	protected bool centerRotation = true;

	public bool IsRunning { get; protected set; }
	public float SpeedOffset { get; set; }
	public LanePosition CurrentLane { get { return currentLane; } }

	public void StartRunning(LanePosition lane) {
		StopAllCoroutines();
		currentLane = lane;
		sideMovement = Vector3.zero;
		changingLane = false;
		centerOnLane();
		IsRunning = true;
	}

	public void StopRunning() {
		StopAllCoroutines();
		IsRunning = false;
	}

	/// <summary>
	/// Ignored while a lane change is still running.
	/// </summary>
	public void Move(MovementDirection direction) {
		if (IsRunning && !changingLane)
			StartCoroutine(changeLane(currentLane.LaneOn(direction)));
	}

	protected virtual void Update() {
		if (GameController.Instance.PlayerIsOnGameplay() && IsRunning)
			updateMovement(sideMovement + forwardMovement());
	}

	protected virtual IEnumerator changeLane(LanePosition targetLane) {
		currentLane = targetLane;
		changingLane = true;
		while (hasToMove()) {
			sideMovement = (transform.position.x > currentLane.CentralLanePosition ? Vector3.left : Vector3.right) * sideSpeed;
			yield return 0;
		}
		sideMovement = Vector3.zero;
		centerOnLane();
		changingLane = false;
	}

	protected Vector3 forwardMovement() {
		return Vector3.forward * (GameAttribute.gameAttribute.speed + SpeedOffset);
	}

	protected void updateMovement(Vector3 movement) {
		transform.position += movement * Time.deltaTime;
	}

	/// <summary>
	/// True until the lane's center is within its threshold, or passed in the direction of travel.
	/// </summary>
	protected bool hasToMove() {
		return remaining() > currentLane.MovementThreshold;
	}

	protected bool hasToRotate() {
		return remaining() > currentLane.RotationThreshold;
	}

	protected void centerOnLane() {
		transform.position = new Vector3(currentLane.CentralLanePosition, transform.position.y, transform.position.z);
		centerRotation = true;
	}

	private float remaining() {
		float distance = currentLane.CentralLanePosition - transform.position.x;
		return (sideMovement.x == 0 || distance * sideMovement.x > 0) ? Mathf.Abs(distance) : 0f;
	}
}
