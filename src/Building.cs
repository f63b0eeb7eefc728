using UnityEngine;

public class Building : MonoBehaviour
{
    public Item[] GetItems()
    {
        return null;
    }

    public Vector3 GetCrossMin()
    {
        return Vector3.zero;
    }

    public Vector3 GetCrossMax()
    {
        return Vector3.zero;
    }

    public void ChooseStop()
    {
    }

    public GameController.CrossStop GetStop()
    {
        return null;
    }

    public bool GetCrashed()
    {
        return false;
    }

    public void SetCrashed(bool crashed)
    {
    }

    public bool GetStopRightDone()
    {
        return false;
    }

    public void SetStopRightDone(bool done)
    {
    }

    public bool GetStopLeftDone()
    {
        return false;
    }

    public void SetStopLeftDone(bool done)
    {
    }

    public CrossMovingObstacle GetRightItemToStop()
    {
        return null;
    }

    public void SetRightItemToStop(CrossMovingObstacle item)
    {
    }

    public CrossMovingObstacle GetLeftItemToStop()
    {
        return null;
    }

    public void SetLeftItemToStop(CrossMovingObstacle item)
    {
    }
}
