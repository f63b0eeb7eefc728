/*
 * Fades the blue and red lens flares of a siren in turn with a fixed step of 0.1 and maximum of 1.
 * Start launches a coroutine that waits a random 0 to 0.6 seconds before setting
 * shouldTurnOnLights, and Update leaves the flares untouched until then, so sirens started in the
 * same frame begin their cycles at different moments.
 */
using UnityEngine;
using System.Collections;

public class PoliceSiren : MonoBehaviour
{
    public GameObject blueLight;
    public GameObject redLight;
    private AudioSource sirena;
    private LensFlare blueFlare;
    private LensFlare redFlare;
    private float maxBrightness;
    private float minBrightness;
    private float deltaBrightness;
    private float blueBrightness;
    private float redBrightness;
    private bool blueOn;
    private bool lightUp;
    private float distOn = 30f;
    private float shaderTime = 0;
    /// <summary>
    /// Gate read by Update; only the delayed coroutine sets it.
    /// </summary>
    private bool shouldTurnOnLights = false;
    [HideInInspector]
    public bool enable = true;

    // Use this for initialization
    void Start()
    {
        deltaBrightness = 0.1f;
        maxBrightness = 1;
        blueBrightness = 0;
        redBrightness = 0;
        minBrightness = 0;
        blueOn = true;
        lightUp = true;
        blueFlare = blueLight.GetComponent<LensFlare>();
        redFlare = redLight.GetComponent<LensFlare>();
        blueFlare.fadeSpeed = 10.0f;
        redFlare.fadeSpeed = 10.0f;

        StartCoroutine(WaitRandomAmountOfSeconds());

    }

    private IEnumerator WaitRandomAmountOfSeconds()
    {
        // Random.Range with two floats includes both ends, so the delay lies in [0, 0.6] seconds.
        yield return new WaitForSeconds(Random.Range(0f, 0.6f));
        StopAllCoroutines();
        shouldTurnOnLights = true;
    }


    // Update is called once per frame
    void Update()
    {
        if (shouldTurnOnLights)
        {
            // With step 0.1, blue climbs for about ten frames, one frame flips lightUp, about ten
            // frames bring it back to 0 and one frame hands over; red repeats this, so a full
            // cycle lasts roughly 44 frames.
            if (blueOn)         //Blue sirena on
            {
                if (lightUp)         //Lights on (blue sirena)
                {
                    if (blueBrightness < maxBrightness)
                        blueBrightness = blueBrightness + deltaBrightness;
                    else
                        lightUp = false;
                }
                else if (blueBrightness > minBrightness)
                {
                    blueBrightness = blueBrightness - deltaBrightness; //Lights off (blue sirena)
                }
                else
                {
                    lightUp = true;
                    blueOn = false;
                }
            }
            else if (lightUp)    //Lights on (red sirena)
            {
                if (redBrightness < maxBrightness)
                    redBrightness = redBrightness + deltaBrightness;
                else
                    lightUp = false;
            }
            else if (redBrightness > minBrightness)
            {
                redBrightness = redBrightness - deltaBrightness; //Lights off (red sirena)
            }
            else
            {
                lightUp = true;
                blueOn = true;
            }

            // Both values are written every frame once started, including the idle colour at 0.
            blueFlare.brightness = blueBrightness;
            redFlare.brightness = redBrightness;
        }
    }
}
