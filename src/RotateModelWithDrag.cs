/*
 * Lets the user spin the model selected by a CircularScroll around its Y axis by dragging. Enable
 * pauses the scroll and records the model's starting angle. Drags rotate the model, and releasing
 * the drag continues the spin for a short time while it slows down. Disable turns the model back
 * to its starting angle and only then lets the scroll rotate it automatically again.
 */
using UnityEngine;
using System.Collections;

public class RotateModelWithDrag : MonoBehaviour {
	[SerializeField] private float timeUntillRecenter;
	[SerializeField] private float rotationAmountOnDrag;
	[SerializeField] private CircularScroll circularScroll;
	[SerializeField] private float secondsOfInertMovement;
	
	private GameObject model;
	private float originalRotation;
	private BoxCollider dragDetector;
	private float lastDeltaDrag;

	private void Awake() {
		dragDetector = GetComponent<BoxCollider>();
	}

	/// <summary>
	/// StopAllCoroutines cancels any recentering still running, which would otherwise turn
	/// auto-rotation back on during the drag session.
	/// </summary>
	public void Enable() {
		StopAllCoroutines();
		dragDetector.enabled = true;

		circularScroll.Disable();
		circularScroll.SetAutoRotationTo(false);
		AttachModel(circularScroll.SelectedObject);
	}

	public void Disable() {
		dragDetector.enabled = false;

		// If no model was attached there is nothing to turn back, so auto-rotation resumes at
		// once.
		if( model != null ) 
			StartCoroutine(recenterModel());
		else
			circularScroll.SetAutoRotationTo(true);

		circularScroll.Enable();
	}

	private void AttachModel(GameObject model) {
		this.model = model;
		originalRotation = normalizedAngle(model.transform.localEulerAngles.y);
	}

	/// <summary>
	/// Each frame it interpolates from the current angle toward the recorded one, with a factor of
	/// time/timeUntillRecenter. The loop ends once the two are within 0.01 degrees.
	/// </summary>
	private IEnumerator recenterModel() {
		float time = 0;
		float normalizedEulerAngle = normalizedAngle(model.transform.localRotation.eulerAngles.y);
		float angleDistance = originalRotation - normalizedEulerAngle;
		bool positiveRotation = angleDistance < 180 || angleDistance > -180;
		while( Mathf.Abs(originalRotation - model.transform.localRotation.eulerAngles.y) > 0.01f ) {
			time += Time.deltaTime;
			float newRotation = Mathf.Lerp(model.transform.localRotation.eulerAngles.y, 
				                               positiveRotation ?
												originalRotation 
												: originalRotation + 360,
				                               time / timeUntillRecenter );
			newRotation = normalizedAngle(newRotation);
			Vector3 newVectorRotation = model.transform.localEulerAngles;
			newVectorRotation.y = newRotation;
			model.transform.localEulerAngles = newVectorRotation; 
			yield return 0;
		}

		circularScroll.SetAutoRotationTo(true);
	}

	/// <summary>
	/// NGUI sends OnDrag, OnDragStart and OnDragEnd to this object's collider. The collider is
	/// enabled only between Enable and Disable.
	/// </summary>
	private void OnDrag(Vector2 delta) {
		rotateModel(delta.x);

		lastDeltaDrag = delta.x;
	}

	private void OnDragStart() {
		StopAllCoroutines();
	}

	private void OnDragEnd() {
		StartCoroutine(inertMovement());
	}

	/// <summary>
	/// Each frame the last drag delta moves toward 0 by the elapsed share of
	/// secondsOfInertMovement. With 0.5 seconds and 0.1-second frames, a delta of 10 becomes 8,
	/// then 4.8, then 1.92, and reaches 0 by the end.
	/// </summary>
	private IEnumerator inertMovement() {
		float currentInertMovementTime = 0;
		while( currentInertMovementTime < secondsOfInertMovement ) {
			currentInertMovementTime += Time.deltaTime;
			lastDeltaDrag = Mathf.Lerp(lastDeltaDrag, 0, currentInertMovementTime / secondsOfInertMovement);
			rotateModel(lastDeltaDrag);
			yield return 0;
		}
	}

	/// <summary>
	/// Maps any angle into [0, 360). For example, -30 gives 330 and 725 gives 5.
	/// </summary>
	private float normalizedAngle(float angle) {
		angle %= 360;
		if( angle < 0 )
			angle = 360 + angle;
		return angle;
	}

	/// <summary>
	/// A positive horizontal drag lowers the Y angle by the drag times rotationAmountOnDrag.
	/// </summary>
	private void rotateModel(float deltaDrag) {
		Vector3 newRotation = model.transform.localEulerAngles;
		newRotation.y -= deltaDrag * rotationAmountOnDrag;
		newRotation.y = normalizedAngle(newRotation.y);
		model.transform.localEulerAngles = newRotation;
	}
}
