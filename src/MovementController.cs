using System.Collections;
using UnityEngine;

public class MovementController : MonoBehaviour
{
    public float speedRotLane;

    protected LanePosition currentLane = LanePosition.Middle;
    protected Vector3 sideMovement;
    protected bool changingLane;
    protected bool centerRotation;

    public bool IsRunning { get; protected set; }

    protected virtual void Update()
    {
    }

    protected virtual IEnumerator changeLane(LanePosition targetLane)
    {
        yield break;
    }

    protected Vector3 forwardMovement()
    {
        return Vector3.zero;
    }

    protected void updateMovement(Vector3 movement)
    {
    }

    protected bool hasToMove()
    {
        return false;
    }

    protected bool hasToRotate()
    {
        return false;
    }

    protected void centerOnLane()
    {
    }
}
