/*
 * Pops an item out and back in. After startTime seconds from enabling, it grows x and y by
 * scaleSpeed each frame from minScale to its original height, holds for endTime seconds, then
 * shrinks and deactivates itself. It spins about its local forward axis the whole time, and
 * OnDisable resets rotation and scale so the next enable starts over.
 */
using UnityEngine;

public class ItemBackInBox : MonoBehaviour {

	public float speedRot = 0.3f;
	private Quaternion iniRot;

	public float scaleSpeed = 0.8f;
	private Vector3 iniScale;
	private Vector3 minScale;
	private bool scaleUp;
	public float startTime = 0f;
	public float endTime = 4f;
	private float changeScaleTime;
	private float time;
	
	void Awake ()
	{
		iniRot = transform.rotation;
		iniScale = transform.localScale;
		minScale = Constants.VectorOne;

		InitRotate();
		InitScale();
	}

	void OnEnable ()
	{
		time = Time.time;
	}

	void OnDisable ()
	{
		InitRotate();
		InitScale();
	}
	
	// Update is called once per frame
	void Update () 
	{
		RotatingItem();
		ScalingItem();
	}

	void InitRotate()
	{
		transform.rotation = iniRot;
	}

	void RotatingItem()
	{
		// speedRot is scaled by 60, so the default 0.3 turns 18 degrees per second.
		transform.Rotate(speedRot * Vector3.forward * Time.deltaTime * 60, Space.Self);
	}

	void InitScale()
	{
		scaleUp = true;
		transform.localScale = minScale;
	}

	void ScalingItem()
	{
		if(Time.time - time < startTime)
		{
			return;
		}
		
		if(scaleUp)
		{
			// The check runs before each step, so the last step can overshoot the original height
			// by up to scaleSpeed; z never changes.
			if(transform.localScale.y < iniScale.y)
			{
				transform.localScale = new Vector3(transform.localScale.x + scaleSpeed, transform.localScale.y + scaleSpeed, transform.localScale.z);
			}
			else
			{
				scaleUp = false;
				changeScaleTime = Time.time;
			}
		}
		else
		{
			if(Time.time - changeScaleTime > endTime)
			{
				if(transform.localScale.y > minScale.y)
				{
					transform.localScale = new Vector3(transform.localScale.x - scaleSpeed, transform.localScale.y - scaleSpeed, transform.localScale.z);
				}
				else
				{
					gameObject.SetActive(false);
				}
			}
		}
	}
}
