using UnityEngine;

public class FadeIn : MonoBehaviour {

	private TweenAlpha tweener;

	// Use this for initialization
	void Start () {
		tweener = GetComponent<TweenAlpha>();
	}
	
	/// <summary>
	/// OnEnable can run before Start on the first activation, so the tweener may still be null
	/// here.
	/// </summary>
	void OnEnable() {
		if(tweener != null)
		{
			tweener.PlayForward();
		}
	}

	void OnDisable() {
		// Null too when the object is switched off before its first Start.
		if(tweener != null)
		{
			tweener.ResetToBeginning();
		}
	}
}
