using UnityEngine;

/// <summary>
/// Deactivates its GameObject at Start on every platform.
/// </summary>
public class DisableOnAndroid : MonoBehaviour
{

	// Use this for initialization
    void Start()
    {
        this.gameObject.SetActive(false);
    }
}
