/*
 * Drives a player-attached siren: each frame it restarts the siren audio if it has stopped, pushes
 * SettingMaterial's distance and offset to global shader values at most every 0.1 seconds, and
 * fades two lens flares in turn, blue up then down, then red up then down. Brightness moves by
 * deltaBrightness per frame, and the pair blueOn and lightUp records which of the four phases is
 * running.
 */
using UnityEngine;

public class PlayerPoliceSiren : MonoBehaviour
{
    public GameObject blueLight;
    public GameObject redLight;

    private AudioSource sirena;

    private LensFlare blueFlare;
    private LensFlare redFlare;

    [SerializeField]
    private float maxBrightness = 1f;
    [SerializeField]
    private float deltaBrightness = 1f;
    private float minBrightness;
    private float blueBrightness;
    private float redBrightness;

    private bool blueOn;
    private bool lightUp;
    private float distOn = 30f;

    private float shaderTime = 0;

    // Use this for initialization
    void Start()
    {
        blueBrightness = 0;
        redBrightness = 0;
        minBrightness = 0;

        blueOn = true;
        lightUp = true;

        sirena = transform.GetComponent<AudioSource>();
        // Limits how far the siren is heard to 30 units, taken from distOn.
        sirena.maxDistance = distOn;

        
        blueFlare = blueLight.GetComponent<LensFlare>();
        redFlare = redLight.GetComponent<LensFlare>();

        blueFlare.fadeSpeed = 10.0f;
        redFlare.fadeSpeed = 10.0f;
    }

    // Update is called once per frame
    void Update()
    {
        // shaderTime holds the last update time, so at 60 frames per second the globals are
        // written roughly every six or seven frames.
        if (SettingMaterial.instance != null && Time.time - shaderTime > 0.1f)
        {
            shaderTime = Time.time;
            Shader.SetGlobalFloat("_Dist_Flare", SettingMaterial.instance.distance);
            Shader.SetGlobalVector("_QOffset_Flare", SettingMaterial.instance.offset);
        }

        // Pitch is reset to 1 before each restart.
        if (!sirena.isPlaying)
        {
            sirena.pitch = 1;
            sirena.Play();
        }

        // With the default maximum and step of 1, blue jumps to 1, one frame flips lightUp, the
        // next drops it to 0, the next hands over to red, which does the same, so a full cycle
        // takes eight frames.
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
                blueBrightness = blueBrightness - deltaBrightness;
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

        blueFlare.brightness = blueBrightness;
        redFlare.brightness = redBrightness;
    }
}
