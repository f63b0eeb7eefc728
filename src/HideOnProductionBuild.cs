using UnityEngine;

public class HideOnProductionBuild : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
        // Deactivates its object on Start in every build type; nothing here checks the build.
        gameObject.SetActive(false);
	}
}
