/*
 * Decides when to show a rate-the-game popup and handles its buttons. Awake restores persisted
 * dates, counters and flags from PlayerPrefs and saves them back at once. Update then runs a state
 * machine. It first waits for eligibility: enough first-day sessions and playtime, the end of the
 * first day, or time since a postponed showing. It next waits for a triggering game event plus a
 * calm moment on the home or score screen, and only then opens the panel. Button methods set
 * _userAnswer, which ends the showing as completed when the player chose to rate, or as postponed
 * otherwise.
 */
using UnityEngine;
using System.Collections;
using Parse;

public class RateMePanel : MonoBehaviour
{

    [SerializeField]
    private GameObject MainPanel;
    [SerializeField]
    private GameObject FeedbackPanel;
    [SerializeField]
    private GameObject RatingPanel;

    private TweenScale _mainPanelScaleTweener;
    private TweenAlpha _mainPanelAlphaTweener;

    private TweenScale _feedbackPanelScaleTweener;
    private TweenAlpha _feedbackPanelAlphaTweener;

    private TweenScale _ratingPanelScaleTweener;
    private TweenAlpha _ratingPanelAlphaTweener;

    /// <summary>
    /// Starts at INIT, the enum's first value, on every launch; only _completed and _postponed
    /// carry the outcome between sessions.
    /// </summary>
    private RateMeState _currentState;

    private System.DateTime _firstPlayDate;
    private System.DateTime _popUpLastShown;

    /// <summary>
    /// Counts launches during the first 24 hours; it stays 0, and is saved as 0, once that window
    /// has passed.
    /// </summary>
    private int _currentNumSessionsFirstDay;

    private bool _postponed;
    private bool _completed;
    private int _numberTimesPopUpShown;

    /// <summary>
    /// PlayerPrefs keys; renaming one leaves the value already stored under the old key unread.
    /// </summary>
    private static string PlayerPrefsFirstPlayDate = "RateMeFirstPlayDate";
    private static string PlayerPrefsLastShown = "RateMeLastShown";
    private static string PlayerPrefsNumSessions = "RateNumSessions";
    private static string PlayerPrefsPostponed = "RateMePosponed";
    private static string PlayerPrefsCompleted = "RateMeCompleted";
    private static string PlayerPrefsNumberTimesPopUpShown = "RateMeNumberTimesPopUpShown";

    private int _numSessionsFirstDay;
    private int _numSecondsFirstDay;
    private int _secondsAfterFirstDay;
    private int _secondsAfterFirstDayPopUpShown;
    /// <summary>
    /// Seconds the calm conditions must hold without a break before the popup may open.
    /// </summary>
    private float _calmConditionsDelay;

    private System.DateTime _calmConditionsStartedTime;
    private System.DateTime _firstPlayDateEnd;

    private bool _calmConditionsStart;
    private bool _eventHappened;
    /// <summary>
    /// Set by any answer method and consumed by the SHOWING state.
    /// </summary>
    private bool _userAnswer;
    private bool _isOpen;

    private int _minPlayerLevel;
    private int _minScore;

    private GameObject panelRateMe;

    [SerializeField]
    private ShopBannerController shopBannerController;
    private RateUs rateUs;

    /// <summary>
    /// Trigger name attached to answer analytics; each EventHappened(string) call replaces it.
    /// </summary>
    private string _analyticsLabel = "TEST";

    private void Awake()
    {
        _completed = PlayerPrefs.GetInt(PlayerPrefsCompleted, 0) == 1;
        _postponed = PlayerPrefs.GetInt(PlayerPrefsPostponed, 0) == 1;


        // On the first launch there is no stored date, so the current time becomes the first play
        // date; the Save at the end of Awake persists it.
        string firstPlayDateString = PlayerPrefs.GetString(PlayerPrefsFirstPlayDate, string.Empty);

        if (string.IsNullOrEmpty(firstPlayDateString))
        {
            firstPlayDateString = System.DateTime.Now.ToString();

        }
        // Dates round-trip through ToString and TryParse in the current culture. If parsing fails,
        // the date stays DateTime.MinValue and the first-day window counts as over.
        System.DateTime.TryParse(firstPlayDateString, out _firstPlayDate);
        _firstPlayDateEnd = _firstPlayDate.AddHours(24);

        // This launch is counted only while still inside the first 24 hours.
        if (CheckFirstDay())
        {
            _currentNumSessionsFirstDay = PlayerPrefs.GetInt(PlayerPrefsNumSessions, 0);
            _currentNumSessionsFirstDay++;
        }

        string popUpLastShown = PlayerPrefs.GetString(PlayerPrefsLastShown, string.Empty);
        // With no stored value the last showing is taken as now, which matters only to the
        // postponed wait.
        if (string.IsNullOrEmpty(popUpLastShown))
        {
            _popUpLastShown = System.DateTime.Now;
        }
        else
        {
            System.DateTime.TryParse(popUpLastShown, out _popUpLastShown);
        }

        _numberTimesPopUpShown = PlayerPrefs.GetInt(PlayerPrefsNumberTimesPopUpShown, 0);

        // Saving here keeps the session count and first play date even if the popup is never
        // reached.
        Save();
    }
    // Use this for initialization
    void Start()
    {
        Init();
        // The first child is the panel that OpenMainPanel shows and DisablePanel hides.
        panelRateMe = transform.GetChild(0).gameObject;
        rateUs = GetComponent<RateUs>();

        // These event sources only set a flag. It takes effect only in PREPARESHOWING, because
        // CheckState clears it in the waiting states.
        GameData.OnNewHighScoreAchieved += OnNewHighScoreAchieved;

        AppEventHandler.Instance.OnPlayerMadeAPurchase += OnPlayerMadeAPurchase;

        GUIController.Instance.OnPlayerOpenedBox += OnPlayerOpenedMagicBox;
    }

    private void OnPlayerLeveledUp()
    {
        if (CheckPlayerLevel())
        {
            EventHappened("LevelUp");
        }
    }

    /// <summary>
    /// A new high score counts as a trigger only at or above _minScore.
    /// </summary>
    private void OnNewHighScoreAchieved()
    {
        if (CheckPlayerScore())
        {
            EventHappened("NewHighScore");
        }
    }

    /// <summary>
    /// Records the purchase for the RateFromSettings analytics before marking the event.
    /// </summary>
    private void OnPlayerMadeAPurchase()
    {
        PlayerPrefs.SetInt("PurchaseMade", 1);

        EventHappened("InAppPurchase");
    }

    private void OnPlayerOpenedMagicBox()
    {
        EventHappened("MagicBox");
    }

    private int HasPlayerMadeAPurchase()
    {
        return PlayerPrefs.GetInt("PurchaseMade", 0);
    }

    void Init()
    {
        _mainPanelScaleTweener = MainPanel.GetComponent<TweenScale>();
        _mainPanelAlphaTweener = MainPanel.GetComponent<TweenAlpha>();

        _feedbackPanelScaleTweener = FeedbackPanel.GetComponent<TweenScale>();
        _feedbackPanelAlphaTweener = FeedbackPanel.GetComponent<TweenAlpha>();

        _ratingPanelScaleTweener = RatingPanel.GetComponent<TweenScale>();
        _ratingPanelAlphaTweener = RatingPanel.GetComponent<TweenAlpha>();

        OnDataReceived();
    }

    /// <summary>
    /// Fixed thresholds: the first-day trigger needs at least 2 launches and 240 seconds since app
    /// start, and there is no extra wait once the first day ends. A postponed showing waits 2 days
    /// (172800 seconds). Other limits are 0.3 seconds of calm, level 4 and a score of 15000.
    /// </summary>
    void OnDataReceived()
    {
        _numSessionsFirstDay = 2;
        _numSecondsFirstDay = 240;
        _secondsAfterFirstDay = 0;
        _secondsAfterFirstDayPopUpShown = 2 * 24 * 3600;
        _calmConditionsDelay = 0.3f;

        _minPlayerLevel = 4;
        _minScore = 15000;
    }

    private void Save()
    {
        PlayerPrefs.SetString(PlayerPrefsFirstPlayDate, _firstPlayDate.ToString());
        PlayerPrefs.SetString(PlayerPrefsLastShown, _popUpLastShown.ToString());
        PlayerPrefs.SetInt(PlayerPrefsNumSessions, _currentNumSessionsFirstDay);
        PlayerPrefs.SetInt(PlayerPrefsPostponed, _postponed ? 1 : 0);
        PlayerPrefs.SetInt(PlayerPrefsCompleted, _completed ? 1 : 0);

        PlayerPrefs.SetInt(PlayerPrefsNumberTimesPopUpShown, _numberTimesPopUpShown);

        PlayerPrefs.Save();
    }

    void Update()
    {
        CheckState();
    }

    private void EventHappened()
    {
        _eventHappened = true;
    }

    private void EventHappened(string analyticsLabel)
    {
        _eventHappened = true;
        _analyticsLabel = analyticsLabel;
    }

    /// <summary>
    /// Runs every frame. The first switch advances at most one state. The second drops any event
    /// flag raised while still waiting for eligibility, so only events after reaching
    /// PREPARESHOWING can open the popup.
    /// </summary>
    void CheckState()
    {
        RateMeState previousState = _currentState;

        switch (_currentState)
        {
            // Completed takes precedence over postponed; otherwise the age of the first play date
            // picks the waiting state.
            case RateMeState.INIT:
                if (!_completed)
                {
                    if (_postponed)
                    {
                        _currentState = RateMeState.POSTPONED;
                    }
                    else
                    {
                        if (CheckFirstDay())
                        {
                            _currentState = RateMeState.FIRSTDAY;
                        }
                        else
                        {
                            _currentState = RateMeState.RESTDAYS;
                        }
                    }
                }
                else
                {
                    _currentState = RateMeState.COMPLETED;
                }
                break;
            // Leaving the first day without meeting its conditions moves to RESTDAYS, which is
            // already eligible because _secondsAfterFirstDay is 0.
            case RateMeState.FIRSTDAY:
                if (!CheckFirstDay())
                {
                    _currentState = RateMeState.RESTDAYS;
                }
                else
                {
                    if (CheckFirstDayShowConditions())
                    {
                        _currentState = RateMeState.PREPARESHOWING;
                    }
                }
                break;
            case RateMeState.RESTDAYS:
                if (CheckRestDaysShowConditions())
                {
                    _currentState = RateMeState.PREPARESHOWING;
                }

                break;
            case RateMeState.POSTPONED:
                if (CheckPostponedShowConditions())
                {
                    _currentState = RateMeState.PREPARESHOWING;
                }
                break;
            case RateMeState.PREPARESHOWING:
                if (CheckCalmConditionsTime() && _eventHappened)
                {
                    _currentState = RateMeState.SHOWING;
                }
                break;
            // The panel opens on the first SHOWING frame. _isOpen keeps later frames from counting
            // it again until an answer arrives.
            case RateMeState.SHOWING:
                if (_userAnswer)
                {
                    _userAnswer = false;
                    _currentState = RateMeState.SHOWINGCOMPLETED;
                }
                else if (!_isOpen)
                {
                    _numberTimesPopUpShown++;
                    Save();
                    OpenMainPanel();
                }
                break;
            // Any answer other than Rate leaves _completed false and postpones the next showing by
            // _secondsAfterFirstDayPopUpShown from now.
            case RateMeState.SHOWINGCOMPLETED:

                _calmConditionsStart = false;
                _calmConditionsStartedTime = System.DateTime.Now;

                if (_completed)
                {
                    _currentState = RateMeState.COMPLETED;
                }
                else
                {
                    _postponed = true;
                    _popUpLastShown = System.DateTime.Now;

                    Save();

                    _currentState = RateMeState.POSTPONED;
                }

                _isOpen = false;

                // Deactivation is delayed 0.6 seconds rather than done here, which leaves any
                // running close tween time on an active object.
                StartCoroutine(DisablePanel(0.6f));
                
                // Clearing the flag means a new trigger is needed after the postponed wait.
                _eventHappened = false;
                break;
        }

        switch (_currentState)
        {
            case RateMeState.INIT:
            case RateMeState.FIRSTDAY:
            case RateMeState.RESTDAYS:
            case RateMeState.POSTPONED:
                _eventHappened = false;
                break;
        }
    }

    IEnumerator DisablePanel(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        if (panelRateMe)
        {
            panelRateMe.SetActive(false);
        }
    }

    bool CheckFirstDay()
    {

        // Example: first played at 10:00; at 09:59 the next day 86340 seconds have passed, so it
        // is still the first day. At 10:00 the count reaches 86400 and the first day is over.
        return ((System.DateTime.Now - _firstPlayDate).TotalSeconds < 24 * 3600);
    }

    bool CheckFirstDayShowConditions()
    {
        // Time.realtimeSinceStartup measures time since this app launch, so the 240 seconds must
        // be played within one session.
        return ((_currentNumSessionsFirstDay >= _numSessionsFirstDay) && (Time.realtimeSinceStartup >= _numSecondsFirstDay));
    }

    bool CheckRestDaysShowConditions()
    {
        return (((System.DateTime.Now - _firstPlayDateEnd).TotalSeconds >= _secondsAfterFirstDay));
    }

    bool CheckPostponedShowConditions()
    {
        // Counts from the last showing: shown at noon, the popup is eligible again at noon two
        // days later.
        return ((System.DateTime.Now - _popUpLastShown).TotalSeconds >= _secondsAfterFirstDayPopUpShown);
    }
    bool CheckPlayerLevel()
    {
        return Missions.instance.GetScoreMultiplyReward() >= _minPlayerLevel;
    }
    bool CheckPlayerScore()
    {
        Debug.Log("HIGH SCORE: " + GameData.LoadHighScore());
        return (GameData.LoadHighScore() >= _minScore);
    }
    /// <summary>
    /// Calm means the home or score panel is up while the news panel, the reward panel and the shop
    /// banner are all closed.
    /// </summary>
    bool CheckCalmConditions()
    {
        Debug.Log("PanelIni" + GUIController.Instance.IsPanelIni());
        Debug.Log("PanelScore" + GUIController.Instance.IsPanelScore());
        Debug.Log("PanelNews" + GUIController.Instance.IsPanelNews());
        Debug.Log("PanelReward" + GUIController.Instance.IsPanelReward());
        Debug.Log("IsBannerOpen" + shopBannerController.IsBannerOpen);
        return ((GUIController.Instance.IsPanelIni() || GUIController.Instance.IsPanelScore())
                && !(GUIController.Instance.IsPanelNews() || GUIController.Instance.IsPanelReward())
                && !shopBannerController.IsBannerOpen);
    }

    /// <summary>
    /// Returns true only after calm has held for more than _calmConditionsDelay, and any non-calm
    /// frame resets the timer. Example: calm begins at 0.0 s and, checked each frame, first gives
    /// true at about 0.31 s. A news panel appearing at 0.2 s restarts the count.
    /// </summary>
    bool CheckCalmConditionsTime()
    {
        if (!CheckCalmConditions())
        {
            Debug.Log("Not calmConditionStart");
            _calmConditionsStart = false;
        }
        else
        {
            if (!_calmConditionsStart)
            {
                Debug.Log("calmConditionStarted");
                _calmConditionsStart = true;
                _calmConditionsStartedTime = System.DateTime.Now;
            }

            if (_calmConditionsStart)
            {
                if ((System.DateTime.Now - _calmConditionsStartedTime).TotalSeconds > _calmConditionsDelay)
                {
                    Debug.Log("calmConditionDone");
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Truncates, so 30.9 hours reports 30.
    /// </summary>
    int GetHoursSinceInstall()
    {
        return (int)(System.DateTime.Now - _firstPlayDate).TotalHours;
    }

    /// <summary>
    /// The only path that sets _completed, which stops all future showings through the COMPLETED
    /// state.
    /// </summary>
    public void Rate()
    {
        rateUs.OpenShop();

        _completed = true;
        Save();
        _userAnswer = true;

        // Label example: a MagicBox trigger on the first showing, 30 hours after install, gives
        // "MagicBox_1_30".
        AlleTro.Bridge.logEventGoogleAnalytics("PopUpRating", "Yes_Yes", _analyticsLabel + "_" + _numberTimesPopUpShown + "_" + GetHoursSinceInstall());
    }

    /// <summary>
    /// Counts as an answer without completing, so the popup returns after the postponed wait.
    /// </summary>
    public void Feedback()
    {
        GUICallbacks.Instance.OnClickMail();

        _userAnswer = true;

        AlleTro.Bridge.logEventGoogleAnalytics("PopUpRating", "No_Yes", _analyticsLabel + "_" + _numberTimesPopUpShown + "_" + GetHoursSinceInstall());
    }

    string ChooseEmail()
    {
        return GUICallbacks.StudioMail;
    }

    public void OpenMainPanel()
    {
        if (!_isOpen)
        {
            if (panelRateMe)
            {
                panelRateMe.SetActive(true);
            }
            _mainPanelScaleTweener.PlayForward();
            _mainPanelAlphaTweener.PlayForward();

            _isOpen = true;
        }

    }

    /// <summary>
    /// Only reverses the tweens; the state change comes from the methods that set _userAnswer.
    /// </summary>
    public void CloseMainPanel()
    {
        _mainPanelScaleTweener.PlayReverse();
        _mainPanelAlphaTweener.PlayReverse();
    }

    public void OpenFeedbackPanel()
    {
        _feedbackPanelScaleTweener.PlayForward();
        _feedbackPanelAlphaTweener.PlayForward();
    }

    /// <summary>
    /// Closing this sub panel also ends the showing, as postponed.
    /// </summary>
    public void CloseFeedbackPanel()
    {
        _feedbackPanelScaleTweener.PlayReverse();
        _feedbackPanelAlphaTweener.PlayReverse();

        _userAnswer = true;

        AlleTro.Bridge.logEventGoogleAnalytics("PopUpRating", "No_No", _analyticsLabel + "_" + _numberTimesPopUpShown + "_" + GetHoursSinceInstall());
    }

    public void OpenRatingPanel()
    {
        _ratingPanelScaleTweener.PlayForward();
        _ratingPanelAlphaTweener.PlayForward();
    }

    /// <summary>
    /// Like CloseFeedbackPanel, this ends the showing as postponed but logs a different action
    /// label.
    /// </summary>
    public void CloseRatingPanel()
    {
        _ratingPanelScaleTweener.PlayReverse();
        _ratingPanelAlphaTweener.PlayReverse();

        _userAnswer = true;

        AlleTro.Bridge.logEventGoogleAnalytics("PopUpRating", "Yes_No", _analyticsLabel + "_" + _numberTimesPopUpShown + "_" + GetHoursSinceInstall());
    }

    /// <summary>
    /// Logs the player level and whether a purchase was recorded; popup state is not touched.
    /// </summary>
    public void RateFromSettings()
    {
        AlleTro.Bridge.logEventGoogleAnalytics("RatingButton", Missions.instance.GetScoreMultiplyReward().ToString(), (HasPlayerMadeAPurchase() == 1) ? "Yes" : "No");
    }

    /// <summary>
    /// COMPLETED has no case in CheckState, so once reached it is never left.
    /// </summary>
    enum RateMeState
    {
        INIT,
        FIRSTDAY,
        RESTDAYS,
        POSTPONED,
        PREPARESHOWING,
        SHOWING,
        SHOWINGCOMPLETED,
        COMPLETED
    }
}
