using System;
using UnityEngine;

public class AppEventHandler : MonoBehaviour
{
    public static AppEventHandler Instance { get; private set; }

    public static int[] AchievementPoints = new int[0];
    public static string[] Achievements = new string[0];
    public static int RacesBetweenAds;

    public event Action OnApplicationDidBecameActive;
    public event Action OnPlayerMadeAPurchase;
    public event Action<bool> OnTransactionFinished;

    void Awake()
    {
        Instance = this;
    }

    public static bool FirstTimeNewVersion()
    {
        return false;
    }

    public static void UpdateToNewVersion()
    {
    }

    public static bool IsPlayerGameCenterAuthenticated()
    {
        return false;
    }

    public static int GetAddRaces()
    {
        return 0;
    }

    public static void UpdateAddRaces()
    {
    }

    public static void RasetAddRaces()
    {
    }

    public static void ResetAdvertisingTimer()
    {
    }
}
