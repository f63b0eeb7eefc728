using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public static CameraFollow instace;

    public float distanceDefault;
    public float distanceSmall;

    public float TargetDistance { get; set; }

    void Awake()
    {
        instace = this;
    }

    public void Init(Transform target)
    {
    }

    public void Reset()
    {
    }

    public void ActiveShake()
    {
    }

    public bool IsLookingForward()
    {
        return false;
    }
}
