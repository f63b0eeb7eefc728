using UnityEngine;

public class CollectableType : MonoBehaviour
{
    public bool itemRotate;
    public bool itemBackRotate;
    public bool itemBackScale;
    public float detectedTime;

    public void ItemInitRotate()
    {
    }

    public void ItemBackInitRotate()
    {
    }

    public void ItemBackInitScale()
    {
    }
}
