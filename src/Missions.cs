using UnityEngine;
using I2.Loc;

public class Missions : MonoBehaviour
{
    public static Missions instance;
    public static Missions Instance { get { return instance; } }

    public int PoliceHits { get; private set; }
    public int TotalMagicBoxesObtained { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public LanguageSource GetLanguageSource()
    {
        return LocalizationManager.Sources[0];
    }

    public string GetKey(int mission)
    {
        return null;
    }

    public int GetMissionGroup()
    {
        return 0;
    }

    public int GetMissionGroupRace()
    {
        return 0;
    }

    public void SetMissionGroupRace(int group)
    {
    }

    public int GetFirstMissionInGroup()
    {
        return 0;
    }

    public int GetNumMissionsInGroup()
    {
        return 0;
    }

    public bool AllMissionsDone()
    {
        return false;
    }

    public int GetScoreMultiplyReward()
    {
        return 0;
    }

    public int GetMissionObjective(int mission)
    {
        return 0;
    }

    public float GetMissionProgress(int mission)
    {
        return 0;
    }

    public float GetMultipleRacesMissionProgress(string key)
    {
        return 0;
    }

    public bool IsMissionDone(int mission)
    {
        return false;
    }

    public bool IsOneActionMission(int mission)
    {
        return false;
    }

    public bool IsOneRaceMission(int mission)
    {
        return false;
    }

    public bool IsMissionKeyActive(string key)
    {
        return false;
    }

    public void ResetMissionAttributes()
    {
    }

    public void AddDistance(float distance)
    {
    }

    public void AddCoins(float coins)
    {
    }

    public void OnPlayerGetsMagicBox()
    {
    }

    public void OnPlayerUsesImpulse()
    {
    }

    public void OnPlayerUsesShield()
    {
    }

    public void OnPlayerUsesFullMultiply()
    {
    }

    public void OnPlayerUsesSaveMe()
    {
    }
}
