/*
 * Destroys this object once the player is more than 5 units past it on z, or when the game
 * controller raises its save-me, play or game-finished event. Subscriptions are added in OnEnable
 * and removed in OnDisable.
 */
using UnityEngine;

public class DestroyWhenPlayerPasses : MonoBehaviour
{

    void OnEnable()
    {
        GameController.Instance.OnPlayerUsedSaveMe += destroySelf;
        GameController.Instance.OnPlay += destroySelf;
        GameController.Instance.OnGameFinished += destroySelf;
    }

    void OnDisable()
    {
        GameController.Instance.OnPlayerUsedSaveMe -= destroySelf;
        GameController.Instance.OnPlay -= destroySelf;
        GameController.Instance.OnGameFinished -= destroySelf;
    }

    void FixedUpdate()
    {
        if (GameController.Instance.GetPlayerController() != null)
        {
            // Example: an object at z 20 is destroyed once the player's z exceeds 25.
            if (GameController.Instance.GetPlayerController().transform.position.z > transform.position.z + 5)
            {
                destroySelf();
            }
        }
    }

    private void destroySelf()
    {
        Destroy(gameObject);
    }
}
