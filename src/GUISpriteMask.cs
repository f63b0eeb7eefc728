using UnityEngine;

public class GUISpriteMask : MonoBehaviour {
	private SpriteMask mask;
	private UISprite sprite;

	// Use this for initialization
	void Start () {
		mask = GetComponent<SpriteMask>();
		sprite = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
		// Follows the sprite every frame so the mask tracks resizes.
		mask.size = sprite.localSize;
	}
}
