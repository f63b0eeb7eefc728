/*
 * Runs a chain of timed collection missions. Mission index, collected amount and deadline are
 * saved through GameData and restored in Start. Collect counts pickups toward the current
 * mission's target, and GiveReward pays out the configured reward. NewMission moves to the next
 * entry in missions once the current one is complete or its weekly deadline has passed, and resets
 * the counter and the reward-claimed flag. Other code reaches the component through the static
 * instance field, which is set in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AlleTro;

using SimpleJSON;
using I2.Loc;

public class CollectMission : MonoBehaviour
{
    public enum RewardType
    {
        Coin,
        Impulse,
        Shield,
        Bill
    }
    [Serializable]
    public struct Reward
    {
        public RewardType item;
        public int amount;
    }
    [Serializable]
    public struct Mission
    {
        public int amount;
        public Reward reward;
    }
    public Mission[] missions;
    /// <summary>
    /// The value -1 means no mission is active. IsCollectMissionDone treats that as done, so
    /// NewMission can move on to index 0.
    /// </summary>
    private int currentMission = -1;
    private int currentAmount;
    /// <summary>
    /// Deadline as local-time DateTime ticks. A loaded value of -1 is treated as no deadline having
    /// been set.
    /// </summary>
    private long missionTimeOut;
    public static CollectMission instance;
    void Awake()
    {
        instance = this;
    }
	void Start ()
    {
        currentMission = GameData.LoadCollectMission();
        currentAmount = GameData.LoadCollectAmount();        
        missionTimeOut = GameData.LoadTimeCollectMission();
        // With no saved deadline, or on the first launch of a new version, progress is wiped and
        // mission 0 is started. After Reset the index is -1, so NewMission's done check passes and
        // it increments the index to 0.
        if (missionTimeOut == -1 || AppEventHandler.FirstTimeNewVersion())
        {
            Reset();
            NewMission();
        }
    }
    public void Reset()
    {
        currentMission = -1;
        GameData.SaveCollectMission(0);
        currentAmount = 0;
        GameData.SaveCollectAmount(0);
        // Clears the succeeded flags for indices 0 to 2 only.
        for(int i=0; i<3; i++)
            GameData.SaveCollectMissionSucceed(i, false);
    }
    public void CheckTimeCollectMission()
    {
        if (ExceededTimeCollectMission())
        {
            NewMission();
        }
    }
    public bool ExceededTimeCollectMission()
    {
        return (DateTime.Now.Ticks > missionTimeOut);
    }
    public void GiveReward()
    {
        Reward reward = GetReward();
        switch (reward.item)
        {
            case RewardType.Coin:
                ShopCharacter.instance.AddCoins(reward.amount, "Collect_Reward");
                break;
            case RewardType.Impulse:
                ShopCharacter.instance.AddImpulses(reward.amount);
                break;
            case RewardType.Shield:
                ShopCharacter.instance.AddShields(reward.amount);
                break;
            case RewardType.Bill:
                ShopCharacter.instance.AddBills(reward.amount, "Collect_Reward");
                break;
        }
        GUIController.instance.OpenPanelReward(GUIController.RewardType.Collect);
        GameData.SaveCollectMissionRewardDone(true);
        GameData.SaveToDisk();
        SoundManager.Instance.Play("BuyClick");
        // Advances only if the deadline has already passed. Otherwise the finished mission stays
        // current until its week runs out.
        CheckTimeCollectMission();
        GUIController.instance.UpdateCollectMission();
        Bridge.logEventGoogleAnalytics("CollectMissionComplete", "Reward", "x" + reward.amount + "_" + reward.item.ToString(), null);
    }
    public Reward GetReward()
    {
        return missions[currentMission].reward;
    }
    public void NewMission()
    {
        if (IsCollectMissionDone() || ExceededTimeCollectMission())
        {
            SetDeadline();
            // On the last mission the index stays put, so the final entry repeats with a fresh
            // counter and deadline.
            if (currentMission < missions.Length - 1)
            {
                currentMission++;
                GameData.SaveCollectMission(currentMission);
            }
            currentAmount = 0;
            GameData.SaveCollectAmount(currentAmount);
            GameData.SaveCollectMissionRewardDone(false);
            GameData.SaveToDisk();
            GUIController.instance.UpdateCollectMission();
        }
    }
    private void SetDeadline()//Jump to one week ahead, 3 am
    {
        DateTime timeSet = new DateTime(1, 1, 1, 3, 0, 0, DateTimeKind.Local);
        DateTime now = DateTime.Now;
        DateTime nextWeek = now.AddDays(7);
        // Keeps only the calendar date seven days from now, so the deadline lands between six days
        // three hours and seven days three hours ahead. For example, Monday 15:00 gives the
        // following Monday 03:00.
        DateTime deadline = new DateTime(nextWeek.Year, nextWeek.Month, nextWeek.Day, timeSet.Hour, timeSet.Minute, timeSet.Second);

        missionTimeOut = deadline.Ticks;
        GameData.SaveTimeCollectMission(missionTimeOut);
        GameData.SaveToDisk();
    }
    public TimeSpan GetTimeLeft()
    {
        // Clamped to zero once the deadline is past, so the span is never negative.
        return (new TimeSpan(ExceededTimeCollectMission() ? 0 : (missionTimeOut - DateTime.Now.Ticks)));
    }
    public string GetTimeLeftStr()
    {
        if (Missions.instance.GetLanguageSource() == null) return string.Empty;
        // Rounds the remaining days up: 30 hours left is 1.25 days and shows as 2.
        return Mathf.CeilToInt((float)GetTimeLeft().TotalHours / 24) +
            " " +
            Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_90");
    }
    public bool IsCollectMissionDone()
    {
        if (currentMission == -1) return true;
        // Reads the saved amount rather than the currentAmount field. Collect saves the field
        // before checking, so the two agree there.
        return GameData.LoadCollectAmount() >= GetMissionAmount();
    }
    public int GetCurrentMission()
    {
        return currentMission;
    }
    public int GetCurrentAmount()
    {
        return currentAmount;
    }
    public int GetMissionAmount()
    {
        return missions[currentMission].amount;
    }
    public bool IsCollectMissionRewardDone()
    {
        return GameData.LoadCollectMissionRewardDone();
    }
    public void Collect()
    {
        // Counting stops once the target is reached, so further pickups are ignored.
        if (!IsCollectMissionDone())
        {
            currentAmount++;
            GameData.SaveCollectAmount(currentAmount);
            // This check passes only on the pickup that reaches the target, for example the tenth
            // of ten. The success flag and the HUD are therefore triggered once per mission.
            if (IsCollectMissionDone())
            {
                GameData.SaveCollectMissionSucceed(currentMission, true);
                ShowGUI();
            }
        }
    }
    public bool IsMissionSucceed(int missionIndex)
    {
        return GameData.LoadCollectMissionSucceed(missionIndex);
    }
    void ShowGUI()
    {
        GUIController.instance.ShowRewardHud(false, false, true);
    }
}
