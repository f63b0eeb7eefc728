/*
 * Debug-menu actions bound from the UI: show and cycle the localization language, open the ad
 * mediation test suite, wipe PlayerPrefs and reload scene 0.
 */
using System.Collections.Generic;
using AlleTro;
using UnityEngine;
using UnityEngine.EventSystems;
using I2.Loc;
using UnityEngine.SceneManagement;

public class DebugController : MonoBehaviour
{
    [SerializeField]
    private UILabel currentLanguageLabel;

	// Use this for initialization
	void Start ()
    {
        currentLanguageLabel.text = LocalizationManager.CurrentLanguage;
	}	

    public void OpenAdTest()
    {
        Bridge.showMediationTestSuiteHeyzapAds();
    }

    public void ResetData()
    {
        PlayerPrefs.DeleteAll();
    }

    public void ChangeLanguage()
    {
        List<string> allLanguages = LocalizationManager.GetAllLanguages();
        int currentIndex = allLanguages.IndexOf(LocalizationManager.CurrentLanguage);
        // Wraps to the first language after the last: with three languages, index 2 gives 0, and a
        // current language missing from the list (IndexOf gives -1) also gives 0.
        int nextIndex = (currentIndex + 1) % allLanguages.Count;
        LocalizationManager.CurrentLanguage = allLanguages[nextIndex];
        currentLanguageLabel.text = LocalizationManager.CurrentLanguage;
    }

    public void Reload()
    {
        SceneManager.LoadScene(0);
    }
}
