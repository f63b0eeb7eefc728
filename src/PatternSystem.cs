/*
 * Lays level patterns on the road ahead of the player. Pattern data is copied from a Resources
 * asset over several frames, and laying starts only after that copy finishes. While a game is
 * playing, each frame advances the item and theme timers it shares with GameController, lays
 * patterns until laying reaches layAhead past the player, and sends objects that fall behind back
 * to pools keyed by prefab name. It also tracks which laid pattern the player is inside.
 * ResetCounters, ResetCountersSaveMe and Reseted restart laying for a new race, a save-me, or a
 * cleared road.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PatternSystem : MonoBehaviour
{
    public static PatternSystem instance;
    public static PatternSystem Instance { get { return instance; } }

    /// <summary>
    /// OnThemeChanged is raised only when the theme id really changes; OnLoadingComplete is raised
    /// once, after the last pattern is copied.
    /// </summary>
    public event Action OnThemeChanged;
    public event Action OnLoadingComplete;

    /// <summary>
    /// Seconds between theme changes, drawn with the integer Random.Range, whose maximum is
    /// excluded, so 45 to 74.
    /// </summary>
    public int themeMinTime = 45;
    public int themeMaxTime = 75;
    /// <summary>
    /// Themes cycle 0, 1, 2, 0; a value below 1 is treated as 1.
    /// </summary>
    public int themesCount = 3;

    public int CurrentThemeId { get; private set; }
    /// <summary>
    /// -1 while the player has not reached the start of any laid pattern.
    /// </summary>
    public int CurrentItemPatternIndex { get; private set; }

    [Serializable]
    public class PatternItem
    {
        public Item.TypeItem type;
        /// <summary>
        /// The prefab under Items/ when it is not the type's own (a bomb, an obstacle with a ramp).
        /// </summary>
        public string prefab;
        /// <summary>
        /// Multiplied by the lane width, so lane -1 moves the item one lane width to the left.
        /// </summary>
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

    /// <summary>
    /// Must be at least 1, or loading never completes; for example, 10 patterns at 3 per frame take
    /// 4 frames.
    /// </summary>
    public int patternsPerFrame = 1;
    public List<Pattern> patterns = new List<Pattern>();
    private Pattern[] patternsToLoad;
    private bool loadingComplete;

    /// <summary>
    /// Patterns are laid from startDistance ahead of the player up to layAhead, patternGap apart;
    /// what falls recycleBehind behind the player goes back to its pool.
    /// </summary>
    public float startDistance = 30f;
    public float layAhead = 150f;
    public float patternGap = 12f;
    public float recycleBehind = 10f;

    private class Laid
    {
        public string prefabName;
        public GameObject itemObject;
    }

    /// <summary>
    /// Inactive objects waiting for reuse, keyed by the name passed to Take.
    /// </summary>
    private readonly Dictionary<string, List<GameObject>> pools = new Dictionary<string, List<GameObject>>();
    private readonly List<Laid> laid = new List<Laid>();
    /// <summary>
    /// Start z and pattern index of each laid pattern, in the order they were laid.
    /// </summary>
    private readonly List<KeyValuePair<float, int>> laidPatterns = new List<KeyValuePair<float, int>>();
    /// <summary>
    /// Filled only through AddActiveObstacle and emptied only through RemoveActiveObstacle, with no
    /// duplicates; laying does not touch it.
    /// </summary>
    private readonly List<GameObject> activeObstacles = new List<GameObject>();
    private float nextZ;
    /// <summary>
    /// When true, the next Update places the next pattern startDistance ahead of the player, for
    /// example at z 130 when the player is at z 100.
    /// </summary>
    private bool layFromPlayer = true;
    private int patternCount;
    private bool tutorial;
    /// <summary>
    /// Both start at 0, so until ChangeTheme draws a time, the first running frame changes the
    /// theme.
    /// </summary>
    private float themeTime;
    private float nextThemeTime;

    void Awake()
    {
        instance = this;
        CurrentItemPatternIndex = -1;
    }

    void Start()
    {
        PatternData data = Resources.Load<PatternData>("Patterns");
        // A missing asset gives no patterns, and loading completes at once.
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
        // For example, 4 of 10 patterns gives 40; with nothing to load, the result is 0 until
        // loading completes and 100 after.
        return patternsToLoad == null || patternsToLoad.Length == 0 ? (loadingComplete ? 100 : 0) : 100f * patterns.Count / patternsToLoad.Length;
    }

    void Update()
    {
        GameController gameController = GameController.instance;
        if (gameController == null || gameController.GetPlayerController() == null || !loadingComplete || !GameAttribute.gameAttribute.isPlaying)
            return;
        float playerZ = gameController.GetPlayerController().transform.position.z;
        // Timers advance only while the player is running.
        if (gameController.PlayerIsRunning())
        {
            gameController.billTime += Time.deltaTime;
            gameController.missionSymbolTime += Time.deltaTime;
            gameController.magicBoxTime += Time.deltaTime;
            gameController.collectTime += Time.deltaTime;
            themeTime += Time.deltaTime;
            if (themeTime >= nextThemeTime)
                ChangeTheme((CurrentThemeId + 1) % Mathf.Max(1, themesCount));
        }
        if (layFromPlayer)
        {
            nextZ = playerZ + startDistance;
            layFromPlayer = false;
        }
        // Stops once laying passes layAhead, or when LayPattern finds no candidate, which ends the
        // loop.
        while (nextZ < playerZ + layAhead && LayPattern())
        {
        }
        // Walks backwards because Recycle removes entries from laid.
        for (int i = laid.Count - 1; i >= 0; i--)
        {
            if (laid[i].itemObject.transform.position.z < playerZ - recycleBehind)
                Recycle(i);
        }
        // Drops each pattern whose successor has already started. For example, with starts at 130,
        // 172 and 210 and the player at 180, the pattern at 130 is dropped and the pattern at 172
        // is current. The last pattern stays current after the player passes its end.
        while (laidPatterns.Count > 1 && laidPatterns[1].Key <= playerZ)
            laidPatterns.RemoveAt(0);
        CurrentItemPatternIndex = laidPatterns.Count > 0 && laidPatterns[0].Key <= playerZ ? laidPatterns[0].Value : -1;
    }

    private bool LayPattern()
    {
        List<int> candidates = new List<int>();
        for (int i = 0; i < patterns.Count; i++)
        {
            if (patterns[i].tutorial == tutorial)
                candidates.Add(i);
        }
        if (candidates.Count == 0)
            return false;
        // Tutorial patterns follow their order and wrap around: with 3 candidates and patternCount
        // 4, candidates[1] is used; other patterns are picked at random.
        int index = tutorial ? candidates[patternCount % candidates.Count] : candidates[UnityEngine.Random.Range(0, candidates.Count)];
        float length = 0;
        foreach (PatternItem patternItem in patterns[index].items)
        {
            // The length counts every item, including skipped ones, so pattern spacing does not
            // depend on which timed items appear.
            length = Mathf.Max(length, patternItem.distance);
            // A tutorial lays every item; otherwise timed items have to pass TimedItemDue.
            if (!tutorial && !TimedItemDue(patternItem.type))
                continue;
            GameObject itemObject = Take(string.IsNullOrEmpty(patternItem.prefab) ? patternItem.type.ToString() : patternItem.prefab);
            if (itemObject == null)
                continue;
            // Added to the prefab's own position, which Take set, so the prefab's offset is kept.
            itemObject.transform.position += new Vector3(patternItem.lane * GameController.instance.GetSizeLaneX(), 0, nextZ + patternItem.distance);
            itemObject.SetActive(true);
            foreach (Item item in itemObject.GetComponentsInChildren<Item>(true))
            {
                // The pattern index is set before Enable; inactive children are included.
                item.CurrentPatternIndex = index;
                item.Enable();
            }
        }
        // Recorded even if no item of the pattern was laid.
        laidPatterns.Add(new KeyValuePair<float, int>(nextZ, index));
        // For example, a pattern whose farthest item is at 20 with a gap of 12 moves the next
        // start 32 further on.
        nextZ += length + patternGap;
        patternCount++;
        return true;
    }

    /// <summary>
    /// Bills, collect items and magic boxes come after their minimum time and with their odds,
    /// mission symbols after theirs, boosters when BoosterManager's timer allows; the chosen one
    /// starts its timer again.
    /// </summary>
    private bool TimedItemDue(Item.TypeItem type)
    {
        GameController gameController = GameController.instance;
        switch (type)
        {
            case Item.TypeItem.Bill:
                // Odds are percents: with odds of 25, the item passes only when the roll is below
                // 25. The timer restarts only when the item passes.
                if (gameController.billTime < gameController.billMinTime || UnityEngine.Random.Range(0f, 100f) >= gameController.billOdds)
                    return false;
                gameController.billTime = 0;
                return true;
            case Item.TypeItem.Collect:
                if (gameController.collectTime < gameController.collectMinTime || UnityEngine.Random.Range(0f, 100f) >= gameController.collectOdds)
                    return false;
                gameController.collectTime = 0;
                return true;
            case Item.TypeItem.Magic_Box:
                if (gameController.magicBoxTime < gameController.magicBoxMinTime || UnityEngine.Random.Range(0f, 100f) >= gameController.magicBoxOdds)
                    return false;
                gameController.magicBoxTime = 0;
                return true;
            case Item.TypeItem.Mission:
                if (gameController.missionSymbolTime < gameController.missionSymbolMinTime)
                    return false;
                gameController.missionSymbolTime = 0;
                return true;
            case Item.TypeItem.ItemBooster:
                // Timing for boosters is left to BoosterManager.
                return BoosterManager.Instance.CanPlaceBooster();
        }
        return true;
    }

    private GameObject Take(string prefabName)
    {
        // Without a prefab, nothing is taken from a pool or recorded.
        GameObject prefab = Resources.Load<GameObject>("Items/" + prefabName);
        if (prefab == null)
            return null;
        List<GameObject> pool;
        if (!pools.TryGetValue(prefabName, out pool))
            pools[prefabName] = pool = new List<GameObject>();
        GameObject itemObject;
        if (pool.Count > 0)
        {
            // The pool is used last in, first out.
            itemObject = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        else
        {
            itemObject = Instantiate(prefab);
        }
        itemObject.transform.position = prefab.transform.position;
        // Recorded before returning, so Update will recycle the object even if the caller skips
        // it.
        laid.Add(new Laid { prefabName = prefabName, itemObject = itemObject });
        return itemObject;
    }

    private void Recycle(int i)
    {
        Laid laidObject = laid[i];
        laid.RemoveAt(i);
        foreach (Item item in laidObject.itemObject.GetComponentsInChildren<Item>(true))
            item.Disable();
        laidObject.itemObject.SetActive(false);
        // The pool exists because Take created it for this name.
        pools[laidObject.prefabName].Add(laidObject.itemObject);
    }

    private void ChangeTheme(int themeId)
    {
        themeTime = 0;
        // The timer restarts even when the theme id stays the same.
        nextThemeTime = UnityEngine.Random.Range(themeMinTime, themeMaxTime);
        if (themeId == CurrentThemeId)
            return;
        CurrentThemeId = themeId;
        if (OnThemeChanged != null)
            OnThemeChanged();
    }

    public List<GameObject> GetActiveObstacles()
    {
        return activeObstacles;
    }

    public void AddActiveObstacle(GameObject obstacle)
    {
        if (!activeObstacles.Contains(obstacle))
            activeObstacles.Add(obstacle);
    }

    public void RemoveActiveObstacle(GameObject obstacle)
    {
        activeObstacles.Remove(obstacle);
    }

    /// <summary>
    /// A new race: laying starts again ahead of the player, in tutorial patterns if the tutorial
    /// runs, and the theme goes back to the first.
    /// </summary>
    public void ResetCounters()
    {
        // Objects already laid stay until Update or Reseted recycles them.
        tutorial = GameController.instance.IsDoingTutorial();
        patternCount = 0;
        layFromPlayer = true;
        laidPatterns.Clear();
        CurrentItemPatternIndex = -1;
        ChangeTheme(0);
    }

    /// <summary>
    /// A save-me: the road is laid again from where the player stands, and a tutorial starts its
    /// patterns over.
    /// </summary>
    public void ResetCountersSaveMe()
    {
        // The tutorial flag and the theme are kept.
        patternCount = 0;
        layFromPlayer = true;
        laidPatterns.Clear();
    }

    public void Reseted()
    {
        // Walks backwards because Recycle removes each entry.
        for (int i = laid.Count - 1; i >= 0; i--)
            Recycle(i);
    }

    public void TutorialDone()
    {
        // Only patterns laid after this call are non-tutorial ones.
        tutorial = false;
    }
}
