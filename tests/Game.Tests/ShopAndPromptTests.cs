using System.IO;
using UnityEngine;
using Xunit;

public class ShopAndPromptTests
{
	static void Menu(params (string key, object value)[] prefs)
	{
		string file = Path.Combine(Path.GetTempPath(), "prefs-" + Path.GetRandomFileName() + ".json");
		PlayerPrefs.FilePath = file;
		PlayerPrefs.SetString("Tutorial", "False");
		foreach (var (k, v) in prefs)
			if (v is int i) PlayerPrefs.SetInt(k, i); else PlayerPrefs.SetString(k, v.ToString());
		HostGame.Start(file);
		HostGame.ToMenu();
	}

	static bool On(GameObject btt, string child) => btt.transform.Find(child).gameObject.activeSelf;

	[Fact]
	public void J23_SavedMuteSilencesAndShowsOffThenUnmuteShowsOn()
	{
		Menu(("Sound", "False"));
		var gui = GUIController.instance;
		Assert.Equal(0f, AudioListener.volume);
		HostGame.Run("click GUIController.OpenPanelOptions\nframes 2");
		Assert.True(On(gui.soundBttMM, "OFF") && !On(gui.soundBttMM, "ON") && On(gui.soundBttGP, "OFF"));
		GameData.SaveSound(true);
		HostGame.Run("click GUIController.UpdateSoundBtt\nclick SoundManager.ResumeAllSounds");
		Assert.Equal("True", PlayerPrefs.GetString("Sound"));
		Assert.True(On(gui.soundBttMM, "ON") && !On(gui.soundBttMM, "OFF"));
		Assert.Equal(1f, AudioListener.volume);
	}
}
