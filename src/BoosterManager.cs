using UnityEngine;

/// <summary>
/// Timing of the booster items, kept like GameController's item timers: the timer counts race
/// time while the player runs, and a booster may be laid once it reaches boosterMinTime, with
/// boosterOdds percent.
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

    void Update()
    {
        if (GameController.instance.IsInitialized() && GameController.instance.PlayerIsRunning())
            boosterTime += Time.deltaTime;
    }

    /// <summary>
    /// Like the other item timers, the first booster of a race waits a third longer.
    /// </summary>
    public void InitBoosterTimes()
    {
        boosterTime = -(boosterMinTime / 1.5f);
    }

    /// <summary>
    /// Asked when a booster item could be laid; a yes starts the timer again.
    /// </summary>
    public bool CanPlaceBooster()
    {
        if (boosterTime < boosterMinTime || Random.Range(0f, 100f) >= boosterOdds)
            return false;
        boosterTime = 0;
        return true;
    }
}
