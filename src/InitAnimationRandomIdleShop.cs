/*
 * Gives the Animator a random animOffset between 0 and 1 at start.
 */
using UnityEngine;

public class InitAnimationRandomIdleShop : MonoBehaviour 
{
	void Start ()
	{
		Animator anim = GetComponent<Animator> ();
		if (anim != null)
		{
			anim.SetFloat ("animOffset", Random.Range (0f,1f));
		}
	}
}
