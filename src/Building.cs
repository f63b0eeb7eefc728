using UnityEngine;

/// <summary>
/// A crossroad: the cars crossing under it (its child items), its z extent and, each time it is
/// laid, a fresh choice of the lines where the cars stop for the runners. On a tunnel piece (its
/// item's TunnelType) it tells the player it is in the tunnel at an entrance and out past an exit.
/// </summary>
public class Building : MonoBehaviour
{
    public float crossHalfWidth = 5f;

    private GameController.CrossStop stop;
    private bool crashed;
    private bool stopRightDone;
    private bool stopLeftDone;
    private CrossMovingObstacle rightItemToStop;
    private CrossMovingObstacle leftItemToStop;

    void OnEnable()
    {
        crashed = false;
        ChooseStop();
    }

    void OnTriggerEnter(Collider other)
    {
        TellTunnel(other, TunnelType.BuildingType.Entrance, "EnterTunnel");
    }

    void OnTriggerExit(Collider other)
    {
        TellTunnel(other, TunnelType.BuildingType.Exit, "ExitTunnel");
    }

    void TellTunnel(Collider other, TunnelType.BuildingType building, string message)
    {
        Item item = GetComponent<Item>();
        if (other.tag == "Player" && item != null && TunnelType.AllTypes.Exists(tunnelType => tunnelType.EqualsTo(item.itemType) && tunnelType.TypeOfBuilding == building))
            other.SendMessage(message);
    }

    public Item[] GetItems()
    {
        return GetComponentsInChildren<Item>();
    }

    public Vector3 GetCrossMin()
    {
        return transform.position - new Vector3(0, 0, crossHalfWidth);
    }

    public Vector3 GetCrossMax()
    {
        return transform.position + new Vector3(0, 0, crossHalfWidth);
    }

    public void ChooseStop()
    {
        GameController.CrossStop[] stops = GameController.instance.crossStops;
        stop = stops != null && stops.Length > 0 ? stops[Random.Range(0, stops.Length)] : new GameController.CrossStop();
        stopRightDone = stopLeftDone = false;
        rightItemToStop = leftItemToStop = null;
    }

    public GameController.CrossStop GetStop()
    {
        return stop;
    }

    public bool GetCrashed()
    {
        return crashed;
    }

    public void SetCrashed(bool crashed)
    {
        this.crashed = crashed;
    }

    public bool GetStopRightDone()
    {
        return stopRightDone;
    }

    public void SetStopRightDone(bool done)
    {
        stopRightDone = done;
    }

    public bool GetStopLeftDone()
    {
        return stopLeftDone;
    }

    public void SetStopLeftDone(bool done)
    {
        stopLeftDone = done;
    }

    public CrossMovingObstacle GetRightItemToStop()
    {
        return rightItemToStop;
    }

    public void SetRightItemToStop(CrossMovingObstacle item)
    {
        rightItemToStop = item;
    }

    public CrossMovingObstacle GetLeftItemToStop()
    {
        return leftItemToStop;
    }

    public void SetLeftItemToStop(CrossMovingObstacle item)
    {
        leftItemToStop = item;
    }
}
