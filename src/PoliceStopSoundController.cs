/*
 * While the player is running, adds up time in physics steps and plays "PoliceStopAdvice" once the
 * minimum interval has passed and enough active enemies are near the player; the timer restarts
 * after each trigger even when GameData turns sound off.
 */
using UnityEngine;

public class PoliceStopSoundController : MonoBehaviour
{
    [SerializeField]
    private float minimunTimeBetweenStopSounds;
    [SerializeField]
    private int minimunNumberOfEnemiesForReproducingSound;
    [SerializeField]
    private float maximunDistanceToPlayer;

    private float timeSinceLastStopSound;

    // Use this for initialization
    void Start()
    {
        timeSinceLastStopSound = 0f;
    }

    void FixedUpdate()
    {
        if (GameController.Instance != null && GameController.Instance.PlayerIsRunning())
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this adds up seconds
            // of physics time.
            timeSinceLastStopSound += Time.deltaTime;
            if (timeSinceLastStopSound >= minimunTimeBetweenStopSounds && areMoreThanMinimunNumberOfEnemies())
            {
                if(GameData.LoadSound())
                {
                    SoundManager.Instance.Play("PoliceStopAdvice");
                }
                timeSinceLastStopSound = 0f;
            }
        }
    }

    private bool areMoreThanMinimunNumberOfEnemies()
    {
        int numberOfClosePolicemen = 0;
        foreach(Controller policeman in GameController.Instance.GetActiveEnemies())
        {
            // Only z is compared: an enemy behind the player gives a negative difference and
            // always counts, so with a limit of 20 an enemy 30 behind counts but one 25 ahead does
            // not.
            if(policeman.transform.position.z - GameController.Instance.GetPlayerController().transform.position.z <= maximunDistanceToPlayer)
            {
                ++numberOfClosePolicemen;
            }
        }
        // At least the minimum is enough: with a minimum of 2, exactly two close enemies triggers
        // the sound.
        return numberOfClosePolicemen >= minimunNumberOfEnemiesForReproducingSound;
    }
}
