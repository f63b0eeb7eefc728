/*
 * Launches a firework with some probability when the player comes within range behind it. The
 * rocket particle system rises to a random height, then coasts upward for one more second. It then
 * stops emitting and the explosion is shown at its final position. OnEnable resets position and
 * state and picks one random color shared by rocket and explosion, so the object can fire again
 * after being re-enabled; OnDisable stops a flight in progress.
 */
using System.Collections;
using UnityEngine;

public class FireWork : MonoBehaviour
{
    [SerializeField]
    private float minHeight;
    [SerializeField]
    private float maxHeight;
    [SerializeField]
    private Color[] colors;
    [SerializeField]
    private float rocketSpeed;
    [SerializeField]
    private ParticleSystem rocket;
    [SerializeField]
    private ParticleSystem explossion;
    [SerializeField]
    private float minDistanceToPlayerForLaunching = 30f;

    [SerializeField]
    private float launchingOdds = 0.4f;

    /// <summary>
    /// Set on the first frame the player is in range, whether or not the odds roll launches, so
    /// each enable gets at most one roll.
    /// </summary>
    private bool fireworkLaunched;

    private Vector3 initialPosition;

    private void OnEnable()
    {
        fireworkLaunched = false;
        // Moves the rocket back to the local origin, where launchFirework starts its climb.
        rocket.transform.localPosition = Constants.VectorZero;
        explossion.gameObject.SetActive(false);

        setRocketEnabledIf(false);

        // Random.Range with int bounds excludes the max, so any index of colors can be picked;
        // colors must not be empty.
        Color color = colors[Random.Range(0, colors.Length)];
        rocket.startColor = color;
        explossion.startColor = color;
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    void Update()
    {
        Controller player = GameController.Instance.GetPlayerController();
        if (player != null)
        {
            if (transform.position.z <= player.transform.position.z + minDistanceToPlayerForLaunching)
            {
                if (transform.position.z > player.transform.position.z && !fireworkLaunched)
                {
                    fireworkLaunched = true;
                    // Example: with launchingOdds 0.4, about four in ten enables actually launch a
                    // rocket.
                    if (Random.value < launchingOdds)
                    {
                        StartCoroutine(launchFirework(Random.Range(minHeight, maxHeight)));
                    }
                }
            }
        }
    }

    private IEnumerator launchFirework(float height)
    {
        setRocketEnabledIf(true);

        // Climbs at rocketSpeed units per second, scaled by Time.deltaTime; the last step can
        // overshoot height slightly.
        while (rocket.transform.localPosition.y < height)
        {
            Vector3 newPosition = rocket.transform.localPosition;
            newPosition.y += rocketSpeed * Time.deltaTime;
            rocket.transform.localPosition = newPosition;
            yield return 0;
        }

        // Stops the rocket's particle system, but the loop below keeps moving it upward for one
        // more second before the explosion.
        rocket.Stop();

        float timeTillExplossion = 1;
        while (timeTillExplossion > 0)
        {
            timeTillExplossion -= Time.deltaTime;

            Vector3 newPosition = rocket.transform.localPosition;
            newPosition.y += rocketSpeed * Time.deltaTime;
            rocket.transform.localPosition = newPosition;

            yield return 0;
        }

        setRocketEnabledIf(false);

        // The explosion appears wherever the rocket ended up after the one-second coast.
        explossion.transform.localPosition = rocket.transform.localPosition;
        explossion.gameObject.SetActive(true);
    }

    private void setRocketEnabledIf(bool condition)
    {
        // The emission module is a struct that forwards to the particle system, so setting enabled
        // on this copy still affects rocket.
        ParticleSystem.EmissionModule em = rocket.emission;
        em.enabled = condition;
    }
}
