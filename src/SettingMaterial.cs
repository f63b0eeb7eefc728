/*
 * Animates a shared world look by pushing shader properties to a set of materials: a curve offset
 * ("_QOffset") that drifts toward random targets, and a brightness that cycles between day and
 * night. A coroutine started in Start ticks about every 0.1 s. Each tick moves offset.x one step
 * while a game is running and, when dayNight is set, calls UpdateNight. UpdateNight fades
 * brightness, fog and cloud colour in small steps and switches rain, snow, lightning and sounds.
 * Materials loaded at runtime from Resources join the same updates through a path-keyed list, and
 * the static instance lets other code query the night state and toggle weather.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SettingMaterial : MonoBehaviour {
    public float changeOffsetXOdds = 5;
	public float maxOffsetX = 100;
	public bool dayNight = true;
	/// <summary>
	/// Only x changes at runtime, but the whole vector is sent as "_QOffset"; its Start value is
	/// kept in offsetIni for ResetCurve.
	/// </summary>
	public Vector4 offset;
    public float brightness = 2.78f;
    public float brightnessMin = 1.5f;
    public float nightDuration = 30;
    public float dayDuration = 60;
    public float distance = 100;
    /// <summary>
    /// Step for offset.x per coroutine tick: at 0.5 per roughly 0.1 s, going from 0 to a target of
    /// 100 takes about 200 ticks, around 20 s.
    /// </summary>
    float inc = 0.5f;
    float skyboxBlendInc = 0.004f;
    /// <summary>
    /// Per-tick fade steps used by UpdateNight: brightnessInc 0.01 takes the default 2.78 down to
    /// brightnessMin 1.5 in 128 ticks, about 13 s.
    /// </summary>
    float brightnessInc = 0.01f;
    float fogInc = 0.004f;
    /// <summary>
    /// On the way back to day, weather switches off once brightness rises above brightnessIni minus
    /// this, above 2.28 with the defaults.
    /// </summary>
    float partFactor = 0.5f;
    float cloudInc = 0.007f;
    public enum Weather
    {
        Rain,
        Snow,
    }
    Weather nightMode;
    public Material[] materials;
    List<TemporalMaterial> temporalMaterials;
    public static SettingMaterial instance;

    float brightnessIni;
    Vector4 offsetIni;
    /// <summary>
    /// Multiplied by maxOffsetX to give the drift target; starting at 0 makes the first target 0.
    /// </summary>
    float dir = 0;
    float updateTime = 0;
    /// <summary>
    /// Times at which the next fade to night or to day begins; -1 marks the phase that is not
    /// scheduled, and after InitNight only one of the two is positive at a time.
    /// </summary>
    float nightTime = 0;
    float dayTime = -1;
    float skyboxBlend;
    /// <summary>
    /// Red fog channel at Start, which InitNight uses to undo the fades.
    /// </summary>
    float fogIniR;
    ParticleSystem clouds;
    float cloudsAlpha;

    /// <summary>
    /// True while nightly weather is held back because the player is in a tunnel; cleared when the
    /// player leaves or day returns.
    /// </summary>
    bool doingTunnel = false;

    float lightningTime = 0;
    float lastTime = 0;
    float lastLightningTime = 0;

    /// <summary>
    /// Setting the list and instance in Awake lets other components call LoadTemporalMaterial or
    /// use instance from their own Start.
    /// </summary>
    void Awake()
    {
        temporalMaterials = new List<TemporalMaterial>(5);
        instance = this;
    }

    /// <summary>
    /// The fog, clouds and cloud alpha must be captured before InitCurve, because InitNight reads
    /// fogIniR and cloudsAlpha and writes clouds.startColor.
    /// </summary>
    void Start () {
        offsetIni = offset;
        brightnessIni = brightness;
        fogIniR = RenderSettings.fogColor.r;
        clouds = GameController.instance.cloudParticles.GetComponent<ParticleSystem>();
        cloudsAlpha = clouds.startColor.a;
        InitCurve();
        StartCoroutine (ChangeCurve());
    }

    void InitCurve()
    {
        InitNight();

        // Seeds Unity's random generator from the clock, with the tick count truncated to int.
        Random.seed = (int) System.DateTime.Now.Ticks;
        for (int i = 0; i < materials.Length; i++) {
            materials [i].SetVector ("_QOffset", offset);
            materials[i].SetFloat("_Brightness", brightness);
            materials[i].SetFloat("_Dist", distance);
            // Copies the main texture's tiling and offset into separate shader vectors.
            materials[i].SetVector("_TexTiling", materials[i].GetTextureScale("_MainTex"));
            materials[i].SetVector("_TexOffset", materials[i].GetTextureOffset("_MainTex"));
        }

        for (int i = 0; i < temporalMaterials.Count; i++) {
            temporalMaterials[i].Material.SetVector ("_QOffset", offset);
            temporalMaterials[i].Material.SetFloat("_Brightness", brightness);
            temporalMaterials[i].Material.SetFloat("_Dist", distance);
            temporalMaterials[i].Material.SetVector("_TexTiling", materials[i].GetTextureScale("_MainTex"));
            temporalMaterials[i].Material.SetVector("_TexOffset", materials[i].GetTextureOffset("_MainTex"));
        }
    }

    /// <summary>
    /// Restores offset to its Start value and re-sends it with the current brightness; dir is kept,
    /// so later ticks drift offset.x toward the previous target again.
    /// </summary>
    public void ResetCurve()
    {
        offset = offsetIni;
        for (int i = 0; i < materials.Length; i++) {
            materials [i].SetVector ("_QOffset", offset);
            materials[i].SetFloat("_Brightness", brightness);
        }
        for (int i = 0; i < temporalMaterials.Count; i++) {
            temporalMaterials[i].Material.SetVector ("_QOffset", offset);
            temporalMaterials[i].Material.SetFloat("_Brightness", brightness);
        }
    }

    IEnumerator ChangeCurve()
    {
		while (true) {
            // The curve moves only when a game attribute exists, is not paused, is playing and has
            // life left, while the day/night cycle below runs regardless.
            if (GameAttribute.gameAttribute != null && !GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && GameAttribute.gameAttribute.life > 0) {
			    // A new direction is drawn only once offset.x is within 5 of its target, and then
			    // with changeOffsetXOdds percent chance per tick. dir is a float from -1 to 2, so
			    // with maxOffsetX 100 a dir of 1.5 gives a target of 150.
			    if (Mathf.Abs (offset.x - maxOffsetX * dir) < 5 && Random.Range (0f, 100f) < changeOffsetXOdds) {
				    dir = Random.Range (-1f, 2f);
			    }
			    float offsetTarget = maxOffsetX * dir;
			    // Within 0.5 of the target neither branch runs, so offset.x never overshoots.
			    if (offset.x + inc < offsetTarget) {
				    offset.x += inc;
			    } else if (offset.x - inc > offsetTarget) {
				    offset.x -= inc;
			    }

			    // Shader updates are limited to about one per 0.1 s of game time.
			    if (Time.time - updateTime > 0.1f) {
				    updateTime = Time.time;
				    for (int i = 0; i < materials.Length; i++) {
					    materials [i].SetVector ("_QOffset", offset);
				    }
                    for (int i = 0; i < temporalMaterials.Count; i++) {
                        temporalMaterials[i].Material.SetVector ("_QOffset", offset);
                    }
			    }
            }

            if (dayNight) {
                UpdateNight();
            }

            if (Time.timeScale == 0)
            {
                yield return new WaitForFixedUpdate();
            }
            // WaitForSeconds counts scaled time.
            yield return new WaitForSeconds (0.1f);
            if (Time.timeScale == 0)
            {
                yield return new WaitForFixedUpdate();
            }
	    }
    }

    /// <summary>
    /// Returns to full day and schedules the first nightfall dayDuration seconds ahead. Adding the
    /// red channel's difference to all three fog channels works because every fade step changes the
    /// three channels by the same amount.
    /// </summary>
    void InitNight()
    {
        skyboxBlend = 0;
        brightness = brightnessIni;
        float dif = fogIniR - RenderSettings.fogColor.r;
        RenderSettings.fogColor = new Color(RenderSettings.fogColor.r + dif, RenderSettings.fogColor.g + dif, RenderSettings.fogColor.b + dif);
        clouds.startColor = new Color(1, 1, 1, cloudsAlpha);
        nightTime = Time.time + dayDuration;
        dayTime = -1;
        nightMode = Weather.Rain;
        GameController.instance.rainParticles.SetActive(false);
        GameController.instance.snowParticles.SetActive(false);
        GameController.instance.lightningParticles.SetActive(false);
    }
    
    /// <summary>
    /// One tick of the day/night cycle, tunnel handling and menu overrides. ThunderSound runs
    /// before the pause check, so thunder timing continues while paused.
    /// </summary>
    void UpdateNight()
    {
        ThunderSound();

        if (GameAttribute.gameAttribute != null && GameAttribute.gameAttribute.pause)
        {
            return;
        }

        // Nightfall lowers brightness and darkens fog and clouds each tick until brightnessMin is
        // reached; the else branch then fixes night for nightDuration seconds.
        if (nightTime > 0 && Time.time > nightTime)
        {
            if (brightness > brightnessMin)
            {
                brightness -= brightnessInc;
                // Outside the start and play panels the materials are held at full brightness
                // while the fade still counts down.
                if (!GUIController.instance.IsPanelIni() && !GUIController.instance.IsPanelPlay())
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        materials[i].SetFloat("_Brightness", brightnessIni);
                    }
                    for (int i = 0; i < temporalMaterials.Count; i++)
                    {
                        temporalMaterials[i].Material.SetFloat("_Brightness", brightnessIni);
                    }
                } else
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        materials[i].SetFloat("_Brightness", brightness);
                    }
                    for (int i = 0; i < temporalMaterials.Count; i++)
                    {
                        temporalMaterials[i].Material.SetFloat("_Brightness", brightness);
                    }
                }
                skyboxBlend += skyboxBlendInc;
                RenderSettings.fogColor = new Color(RenderSettings.fogColor.r - fogInc, RenderSettings.fogColor.g - fogInc, RenderSettings.fogColor.b - fogInc);
                clouds.startColor = new Color(clouds.startColor.r - cloudInc, clouds.startColor.g - cloudInc, clouds.startColor.b - cloudInc, cloudsAlpha);
            } else
            {
                // Setting nightTime to -1 makes this branch run once per night.
                dayTime = Time.time + nightDuration;
                nightTime = -1;
                // The integer Random.Range excludes its upper bound, so it yields 0, 1 or 2: rain
                // one time in three, snow otherwise.
                nightMode = Random.Range(0,3) == 0 ? Weather.Rain : Weather.Snow;
                // If the player is in a tunnel at nightfall, weather is deferred through
                // doingTunnel and started by the tunnel block below once the player leaves.
                if (GameController.instance.GetPlayerController() != null && GameController.instance.GetPlayerController().IsTunnel())
                {
                    doingTunnel = true;
                } else if (!doingTunnel)
                {
                    EnableWeather();
                    GameController.instance.lightningParticles.SetActive(true);
                    SoundManager.Instance.Play("Rain");
                }
            }
        } else if (dayTime > 0 && Time.time > dayTime)
        {
            if (brightness < brightnessIni)
            {
                brightness += brightnessInc;
                if (!GUIController.instance.IsPanelIni() && !GUIController.instance.IsPanelPlay())
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        materials[i].SetFloat("_Brightness", brightnessIni);
                    }
                    for (int i = 0; i < temporalMaterials.Count; i++)
                    {
                        temporalMaterials[i].Material.SetFloat("_Brightness", brightnessIni);
                    }
                }
                else
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        materials[i].SetFloat("_Brightness", brightness);
                    }
                    for (int i = 0; i < temporalMaterials.Count; i++)
                    {
                        temporalMaterials[i].Material.SetFloat("_Brightness", brightness);
                    }
                }
                skyboxBlend -= skyboxBlendInc;
                if (brightness > brightnessIni - partFactor)
                {
                    GameController.instance.rainParticles.SetActive(false);
                    GameController.instance.snowParticles.SetActive(false);
                    GameController.instance.lightningParticles.SetActive(false);
                    SoundManager.Instance.Stop("Rain");
                }
                RenderSettings.fogColor = new Color(RenderSettings.fogColor.r + fogInc, RenderSettings.fogColor.g + fogInc, RenderSettings.fogColor.b + fogInc);
                clouds.startColor = new Color(clouds.startColor.r + cloudInc, clouds.startColor.g + cloudInc, clouds.startColor.b + cloudInc, cloudsAlpha);
            } else
            {
                // Full brightness reached; the next nightfall starts dayDuration seconds later.
                dayTime = -1;
                nightTime = Time.time + dayDuration;
            }
        }

        if (GameController.instance != null && GameController.instance.GetPlayerController() != null)
        {
            // Entering a tunnel at night switches weather, lightning and rain sound off once;
            // leaving it at night switches them back on, and daybreak just clears the flag.
            if (IsNight() && GameController.instance.GetPlayerController().IsTunnel() && !doingTunnel)
            {
                GameController.instance.rainParticles.SetActive(false);
                GameController.instance.snowParticles.SetActive(false);
                GameController.instance.lightningParticles.SetActive(false);
                SoundManager.Instance.Stop("Rain");
                doingTunnel = true;
            } else if (doingTunnel)
            {
                if (!IsNight())
                {
                    doingTunnel = false;
                } else if (!GameController.instance.GetPlayerController().IsTunnel())
                {
                    EnableWeather();
                    GameController.instance.lightningParticles.SetActive(true);
                    SoundManager.Instance.Play("Rain");
                    doingTunnel = false;
                }
            }
        }

        // On menus at night the rain sound plays only while the start panel is shown.
        if (IsNight() && !GUIController.instance.IsPanelPlay())
        {
            if (GUIController.instance.IsPanelIni())
            {
                SoundManager.Instance.Play("Rain");
            }
            else
            {
                SoundManager.Instance.Stop("Rain");
            }
        }

        // Outside the play panel, only the fixed materials are overridden: the start panel without
        // the reward panel shows the current brightness, any other panel full brightness.
        if (GUIController.instance != null && !GUIController.instance.IsPanelPlay())
        {
            if (GUIController.instance.IsPanelIni() && !GUIController.instance.IsPanelReward())
            {
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].SetFloat("_Brightness", brightness);
                }
            } else
            {
                for (int i = 0; i < materials.Length; i++)
                {
                    materials[i].SetFloat("_Brightness", brightnessIni);
                }
            }
        }
    }

    /// <summary>
    /// Night lasts from the end of the nightfall fade until the first daybreak step lifts
    /// brightness above brightnessMin.
    /// </summary>
    public bool IsNight()
    {
        return brightness <= brightnessMin;
    }

    public Weather GetNightMode()
    {
        return nightMode;
    }

    /// <summary>
    /// Must be run with StartCoroutine: weather particles go off for about 0.2 s, waiting one frame
    /// per loop, then EnableWeather shows the particle for the current night mode, or none by day.
    /// </summary>
    public IEnumerator SmoothStartWeather()
    {
        instance.DisableWeather();
        float startTime = Time.time;
        while(Time.time - startTime < 0.2f)
        {
            yield return 0;
        }
        instance.EnableWeather();
    }

    /// <summary>
    /// Does nothing by day and never touches lightning.
    /// </summary>
    public void EnableWeather()
    {
        if (instance.IsNight())
        {
            if (nightMode == Weather.Rain)
            {
                GameController.instance.rainParticles.SetActive(true);
                GameController.instance.snowParticles.SetActive(false);
            } else
            {
                GameController.instance.rainParticles.SetActive(false);
                GameController.instance.snowParticles.SetActive(true);
            }
        }
    }

    public void DisableWeather()
    {
        GameController.instance.rainParticles.SetActive(false);
        GameController.instance.snowParticles.SetActive(false);
    }

    /// <summary>
    /// Moves the snow emitter to local z 15; SnowNormal puts it back at 10, keeping x and y.
    /// </summary>
    public void SnowMoving()
    {
        GameController.instance.snowParticles.transform.localPosition = new Vector3(GameController.instance.snowParticles.transform.localPosition.x, GameController.instance.snowParticles.transform.localPosition.y, 15);
    }

    public void SnowNormal()
    {
        GameController.instance.snowParticles.transform.localPosition = new Vector3(GameController.instance.snowParticles.transform.localPosition.x, GameController.instance.snowParticles.transform.localPosition.y, 10);
    }

    /// <summary>
    /// lightningTime adds the time since the last call while lightning is on and under 30 s, and
    /// otherwise drops to 0, so the thunder pattern repeats about every 30 s of lightning.
    /// </summary>
    public void ThunderSound()
    {
        if (PatternSystem.instance != null && PatternSystem.instance.GetLoadingComplete())
        {
            if (GameController.instance.lightningParticles.activeSelf && lightningTime < 30)
            {
                lightningTime += Time.time - lastTime;
            }
            else
            {
                lightningTime = 0;
            }
            // Thunder marks fall at 1, 11, 20 and 22 s; lightningTime stays on each whole second
            // for several ticks, so the 1 s guard lets each mark play once.
            if (((int) lightningTime) == 1 || ((int)lightningTime) == 11 || ((int)lightningTime) == 20 || ((int)lightningTime) == 22)
            {
                if (Time.time - lastLightningTime > 1.0f)
                {
                    lastLightningTime = Time.time;
                    if (GUIController.instance.IsPanelIni() || GUIController.instance.IsPanelPlay())
                    {
                        SoundManager.Instance.Play("Thunder");
                    }
                }
            }
            lastTime = Time.time;
        }
    }

    /// <summary>
    /// Loading a path already in the list does nothing; a new material starts with the current
    /// offset and brightness.
    /// </summary>
    public void LoadTemporalMaterial(string resourcesPath)
    {
        if (temporalMaterials.Find(r => r.ResourcesPath == resourcesPath) == null)
        {
            TemporalMaterial temporalMaterial = new TemporalMaterial(resourcesPath, Resources.Load<Material>(resourcesPath));
            temporalMaterial.Material.SetVector("_QOffset", offset);
            temporalMaterial.Material.SetFloat("_Brightness", brightness);
            temporalMaterials.Add(temporalMaterial);
        }
    }

    /// <summary>
    /// Only empties the list; the materials stop receiving updates.
    /// </summary>
    public void UnloadTemporalMaterials()
    {
        temporalMaterials.Clear();
    }

    /// <summary>
    /// If no entry matches, Find returns null and Remove leaves the list unchanged.
    /// </summary>
    public void UnloadTemporalMaterial(string resourcesPath)
    {
        TemporalMaterial temporalMaterial = temporalMaterials.Find(r => r.ResourcesPath == resourcesPath);
        temporalMaterials.Remove(temporalMaterial);
    }

    /// <summary>
    /// Pairs a Resources path, used as the lookup key, with the material loaded from it.
    /// </summary>
    class TemporalMaterial
    {
        public string ResourcesPath;
        public Material Material;

        public TemporalMaterial(string resourcesPath, Material material)
        {
            ResourcesPath = resourcesPath;
            Material = material;
        }
    }
}
