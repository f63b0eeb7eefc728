/*
 * Drives a loading screen. It logs install and load analytics, then a coroutine fills the bar in
 * two halves: first while PatternSystem loads, then while the GamePlay scene loads asynchronously.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class GameLoader : MonoBehaviour
{
    [SerializeField]
    private PatternSystem patternSystem;

    [SerializeField]
    private UISlider loadBar;

    private void Start()
    {
        if (GameData.IsFirstLoad())
        {
            AlleTro.Bridge.logEventGoogleAnalytics("Install", "_", "_");
        }
        
        GameData.DisableFirstTimeUseBehaviourIfNecessary();

        StartCoroutine(loadingUpdate());
    }

    private IEnumerator loadingUpdate()
    {
        AlleTro.Bridge.logEventGoogleAnalytics("LoadScreen", "Start", "Start" + (GameData.IsFirstLoad() ? "_ftue" : string.Empty));
        AlleTro.Bridge.logScreenGoogleAnalytics("LoadScreen");

        while (!patternSystem.GetLoadingComplete())
        { 
            // Maps the pattern percent onto the first half of the bar: 100 percent gives 0.5.
            loadBar.value = patternSystem.GetLoadingPercent() / 200.0f;
            yield return 0;
        }

        AsyncOperation sceneLoader = SceneManager.LoadSceneAsync("GamePlay");
        while (!sceneLoader.isDone)
        {
            // Second half of the bar: a scene progress of 0.5 gives 0.5 + 0.65 / 2 = 0.825.
            loadBar.value = 0.5f + (sceneLoader.progress + 0.15f) / 2.0f;

            yield return 0;
        }
    }
}
