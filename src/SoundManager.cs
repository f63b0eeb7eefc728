/*
 * Central audio player reached through a static Instance set in Awake. Start initializes the
 * library, mutes when sound is off in saved settings, and starts the main music, recording it as
 * currentMusicName. Music changes fade the old track out and the new one in through coroutines.
 * The pause-music methods duck the main music and toggle the player object's AudioSource, while
 * the mute methods act globally through AudioListener.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour 
{
    [SerializeField]
    private Audio.AudioLibrary audioLibrary;

    [SerializeField]
    private float maxAudibleEnemyDistance = 20.0f;
	public float MaxAudibleEnemyDistance { get { return maxAudibleEnemyDistance; } }

    private float mainMusicVolume;
    private float bossMusicVolume;
    private float volumeNitro;

    /// <summary>
    /// Name of the track treated as current. PlayPauseMusic leaves it unchanged so that
    /// StopPauseMusic can return to it.
    /// </summary>
    private string currentMusicName;

    private const string mainMusicName = "MainMusic";

    private static SoundManager instance;
	public static SoundManager Instance{ get { return instance; } }
	
	void Awake()
	{
		instance = this;
	}

	void Start ()
	{
        audioLibrary.Init();

		if(!GameData.LoadSound())
		{
			Mute();
		}

        startAudio();
	}

    public Audio.Audio GetAudioWithName(string name)
    {
        return audioLibrary[name];
    }

    /// <summary>
    /// Music entries always restart through ForcePlay; other sounds are left alone if they are
    /// already playing.
    /// </summary>
    public void Play(string audioName)
    {
        Audio.Audio audio = audioLibrary[audioName];

        if (audio.Type != Audio.Type.Music)
        {
            audio.Play();
        }
        else
        {
            audio.ForcePlay();
        }
    }
    public void ForcePlay(string audioName)
    {
        audioLibrary[audioName].ForcePlay();
    }
    public void Pause(string audioName)
    {
        audioLibrary[audioName].Pause();
    }
    public void Stop(string audioName)
    {
        audioLibrary[audioName].Stop();
    }
    public void FadeIn(string audioName, float fadeTime)
    {
        StartCoroutine(fadeIn(audioLibrary[audioName], fadeTime));
    }
    public void FadeOut(string audioName, float fadeTime)
    {
        StartCoroutine(fadeOut(audioLibrary[audioName], fadeTime));
    }
    /// <summary>
    /// Requesting the current track does nothing; otherwise switchMusic fades both tracks over the
    /// same time.
    /// </summary>
    public void ChangeMusicTo(string newMusicName, float fadeTime)
    {
        if (currentMusicName != newMusicName)
        {
            switchMusic(currentMusicName, newMusicName, fadeTime);
            currentMusicName = newMusicName;
        }
    }

    public void PlayPauseMusic()
    {
        if (currentMusicName != mainMusicName)
        {
            // The main music starts at once, not by a fade-in that would raise it past the duck below.
            FadeOut(currentMusicName, 0.35f);
            Play(mainMusicName);
        }

        // Ducks the main music to pitch 0.85 and volume 0.15; StopPauseMusic and BackToHome put
        // back 1.0 and 0.35.
        audioLibrary[mainMusicName].Pitch = 0.85f;
        audioLibrary[mainMusicName].Volume = 0.15f;

        GameController.instance.GetPlayerController().GetComponent<AudioSource>().enabled = false;
    }
    public void StopPauseMusic()
    {
        audioLibrary[mainMusicName].Pitch = 1.0f;
        audioLibrary[mainMusicName].Volume = 0.35f;

        if (currentMusicName != mainMusicName)
        {
            // Reverses the switch made in PlayPauseMusic, whose target was always the main
            // music.
            switchMusic(mainMusicName, currentMusicName, 0.15f);
        }

        GameController.instance.GetPlayerController().GetComponent<AudioSource>().enabled = true;
    }
    /// <summary>
    /// Marks the main music as current without any fade, leaving any other playing track untouched.
    /// </summary>
    public void BackToHome()
    {
        audioLibrary[mainMusicName].Pitch = 1.0f;
        audioLibrary[mainMusicName].Volume = 0.35f;

        currentMusicName = mainMusicName;

        GameController.instance.GetPlayerController().GetComponent<AudioSource>().enabled = false;
    }

    private void switchMusic(string from, string to, float fadeTime)
    {
        FadeOut(from, fadeTime);
        FadeIn(to, fadeTime);
    }
    public void PauseGameplaySounds()
    {
        audioLibrary.PauseAllOfType(Audio.Type.Gameplay);
    }
    public void ResumeGameplaySounds()
    {
        audioLibrary.ResumeAllOfType(Audio.Type.Gameplay);
    }
    public void Mute()
    {
        audioListenerPause(true);
    }
    public void UnMute()
    {
        audioListenerPause(false);
    }
    public void PauseAllSounds()
    {
        Mute();
    }
    /// <summary>
    /// Unmutes only when saved settings allow sound, so a player who turned sound off stays muted.
    /// </summary>
    public void ResumeAllSounds()
    {
        if (GameData.LoadSound())
        {
            UnMute();
        }
    }

    /// <summary>
    /// Setting both volume and pause on AudioListener silences every source at once; unmuting
    /// restores volume 1.
    /// </summary>
    private void audioListenerPause(bool pause)
    {
        AudioListener.volume = pause ? 0 : 1;
        AudioListener.pause = pause;
    }
    /// <summary>
    /// Steps the volume up by MaxVolume × deltaTime / fadeTime each frame. Example: with MaxVolume
    /// 0.35, fadeTime 0.35 s and 0.02 s frames, volume rises 0.02 per frame and takes about 18
    /// frames. Does nothing if the audio is already playing.
    /// </summary>
    IEnumerator fadeIn(Audio.Audio audio, float fadeTime)
    {
        if (!audio.IsPlaying)
        {
            audio.Volume = 0;
            audio.Play();

            while (audio.Volume < audio.MaxVolume)
            {
                audio.Volume += audio.MaxVolume * Time.deltaTime / fadeTime;
                yield return 0;
            }
        }
    }
    /// <summary>
    /// Counterpart to fadeIn: starts at MaxVolume and steps down each frame, then Stop resets the
    /// volume to MaxVolume for the next play. Skipped entirely if the audio is not playing.
    /// </summary>
    IEnumerator fadeOut(Audio.Audio audio, float fadeTime)
    {
        if (audio.IsPlaying)
        {
            audio.Volume = audio.MaxVolume;

            while (audio.Volume > 0)
            {
                audio.Volume -= audio.MaxVolume * Time.deltaTime / fadeTime;
                yield return 0;
            }

            audio.Stop();
        }
    }

    private void startAudio()
    {
        audioLibrary[mainMusicName].Play();
        currentMusicName = mainMusicName;
    }
}
