using UnityEngine;

public class BusHorn : MonoBehaviour
{
    protected Item item;

    protected virtual bool IsNear()
    {
        return false;
    }
}
