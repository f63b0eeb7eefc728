/*
 * Raises OnObjectBecameInvisible with this object after a TimerManager timer of 2 once its
 * renderer leaves every camera, or in a physics step where the player is more than 5 units past it
 * along z.
 */
using AlleTro.Timer;
using UnityEngine;

public class PullObject : MonoBehaviour
{
    public delegate void BecameInvisibleEventHandler(PullObject pullObject);
    public event BecameInvisibleEventHandler OnObjectBecameInvisible;

    private void OnBecameInvisible()
    {
        TimerManager.Instance.AddTimer(2, RaiseBecameInvisibleEvent, this);
    }

    // because timer callback
    public void RaiseBecameInvisibleEvent()
    {
        OnObjectBecameInvisible(this);
    }

    void FixedUpdate()
    {
        if (GameController.Instance.GetPlayerController() != null)
        {
            // With the object at z 100, the event fires once the player passes z 105, and again on
            // each later step while that holds.
            if (GameController.Instance.GetPlayerController().transform.position.z > transform.position.z + 5)
            {
                OnObjectBecameInvisible(this);
            }
        }        
    }
}
