using UnityEngine;
using System.Collections;

/// <summary>
/// Shows crash and ramp-fall particles on an enemy and hides each one again after its particle
/// duration.
/// </summary>
public class EnemyParticlesController : MonoBehaviour {

    [Header("Particles")]
    [SerializeField]
    GameObject crash;
    [SerializeField]
    GameObject crashText;
    [SerializeField]
    GameObject fallRamp;

    [Header("Positions")]
    [SerializeField]
    Vector3 crashSidePos;
    [SerializeField]
    Vector3 crashFrontPos;
    [SerializeField]
    Vector3 crashPosText;

    float crashDuration;
    float fallRampDuration;

    Coroutine crashCoroutine;
    Coroutine fallRampCoroutine;

	// Use this for initialization
	void Start () {
        InitParticles();
    }

    //Disables particles and gets particle durations
    private void InitParticles()
    {
        // Reads the durations before deactivating, so later coroutines know how long to keep each
        // effect visible.
        crashDuration = crash.GetComponent<ParticleSystem>().duration;
        crash.SetActive(false);

        
        fallRampDuration = fallRamp.GetComponent<ParticleSystem>().duration;
        fallRamp.SetActive(false);
    }

    public void DisableAll()
    {
        // The hidden crash's timer is stopped too, so it cannot hide a later crash early.
        if (crashCoroutine != null)
            StopCoroutine(crashCoroutine);
        crash.SetActive(false);
        fallRamp.SetActive(false);
    }
    
    //Sets the position of the crash particles and sets them to active for a duration
    public void EnableCrash(Vector3 obstaclePos,bool isFrontCrash, bool isCrashSideWithCar,bool isNitroActive)
    {
        // Restarting a crash that is still showing stops the old hide coroutine, so it cannot hide
        // the new crash early.
        if (crash.activeSelf)
        {
            if (crashCoroutine != null)
                StopCoroutine(crashCoroutine);
            crash.SetActive(false);
        }

        crash.SetActive(true);

        if (isFrontCrash)
        {
            crash.transform.localPosition = crashFrontPos;
        }
        else if( obstaclePos.x > transform.localPosition.x )
        {
            crash.transform.localPosition = crashSidePos;
            if (crashText != null)
            {
                crashText.transform.localPosition = crashPosText;
            }
        }
        else if ( obstaclePos.x < transform.localPosition.x )
        {
            crash.transform.localPosition = new Vector3(-crashSidePos.x, crashSidePos.y, crashSidePos.z);
            if (crashText != null)
            {
                crashText.transform.localPosition = new Vector3(-crashPosText.x, crashPosText.y, crashPosText.z);
            }
        }

        crashCoroutine = StartCoroutine(DisableParticle(crash, crashDuration));
    }

    //Enables particles for a duration; an earlier fall's timer is stopped so it cannot hide this one early
    public void EnableFallRamp()
    {
        if (fallRampCoroutine != null)
            StopCoroutine(fallRampCoroutine);
        fallRamp.SetActive(true);
        fallRampCoroutine = StartCoroutine(DisableParticle(fallRamp, fallRampDuration));
    }

    //Disables particle system
    public IEnumerator DisableParticle(GameObject particle, float duration)
    {
        // WaitForSeconds uses scaled time, so while the game is paused the timer stays frozen
        // until time runs again.
        if (Time.timeScale == 0f)
            yield return new WaitForFixedUpdate();

        yield return new WaitForSeconds(duration);

        if (Time.timeScale == 0f)
            yield return new WaitForFixedUpdate();

        particle.SetActive(false);
    }
}
