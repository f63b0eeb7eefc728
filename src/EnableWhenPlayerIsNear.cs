/*
 * Keeps the target objects hidden until the player comes within distanceToPlayerForThrowing behind
 * this object along z, then shows them once. Each re-enable hides them again and rearms the check.
 */
using UnityEngine;

public class EnableWhenPlayerIsNear : MonoBehaviour
{
    [SerializeField]
    private float distanceToPlayerForThrowing;
    [SerializeField]
    private GameObject[] targetObjects;

    /// <summary>
    /// Set after the first reveal so FixedUpdate shows the objects only once per enable.
    /// </summary>
    private bool enabled;

    private void OnEnable()
    {
        enabled = false;
        enableObjectsIf(false);
    }

    private void FixedUpdate()
    {
        Controller player = GameController.Instance.GetPlayerController();
        if (player != null)
        {
            // Example: with this object at z = 100 and a distance of 20, the reveal happens once
            // the player's z is in [80, 100).
            if (transform.position.z <= player.transform.position.z + distanceToPlayerForThrowing)
            {
                if (transform.position.z > player.transform.position.z && !enabled)
                {
                    enabled = true;
                    enableObjectsIf(true);
                }
            }
        }
    }

    private void enableObjectsIf(bool condition)
    {
        for (int i = 0; i < targetObjects.Length; i++)
        {
            targetObjects[i].SetActive(condition);
        }
    }
}
