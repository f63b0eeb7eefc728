using UnityEngine;

public class BoosterManager : MonoBehaviour
{
    public static BoosterManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void InitBoosterTimes()
    {
    }
}
