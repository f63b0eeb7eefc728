/*
 * Plays coin pickup sounds, including a variant whose pitch climbs over consecutive pickups. Each
 * pitched play raises the pitch by deltaPitchC up to maxPitchC and records lastCoinTime.
 * FixedUpdate drops the pitch back to iniPitchC once more than 3 seconds pass without one.
 */
using UnityEngine;

public class CoinSoundManager : MonoBehaviour 
{
	[SerializeField]
	private float deltaPitchC = 0.05f;

	[SerializeField]
	private float iniPitchC = 1.0f;

	[SerializeField]
	private float maxPitchC = 1.5f;

	private float lastCoinTime;
	
	private SoundManager soundManager;

	private Audio.Audio coinGet;
	private Audio.Audio coinGetPitch;

	private static CoinSoundManager instance;
	public static CoinSoundManager Instance { get { return instance; } }
	
	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		coinGet = SoundManager.Instance.GetAudioWithName("GetCoin");
		coinGetPitch = SoundManager.Instance.GetAudioWithName("GetCoinPitch");

		coinGetPitch.Pitch = iniPitchC;
	}

    void FixedUpdate()
    {
		// Only pitched plays update lastCoinTime, so plain PlayGetCoin calls do not hold the pitch
		// up.
		if (Time.time - lastCoinTime > 3)
			coinGetPitch.Pitch = iniPitchC;
	}

	public void PlayGetCoin()
	{
		coinGet.ForcePlay ();
	}
	public void PlayGetCoinApplyingPitch()
	{
		PlayGetCoinWithPitch (GetIncrementedCoinsPitch ());
	}
	void PlayGetCoinWithPitch(float pitch)
	{
		coinGetPitch.Pitch = pitch;
		coinGetPitch.ForcePlay ();

		lastCoinTime = Time.time;
	}
	/// <summary>
	/// With the defaults 1.0, 0.05 and 1.5, ten quick pickups reach 1.5, and every later one stays
	/// there.
	/// </summary>
	float GetIncrementedCoinsPitch()
	{
		return (coinGetPitch.Pitch + deltaPitchC > maxPitchC) ? maxPitchC : coinGetPitch.Pitch + deltaPitchC;
	}

}
