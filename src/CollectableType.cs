using UnityEngine;

/// <summary>
/// A pick-up on the road. The player takes it away; what it gives is the player's business.
/// Seen by a detector, it spins its model and its backdrop and pulses the backdrop for animTime.
/// </summary>
public class CollectableType : Item {
	public bool itemRotate;
	public bool itemBackRotate;
	public bool itemBackScale;
	public Transform model;
	public Transform back;
	public float rotSpeed = 180f;
	public float animTime = 10f;

	private float rotateTime = -100f;
	private float backRotateTime = -100f;
	private float backScaleTime = -100f;
	private Vector3 backIniScale;

	public void ItemInitRotate() {
		rotateTime = Time.time;
	}

	public void ItemBackInitRotate() {
		backRotateTime = Time.time;
	}

	public void ItemBackInitScale() {
		if (Time.time - backScaleTime >= animTime && back != null)
			backIniScale = back.localScale;
		backScaleTime = Time.time;
	}

	protected virtual void Update() {
		if (model != null && Time.time - rotateTime < animTime)
			model.Rotate(Vector3.up * rotSpeed * Time.deltaTime);
		if (back != null && Time.time - backRotateTime < animTime)
			back.Rotate(Vector3.forward * rotSpeed * Time.deltaTime);
		if (back != null && Time.time - backScaleTime < animTime)
			back.localScale = backIniScale * (1f + 0.2f * Mathf.Sin((Time.time - backScaleTime) * 2f * Mathf.PI));
	}

	public override void ItemGet(Controller controller) {
		if (itemActive && controller.GetType() == typeof(Controller)) {
			itemActive = false;
			HideObj();
		}
	}
}
