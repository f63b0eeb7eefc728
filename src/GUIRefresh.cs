using UnityEngine;

public class GUIRefresh : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Runs in Start so GUIResolution.instance, set in its Awake, already exists.
		GUIResolution.instance.RefreshPanel(gameObject);
	}
}
