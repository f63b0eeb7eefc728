using UnityEngine;

/// <summary>
/// Timing of the booster items, as GameController times its other items: a booster may be laid
/// once boosterMinTime seconds of race time have passed since the last one, with boosterOdds
/// percent.
/// </summary>
public class BoosterManager : MonoBehaviour
{
    public static BoosterManager Instance { get; private set; }

    public float boosterMinTime = 20f;
    public float boosterOdds = 50f;
    private float boosterTime;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Like the other item timers, the first booster waits a third longer.
    /// </summary>
    public void InitBoosterTimes()
    {
        boosterTime = -(boosterMinTime / 1.5f);
    }

    /// <summary>
    /// Asked when a booster could be laid; a yes starts the next interval.
    /// </summary>
    public bool CanPlaceBooster()
    {
        float raceTime = GameController.instace.raceTime;
        if (raceTime - boosterTime <= boosterMinTime || Random.Range(0f, 100f) >= boosterOdds)
            return false;
        boosterTime = raceTime;
        return true;
    }
}
