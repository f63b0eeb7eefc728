/*
 * Runs a promotions carousel that slides onto the screen. After initialization it picks a panel
 * for the screen shape, clones a template into three side-by-side panels and requests carousel
 * promotions. Once they load, it shuffles and orders them and may show itself on start, according
 * to counters stored in PlayerPrefs. The main panel slides in and out through the MoveUIPanel
 * coroutine, and inMainPanelTransition blocks Update, ShowView and HideView until the slide ends.
 * While shown with more than one promotion, Update reads mouse or touch input and moves the three
 * panels: by dragging, by easing toward snap targets after a swipe, or by a timed automatic step
 * left once input is idle. When a panel leaves the visible range it wraps to the far side and
 * panelIndex shifts by one, after which Update rebinds textures and texts and moves the pager.
 */
using System;
using UnityEngine;
using System.Collections;
using AlleTro;
using System.Collections.Generic;
using UIRectExtensions;

public class CarouselPromotionsViewController : CrossPromotionsViewController
{
    /// <summary>
    /// Invoked by MoveUIPanel once its slide has reached the end position.
    /// </summary>
    public delegate void NotifyEndMovementCallback();
    /// <summary>
    /// Reports once per show-on-start request whether the carousel was shown (true) or not (false);
    /// the stored reference is cleared after each call.
    /// </summary>
    public delegate void NotifyCarouselShownOnStart(bool shown);
    /// <summary>
    /// Invoked from HideView when a hide starts, if a close callback is still held.
    /// </summary>
    public delegate void NotifyCarouselClosed();

    public const string PROMOTION_TYPE = "CarouselPromotion";

    /// <summary>
    /// Seconds ShowIfMustShowOnStart waits for promotions before reporting false; static, like the
    /// two fields below, so every instance shares it.
    /// </summary>
    public static float showOnStartTimeout;
    /// <summary>
    /// Set by NotifyLoadedPromotions when the stored counters allow a show on start, and cleared by
    /// the first ShowIfMustShowOnStart call that acts on it.
    /// </summary>
    public static bool mustShowOnStart = false;
    /// <summary>
    /// Counts NotifyInitialized calls across all instances; the show-on-start check runs only when
    /// it equals 1, that is for the first initialization while the static value lives.
    /// </summary>
    public static int timesInitialized = 0;

    /// <summary>
    /// SHOW_ON_START and SHOW_ON_START_TIMES are looked up in the loaded options;
    /// SHOW_ON_START_TIMES_KEY is also reused as the PlayerPrefs key for the count of shows so far.
    /// </summary>
    public static string SHOW_ON_START_KEY = "SHOW_ON_START";
    public static string SHOW_ON_START_TIMES_KEY = "SHOW_ON_START_TIMES";
    public static string SHOW_ON_START_VERSION_KEY = "SHOWED_ON_START_VERSION";
    public static string SHOW_ON_START_PROMOTIONS_HASH_KEY = "SHOW_ON_START_PROMOTIONS_HASH_KEY";
    /// <summary>
    /// A times value of -1 means no limit on shows on start; it is also the default when the
    /// options carry no times entry.
    /// </summary>
    public static int SHOW_ON_START_INFINITE_TIMES = -1;

    [Header("Generic vars")]
    [Space(2)]
    public GameObject showButton;
    /// <summary>
    /// Only one of these three panels is used, chosen in NotifyInitialized from the screen shape.
    /// </summary>
    public UIPanel mainPanelPortrait;
    public UIPanel mainPanelPortraitSmall;
    public UIPanel mainPanelLandscape;    

    /// <summary>
    /// The selected panel; every show, hide and input step goes through it.
    /// </summary>
    private UIPanel mainPanel;
    private CarouselPagerController pagerController;
    /// <summary>
    /// Template panel found inside the main panel; InstantiatePanels clones it into the left and
    /// right neighbours.
    /// </summary>
    private UIPanel initPromotionalPanel;

    [Header("Main panel vars")]
    [Space(2)]
    public float mainPanelShowTime;
    public AnimationCurve mainPanelShowCurve;
    public float mainPanelHideTime;
    public AnimationCurve mainPanelHideCurve;
    /// <summary>
    /// Starts true so Update, ShowView and HideView do nothing until NotifyInitialized finishes;
    /// afterwards true only while a show or hide slide runs.
    /// </summary>
    private bool inMainPanelTransition = true;

    private List<CarouselPromotion> promotions;
    /// <summary>
    /// Set when the first show slide ends; nothing in this class clears it.
    /// </summary>
    private bool hasBeenShowed;

    /// <summary>
    /// True while a ShowIfMustShowOnStart call waits for promotions to load; NotifyLoadedPromotions
    /// then shows the carousel, and the timeout coroutine clears it.
    /// </summary>
    private bool showOnLoadIfMustShowOnStart = false;
    private NotifyCarouselShownOnStart notifyShownOnStart;
    private NotifyCarouselClosed notifyClosed;


    /// <summary>
    /// Anchor positions of the main panel: shown at zero, hidden one panel width to the right.
    /// </summary>
    private Vector2 hidePosition;
    private Vector2 showPosition;

    [Header("Input vars")]
    [Space(2)]
    public float minDragableScreenHeight;
    public float minMoveToDrag;
    /// <summary>
    /// Threshold for isDragging only; it does not change how panels move.
    /// </summary>
    public float minMoveToDragFlag;
    public float maxTimeToSwipe;
    public float minSpeedToSwipe;
    public float panningSpeedMultiplier;
    /// <summary>
    /// touching means a button is held; initDragging is true only on the first frame of a drag;
    /// dragging lasts from that frame until release.
    /// </summary>
    private bool touching;
    private bool initDragging;
    private bool dragging;
    private Vector2 auxDeltaInput;
    /// <summary>
    /// Press position, and the last horizontal offset from it that passed minMoveToDrag; panels
    /// follow lastDeltaInputPosition.x.
    /// </summary>
    private Vector2 initInputPosition;
    private Vector2 lastDeltaInputPosition;
    private float draggingTime;
    /// <summary>
    /// Set on a fast release and consumed by UpdateSwappingPositions; swappingLeft means the finger
    /// moved right, which shifts the panels right.
    /// </summary>
    private bool swappingLeft;
    private bool swappingRight;

    [Header("Animation vars")]
    [Space(2)]
    public AnimationCurve animateCarouselCurve;
    /// <summary>
    /// timeToAnimate is the idle time (no drag) before automatic steps start; animationTimeStep is
    /// the length of one step, and timeBetweenAnimations the pause between steps.
    /// </summary>
    public float timeToAnimate;
    public float animationTimeStep;
    public float timeBetweenAnimations;
    /// <summary>
    /// Set while an external promotion game view is open; it stops automatic movement and snapping.
    /// </summary>
    private bool animationPause;
    private float initAnimationTimer;
    private float moveAnimationTimer;
    private float betweenAnimationStepsTimer;
    /// <summary>
    /// Per-panel end positions of the current automatic step.
    /// </summary>
    private Dictionary<UIPanel, Vector2> afterAnimationMovePanelPositions;

    /// <summary>
    /// A panel whose x passes below minPanelPosition or above maxPanelPosition wraps to the other
    /// side of the row.
    /// </summary>
    private float maxPanelPosition;
    private float minPanelPosition;
    /// <summary>
    /// Spacing between neighbouring panels, measured from the left panel to the centre panel in
    /// InstantiatePanels.
    /// </summary>
    private float panelsDistance;
    private float panelOffset;
    /// <summary>
    /// Last panelIndex that Update rebound the panels for; a difference triggers
    /// UpdatePromotionsData and UpdatePager.
    /// </summary>
    private float lastPanelIndex;
    /// <summary>
    /// Promotion index shown by the leftmost panel: panel i from the left shows Mod(panelIndex + i,
    /// count), so the centre shows panelIndex + 1.
    /// </summary>
    private int panelIndex;
    /// <summary>
    /// Holds three panels; most methods sort it by x so index 0 is leftmost.
    /// </summary>
    private List<UIPanel> panelsList;
    /// <summary>
    /// Slots by left-to-right index, used as snap targets and for resets.
    /// </summary>
    private List<Vector2> panelsInitPositions;
    /// <summary>
    /// Per-panel base position: during a drag a panel sits at base plus the drag offset, and while
    /// panning or animating the base is the target or start.
    /// </summary>
    private Dictionary<UIPanel, Vector2> beforeMovePanelPositions;

    /// <summary>
    /// False until UpdateSwappingPositions has set snap targets for the current rest period;
    /// OnDragReset and ResetInitialVars clear it.
    /// </summary>
    private bool initPanning;

    /// <summary>
    /// True only while a drag has moved more than minMoveToDragFlag horizontally.
    /// </summary>
    public bool isDragging { get { return dragging && Mathf.Abs(lastDeltaInputPosition.x) > minMoveToDragFlag; } }

    protected override void NotifyInitialized()
    {
        // Landscape screens use the landscape panel; portrait screens at least 750 pixels wide use
        // the portrait one, narrower ones the small portrait one.
        if (Screen.width > Screen.height)
        {
            mainPanel = mainPanelLandscape;
        }
        else
        {
            if (Screen.width >= 750)
            {
                mainPanel = mainPanelPortrait;
            }
            else
            {
                mainPanel = mainPanelPortraitSmall;
            }
        }
        // Activated first, because GetComponentInChildren without includeInactive finds nothing in
        // an inactive hierarchy.
        mainPanel.gameObject.SetActive(true);

        // Expects the child path CarouselPromotionsPanels/Panel; if a child is missing the chain
        // throws.
        initPromotionalPanel = mainPanel.transform.FindChild("CarouselPromotionsPanels").FindChild("Panel").GetComponent<UIPanel>();
        pagerController = mainPanel.GetComponentInChildren<CarouselPagerController>();
        
        // The show button stays hidden until a valid promotion set loads.
        ShowButton(false);

        // Anchors are refreshed before InstantiatePanels so that the template width and right
        // anchor it reads are current.
        mainPanel.ResetAndUpdateAnchors();
        initPromotionalPanel.ResetAndUpdateAnchors();

        InstantiatePanels();

        showPosition = Vector2.zero;
        hidePosition = Vector2.right * mainPanel.width;
        mainPanel.SetAnchorPosition(hidePosition);
        mainPanel.gameObject.SetActive(false);
        mainPanel.gameObject.SetActive(true);
        inMainPanelTransition = false;

        initPanning = false;
        initDragging = false;
        dragging = false;
        touching = false;

        // Counted before promotions are requested, so NotifyLoadedPromotions sees 1 only after the
        // first initialization.
        timesInitialized++;

        GetPromotions(PROMOTION_TYPE);

    }

    protected override void NotifyLoadedPromotions(Promotions loadedPromotion)
    {
        // A null or invalid result reports false to a waiting show-on-start caller and leaves the
        // earlier list and panels as they were.
        if (loadedPromotion != null && loadedPromotion.IsValidPromotion<CarouselPromotion>())
        {
            this.promotions = loadedPromotion.GetPromotionList<CarouselPromotion>();

            // Ordered before the pager and panels use the list, so page and panel indexes match.
            SortPromotions();
            pagerController.Initialize(promotions.Count);
            ShowButton(true);
            // count - 1 puts promotion 0 in the centre panel: with 3 promotions the panels show 2,
            // 0, 1 from left to right.
            panelIndex = promotions.Count - 1;
            UpdatePromotionsData();

            // With one promotion every panel shows it, and Update also skips input and movement
            // for a count of 1.
            if (promotions.Count == 1)
            {
                pagerController.gameObject.SetActive(false);
            }

            if (timesInitialized == 1)
            {
                if(checkShowOnStart(loadedPromotion))
                {
                    mustShowOnStart = true;

                    // A caller that asked before the promotions loaded is served now, with the
                    // callbacks and timeout it passed.
                    if (showOnLoadIfMustShowOnStart)
                    {
                        ShowIfMustShowOnStart(notifyShownOnStart, notifyClosed, showOnStartTimeout);
                    }

                }
                else
                {
                    if(notifyShownOnStart!=null)
                    {
                        notifyShownOnStart(false);
                        notifyShownOnStart = null;
                    }
                }
            }
        }
        else
        {
            if (notifyShownOnStart != null)
            {
                notifyShownOnStart(false);
                notifyShownOnStart = null;
            }
        }
    }

    /// <summary>
    /// Decides whether to show on start and, if so, counts the show in PlayerPrefs; only the
    /// presence of the SHOW_ON_START option matters, not its value.
    /// </summary>
    private bool checkShowOnStart(Promotions loadedPromotion)
    {
        Dictionary<string, string> loadedPromotionOptions = loadedPromotion.GetOptionsDictionary();
        int timesToShowOnStart = CarouselPromotionsViewController.SHOW_ON_START_INFINITE_TIMES;

        // Computed up front because a changed promotion set restarts the count.
        int newPromotionsHashCode = GetPromotionsHashCode();

        if (loadedPromotionOptions.ContainsKey(CarouselPromotionsViewController.SHOW_ON_START_KEY))
        {
            if (loadedPromotionOptions.ContainsKey(CarouselPromotionsViewController.SHOW_ON_START_TIMES_KEY))
            {
                // An unparsable value makes TryParse write 0, so no show is allowed; a missing
                // entry keeps -1, which means no limit.
                Int32.TryParse(loadedPromotionOptions[CarouselPromotionsViewController.SHOW_ON_START_TIMES_KEY], out timesToShowOnStart);
            }

            // The count restarts at 0 when no version is stored, when the stored version differs
            // from Application.version, or when the stored promotion hash is missing or differs.
            if (!PlayerPrefs.HasKey(CarouselPromotionsViewController.SHOW_ON_START_VERSION_KEY) ||
                (PlayerPrefs.HasKey(CarouselPromotionsViewController.SHOW_ON_START_VERSION_KEY) && !PlayerPrefs.GetString(CarouselPromotionsViewController.SHOW_ON_START_VERSION_KEY).Equals(Application.version)) ||
                    (!PlayerPrefs.HasKey(CarouselPromotionsViewController.SHOW_ON_START_PROMOTIONS_HASH_KEY) || (PlayerPrefs.HasKey(CarouselPromotionsViewController.SHOW_ON_START_PROMOTIONS_HASH_KEY) && PlayerPrefs.GetInt(CarouselPromotionsViewController.SHOW_ON_START_PROMOTIONS_HASH_KEY) != newPromotionsHashCode))
                    )
            {
                PlayerPrefs.SetString(CarouselPromotionsViewController.SHOW_ON_START_VERSION_KEY, Application.version);
                PlayerPrefs.SetInt(CarouselPromotionsViewController.SHOW_ON_START_TIMES_KEY, 0);
                PlayerPrefs.SetInt(CarouselPromotionsViewController.SHOW_ON_START_PROMOTIONS_HASH_KEY, newPromotionsHashCode);
            }

            int oldTimesToShowOnStart = PlayerPrefs.HasKey(CarouselPromotionsViewController.SHOW_ON_START_VERSION_KEY) ? PlayerPrefs.GetInt(CarouselPromotionsViewController.SHOW_ON_START_TIMES_KEY) : 0;

            // Worked example with times 2: the first launch stores 1 and shows, the second stores
            // 2 and shows, and the third finds 2 < 2 false and does not; a new app version or
            // promotion set restarts this.
            if (PlayerPrefs.HasKey(SHOW_ON_START_TIMES_KEY) && (timesToShowOnStart==CarouselPromotionsViewController.SHOW_ON_START_INFINITE_TIMES || oldTimesToShowOnStart < timesToShowOnStart))
            {
                PlayerPrefs.SetInt(CarouselPromotionsViewController.SHOW_ON_START_TIMES_KEY, oldTimesToShowOnStart + 1);
                return true;
            }
            return false;
        
        }
        return false;
    }

    void Update()
    {
        if (!inMainPanelTransition)
        {
            if (mainPanel.gameObject.activeSelf && hasBeenShowed && promotions.Count>1)
            {
                // Input is read before movement so that a release and its swipe flags are handled
                // in the same frame.
                UpdateInputData();
                UpdatePanelsMovement();

                // Rebinding happens once per index change, after every wrap of this frame.
                if (lastPanelIndex != panelIndex)
                {
                    lastPanelIndex = panelIndex;
                    UpdatePromotionsData();
                    UpdatePager();
                }
            }
        }

    }

    /// <summary>
    /// Opens the carousel at its first promotion; promotions must be loaded, since ResetInitialVars
    /// reads their count. Calls made during a slide are ignored.
    /// </summary>
    public void ShowView(bool showingOnStart = false)
    {
        if (!inMainPanelTransition)
        {
            
            // A panel that is active but never finished a show slide can be shown again.
            if (!mainPanel.gameObject.activeSelf || !hasBeenShowed)
            {
                inMainPanelTransition = true;
                mainPanel.gameObject.SetActive(true);
                ResetInitialVars();
                StartCoroutine(MoveUIPanel(mainPanel, hidePosition, showPosition, mainPanelShowTime, mainPanelShowCurve, new NotifyEndMovementCallback(NotifyEndShow)));
                // The external open notice is sent at the start of the slide, with showingOnStart
                // passed through.
                CrossPromotionsExternal.OpenCarousel(showingOnStart);
            }
        }
    }

    /// <summary>
    /// Handles three cases: eligibility already known (show, or report false if already visible),
    /// promotions not loaded yet (wait up to maxTimeout), or loaded but not eligible (report
    /// false).
    /// </summary>
    public void ShowIfMustShowOnStart(NotifyCarouselShownOnStart carouselShownEvent,NotifyCarouselClosed carouselClosedEvent, float maxTimeout = 5.0f)
    {
        this.notifyShownOnStart = carouselShownEvent;
        this.notifyClosed = carouselClosedEvent;

        CarouselPromotionsViewController.showOnStartTimeout = maxTimeout;

        if (CarouselPromotionsViewController.mustShowOnStart)
        {
            // Cleared before showing, so a second call does not show again.
            CarouselPromotionsViewController.mustShowOnStart = false;
            showOnLoadIfMustShowOnStart = false;
            if (!mainPanel.gameObject.activeSelf || !hasBeenShowed)
            {
                if (notifyShownOnStart != null)
                {
                    notifyShownOnStart(true);
                    notifyShownOnStart = null;
                }

                ShowView(true);
            }
            else
            {
                if (notifyShownOnStart != null)
                {
                    notifyShownOnStart(false);
                    notifyShownOnStart = null;
                }
                this.notifyClosed = null;
            }
        }
        else
        {
            // Promotions are not loaded yet: NotifyLoadedPromotions calls back in here if they
            // prove eligible; otherwise the timeout coroutine reports false.
            if (this.promotions == null)
            {
                showOnLoadIfMustShowOnStart = true;
                // If the load shows the carousel first, the shown callback is already null when
                // the timeout ends, so nothing is reported twice.
                StartCoroutine(ShowOnStartTimeoutCoroutine());
            }
            else
            {
                if (notifyShownOnStart != null)
                {
                    notifyShownOnStart(false);
                    notifyShownOnStart = null;
                }
                this.notifyClosed = null;
            }
        }
    }

    private IEnumerator ShowOnStartTimeoutCoroutine()
    {
        yield return new WaitForSeconds(showOnStartTimeout);

        // After the timeout a later load no longer shows the carousel, though mustShowOnStart can
        // still be set for a later call.
        showOnLoadIfMustShowOnStart = false;
        if (notifyShownOnStart != null)
        {
            notifyShownOnStart(false);
            notifyShownOnStart = null;
        }
    }

    public bool IsActive()
    {
        // Since hasBeenShowed is never cleared, after the first completed show this follows only
        // the panel's active state.
        return mainPanel != null && mainPanel.gameObject.activeSelf && hasBeenShowed;
    }

    public void HideView()
    {
        if (!inMainPanelTransition)
        {
            // The close callback runs on every hide, when the hide slide starts rather than when
            // it ends.
            if (mainPanel.gameObject.activeSelf)
            {
                inMainPanelTransition = true;
                StartCoroutine(MoveUIPanel(mainPanel, showPosition, hidePosition, mainPanelHideTime, mainPanelHideCurve, new NotifyEndMovementCallback(NotifyEndHide)));
                CrossPromotionsExternal.CloseCarousel();

                if (notifyClosed != null)
                {
                    notifyClosed();
                }

            }
        }
    }

    public void NotifyEndShow()
    {
        inMainPanelTransition = false;
        hasBeenShowed = true;
    }

    public void NotifyEndHide()
    {
        inMainPanelTransition = false;
        // Deactivating after the slide stops Update from reading input.
        mainPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Counts down from time, so the progress 1 - timer/time rises to exactly 1 on the last frame;
    /// e.g. time 0.5 at 0.1 s frames gives 0.2, 0.4, up to 1.0. With time 0 or less the loop is
    /// skipped and the callback runs at once.
    /// </summary>
    public IEnumerator MoveUIPanel(UIPanel panel, Vector2 positionFrom, Vector2 positionTo, float time, AnimationCurve curve, NotifyEndMovementCallback callback)
    {

        float timer = time;
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            if (timer < 0) timer = 0;
            panel.SetAnchorPosition(Vector2.Lerp(positionFrom, positionTo, curve.Evaluate(1.0f - timer / time)));
            yield return null;
        }

        callback();
    }

    public void ShowPromotionGame(string title, int order, string url)
    {
        // Automatic steps stop until the external view calls OnShowingGameClosed.
        animationPause = true;
        CrossPromotionsExternal.OpenCarouselPromotionGame(title, order, url, OnShowingGameClosed);
    }

    public void OnShowingGameClosed()
    {
        animationPause = false;
    }

    private void ShowButton(bool show)
    {
        if (showButton != null)
        {
            showButton.SetActive(show);
        }
    }

    /// <summary>
    /// Builds the three-panel row: a clone left of the template, the template itself, and a clone
    /// right of it.
    /// </summary>
    private void InstantiatePanels()
    {
        panelsList = new List<UIPanel>();
        panelsInitPositions = new List<Vector2>();
        beforeMovePanelPositions = new Dictionary<UIPanel, Vector2>();
        afterAnimationMovePanelPositions = new Dictionary<UIPanel, Vector2>();

        // Worked example with width 600 and right anchor 40: maxPanelPosition is 600,
        // minPanelPosition -580, the left clone sits at -580 and the right clone at 620.
        panelOffset = initPromotionalPanel.rightAnchor.absolute;
        maxPanelPosition = initPromotionalPanel.width;
        minPanelPosition = -(initPromotionalPanel.width - panelOffset / 2.0f);

        // Each clone takes the template's name and parent, and its scale is reset to one after
        // reparenting.
        UIPanel leftPanel = GameObject.Instantiate<UIPanel>(initPromotionalPanel).GetComponent<UIPanel>();
        leftPanel.name = initPromotionalPanel.name;
        leftPanel.transform.parent = initPromotionalPanel.transform.parent;
        leftPanel.transform.localScale = Vector3.one;
        leftPanel.SetAnchorPosition(Vector2.right * minPanelPosition);

        UIPanel rightPanel = GameObject.Instantiate<UIPanel>(initPromotionalPanel).GetComponent<UIPanel>();
        rightPanel.name = initPromotionalPanel.name;
        rightPanel.transform.parent = initPromotionalPanel.transform.parent;
        rightPanel.transform.localScale = Vector3.one;
        rightPanel.SetAnchorPosition((Vector2.right * (initPromotionalPanel.width + panelOffset / 2.0f)));

        // Added left to right, the order that the init slots and later sorts rely on.
        panelsList.Add(leftPanel);
        panelsList.Add(initPromotionalPanel);
        panelsList.Add(rightPanel);

        panelsInitPositions.Add(leftPanel.GetAnchorPosition());
        panelsInitPositions.Add(initPromotionalPanel.GetAnchorPosition());
        panelsInitPositions.Add(rightPanel.GetAnchorPosition());

        beforeMovePanelPositions.Add(leftPanel, leftPanel.GetAnchorPosition());
        beforeMovePanelPositions.Add(initPromotionalPanel, initPromotionalPanel.GetAnchorPosition());
        beforeMovePanelPositions.Add(rightPanel, rightPanel.GetAnchorPosition());

        // Spacing is measured from the left clone to the template, so it depends on where the
        // template sits.
        panelsDistance = panelsList[1].GetAnchorPosition().x - panelsList[0].GetAnchorPosition().x;

    }

    /// <summary>
    /// Puts the row back in its slots with promotion 0 in the centre, as on load, clears the drag
    /// state and restarts the idle timer.
    /// </summary>
    private void ResetInitialVars()
    {
        panelIndex = promotions.Count - 1;
        lastPanelIndex = panelIndex;

        dragging = false;
        initDragging = false;

        initAnimationTimer = timeToAnimate;

        initPanning = false;

        for (int i = 0; i < panelsList.Count; i++)
        {
            panelsList[i].SetAnchorPosition(panelsInitPositions[i]);
            beforeMovePanelPositions[panelsList[i]] = panelsList[i].GetAnchorPosition();
        }

        // Page 0 matches the centre promotion, Mod(count - 1 + 1, count).
        pagerController.SetSelectedPage(0);

        UpdatePromotionsData();
    }

    private void UpdateInputData()
    {

        // Uses mouse button 0, which Unity also drives from a single touch.
        if (Input.GetMouseButtonDown(0))
        {
            touching = true;
            // mousePosition.y runs from the bottom. A press below the threshold sets touching but
            // starts no drag, and the next held frame falls to the final else and clears touching,
            // so automatic movement is not paused.
            if (Input.mousePosition.y/Screen.height >= minDragableScreenHeight)
            {
                initInputPosition = Input.mousePosition;
                lastDeltaInputPosition = Vector2.zero;
                initDragging = true;
                dragging = true;
                draggingTime = 0;
            }

        }
        else if (Input.GetMouseButton(0) && dragging)
        {
            touching = true;

            draggingTime += Time.deltaTime;
            initDragging = false;
            // The offset is measured from the press position, not from the previous frame.
            auxDeltaInput = ((Vector2)Input.mousePosition - initInputPosition);

            // Movement within minMoveToDrag keeps the last accepted offset, so a press that never
            // moves keeps 0.
            if (Mathf.Abs(auxDeltaInput.x) > minMoveToDrag)
            {
                lastDeltaInputPosition = auxDeltaInput;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            // A swipe needs a release within maxTimeToSwipe and a speed above minSpeedToSwipe;
            // e.g. 200 pixels in 0.25 s gives 800 pixels per second.
            if (dragging && draggingTime>0 && Mathf.Abs(lastDeltaInputPosition.x)>0 && maxTimeToSwipe>draggingTime && Mathf.Abs(lastDeltaInputPosition.x/draggingTime)>minSpeedToSwipe)
            {
                if (lastDeltaInputPosition.x > 0)
                {
                    swappingLeft = true;
                }
                else
                {
                    swappingRight = true;
                }
            }

            touching = false;
            initDragging = false;
            dragging = false;
        }
        else
        {
            // Frames with no button activity clear unused swipe flags, e.g. when a swipe ended
            // while animation was paused.
            touching = false;
            initDragging = false;
            dragging = false;
            swappingLeft = false;
            swappingRight = false;

        }
    }

    /// <summary>
    /// Sorts by x first so each panel gets the promotion for its place; e.g. with 4 promotions and
    /// panelIndex 3 the panels show 3, 0, 1.
    /// </summary>
    private void UpdatePromotionsData()
    {
        panelsList.Sort(ComparePanelsOrder);
        CarouselPanelView currentCarouselPanelView;
        int promotionIndex = 0;
        for (int i = 0; i < panelsList.Count; i++)
        {
            promotionIndex = Mod((panelIndex + i), promotions.Count);

            currentCarouselPanelView = panelsList[i].GetComponent<CarouselPanelView>();

            currentCarouselPanelView.icon.mainTexture = promotions[promotionIndex].icon;
            currentCarouselPanelView.image.mainTexture = promotions[promotionIndex].image;
            currentCarouselPanelView.order = promotions[promotionIndex].order;
            currentCarouselPanelView.url = promotions[promotionIndex].url;
            currentCarouselPanelView.title = promotions[promotionIndex].title;

        }
    }

    private void UpdatePager()
    {
        // Selects the page of the centre panel, index 1 of the row.
        pagerController.SetSelectedPage(Mod((panelIndex + 1), promotions.Count));
    }

    /// <summary>
    /// Picks one mode per frame: capture positions on the first drag frame, follow the finger while
    /// dragging, and at rest either snap toward targets or run automatic steps once the idle timer
    /// expires.
    /// </summary>
    private void UpdatePanelsMovement()
    {
        if (initDragging)
        {
            OnDragReset();
        }
        else if (dragging)
        {
            UpdateDraggingPanelPositions();
        }
        else
        {
            if (!touching && !animationPause)
            {
                if (!CheckTimeToAnimateTimer())
                {
                    UpdateSwappingPositions();
                    UpdatePanningPanelPositions();
                }
                else
                {
                    UpdateAnimatingPanelPositions();
                }
            }
        }
    }

    /// <summary>
    /// Capturing the current positions lets a drag start from wherever the panels are, even in the
    /// middle of a step; initPanning false makes the release set fresh snap targets.
    /// </summary>
    private void OnDragReset()
    {
        foreach (UIPanel panel in panelsList)
        {
            beforeMovePanelPositions[panel] = panel.GetAnchorPosition();
        }
        
        initAnimationTimer = timeToAnimate;
        moveAnimationTimer = 0.0f;
        betweenAnimationStepsTimer = timeBetweenAnimations;
        initPanning = false;
    }

    private void UpdateDraggingPanelPositions()
    {
        // Each panel sits at its base plus the horizontal offset from the press.
        foreach (UIPanel panel in panelsList)
        {
            panel.SetAnchorPosition(beforeMovePanelPositions[panel] + (Vector2.right * lastDeltaInputPosition.x));
        }

        foreach (UIPanel panel in panelsList)
        {
            if (panel.GetAnchorPosition().x < minPanelPosition)
            {
                // panelsList keeps the x order of the last sort, so the leftmost panel wraps only
                // once the former rightmost panel is nearest the centre.
                if (panelsList[panelsList.Count - 1] == GetCenteredPanel())
                {
                    panel.SetAnchorPosition(GetRighterPanel().GetAnchorPosition() + (Vector2.right * panelsDistance));

                    // The base is rewritten so that base plus the current offset equals the new
                    // position; e.g. with offset -300 the base becomes the new x + 300, and the
                    // panel keeps following the finger.
                    beforeMovePanelPositions[panel] = panel.GetAnchorPosition() - (Vector2.right * lastDeltaInputPosition.x);

                    // Moving the left panel to the right end advances the promotions by one.
                    panelIndex = Mod((panelIndex + 1),promotions.Count);
                }
            }
            else if (panel.GetAnchorPosition().x > maxPanelPosition)
            {
                if (panelsList[0] == GetCenteredPanel())
                {
                    panel.SetAnchorPosition(GetLefterPanel().GetAnchorPosition() - (Vector2.right * panelsDistance));

                    beforeMovePanelPositions[panel] = panel.GetAnchorPosition() - (Vector2.right * lastDeltaInputPosition.x);

                    // The mirror case, for a drag to the right, steps back by one.
                    panelIndex = Mod((panelIndex - 1), promotions.Count);
                }
            }
        }
    }

    /// <summary>
    /// Turns a swipe into snap targets: a short swipe, under half the spacing, shifts every target
    /// a full spacing in the swipe direction; e.g. spacing 580 and a quick +120 drag give targets
    /// 580 to the right. Longer drags get no extra shift and snap to the slots.
    /// </summary>
    private void UpdateSwappingPositions()
    {
        float offset = 0;

        if (swappingLeft)
        {
            swappingLeft = false;

            if (Mathf.Abs(lastDeltaInputPosition.x) < panelsDistance / 2.0f)
            {
                offset += panelsDistance;
            }
        }
        else if (swappingRight)
        {
            swappingRight = false;

            if (Mathf.Abs(lastDeltaInputPosition.x) < panelsDistance / 2.0f)
            {
                offset -= panelsDistance;
            }

        }

        // Targets are written once per rest period, or again for a new swipe, because panning
        // wraps rewrite them afterwards.
        if (offset != 0 || (offset == 0 && !initPanning))
        {
            initPanning = true;

            for (int i = 0; i < panelsList.Count; i++)
            {
                // Panels are matched to slots by their index in the x-sorted list.
                beforeMovePanelPositions[panelsList[i]] = (panelsInitPositions[i] + Vector2.right * offset);
            }


        }

    }

    private void UpdatePanningPanelPositions()
    {
        panelsList.Sort(ComparePanelsOrder);

        for (int i = 0; i < panelsList.Count; i++)
        {
            // Each frame covers dt × panningSpeedMultiplier of the remaining gap; e.g. 10 at 60
            // fps closes about a sixth of it per frame.
            panelsList[i].SetAnchorPosition(Vector2.Lerp(panelsList[i].GetAnchorPosition(), beforeMovePanelPositions[panelsList[i]], Time.deltaTime * panningSpeedMultiplier));

            // Within 3 units the panel jumps 60% further, so the easing does not trail on.
            if (Vector2.Distance(panelsList[i].GetAnchorPosition(), beforeMovePanelPositions[panelsList[i]]) <= 3)
            {
                panelsList[i].SetAnchorPosition(Vector2.Lerp(panelsList[i].GetAnchorPosition(), beforeMovePanelPositions[panelsList[i]], 0.6f));
            }
        }

        panelsList.Sort(ComparePanelsOrder);

        foreach (UIPanel panel in panelsList)
        {
            if (panel.GetAnchorPosition().x < minPanelPosition)
            {

                if (panelsList[panelsList.Count - 1] == GetCenteredPanel())
                {
                    // The wrapped panel's target is set one spacing beyond the rightmost panel's
                    // target, so the row keeps its spacing when it settles.
                    beforeMovePanelPositions[panel] = beforeMovePanelPositions[GetRighterPanel()] + Vector2.right * panelsDistance;
                    panel.SetAnchorPosition(GetRighterPanel().GetAnchorPosition() + (Vector2.right * panelsDistance));
                    panelIndex = Mod((panelIndex + 1), promotions.Count);

                }
            }
            else if (panel.GetAnchorPosition().x > maxPanelPosition)
            {
                if (panelsList[0] == GetCenteredPanel())
                {

                    beforeMovePanelPositions[panel] = beforeMovePanelPositions[GetLefterPanel()] - Vector2.right * panelsDistance;
                    panel.SetAnchorPosition(GetLefterPanel().GetAnchorPosition() - (Vector2.right * panelsDistance));
                    panelIndex = Mod((panelIndex - 1), promotions.Count);
                }
            }
        }
    }

    private bool CheckTimeToAnimateTimer()
    {
        // Keeps counting below zero, so it stays true until OnDragReset or ResetInitialVars
        // restarts it.
        initAnimationTimer -= Time.deltaTime;

        if (initAnimationTimer <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Alternates a wait of timeBetweenAnimations with a step of animationTimeStep seconds that
    /// moves every panel one spacing left along animateCarouselCurve.
    /// </summary>
    private void UpdateAnimatingPanelPositions()
    {
        // The exact compare works because the step timer is clamped to exactly 0 when a step ends.
        if (moveAnimationTimer == 0)
        {
            if (betweenAnimationStepsTimer <= 0)
            {
                moveAnimationTimer = animationTimeStep;

                foreach (UIPanel panel in panelsList)
                {
                    beforeMovePanelPositions[panel] = panel.GetAnchorPosition();
                    afterAnimationMovePanelPositions[panel] = panel.GetAnchorPosition() - (Vector2.right * panelsDistance);
                }

            }
            else
            {
                betweenAnimationStepsTimer -= Time.deltaTime;
            }
        }
        else
        {
            moveAnimationTimer =  moveAnimationTimer - Time.deltaTime;

            if (moveAnimationTimer <= 0)
            {
                moveAnimationTimer = 0;
                betweenAnimationStepsTimer = timeBetweenAnimations;
            }

            foreach (UIPanel panel in panelsList)
            {
                panel.SetAnchorPosition(Vector2.Lerp(beforeMovePanelPositions[panel], afterAnimationMovePanelPositions[panel], animateCarouselCurve.Evaluate(1.0f - moveAnimationTimer/animationTimeStep)));
            }

            panelsList.Sort(ComparePanelsOrder);

            foreach (UIPanel panel in panelsList)
            {
                if (panel.GetAnchorPosition().x < minPanelPosition)
                {

                    if (panelsList[panelsList.Count - 1] == GetCenteredPanel())
                    {
                        // Both start and end are shifted so the wrapped panel finishes the step in
                        // line with the others.
                        beforeMovePanelPositions[panel] = beforeMovePanelPositions[GetRighterPanel()] + Vector2.right * panelsDistance;
                        afterAnimationMovePanelPositions[panel] = afterAnimationMovePanelPositions[GetRighterPanel()] + Vector2.right * panelsDistance;
                        panel.SetAnchorPosition(GetRighterPanel().GetAnchorPosition() + (Vector2.right * panelsDistance));
                        panelIndex = Mod((panelIndex + 1), promotions.Count);

                    }
                }
                else if (panel.GetAnchorPosition().x > maxPanelPosition)
                {
                    if (panelsList[0] == GetCenteredPanel())
                    {

                        beforeMovePanelPositions[panel] = beforeMovePanelPositions[GetLefterPanel()] - Vector2.right * panelsDistance;
                        afterAnimationMovePanelPositions[panel] = afterAnimationMovePanelPositions[GetLefterPanel()] - Vector2.right * panelsDistance;
                        panel.SetAnchorPosition(GetLefterPanel().GetAnchorPosition() - (Vector2.right * panelsDistance));
                        panelIndex = Mod((panelIndex - 1), promotions.Count);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the panel whose x is nearest zero, adding half of panelOffset to each candidate
    /// before comparing; the first panel is always taken, so null comes back only for an empty
    /// list.
    /// </summary>
    private UIPanel GetCenteredPanel()
    {
        float smallestDistance = float.MaxValue;
        UIPanel centeredPanel = null;

        foreach (UIPanel panel in panelsList)
        {
            if (Mathf.Abs(panel.GetAnchorPosition().x) + panelOffset / 2.0f < smallestDistance)
            {
                centeredPanel = panel;
                smallestDistance = Mathf.Abs(panel.GetAnchorPosition().x);
            }
        }

        return centeredPanel;
    }

    /// <summary>
    /// Scans positions rather than list order, since wraps inside the same loop change x without
    /// resorting; on ties the first panel wins.
    /// </summary>
    private UIPanel GetLefterPanel()
    {
        float smallestDistance = float.MaxValue;
        UIPanel lefterPanel = null;

        foreach (UIPanel panel in panelsList)
        {
            if (panel.GetAnchorPosition().x < smallestDistance)
            {
                lefterPanel = panel;
                smallestDistance = panel.GetAnchorPosition().x;
            }
        }

        return lefterPanel;
    }

    private UIPanel GetRighterPanel()
    {
        float highestDistance = float.MinValue;
        UIPanel righterPanel = null;

        foreach (UIPanel panel in panelsList)
        {
            if (panel.GetAnchorPosition().x > highestDistance)
            {
                righterPanel = panel;
                highestDistance = panel.GetAnchorPosition().x;
            }
        }

        return righterPanel;
    }

    /// <summary>
    /// Shuffles with Fisher–Yates (the int overload of Random.Range excludes its upper bound), then
    /// sorts by order ascending. List.Sort is not stable, so promotions that share an order end in
    /// an arrangement that depends on the shuffled input.
    /// </summary>
    private void SortPromotions()
    {
        for (int i = 0; i < promotions.Count; i++)
        {
            
            CarouselPromotion temp = promotions[i];
            int randomIndex = UnityEngine.Random.Range(i, promotions.Count);
            promotions[i] = promotions[randomIndex];
            promotions[randomIndex] = temp;

        }

        promotions.Sort((iPromo1, iPromo2) => iPromo1.order.CompareTo(iPromo2.order));
    }

    /// <summary>
    /// Joins the non-null bundle ids sorted by order, then by bundle id, so the shuffle among equal
    /// orders leaves it alone, and hashes the result with MD5, which stays the same across runs, so
    /// a change in set or order counts as a new promotion set.
    /// </summary>
    public int GetPromotionsHashCode()
    {
        string bundleIds = string.Empty;
        // Works on a copy so the displayed order is left as it is; promotions must already be
        // loaded.
        List<CarouselPromotion> sortedPromotions = new List<CarouselPromotion>(promotions);
        sortedPromotions.Sort((iPromo1, iPromo2) => iPromo1.order != iPromo2.order ? iPromo1.order.CompareTo(iPromo2.order) : string.CompareOrdinal(iPromo1.bundleId, iPromo2.bundleId));
        foreach(var promo in sortedPromotions)
        {
            if (promo != null && promo.bundleId!=null)
            {
                bundleIds += promo.bundleId;
            }
        }

        // BitConverter reads the first four digest bytes in the machine's byte order.
        return BitConverter.ToInt32(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(bundleIds)), 0);
    }

    private int ComparePanelsOrder(UIPanel panelA, UIPanel panelB)
    {
        // Orders panels left to right by anchor x.
        return panelA.GetAnchorPosition().x.CompareTo(panelB.GetAnchorPosition().x);
    }

    /// <summary>
    /// Gives a non-negative remainder for indexes, where C# % keeps the sign: -1 % 3 is -1, and Mod
    /// gives 2. n must not be 0.
    /// </summary>
    private int Mod(int number, int n)
    {
        int remainder = number % n;
        return (remainder < 0) ? remainder + n : remainder;
    }
}
