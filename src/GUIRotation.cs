using UnityEngine;

public class GUIRotation : MonoBehaviour {
	public float speed = 1;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		// Degrees per frame, not per second, so spin speed follows frame rate.
		transform.Rotate (0, 0, speed);
	}
}
