/*
 * Sweeps this object from its starting local position toward start plus displacement, then waits
 * disabledTime seconds, snaps back and repeats.
 */
using UnityEngine;

public class GUIShineAnimation : MonoBehaviour {
	public int disabledTime;
	public Vector3 displacement;
	public float displacementSpeed;

	private Vector3 initPosition;
	private bool isMoving = false;
	private Transform myTr;
	private float finishTime = 0;

	void Awake () {
		myTr = GetComponent<Transform> ();
		initPosition = myTr.localPosition;
	}
	// Update is called once per frame
	void Update () {
		if (isMoving) {
			// Only x is tested: the sweep ends once x comes within 0.5 of the target x.
			if (myTr.localPosition.x < (initPosition+displacement).x - 0.5f) {
				myTr.localPosition = Vector3.Lerp(myTr.localPosition,initPosition+displacement,Time.deltaTime*displacementSpeed);
			}else {
				isMoving = false;
				finishTime = Time.timeSinceLevelLoad;
			}
		}else {
			// finishTime starts at zero, so the first sweep begins once disabledTime seconds have
			// passed since the level loaded.
			if (Time.timeSinceLevelLoad >= finishTime + disabledTime) {
				myTr.localPosition = initPosition;
				isMoving = true;
			}
		}
	}
}
