/*
 * Treats sibling objects as one ramp: at Start each Ramp scans its parent's children and keeps the
 * one marked groundRamp and the one marked groundPlatform, then answers rotation and
 * collider-extent queries from them. The rotation and ground-ramp queries need ramp to have been
 * found, GetPlatformHeight needs platform, and PlatformAfterRamp tells whether a platform exists.
 */
using UnityEngine;

public class Ramp : MonoBehaviour
{
	//pequeña rampa para elevar al personaje
	public bool ini = false;
	//ffin 
	public bool fin = false;
	public bool groundRamp = false;
	public bool groundPlatform = false;

	private Transform ramp;
	private Transform platform;

	// Use this for initialization
	void Start()
	{
		// The scan includes this object itself, and when several siblings carry the same flag the
		// last one in child order wins.
		foreach (Transform child in transform.parent)
		{
			var childRamp = child.GetComponent<Ramp>();
			if (childRamp != null && childRamp.groundRamp)
				ramp = child;
			if (childRamp != null && childRamp.groundPlatform)
				platform = child;
		}
	}

	public Quaternion GetRampRot()
	{
		return Quaternion.LookRotation(ramp.forward, ramp.up);
	}

	public Quaternion GetRampInvRot()
	{
		// Reflecting across the up normal flips the vertical part, so a forward of (0, 0.5, 0.87)
		// becomes (0, -0.5, 0.87), tilted down instead of up; the rotation's up is the default
		// world up.
		return Quaternion.LookRotation(Vector3.Reflect(ramp.forward, Vector3.up));
	}

	public bool PlatformAfterRamp()
	{
		return platform != null;
	}

	/// <summary>
	/// Scales by the box's own local scale only, ignoring parent scale. A center y of 0.5 with scale
	/// y of 2 gives 1.
	/// </summary>
	private Vector3 GetBoxCenter(BoxCollider box = null)
	{
		if (box == null)
			box = GetComponent<BoxCollider>();
		return new Vector3(box.center.x * box.transform.localScale.x,
		                   box.center.y * box.transform.localScale.y,
		                   box.center.z * box.transform.localScale.z);
	}

	private Vector3 GetBoxSize(BoxCollider box = null)
	{
		if (box == null)
			box = GetComponent<BoxCollider>();
		return new Vector3(box.size.x * box.transform.localScale.x,
		                   box.size.y * box.transform.localScale.y,
		                   box.size.z * box.transform.localScale.z);
	}

	public Vector3 GetBoxMax(BoxCollider box = null)
	{
		if (box == null)
			box = GetComponent<BoxCollider>();
		// Unlike the center and size helpers, bounds is the world-space axis-aligned box, so
		// rotation and every parent scale are included.
		return new Vector3(box.bounds.max.x,
						   box.bounds.max.y,
						   box.bounds.max.z);
	}

	public Vector3 GetBoxMin(BoxCollider box = null)
	{
		if (box == null)
			box = GetComponent<BoxCollider>();
		return new Vector3(box.bounds.min.x,
						   box.bounds.min.y,
						   box.bounds.min.z);
	}

	public Vector3 GetGroundRampMax()
	{
		BoxCollider box = ramp.GetComponent<BoxCollider>();
		return GetBoxMax(box);
    }

	public Vector3 GetGroundRampMin()
	{
		BoxCollider box = ramp.GetComponent<BoxCollider>();
		return GetBoxMin(box);
    }

    public float GetPlatformHeight()
	{
		BoxCollider box = platform.GetComponent<BoxCollider>();
		// Position y 2, center y 0.5 and size y 1 with local scale y 2 give 2 + 1 + 1 = 4, the top
		// face when the box is unrotated and its parents are unscaled.
		return platform.transform.position.y
			+ GetBoxCenter(box).y + GetBoxSize(box).y / 2.0f;
	}

	public Transform GetRamp()
    {
		return ramp;
    }

	public Transform GetPlatform()
    {
		return platform;
    }
}
