using UnityEngine;

/// <summary>
/// Deactivates this object once the player is more than 5 units past it on z, or on the save-me,
/// play or game-finished events. Unlike destroying it, this keeps the object so it can be
/// re-enabled.
/// </summary>
public class DisableWhenPlayerPasses : MonoBehaviour {

    void OnEnable()
    {
        GameController.Instance.OnPlayerUsedSaveMe += disableSelf;
        GameController.Instance.OnPlay += disableSelf;
        GameController.Instance.OnGameFinished += disableSelf;
    }

    /// <summary>
    /// Deactivating through disableSelf triggers this, so the handlers are removed at that moment.
    /// </summary>
    void OnDisable()
    {
        GameController.Instance.OnPlayerUsedSaveMe -= disableSelf;
        GameController.Instance.OnPlay -= disableSelf;
        GameController.Instance.OnGameFinished -= disableSelf;
    }

    void FixedUpdate()
    {
        if (GameController.Instance.GetPlayerController() != null)
        {
            if (GameController.Instance.GetPlayerController().transform.position.z > transform.position.z + 5)
            {
                disableSelf();
            }
        }
    }

    private void disableSelf()
    {
        gameObject.SetActive(false);
    }
}
