/*
 * Runs a daily mission of four random digit symbols for the player to collect, with a reward that
 * climbs through the rewards array on consecutive completions and a deadline at the next 3:00
 * local time. Every field change is mirrored into GameData and saved to disk right away, and Start
 * restores that state. NewMission rolls a fresh mission only when the current one is fully
 * collected or past its deadline. CompleteSymbol marks symbols as they are picked up, ShowGUI
 * switches the HUD, and GiveReward pays out and then checks the deadline.
 */
using UnityEngine;

public class DailyMission : MonoBehaviour
{
    
    public enum RewardType { Coin, Box, Bill }
    [System.Serializable]
    public struct Reward
    {
        public RewardType item;
        public int amount;
    }
    
    public Reward[] rewards;
    private Reward currentReward;

    private string symbol1, symbol2, symbol3, symbol4;
    private bool symbolDone1, symbolDone2, symbolDone3, symbolDone4;
    private long missionTimeOut;

    public static DailyMission instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The saved value is used directly as an index, so it must lie within the rewards array.
        currentReward = rewards[GameData.LoadDailyMissionReward()];
        symbol1 = GameData.LoadDailyMissionSymbol1();
        symbol2 = GameData.LoadDailyMissionSymbol2();
        symbol3 = GameData.LoadDailyMissionSymbol3();
        symbol4 = GameData.LoadDailyMissionSymbol4();

        symbolDone1 = GameData.LoadDailyMissionSymbolDone1();
        symbolDone2 = GameData.LoadDailyMissionSymbolDone2();
        symbolDone3 = GameData.LoadDailyMissionSymbolDone3();
        symbolDone4 = GameData.LoadDailyMissionSymbolDone4();

        missionTimeOut = GameData.LoadTimeDailyMission();

        // A stored -1 means no deadline was ever saved; NewMission then proceeds because any
        // current tick count exceeds -1.
        if (missionTimeOut == -1)
            NewMission();
    }

    public void CheckTimeDailyMission()
    {
        if (ExceededTimeDailyMission())
            NewMission();
    }

    public bool ExceededTimeDailyMission()
    {
        // Both sides are local-clock ticks, since the deadline is built from DateTime.Now's date
        // without a kind.
        return System.DateTime.Now.Ticks > missionTimeOut;
    }

    public void GiveReward()
    {
       
        switch (currentReward.item)
        {
            case RewardType.Coin:
                ShopCharacter.instance.AddCoins(currentReward.amount, "Daily_Reward");
                GUIController.instance.OpenPanelReward(GUIController.RewardType.DailyMission);
                break;
            case RewardType.Box:
                GUIController.instance.OpenPanelReward(GUIController.RewardType.Box);
                break;
            case RewardType.Bill:
                ShopCharacter.instance.AddBills(currentReward.amount, "Daily_Reward");
                GUIController.instance.OpenPanelReward(GUIController.RewardType.DailyMission);
                break;
        }
        
        GameData.SaveDailyMissionRewardDone(true);
        GameData.SaveToDisk();
        SoundManager.Instance.Play("BuyClick");

        // This only rolls a new mission once the deadline has passed, so a rewarded mission stays
        // in place until then.
        CheckTimeDailyMission();
        GUIController.instance.UpdateDailyMission();
        AlleTro.Bridge.logEventGoogleAnalytics("DailyMissionComplete", "Reward", "x" + currentReward.amount + "_" + currentReward.item);
    }

    /// <summary>
    /// SetReward must run before SetSymbols, because it reads the done flags that SetSymbols
    /// clears.
    /// </summary>
    public void NewMission()
    {
        if (IsDailyMissionDone() || ExceededTimeDailyMission())
        {
            SetDeadline();
            SetReward();
            SetSymbols();
            GameData.SaveDailyMissionRewardDone(false);
            GameData.SaveToDisk();
            GUIController.instance.UpdateDailyMission();
        }
    }

    private void SetDeadline()
    {
        // Only the hour, minute and second of this value are used; both it and nowTimeOfDay share
        // the same date and kind, so the comparison is purely time of day.
        System.DateTime deadline = new System.DateTime(1, 1, 1, 3, 0, 0, System.DateTimeKind.Utc); //Reset time everyday at 3 am

        System.DateTime now = System.DateTime.Now;

        System.DateTime nowTimeOfDay = new System.DateTime(1, 1, 1, now.Hour, now.Minute, now.Second, System.DateTimeKind.Utc);

        System.DateTime newMissionTime;
        // Example: at 01:30 the deadline is 03:00 today, and at 14:00 it is 03:00 tomorrow. At
        // exactly 03:00:00 the comparison returns 0, so the deadline moves to tomorrow.
        if (nowTimeOfDay.CompareTo(deadline) < 0)
        {
            newMissionTime = new System.DateTime(now.Year, now.Month, now.Day, deadline.Hour, deadline.Minute, deadline.Second);
        }
        else
        {
            System.DateTime next = now.AddDays(1);
            newMissionTime = new System.DateTime(next.Year, next.Month, next.Day, deadline.Hour, deadline.Minute, deadline.Second);
        }

        missionTimeOut = newMissionTime.Ticks;

        GameData.SaveTimeDailyMission(missionTimeOut);
        GameData.SaveToDisk();
    }

    private void SetReward()
    {
        // Example with five rewards: a stored index of 2 becomes 3 after a completed mission,
        // stays at 4 once it reaches the last entry, and drops to 0 if the mission expired
        // unfinished.
        int newReward = GameData.LoadDailyMissionReward();
        if (!IsDailyMissionDone())
            newReward = 0;
        else if (newReward < rewards.Length-1)
            newReward++;

        GameData.SaveDailyMissionReward(newReward);
        GameData.SaveToDisk();
        currentReward = rewards[newReward];
    }

    public Reward GetReward()
    {
        return currentReward;
    }

    private void SetSymbols()
    {
        // Random.Range with int bounds excludes the top value, so each symbol is one digit from
        // "0" to "9". Repeats are possible.
        symbol1 = "" + Random.Range(0, 10);
        symbol2 = "" + Random.Range(0, 10);
        symbol3 = "" + Random.Range(0, 10);
        symbol4 = "" + Random.Range(0, 10);

        GameData.SaveDailyMissionSymbol1(symbol1);
        GameData.SaveDailyMissionSymbol2(symbol2);
        GameData.SaveDailyMissionSymbol3(symbol3);
        GameData.SaveDailyMissionSymbol4(symbol4);

        SetSymbolDone1(false);
        SetSymbolDone2(false);
        SetSymbolDone3(false);
        SetSymbolDone4(false);

        GameData.SaveToDisk();
    }

    public System.TimeSpan GetTimeLeft()
    {
        // After the deadline the time left is clamped to zero rather than going negative.
        if (ExceededTimeDailyMission())
            return new System.TimeSpan(0);
        else
            return new System.TimeSpan(missionTimeOut - System.DateTime.Now.Ticks);
    }

    public string GetTimeLeftStr()
    {
        System.TimeSpan time = GetTimeLeft();

        string timeLeft = string.Empty;
        // Uses the Hours, Minutes and Seconds components, zero-padded. Example: 2 h 5 min 9 s
        // gives "02:05:09".
        timeLeft += time.Hours < 10 ? "0" + time.Hours + ":" : time.Hours + ":";
        timeLeft += time.Minutes < 10 ? "0" + time.Minutes + ":" : time.Minutes + ":";
        timeLeft += time.Seconds < 10 ? "0" + time.Seconds : time.Seconds + string.Empty;

        return timeLeft;
    }

    public string GetSymbol1()
    {
        return symbol1;
    }

    public string GetSymbol2()
    {
        return symbol2;
    }

    public string GetSymbol3()
    {
        return symbol3;
    }

    public string GetSymbol4()
    {
        return symbol4;
    }

    public bool GetSymbolDone1()
    {
        return symbolDone1;
    }

    public bool GetSymbolDone2()
    {
        return symbolDone2;
    }

    public bool GetSymbolDone3()
    {
        return symbolDone3;
    }

    public bool GetSymbolDone4()
    {
        return symbolDone4;
    }
   
    public bool IsDailyMissionDone()
    {
       return (symbolDone1 && symbolDone2 && symbolDone3 && symbolDone4);
    }

    public bool IsDailyMissionRewardDone()
    {
        return GameData.LoadDailyMissionRewardDone();
    }

    /// <summary>
    /// Each SetSymbolDone setter writes through to GameData and saves to disk immediately.
    /// </summary>
    public void SetSymbolDone1(bool done)
    {
        symbolDone1 = done;
        GameData.SaveDailyMissionSymbolDone1(symbolDone1);
        GameData.SaveToDisk();
    }

    public void SetSymbolDone2(bool done)
    {
        symbolDone2 = done;
        GameData.SaveDailyMissionSymbolDone2(symbolDone2);
        GameData.SaveToDisk();
    }

    public void SetSymbolDone3(bool done)
    {
        symbolDone3 = done;
        GameData.SaveDailyMissionSymbolDone3(symbolDone3);
        GameData.SaveToDisk();
    }

    public void SetSymbolDone4(bool done)
    {
        symbolDone4 = done;
        GameData.SaveDailyMissionSymbolDone4(symbolDone4);
        GameData.SaveToDisk();
    }

    /// <summary>
    /// The else-if chain marks at most one slot per call, so when two slots share a digit, each
    /// needs its own pickup.
    /// </summary>
    public void CompleteSymbol(string symbol)
    {
        //check which symbol has not been completed 
        if (symbol == symbol1 && !GetSymbolDone1())
        {
            SetSymbolDone1(true);
            ShowGUI();
        }
        else if (symbol == symbol2 && !GetSymbolDone2())
        {
            SetSymbolDone2(true);
            ShowGUI();
        }
        else if (symbol == symbol3 && !GetSymbolDone3())
        {
            SetSymbolDone3(true);
            ShowGUI();
        }
        else if (symbol == symbol4 && !GetSymbolDone4())
        {
            SetSymbolDone4(true);
            ShowGUI();
        }
    }

    private void ShowGUI()
    {
        // Once all four slots are done, the reward HUD replaces the symbols HUD.
        if (IsDailyMissionDone())
            GUIController.instance.ShowRewardHud(true, false, false);
        else
            GUIController.instance.ShowSymbolsHud();
    }

    /// <summary>
    /// Returns false as soon as any slot holding this symbol is still undone, true only if at least
    /// one slot matches and every matching slot is done, and false if no slot matches. Example:
    /// symbols "3","7","3","1" with only slot 1 done gives false for "3".
    /// </summary>
    public bool IsSymbolCompleted(string symbol)
    {
        bool match = false;

        if (symbol == symbol1)
            if (GetSymbolDone1())
                match = true;
            else
                return false;

        if (symbol == symbol2)
            if (GetSymbolDone2())
                match = true;
            else
                return false;

        if (symbol == symbol3)
            if (GetSymbolDone3())
                match = true;
            else
                return false;

        if (symbol == symbol4)
            if (GetSymbolDone4())
                match = true;
            else
                return false;

        return match;
    }

    public bool IsSymbolInMission(string symbol)
    {
        return (symbol == symbol1 || symbol == symbol2 || symbol == symbol3 || symbol == symbol4);
    }
   
}
