/*
 * Switches fog colour and skybox textures to match the current theme. Start subscribes to
 * loading-complete and game-finished, which reset to theme 0 settings, and to play and save-me,
 * which hook the player's tunnel-entry and death events. Each tunnel entry compares the current
 * theme's settings with those in use, fading the fog over fogColorChangeTimeInSeconds and swapping
 * textures where they differ. Death removes the player hooks, and save-me adds them back and
 * checks at once.
 */
using UnityEngine;
using System.Collections;
using System;

public class SkySelectorByTheme : MonoBehaviour
{
    [Serializable]
    public class SkySettings
    {
        public Color skyColor;
        public Texture skyboxTexture;
    }

    [SerializeField]
    private Material skyboxMaterial;
    [SerializeField]
    private SkySettings defaultSkySettings;
    [SerializeField]
    private SkySettings[] skySettingsByTheme;
    [SerializeField]
    private float fogColorChangeTimeInSeconds;

    /// <summary>
    /// Settings last applied; the next comparison and fade start from them.
    /// </summary>
    private SkySettings currentSkySettings;

    // Use this for initialization
    void Start ()
    {
        PatternSystem.instance.OnLoadingComplete += initSkySettings;
        GameController.Instance.OnPlayerUsedSaveMe += onPlayerUsedSaveMe;
        GameController.Instance.OnPlay += onPlay;
        GameController.Instance.OnGameFinished += initSkySettings;
    }

    private void onPlay()
    {
        GameController.Instance.GetPlayerController().OnEnterTunnel += changeSkySettingsIfNeeded;
        GameController.Instance.GetPlayerController().OnPlayerDead += resetEventSubscription;
    }

    private void onPlayerUsedSaveMe()
    {
        onPlay();
        changeSkySettingsIfNeeded();
    }

    private void initSkySettings()
    {
        // A fog fade still running would overwrite the colour set here.
        StopAllCoroutines();
        currentSkySettings = getSkySettingsForTheme(0);
        RenderSettings.fogColor = currentSkySettings.skyColor;
        changeSkyboxTexturesForTheme(currentSkySettings);
    }

    private void changeSkySettingsIfNeeded()
    {
        SkySettings skySettings = getSkySettingsForTheme(PatternSystem.Instance.CurrentThemeId);
        if(skySettings.skyColor != currentSkySettings.skyColor)
        {
            StartCoroutine(changeFog(currentSkySettings.skyColor, skySettings.skyColor));    
        }
        // Only the front texture is checked because changeSkyboxTexturesForTheme sets all six
        // faces to the same texture.
        if(skyboxMaterial.GetTexture("_FrontTex") != skySettings.skyboxTexture)
        {
            changeSkyboxTexturesForTheme(skySettings);
        }
        currentSkySettings = skySettings;
    }

    private IEnumerator changeFog(Color currentColor, Color newColor)
    {
        float timeUntillChangeIsCompleted = fogColorChangeTimeInSeconds;
        while(timeUntillChangeIsCompleted > 0f)
        {
            timeUntillChangeIsCompleted -= Time.deltaTime;
            // With 2 seconds in all and 1.5 left, InverseLerp gives 0.75 and the blend 0.25; once
            // time left drops to 0 or below it clamps and the blend is 1, so the last frame sets
            // newColor exactly. With a duration of 0 the loop never runs and the fog keeps its
            // colour.
            float normalizedChangeTime = 1f - Mathf.InverseLerp(0f, fogColorChangeTimeInSeconds, timeUntillChangeIsCompleted);
            RenderSettings.fogColor = Color.Lerp(currentColor, newColor, normalizedChangeTime);

            yield return null;
        }
    }

    private void resetEventSubscription()
    {
        GameController.Instance.GetPlayerController().OnEnterTunnel -= changeSkySettingsIfNeeded;
        GameController.Instance.GetPlayerController().OnPlayerDead -= resetEventSubscription;
    }

    private SkySettings getSkySettingsForTheme(int themeId)
    {
        // Ids outside the array, negative ones included, fall back to defaultSkySettings; with an
        // empty array every id does.
        if (themeId < 0 || themeId >= skySettingsByTheme.Length)
        {
            return defaultSkySettings;
        }
        return skySettingsByTheme[themeId];
    }

    private void changeSkyboxTexturesForTheme(SkySettings skySettings)
    {
        skyboxMaterial.SetTexture("_FrontTex", skySettings.skyboxTexture);
        skyboxMaterial.SetTexture("_BackTex", skySettings.skyboxTexture);
        skyboxMaterial.SetTexture("_LeftTex", skySettings.skyboxTexture);
        skyboxMaterial.SetTexture("_RightTex", skySettings.skyboxTexture);
        skyboxMaterial.SetTexture("_UpTex", skySettings.skyboxTexture);
        skyboxMaterial.SetTexture("_DownTex", skySettings.skyboxTexture);
    }
}
