/*
 * Each frame, sizes the mask from the parent sprite and aims a child position tween diagonally
 * across it.
 */
using UnityEngine;

public class GUISparkMask : MonoBehaviour {
	private SpriteMask mask;
	private UISprite sprite;
	private TweenPosition tween;
	public float distFactor = 1;
	public Vector2 sizePercentage = new Vector2(100,100);

	// Use this for initialization
	void Start () {
		mask = GetComponent<SpriteMask>();
		sprite = transform.parent.GetComponent<UISprite> ();
		tween = transform.GetComponentInChildren<TweenPosition> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Example: a 200x100 sprite with percentages 50,100 gives a 100x100 mask.
		mask.size = new Vector2 (sprite.localSize.x*sizePercentage.x/100,sprite.localSize.y*sizePercentage.y/100);
		if (tween != null) {
			// With distFactor 1 that mask makes the tween run from (-100, 100) to (100, -100).
			// Only x and y are set.
			tween.from.x = -mask.size.x*distFactor;
			tween.from.y = mask.size.y*distFactor;
			tween.to.x = mask.size.x*distFactor;
			tween.to.y = -mask.size.y*distFactor;
		}
	}
}
