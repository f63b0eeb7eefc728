using System;
using System.Collections;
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

    [Serializable]
    public class PatternItem
    {
        public Item.TypeItem type;
        public int lane;
        public float distance;
    }

    [Serializable]
    public class Pattern
    {
        public string name;
        public bool tutorial;
        public PatternItem[] items;
    }

    public int patternsPerFrame = 1;
    public List<Pattern> patterns = new List<Pattern>();
    private Pattern[] patternsToLoad;
    private bool loadingComplete;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        PatternData data = Resources.Load<PatternData>("Patterns");
        patternsToLoad = data != null ? data.patterns : new Pattern[0];
        StartCoroutine(LoadPatterns());
    }

    private IEnumerator LoadPatterns()
    {
        while (patterns.Count < patternsToLoad.Length)
        {
            for (int i = 0; i < patternsPerFrame && patterns.Count < patternsToLoad.Length; i++)
                patterns.Add(patternsToLoad[patterns.Count]);
            yield return null;
        }
        loadingComplete = true;
        if (OnLoadingComplete != null)
            OnLoadingComplete();
    }

    public bool GetLoadingComplete()
    {
        return loadingComplete;
    }

    public float GetLoadingPercent()
    {
        return patternsToLoad == null || patternsToLoad.Length == 0 ? (loadingComplete ? 100 : 0) : 100f * patterns.Count / patternsToLoad.Length;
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
