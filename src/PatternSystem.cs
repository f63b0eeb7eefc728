using System;
using System.Collections.Generic;
using UnityEngine;

public class PatternSystem : MonoBehaviour
{
    public static PatternSystem instance;
    public static PatternSystem Instance { get { return instance; } }

    public event Action OnThemeChanged;
    public event Action OnLoadingComplete;

    public int themeMinTime;
    public int themeMaxTime;

    public int CurrentThemeId { get; private set; }
    public int CurrentItemPatternIndex { get; private set; }

    void Awake()
    {
        instance = this;
    }

    public bool GetLoadingComplete()
    {
        return false;
    }

    public float GetLoadingPercent()
    {
        return 0;
    }

    public List<GameObject> GetActiveObstacles()
    {
        return null;
    }

    public void AddActiveObstacle(GameObject obstacle)
    {
    }

    public void RemoveActiveObstacle(GameObject obstacle)
    {
    }

    public void ResetCounters()
    {
    }

    public void ResetCountersSaveMe()
    {
    }

    public void Reseted()
    {
    }

    public void TutorialDone()
    {
    }
}
