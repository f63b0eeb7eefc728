/*
 * Starts the Idle state at a random tenth, 0.0 to 0.9, of its cycle.
 */
using UnityEngine;

public class InitAnimationRandom : MonoBehaviour 
{
	void Start ()
	{
		Animator anim = GetComponent<Animator> ();
		if (anim != null)
		{
			float normalizedTime = (float)Random.Range(0, 10) / 10;
			anim.Play ("Idle", -1, normalizedTime);
		}
	}
}
