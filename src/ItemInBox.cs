/*
 * Each time it is enabled, resets the item to its initial rotation and a 0.01 scale, then grows it
 * on all axes until it reaches its original size. It spins about its local up axis at 200 degrees
 * per second while growing and 60 after. The spin stops once 7 seconds have passed and the
 * rotation is within 10 degrees of the start.
 */
using UnityEngine;

public class ItemInBox : MonoBehaviour {

	bool rotate = false;
	bool scale = false;
	private Quaternion iniRot;
	private Vector3 iniScale;
	private Vector3 minScale;
	private float rotTime;
	private float rotDuration = 7f;

	void Awake ()
	{
		iniRot = transform.rotation;
		iniScale = transform.localScale;
		minScale = new Vector3(.01f,.01f,.01f);

		InitScale();
	}
	
	void OnEnable ()
	{
		rotTime = Time.time;
		InitRotate ();
		InitScale();
	}
	
	void Update () 
	{
		RotatingItem();
		ScalingItem();
	}

	private void InitRotate()
	{
		transform.rotation = iniRot;
		rotate = true;
	}

	private void RotatingItem()
	{
		if(rotate)
		{
			float speed;
			if(scale)
			{
				speed = 200f;
			}
			else
			{
				speed = 60f;
			}
			transform.Rotate(Vector3.up * Time.deltaTime * speed, Space.Self);
			if(Time.time - rotTime > rotDuration && Quaternion.Angle(transform.rotation, iniRot) < 10f)
			{
				rotate = false;
			}
		}
	}

	private void InitScale ()
	{
		transform.localScale = minScale;
		scale = true;
	}

	private void ScalingItem ()
	{
		if(scale)
		{
			float scaleSpeed = .02f;
			// Steps are per frame, not per second: growing from 0.01 to a height of 1 at 0.02 per
			// step takes about 50 frames. The last step snaps exactly to iniScale.
			if(transform.localScale.y + scaleSpeed < iniScale.y)
			{
				transform.localScale = new Vector3(transform.localScale.x + scaleSpeed, transform.localScale.y + scaleSpeed, transform.localScale.z + scaleSpeed);

			}
			else
			{
				transform.localScale = iniScale;
				scale = false;
			}
		}
	}
}
