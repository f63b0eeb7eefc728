/*
 * Tracks score-multiplier missions. The groups loaded from a MissionData asset are flattened into
 * one list, and each mission's position in that list is the index saved through GameData. The
 * current group is the first group that still has a mission not done. Race events feed named
 * counters through Add, which saves as done any mission of the current group that has reached its
 * objective. ResetMissionAttributes restarts the counters from their saved totals, and all group
 * queries follow from the done flags, so finishing a group's last mission moves them to the next
 * group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

public class Missions : MonoBehaviour
{
    public enum Kind { OneRace, OneAction, AcrossRaces }

    [Serializable]
    public class Mission
    {
        public string key;
        public int objective;
        public Kind kind;
        public string term;
    }

    [Serializable]
    public class Group
    {
        public Mission[] missions;
    }

    public static Missions instance;
    public static Missions Instance { get { return instance; } }

    /// <summary>
    /// Stays empty when the asset or its groups are missing, so no missions load.
    /// </summary>
    private Group[] groups = new Group[0];
    /// <summary>
    /// Flattened in group order: with groups of 3, 3 and 3 missions, group 1 holds indexes 3 to 5.
    /// </summary>
    private readonly List<Mission> missions = new List<Mission>();
    /// <summary>
    /// Counters by key; a key that was never added or reset reads as 0.
    /// </summary>
    private readonly Dictionary<string, float> progress = new Dictionary<string, float>();
    /// <summary>
    /// Set from the current group in Awake, and changed after that only through
    /// SetMissionGroupRace.
    /// </summary>
    private int missionGroupRace;

    /// <summary>
    /// The float counter is truncated to an int.
    /// </summary>
    public int PoliceHits { get { return (int)GetMultipleRacesMissionProgress("TOTAL_POLICE_HIT"); } }
    public int TotalMagicBoxesObtained { get { return (int)GetMultipleRacesMissionProgress("USE_MAGIC_BOX"); } }

    void Awake()
    {
        instance = this;
        MissionData data = Resources.Load<MissionData>("Missions");
        if (data != null && data.groups != null)
            groups = data.groups;
        // The list must be flattened before ResetMissionAttributes and GetMissionGroup, which rely
        // on its indexes.
        foreach (Group group in groups)
            missions.AddRange(group.missions);
        ResetMissionAttributes();
        missionGroupRace = GetMissionGroup();
    }

    public LanguageSource GetLanguageSource()
    {
        return LocalizationManager.Sources[0];
    }

    public string GetKey(int mission)
    {
        return missions[mission].term;
    }

    /// <summary>
    /// The first group with a mission not done; groups.Length once every mission is done.
    /// </summary>
    public int GetMissionGroup()
    {
        int first = 0;
        // first is the flattened index of the group's first mission and grows by each group's size
        // after that group is checked. Example: sizes 3, 3 and 3, missions 0 to 2 done and 4 not
        // done, gives group 1.
        for (int group = 0; group < groups.Length; first += groups[group++].missions.Length)
            for (int i = 0; i < groups[group].missions.Length; i++)
                if (!GameData.LoadMissionDone(first + i))
                    return group;
        return groups.Length;
    }

    public int GetMissionGroupRace()
    {
        return missionGroupRace;
    }

    public void SetMissionGroupRace(int group)
    {
        missionGroupRace = group;
    }

    public int GetFirstMissionInGroup()
    {
        int first = 0;
        // Sums the sizes of the groups before the current one, so group 1 of sizes 3, 3 and 3
        // gives 3; once every mission is done, it sums all groups.
        for (int group = GetMissionGroup() - 1; group >= 0; group--)
            first += groups[group].missions.Length;
        return first;
    }

    public int GetNumMissionsInGroup()
    {
        // Clamped so that, once every mission is done, the last group's size is returned.
        return groups[Mathf.Min(GetMissionGroup(), groups.Length - 1)].missions.Length;
    }

    public bool AllMissionsDone()
    {
        return GetMissionGroup() >= groups.Length;
    }

    public int GetScoreMultiplyReward()
    {
        // Group 0 gives 1 and group 2 gives 3; with 3 groups all done, the result is 4.
        return GetMissionGroup() + 1;
    }

    public int GetMissionObjective(int mission)
    {
        return missions[mission].objective;
    }

    public float GetMissionProgress(int mission)
    {
        return GetMultipleRacesMissionProgress(missions[mission].key);
    }

    public float GetMultipleRacesMissionProgress(string key)
    {
        float value;
        return progress.TryGetValue(key, out value) ? value : 0;
    }

    public bool IsMissionDone(int mission)
    {
        return GameData.LoadMissionDone(mission);
    }

    public bool IsOneActionMission(int mission)
    {
        return missions[mission].kind == Kind.OneAction;
    }

    public bool IsOneRaceMission(int mission)
    {
        return missions[mission].kind == Kind.OneRace;
    }

    public bool IsMissionKeyActive(string key)
    {
        if (AllMissionsDone())
            return false;
        // Only missions of the current group that are still not done make a key active.
        int first = GetFirstMissionInGroup(), end = first + GetNumMissionsInGroup();
        for (int i = first; i < end; i++)
            if (missions[i].key == key && !IsMissionDone(i))
                return true;
        return false;
    }

    /// <summary>
    /// Starts a race: the one-race counters go back to 0 and the across-races ones to their saved
    /// totals.
    /// </summary>
    public void ResetMissionAttributes()
    {
        progress.Clear();
        // Only these keys start from saved totals; others such as DISTANCE and COINS are absent
        // after the clear and read as 0.
        progress["TOTAL_DISTANCE"] = GameData.LoadTotalDistance();
        progress["TOTAL_POLICE_HIT"] = GameData.LoadTotalPoliceHits();
        progress["USE_FULLMULTIPLY"] = GameData.LoadTotalFullMultiplys();
        progress["USE_IMPULSE"] = GameData.LoadTotalImpulses();
        progress["USE_SHIELD"] = GameData.LoadTotalShields();
        progress["USE_MAGIC_BOX"] = GameData.LoadTotalMagicBoxes();
    }

    /// <summary>
    /// Adds to a counter and saves as done every mission of the current group on it that reached
    /// its objective.
    /// </summary>
    private void Add(string key, float amount)
    {
        // The counter grows even when no current mission uses the key, so a later group still sees
        // the amount.
        progress[key] = GetMultipleRacesMissionProgress(key) + amount;
        if (!IsMissionKeyActive(key))
            return;
        // The range is worked out once, so a mission saved done here moves the group on only at
        // the next call. Example: objective 500 and counter 480 plus 30 gives 510, so the mission
        // is saved done.
        int first = GetFirstMissionInGroup(), end = first + GetNumMissionsInGroup();
        for (int i = first; i < end; i++)
            if (missions[i].key == key && progress[key] >= missions[i].objective)
                GameData.SaveMissionDone(i, true);
    }

    public void AddDistance(float distance)
    {
        // Feeds both the per-race counter and the across-races total.
        Add("DISTANCE", distance);
        Add("TOTAL_DISTANCE", distance);
    }

    public void AddCoins(float coins)
    {
        Add("COINS", coins);
    }

    public void OnPlayerGetsMagicBox()
    {
        Add("USE_MAGIC_BOX", 1);
    }

    public void OnPlayerUsesImpulse()
    {
        Add("USE_IMPULSE", 1);
    }

    public void OnPlayerUsesShield()
    {
        Add("USE_SHIELD", 1);
    }

    public void OnPlayerUsesFullMultiply()
    {
        Add("USE_FULLMULTIPLY", 1);
    }

    public void OnPlayerHitsPolice()
    {
        Add("TOTAL_POLICE_HIT", 1);
    }

    public void OnPlayerUsesSaveMe()
    {
        Add("USE_SAVE_ME", 1);
    }
}
