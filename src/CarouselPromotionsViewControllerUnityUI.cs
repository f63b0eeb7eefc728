/*
 * Drives a sliding carousel of promotions in Unity UI. On start it picks a layout panel for the
 * screen shape, clones one template promotion panel into three and requests carousel promotions;
 * once they arrive it shuffles them, orders them by their order value and fills the panels. Each
 * frame Update reads mouse input, then drags the three panels, eases them to snap targets after a
 * release, or steps them left on its own after an idle period; a panel pushed past either edge
 * jumps to the opposite end and panelIndex shifts by one so the textures refresh. ShowView and
 * HideView slide the whole panel in and out with MoveRectTransform, and inMainPanelTransition
 * blocks new slides and input until the slide's callback clears it. Static fields shared by all
 * instances, with PlayerPrefs counters tied to the app version and a hash of the promotions,
 * decide whether the carousel opens by itself on start; each report of that decision clears the
 * stored callback so it fires no more than once per registration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using AlleTro;

/// <summary>
/// CarouselPromotionsViewController for Unity UI.
/// </summary>
public class CarouselPromotionsViewControllerUnityUI : CrossPromotionsViewController
{
    /// <summary>
    /// Sent as the only type in the promotions request made at the end of NotifyInitialized.
    /// </summary>
    public const string PROMOTION_TYPE = "CarouselPromotion";

    /// <summary>
    /// Shared by all instances: ShowIfMustShowOnStart writes it, and ShowOnStartTimeoutCoroutine
    /// and the delayed call from NotifyLoadedPromotions read it.
    /// </summary>
    public static float showOnStartTimeout;

    /// <summary>
    /// Set by the first initialized instance when checkShowOnStart passes, and cleared by
    /// ShowIfMustShowOnStart, so one such decision opens the carousel once.
    /// </summary>
    public static bool mustShowOnStart;

    public delegate void NotifyCarouselShownOnStart(bool shown);

    public delegate void NotifyCarouselClosed();

    /// <summary>
    /// Only the presence of this key in the promotion options turns show-on-start on; its value is
    /// never read.
    /// </summary>
    public static string SHOW_ON_START_KEY = "SHOW_ON_START";

    /// <summary>
    /// Used both as the option key for the allowed count and as the PlayerPrefs key for the count
    /// already shown.
    /// </summary>
    public static string SHOW_ON_START_TIMES_KEY = "SHOW_ON_START_TIMES";

    public static string SHOW_ON_START_VERSION_KEY = "SHOWED_ON_START_VERSION";

    public static string SHOW_ON_START_PROMOTIONS_HASH_KEY = "SHOW_ON_START_PROMOTIONS_HASH_KEY";

    /// <summary>
    /// A limit of -1 lets the carousel show on every start.
    /// </summary>
    public static int SHOW_ON_START_INFINITE_TIMES = -1;

    /// <summary>
    /// Counts NotifyInitialized calls across all instances; show-on-start is only evaluated when it
    /// is exactly 1.
    /// </summary>
    public static int timesInitialized;

    [Header("Generic vars")]
    [Space(2f)]
    public GameObject showButton;

    public RectTransform mainPanelPortrait;

    public RectTransform mainPanelPortraitSmall;

    public RectTransform mainPanelLandscape;

    [Header("Main panel vars")]
    [Space(2f)]
    public float mainPanelShowTime;

    public AnimationCurve mainPanelShowCurve;

    public float mainPanelHideTime;

    public AnimationCurve mainPanelHideCurve;

    [Header("Input vars")]
    [Space(2f)]
    public float minDragableScreenHeight;

    /// <summary>
    /// Horizontal pixels the pointer must move from the press point before lastDeltaInputPosition
    /// is updated.
    /// </summary>
    public float minMoveToDrag;

    public float minMoveToDragFlag;

    /// <summary>
    /// Seconds; a release after a hold this long or longer is never a swipe.
    /// </summary>
    public float maxTimeToSwipe;

    /// <summary>
    /// Pixels per second of horizontal movement needed for a release to count as a swipe.
    /// </summary>
    public float minSpeedToSwipe;

    /// <summary>
    /// Scales the per-frame Lerp factor used when panels ease to their snap targets.
    /// </summary>
    public float panningSpeedMultiplier;

    [Header("Animation vars")]
    [Space(2f)]
    public AnimationCurve animateCarouselCurve;

    /// <summary>
    /// Idle seconds after a drag or a show before the automatic stepping starts.
    /// </summary>
    public float timeToAnimate;

    /// <summary>
    /// Duration in seconds of one automatic step of one panel distance.
    /// </summary>
    public float animationTimeStep;

    /// <summary>
    /// Pause in seconds between automatic steps.
    /// </summary>
    public float timeBetweenAnimations;

    private RectTransform mainPanel;

    private CarouselPagerControllerUnityUI pagerController;

    private RectTransform initPromotionalPanel;

    private List<CarouselPromotion> promotions;

    private bool hasBeenShowed;

    /// <summary>
    /// Starts true so Update, ShowView and HideView do nothing until NotifyInitialized has set up
    /// the panels.
    /// </summary>
    private bool inMainPanelTransition = true;

    /// <summary>
    /// True while a caller of ShowIfMustShowOnStart waits for promotions to load; the timeout
    /// coroutine clears it.
    /// </summary>
    private bool showOnLoadIfMustShowOnStart;

    private NotifyCarouselShownOnStart notifyShownOnStart;

    private NotifyCarouselClosed notifyClosed;

    /// <summary>
    /// The panel sits one panel width to the right when hidden and at zero when shown.
    /// </summary>
    private Vector2 hidePosition;

    private Vector2 showPosition;

    private bool touching;

    private bool initDragging;

    private bool dragging;

    private Vector2 auxDeltaInput;

    private Vector2 initInputPosition;

    /// <summary>
    /// Horizontal drag offset from the press point; it only changes when the move exceeds
    /// minMoveToDrag, so it keeps its last larger value.
    /// </summary>
    private Vector2 lastDeltaInputPosition;

    private float draggingTime;

    /// <summary>
    /// Set on a fast release: swappingLeft when the pointer moved right, swappingRight when it
    /// moved left.
    /// </summary>
    private bool swappingLeft;

    private bool swappingRight;

    private bool animationPause;

    private float initAnimationTimer;

    private float moveAnimationTimer;

    private float betweenAnimationStepsTimer;

    /// <summary>
    /// End positions of the current automatic step, one panel distance left of where the step
    /// began.
    /// </summary>
    private Dictionary<RectTransform, Vector2> afterAnimatePanelPositions;

    /// <summary>
    /// Wrap thresholds: a panel whose x goes beyond either one can be moved to the opposite end of
    /// the row.
    /// </summary>
    private float maxPanelPosition;

    private float minPanelPosition;

    /// <summary>
    /// Gap between neighbouring panel slots, the step size for wrapping, swipes and automatic
    /// steps.
    /// </summary>
    private float panelsDistance;

    private float panelOffset;

    /// <summary>
    /// Stored as a float but only compared with panelIndex, to tell Update when textures need
    /// refreshing.
    /// </summary>
    private float lastPanelIndex;

    /// <summary>
    /// Promotion index shown on the leftmost panel; the centre panel shows panelIndex + 1 and the
    /// right one panelIndex + 2, all modulo the count.
    /// </summary>
    private int panelIndex;

    /// <summary>
    /// Kept sorted by x at the points that read it by position, so index 0 is the leftmost panel.
    /// </summary>
    private List<RectTransform> panelsList;

    /// <summary>
    /// Slot positions in left-to-right order; they match panelsList by index once that list is
    /// sorted.
    /// </summary>
    private List<Vector2> panelsInitPositions;

    /// <summary>
    /// Holds a different position per panel depending on the phase: the drag base, the snap target
    /// while easing, or the start of an automatic step.
    /// </summary>
    private Dictionary<RectTransform, Vector2> beforeMovePanelPositions;

    /// <summary>
    /// False until UpdateSwappingPositions has set snap targets since the last reset or drag start.
    /// </summary>
    private bool initPanning;

    public bool isDragging
    {
        get
        {
            // True only while a drag has moved horizontally past minMoveToDrag.
            return dragging && Mathf.Abs(lastDeltaInputPosition.x) > minMoveToDrag;
        }
    }

    protected override void NotifyInitialized()
    {
        // For example 1280x720 picks the landscape panel, 1080x1920 the portrait panel, and
        // 640x1136 the small portrait panel.
        if (Screen.width > Screen.height)
        {
            this.mainPanel = this.mainPanelLandscape;
        }
        else if (Screen.width >= 750)
        {
            this.mainPanel = this.mainPanelPortrait;
        }
        else
        {
            this.mainPanel = this.mainPanelPortraitSmall;
        }
        // The panel stays active but off-screen until shown; ShowView still runs the first time
        // because hasBeenShowed is false.
        this.mainPanel.gameObject.SetActive(true);
        // The template found at this child path becomes the centre of the three panels.
        this.initPromotionalPanel = this.mainPanel.transform.FindChild("CarouselPromotionsPanels").FindChild("Panel").GetComponent<RectTransform>();
        this.pagerController = this.mainPanel.GetComponentInChildren<CarouselPagerControllerUnityUI>();
        // The show button stays hidden until valid promotions arrive.
        this.ShowButton(false);
        // Needs initPromotionalPanel from above, since it clones it and measures its rect.
        this.InstantiatePanels();
        this.showPosition = Vector2.zero;
        this.hidePosition = Vector2.right * this.mainPanel.rect.width;
        this.mainPanel.anchoredPosition = this.hidePosition;
        // From here ShowView and HideView work; Update still waits for the first completed show.
        this.inMainPanelTransition = false;
        this.initDragging = false;
        this.dragging = false;
        this.touching = false;
        // Incremented before the request, so NotifyLoadedPromotions sees 1 only on the first
        // instance ever initialized.
        CarouselPromotionsViewControllerUnityUI.timesInitialized++;
        this.GetPromotions(CarouselPromotionsViewControllerUnityUI.PROMOTION_TYPE);
    }

    protected override void NotifyLoadedPromotions(Promotions loadedPromotion)
    {
        // Null or invalid results skip setup and only tell a waiting caller that nothing was
        // shown.
        if (loadedPromotion != null && loadedPromotion.IsValidPromotion<CarouselPromotion>())
        {
            this.promotions = loadedPromotion.GetPromotionList<CarouselPromotion>();
            // Runs before the pager and panels are filled so both use the final order.
            this.SortPromotions();
            this.pagerController.Initialize(this.promotions.Count);
            this.ShowButton(true);
            // For example with 3 promotions panelIndex is 2, so the left panel shows promotion 2,
            // the centre 0 and the right 1.
            this.panelIndex = this.promotions.Count - 1;
            this.UpdatePromotionsData();
            // With one promotion Update also skips input and movement, so the single panel never
            // moves.
            if (this.promotions.Count == 1)
            {
                this.pagerController.gameObject.SetActive(false);
            }
            // Later instances leave a pending callback to ShowOnStartTimeoutCoroutine, which
            // reports false when it fires.
            if (CarouselPromotionsViewControllerUnityUI.timesInitialized == 1)
            {
                if (this.checkShowOnStart(loadedPromotion))
                {
                    CarouselPromotionsViewControllerUnityUI.mustShowOnStart = true;
                    // A caller registered before loading; since mustShowOnStart was just set, the
                    // repeat call takes its first branch and opens the carousel.
                    if (this.showOnLoadIfMustShowOnStart)
                    {
                        this.ShowIfMustShowOnStart(this.notifyShownOnStart, this.notifyClosed, CarouselPromotionsViewControllerUnityUI.showOnStartTimeout);
                    }
                }
                else if (this.notifyShownOnStart != null)
                {
                    this.notifyShownOnStart(false);
                    this.notifyShownOnStart = null;
                }
            }
        }
        else if (this.notifyShownOnStart != null)
        {
            this.notifyShownOnStart(false);
            this.notifyShownOnStart = null;
        }
    }

    private bool checkShowOnStart(Promotions loadedPromotion)
    {
        // The SHOW_ON_START_KEY option is required here; without it the method returns false.
        Dictionary<string, string> optionsDictionary = loadedPromotion.GetOptionsDictionary();
        int timesToShowOnStart = CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_INFINITE_TIMES;
        // Relies on this.promotions, which NotifyLoadedPromotions sets before calling here.
        int promotionsHashCode = this.GetPromotionsHashCode();
        if (optionsDictionary.ContainsKey(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_KEY))
        {
            if (optionsDictionary.ContainsKey(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_TIMES_KEY))
            {
                // If the value fails to parse, TryParse leaves timesToShowOnStart at 0. Then
                // oldTimesToShowOnStart < 0 never holds, so the carousel never shows on start.
                int.TryParse(optionsDictionary[CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_TIMES_KEY], out timesToShowOnStart);
            }
            // Resets the stored count to 0 when no version is stored, the stored version differs
            // from Application.version, or the stored promotions hash is missing or differs from
            // the current one.
            if (!PlayerPrefs.HasKey(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_VERSION_KEY) || (PlayerPrefs.HasKey(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_VERSION_KEY) && (!PlayerPrefs.GetString(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_VERSION_KEY).Equals(Application.version) || (!PlayerPrefs.HasKey(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_PROMOTIONS_HASH_KEY) || (PlayerPrefs.HasKey(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_PROMOTIONS_HASH_KEY) && PlayerPrefs.GetInt(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_PROMOTIONS_HASH_KEY) != promotionsHashCode)))))
            {
                PlayerPrefs.SetString(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_VERSION_KEY, Application.version);
                PlayerPrefs.SetInt(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_TIMES_KEY, 0);
                PlayerPrefs.SetInt(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_PROMOTIONS_HASH_KEY, promotionsHashCode);
            }
            // Counter already used since the last reset.
            int oldTimesToShowOnStart = PlayerPrefs.HasKey(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_VERSION_KEY) ? PlayerPrefs.GetInt(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_TIMES_KEY) : 0;
            if (PlayerPrefs.HasKey(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_TIMES_KEY))
            {
                // For example, with timesToShowOnStart = 2 the carousel shows on the first two
                // starts of a version and promotion set, then stops until one of them changes.
                if (timesToShowOnStart == CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_INFINITE_TIMES || oldTimesToShowOnStart < timesToShowOnStart)
                {
                    // Counts this show; for example a stored 1 with a limit of 2 becomes 2 and
                    // returns true, and the next start gives false.
                    PlayerPrefs.SetInt(CarouselPromotionsViewControllerUnityUI.SHOW_ON_START_TIMES_KEY, oldTimesToShowOnStart + 1);
                    return true;
                }
            }
        }
        return false;
    }

    private void Update()
    {
        if (!this.inMainPanelTransition)
        {
            if (this.mainPanel.gameObject.activeSelf)
            {
                if (this.hasBeenShowed)
                {
                    // Input and panel motion run only once the panel is visible, fully shown and
                    // holding more than one promotion.
                    if (this.promotions.Count > 1)
                    {
                        // Input is read first because a release sets the swipe flags that
                        // UpdatePanelsMovement must consume in the same frame.
                        this.UpdateInputData();
                        this.UpdatePanelsMovement();
                        // Panel textures are refreshed only when a wrap changed panelIndex.
                        if (this.lastPanelIndex != this.panelIndex)
                        {
                            this.lastPanelIndex = this.panelIndex;
                            this.UpdatePromotionsData();
                            this.UpdatePager();
                        }
                    }
                }
            }
        }
    }

    public void ShowView(bool showingOnStart = false)
    {
        if (!this.inMainPanelTransition)
        {
            // The !hasBeenShowed test lets the first show run although NotifyInitialized left the
            // panel active.
            if (!this.mainPanel.gameObject.activeSelf || !this.hasBeenShowed)
            {
                this.inMainPanelTransition = true;
                this.mainPanel.gameObject.SetActive(true);
                // Puts the panels back on their slots with the first promotion centred before the
                // slide starts.
                this.ResetInitialVars();
                base.StartCoroutine(this.MoveRectTransform(this.mainPanel, this.hidePosition, this.showPosition, this.mainPanelShowTime, this.mainPanelShowCurve, new NotifyEndMovementCallback(this.NotifyEndShow)));
                CrossPromotionsExternal.OpenCarousel(showingOnStart);
            }
        }
    }

    /// <summary>
    /// Three outcomes: if a show on start is due it opens the view and reports true, or reports
    /// false if the view is already up; if promotions have not loaded it waits for loading or the
    /// timeout; otherwise it reports false and drops the close callback.
    /// </summary>
    public void ShowIfMustShowOnStart(NotifyCarouselShownOnStart carouselShownEvent, NotifyCarouselClosed carouselClosedEvent, float maxTimeout = 5f)
    {
        this.notifyShownOnStart = carouselShownEvent;
        this.notifyClosed = carouselClosedEvent;
        CarouselPromotionsViewControllerUnityUI.showOnStartTimeout = maxTimeout;
        if (CarouselPromotionsViewControllerUnityUI.mustShowOnStart)
        {
            // Cleared first so this decision opens the carousel only once.
            CarouselPromotionsViewControllerUnityUI.mustShowOnStart = false;
            this.showOnLoadIfMustShowOnStart = false;
            if (this.mainPanel.gameObject.activeSelf && this.hasBeenShowed)
            {
                if (this.notifyShownOnStart != null)
                {
                    this.notifyShownOnStart(false);
                    this.notifyShownOnStart = null;
                }
                this.notifyClosed = null;
            }
            else
            {
                if (this.notifyShownOnStart != null)
                {
                    this.notifyShownOnStart(true);
                    this.notifyShownOnStart = null;
                }
                this.ShowView(true);
            }
        }
        else if (this.promotions == null)
        {
            // If loading finishes first, NotifyLoadedPromotions calls back here and the coroutine
            // later finds the callback already cleared.
            base.StartCoroutine(this.ShowOnStartTimeoutCoroutine());
            this.showOnLoadIfMustShowOnStart = true;
        }
        else
        {
            if (this.notifyShownOnStart != null)
            {
                this.notifyShownOnStart(false);
                this.notifyShownOnStart = null;
            }
            this.notifyClosed = null;
        }
    }

    private IEnumerator ShowOnStartTimeoutCoroutine()
    {
        // The coroutine is not stopped early; its null check on the callback keeps a finished
        // caller from getting a second report.
        yield return new WaitForSeconds(CarouselPromotionsViewControllerUnityUI.showOnStartTimeout);
        // Stops a load that arrives after the timeout from opening the carousel.
        this.showOnLoadIfMustShowOnStart = false;
        if (this.notifyShownOnStart != null)
        {
            this.notifyShownOnStart(false);
            this.notifyShownOnStart = null;
        }
    }

    public bool IsActive()
    {
        // False before initialization, because mainPanel is still unset then.
        return this.mainPanel != null && (this.mainPanel.gameObject.activeSelf && this.hasBeenShowed);
    }

    public void HideView()
    {
        if (!this.inMainPanelTransition)
        {
            if (this.mainPanel.gameObject.activeSelf)
            {
                this.inMainPanelTransition = true;
                base.StartCoroutine(this.MoveRectTransform(this.mainPanel, this.showPosition, this.hidePosition, this.mainPanelHideTime, this.mainPanelHideCurve, new NotifyEndMovementCallback(this.NotifyEndHide)));
                CrossPromotionsExternal.CloseCarousel();
                // The close callback fires when the hide slide starts, and it is kept, so every
                // later hide calls it again.
                if (this.notifyClosed != null)
                {
                    this.notifyClosed();
                }
            }
        }
    }

    public void NotifyEndShow()
    {
        this.inMainPanelTransition = false;
        // Enables Update's carousel logic from the first completed show onward.
        this.hasBeenShowed = true;
    }

    public void NotifyEndHide()
    {
        this.inMainPanelTransition = false;
        // Deactivating lets ShowView's activeSelf test pass on the next show.
        this.mainPanel.gameObject.SetActive(false);
    }

    public IEnumerator MoveRectTransform(RectTransform panel, Vector2 positionFrom, Vector2 positionTo, float time, AnimationCurve curve, NotifyEndMovementCallback callback)
    {
        // The timer counts down so the curve input 1 - timer / time rises from near 0 to exactly
        // 1; for example with time 0.5 and frames of 0.1 s it takes 0.2, 0.4, 0.6, 0.8 and 1.0.
        float timer = time;
        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            // Clamping makes the last frame land exactly on positionTo; with time zero or less the
            // loop is skipped and the callback runs without moving the panel.
            if (timer < 0f)
            {
                timer = 0f;
            }
            panel.anchoredPosition = Vector2.Lerp(positionFrom, positionTo, curve.Evaluate(1f - timer / time));
            yield return null;
        }
        callback();
    }

    public void ShowPromotionGame(string title, int order, string url)
    {
        // Pausing stops only automatic panning and stepping; dragging still works while the game
        // view is open.
        this.animationPause = true;
        CrossPromotionsExternal.OpenCarouselPromotionGame(title, order, url, new CrossPromotionsExternal.NotifyPromotionClosedCallback(this.OnShowingGameClosed));
    }

    public void OnShowingGameClosed()
    {
        this.animationPause = false;
    }

    private void ShowButton(bool show)
    {
        if (this.showButton != null)
        {
            this.showButton.SetActive(show);
        }
    }

    private void InstantiatePanels()
    {
        this.panelsList = new List<RectTransform>();
        this.panelsInitPositions = new List<Vector2>();
        this.beforeMovePanelPositions = new Dictionary<RectTransform, Vector2>();
        this.afterAnimatePanelPositions = new Dictionary<RectTransform, Vector2>();
        // Half of this offset is added to the panel width to get the wrap thresholds.
        this.panelOffset = this.initPromotionalPanel.offsetMax.x;
        // The right clone is placed at this same x and the left clone at minPanelPosition, so each
        // starts exactly on a threshold and wraps only once past it.
        this.maxPanelPosition = this.initPromotionalPanel.rect.size.x + this.panelOffset / 2f;
        this.minPanelPosition = -(this.initPromotionalPanel.rect.size.x - this.panelOffset / 2f);
        RectTransform leftPanel = UnityEngine.Object.Instantiate<RectTransform>(this.initPromotionalPanel).GetComponent<RectTransform>();
        leftPanel.name = this.initPromotionalPanel.name;
        leftPanel.SetParent(this.initPromotionalPanel.parent);
        // Scale and size are copied back after reparenting so the clones match the template.
        leftPanel.localScale = Vector3.one;
        leftPanel.sizeDelta = this.initPromotionalPanel.sizeDelta;
        leftPanel.anchoredPosition = Vector2.right * this.minPanelPosition;
        RectTransform rightPanel = UnityEngine.Object.Instantiate<RectTransform>(this.initPromotionalPanel).GetComponent<RectTransform>();
        rightPanel.name = this.initPromotionalPanel.name;
        rightPanel.SetParent(this.initPromotionalPanel.parent);
        rightPanel.localScale = Vector3.one;
        rightPanel.sizeDelta = this.initPromotionalPanel.sizeDelta;
        rightPanel.anchoredPosition = Vector2.right * (this.initPromotionalPanel.rect.size.x + this.panelOffset / 2f);
        this.panelsList.Add(leftPanel);
        this.panelsList.Add(this.initPromotionalPanel);
        this.panelsList.Add(rightPanel);
        this.panelsInitPositions.Add(leftPanel.anchoredPosition);
        this.panelsInitPositions.Add(this.initPromotionalPanel.anchoredPosition);
        this.panelsInitPositions.Add(rightPanel.anchoredPosition);
        // Placeholder entries; ResetInitialVars fills in the real positions before any use.
        this.beforeMovePanelPositions.Add(leftPanel, Vector2.zero);
        this.beforeMovePanelPositions.Add(this.initPromotionalPanel, Vector2.zero);
        this.beforeMovePanelPositions.Add(rightPanel, Vector2.zero);
        // Taken while the list is still left, centre, right; for example with the template at x 0,
        // a width of 600 and an offset of 20, the left clone is at -590 and the distance is 590.
        this.panelsDistance = this.panelsList[1].anchoredPosition.x - this.panelsList[0].anchoredPosition.x;
    }

    private void ResetInitialVars()
    {
        // Centres the first promotion; see the panelIndex example in NotifyLoadedPromotions.
        this.panelIndex = this.promotions.Count - 1;
        // Matching lastPanelIndex keeps Update from refreshing again right after this method
        // already did.
        this.lastPanelIndex = this.panelIndex;
        this.dragging = false;
        this.initDragging = false;
        // Restarts the idle wait before automatic stepping; the step and pause timers keep their
        // previous values.
        this.initAnimationTimer = this.timeToAnimate;
        this.initPanning = false;
        for (int i = 0; i < this.panelsList.Count; i++)
        {
            // Index i takes slot i, so after this loop the list is in left-to-right order again.
            this.panelsList[i].anchoredPosition = this.panelsInitPositions[i];
            this.beforeMovePanelPositions[this.panelsList[i]] = this.panelsList[i].anchoredPosition;
        }
        this.pagerController.SetSelectedPage(0);
        this.UpdatePromotionsData();
    }

    private void UpdateInputData()
    {
        if (Input.GetMouseButtonDown(0))
        {
            this.touching = true;
            // For example with a threshold of 0.3, a press in the bottom 30% of the screen sets
            // touching but starts no drag.
            if (Input.mousePosition.y / Screen.height >= this.minDragableScreenHeight)
            {
                // Storing the press point into a Vector2 drops the z component.
                this.initInputPosition = Input.mousePosition;
                this.lastDeltaInputPosition = Vector2.zero;
                this.initDragging = true;
                this.dragging = true;
                this.draggingTime = 0f;
            }
        }
        else if (Input.GetMouseButton(0) && this.dragging)
        {
            this.touching = true;
            this.draggingTime += Time.deltaTime;
            // Makes initDragging true for one frame only, the frame in which UpdatePanelsMovement
            // snapshots the drag base.
            this.initDragging = false;
            this.auxDeltaInput = (Vector2)Input.mousePosition - this.initInputPosition;
            if (Mathf.Abs(this.auxDeltaInput.x) > this.minMoveToDrag)
            {
                this.lastDeltaInputPosition = this.auxDeltaInput;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (this.dragging)
            {
                if (this.draggingTime > 0f)
                {
                    if (Mathf.Abs(this.lastDeltaInputPosition.x) > 0f)
                    {
                        if (this.maxTimeToSwipe > this.draggingTime)
                        {
                            // Speed is horizontal pixels over hold time; for example 150 px in 0.2
                            // s is 750 px/s, a swipe when minSpeedToSwipe is 500.
                            if (Mathf.Abs(this.lastDeltaInputPosition.x / this.draggingTime) > this.minSpeedToSwipe)
                            {
                                if (this.lastDeltaInputPosition.x > 0f)
                                {
                                    this.swappingLeft = true;
                                }
                                else
                                {
                                    this.swappingRight = true;
                                }
                            }
                        }
                    }
                }
            }
            this.touching = false;
            this.initDragging = false;
            this.dragging = false;
        }
        else
        {
            // Swipe flags survive only the release frame; if automatic motion is paused they are
            // dropped here without effect.
            this.touching = false;
            this.initDragging = false;
            this.dragging = false;
            this.swappingLeft = false;
            this.swappingRight = false;
        }
    }

    private void UpdatePromotionsData()
    {
        // Sorting first makes index i the i-th panel from the left, matching the panelIndex + i
        // mapping.
        this.panelsList.Sort(this.ComparePanelsOrder);
        int promotionIndex = 0;
        for (int i = 0; i < this.panelsList.Count; i++)
        {
            // Mod wraps around; for example with 3 promotions and panelIndex 2 the indices are 2,
            // 0 and 1.
            promotionIndex = this.Mod(this.panelIndex + i, this.promotions.Count);
            CarouselPanelViewUnityUI panelView = this.panelsList[i].GetComponent<CarouselPanelViewUnityUI>();
            panelView.icon.texture = this.promotions[promotionIndex].icon;
            panelView.image.texture = this.promotions[promotionIndex].image;
            panelView.order = this.promotions[promotionIndex].order;
            panelView.url = this.promotions[promotionIndex].url;
            panelView.title = this.promotions[promotionIndex].title;
        }
    }

    private void UpdatePager()
    {
        // Selects the page of the promotion on the centre panel.
        this.pagerController.SetSelectedPage(this.Mod(this.panelIndex + 1, this.promotions.Count));
    }

    private void UpdatePanelsMovement()
    {
        // The branch order gives drag start priority over dragging, and dragging over released
        // motion.
        if (this.initDragging)
        {
            this.OnDragReset();
        }
        else if (this.dragging)
        {
            this.UpdateDraggingPanelPositions();
        }
        else if (!this.touching)
        {
            if (!this.animationPause)
            {
                // The idle timer counts down only while untouched and unpaused; until it runs out,
                // released panels ease to their slots.
                if (!this.CheckTimeToAnimateTimer())
                {
                    this.UpdateSwappingPositions();
                    this.UpdatePanningPanelPositions();
                }
                else
                {
                    this.UpdateAnimatingPanelPositions();
                }
            }
        }
    }

    private void OnDragReset()
    {
        foreach (RectTransform panel in this.panelsList)
        {
            // The snapshot becomes the base that the finger offset is added to on later frames.
            this.beforeMovePanelPositions[panel] = panel.anchoredPosition;
        }
        this.initAnimationTimer = this.timeToAnimate;
        // Zeroing this cancels any automatic step in progress; together with the resets above it
        // restarts the full idle wait after release.
        this.moveAnimationTimer = 0f;
        this.betweenAnimationStepsTimer = this.timeBetweenAnimations;
        this.initPanning = false;
    }

    private void UpdateDraggingPanelPositions()
    {
        foreach (RectTransform panel in this.panelsList)
        {
            // Panels follow the finger directly, offset from where they were at the press.
            panel.anchoredPosition = this.beforeMovePanelPositions[panel] + Vector2.right * this.lastDeltaInputPosition.x;
        }
        foreach (RectTransform panel in this.panelsList)
        {
            if (panel.anchoredPosition.x < this.minPanelPosition)
            {
                // The last list entry was the rightmost at the last sort; the left overflow panel
                // moves only once that one has become the centred panel.
                if (this.panelsList[this.panelsList.Count - 1] == this.GetCenteredPanel())
                {
                    panel.anchoredPosition = this.GetRighterPanel().anchoredPosition + Vector2.right * this.panelsDistance;
                    // The base is shifted too, so the wrapped panel stays at its new place while
                    // the drag continues.
                    this.beforeMovePanelPositions[panel] = panel.anchoredPosition - Vector2.right * this.lastDeltaInputPosition.x;
                    // Moving a panel from left to right advances by one promotion; the opposite
                    // wrap below goes back by one.
                    this.panelIndex = this.Mod(this.panelIndex + 1, this.promotions.Count);
                }
            }
            else if (panel.anchoredPosition.x > this.maxPanelPosition)
            {
                if (this.panelsList[0] == this.GetCenteredPanel())
                {
                    panel.anchoredPosition = this.GetLefterPanel().anchoredPosition - Vector2.right * this.panelsDistance;
                    this.beforeMovePanelPositions[panel] = panel.anchoredPosition - Vector2.right * this.lastDeltaInputPosition.x;
                    this.panelIndex = this.Mod(this.panelIndex - 1, this.promotions.Count);
                }
            }
        }
    }

    private void UpdateSwappingPositions()
    {
        float offset = 0f;
        if (this.swappingLeft)
        {
            this.swappingLeft = false;
            // A swipe adds one slot of shift only when the drag covered less than half a panel
            // distance; for example with a distance of 590, a drag under 295 gets the shift.
            if (Mathf.Abs(this.lastDeltaInputPosition.x) < this.panelsDistance / 2f)
            {
                offset += this.panelsDistance;
            }
        }
        else if (this.swappingRight)
        {
            this.swappingRight = false;
            if (Mathf.Abs(this.lastDeltaInputPosition.x) < this.panelsDistance / 2f)
            {
                offset -= this.panelsDistance;
            }
        }
        // Targets are set once after each reset or drag start, and again whenever a swipe adds a
        // shift.
        if (offset != 0f || (offset == 0f && !this.initPanning))
        {
            this.initPanning = true;
            for (int i = 0; i < this.panelsList.Count; i++)
            {
                // With the list sorted by x, each panel's target is the slot at its current
                // left-to-right rank plus the swipe shift.
                this.beforeMovePanelPositions[this.panelsList[i]] = this.panelsInitPositions[i] + Vector2.right * offset;
            }
        }
    }

    private void UpdatePanningPanelPositions()
    {
        this.panelsList.Sort(this.ComparePanelsOrder);
        for (int i = 0; i < this.panelsList.Count; i++)
        {
            // Easing by a fixed fraction per frame slows toward the target; for example a
            // multiplier of 10 at 60 fps closes about a sixth of the gap each frame.
            this.panelsList[i].anchoredPosition = Vector2.Lerp(this.panelsList[i].anchoredPosition, this.beforeMovePanelPositions[this.panelsList[i]], Time.deltaTime * this.panningSpeedMultiplier);
        }
        // Re-sorted after moving so the first and last entries are the outer panels for the wrap
        // checks.
        this.panelsList.Sort(this.ComparePanelsOrder);
        foreach (RectTransform panel in this.panelsList)
        {
            if (panel.anchoredPosition.x < this.minPanelPosition)
            {
                if (this.panelsList[this.panelsList.Count - 1] == this.GetCenteredPanel())
                {
                    // The target moves with the panel so it keeps easing from its new end of the
                    // row instead of sliding back across.
                    this.beforeMovePanelPositions[panel] = this.beforeMovePanelPositions[this.GetRighterPanel()] + Vector2.right * this.panelsDistance;
                    panel.anchoredPosition = this.GetRighterPanel().anchoredPosition + Vector2.right * this.panelsDistance;
                    this.panelIndex = this.Mod(this.panelIndex + 1, this.promotions.Count);
                }
            }
            else if (panel.anchoredPosition.x > this.maxPanelPosition)
            {
                if (this.panelsList[0] == this.GetCenteredPanel())
                {
                    this.beforeMovePanelPositions[panel] = this.beforeMovePanelPositions[this.GetLefterPanel()] - Vector2.right * this.panelsDistance;
                    panel.anchoredPosition = this.GetLefterPanel().anchoredPosition - Vector2.right * this.panelsDistance;
                    this.panelIndex = this.Mod(this.panelIndex - 1, this.promotions.Count);
                }
            }
        }
    }

    private bool CheckTimeToAnimateTimer()
    {
        // Once it reaches zero it stays expired until OnDragReset or ResetInitialVars restarts it.
        this.initAnimationTimer -= Time.deltaTime;
        return this.initAnimationTimer <= 0f;
    }

    private void UpdateAnimatingPanelPositions()
    {
        // moveAnimationTimer is exactly 0 between steps because it is set to 0 both at the start
        // and when a step ends.
        if (this.moveAnimationTimer == 0f)
        {
            if (this.betweenAnimationStepsTimer <= 0f)
            {
                this.moveAnimationTimer = this.animationTimeStep;
                foreach (RectTransform panel in this.panelsList)
                {
                    this.beforeMovePanelPositions[panel] = panel.anchoredPosition;
                    // Each step moves every panel one slot to the left.
                    this.afterAnimatePanelPositions[panel] = panel.anchoredPosition - Vector2.right * this.panelsDistance;
                }
            }
            else
            {
                this.betweenAnimationStepsTimer -= Time.deltaTime;
            }
        }
        else
        {
            this.moveAnimationTimer -= Time.deltaTime;
            if (this.moveAnimationTimer <= 0f)
            {
                this.moveAnimationTimer = 0f;
                // Ending a step restarts the pause before the next one.
                this.betweenAnimationStepsTimer = this.timeBetweenAnimations;
            }
            foreach (RectTransform panel in this.panelsList)
            {
                // For example with a 0.5 s step, 0.25 s in, the curve is evaluated at 0.5.
                panel.anchoredPosition = Vector2.Lerp(this.beforeMovePanelPositions[panel], this.afterAnimatePanelPositions[panel], this.animateCarouselCurve.Evaluate(1f - this.moveAnimationTimer / this.animationTimeStep));
            }
            this.panelsList.Sort(this.ComparePanelsOrder);
            foreach (RectTransform panel in this.panelsList)
            {
                if (panel.anchoredPosition.x < this.minPanelPosition)
                {
                    if (this.panelsList[this.panelsList.Count - 1] == this.GetCenteredPanel())
                    {
                        this.beforeMovePanelPositions[panel] = this.beforeMovePanelPositions[this.GetRighterPanel()] + Vector2.right * this.panelsDistance;
                        // Both the start and end of the step are shifted with the panel, so it
                        // continues the step from the far end.
                        this.afterAnimatePanelPositions[panel] = this.afterAnimatePanelPositions[this.GetRighterPanel()] + Vector2.right * this.panelsDistance;
                        panel.anchoredPosition = this.GetRighterPanel().anchoredPosition + Vector2.right * this.panelsDistance;
                        this.panelIndex = this.Mod(this.panelIndex + 1, this.promotions.Count);
                    }
                }
                else if (panel.anchoredPosition.x > this.maxPanelPosition)
                {
                    if (this.panelsList[0] == this.GetCenteredPanel())
                    {
                        this.beforeMovePanelPositions[panel] = this.beforeMovePanelPositions[this.GetLefterPanel()] - Vector2.right * this.panelsDistance;
                        this.afterAnimatePanelPositions[panel] = this.afterAnimatePanelPositions[this.GetLefterPanel()] - Vector2.right * this.panelsDistance;
                        panel.anchoredPosition = this.GetLefterPanel().anchoredPosition - Vector2.right * this.panelsDistance;
                        this.panelIndex = this.Mod(this.panelIndex - 1, this.promotions.Count);
                    }
                }
            }
        }
    }

    private RectTransform GetCenteredPanel()
    {
        // Returns null when the list is empty.
        float smallestDistance = float.MaxValue;
        RectTransform centeredPanel = null;
        foreach (RectTransform panel in this.panelsList)
        {
            // A later panel replaces the current pick only when its distance from zero, plus half
            // the offset, is smaller than the stored distance.
            if (Mathf.Abs(panel.localPosition.x) + this.panelOffset / 2f < smallestDistance)
            {
                centeredPanel = panel;
                smallestDistance = Mathf.Abs(panel.localPosition.x);
            }
        }
        return centeredPanel;
    }

    private RectTransform GetLefterPanel()
    {
        // Ties keep the first panel in list order; GetRighterPanel does the same.
        float smallestDistance = float.MaxValue;
        RectTransform lefterPanel = null;
        foreach (RectTransform panel in this.panelsList)
        {
            if (panel.localPosition.x < smallestDistance)
            {
                lefterPanel = panel;
                smallestDistance = panel.localPosition.x;
            }
        }
        return lefterPanel;
    }

    private RectTransform GetRighterPanel()
    {
        // float.MinValue is the most negative float, so any panel x beats it.
        float highestDistance = float.MinValue;
        RectTransform righterPanel = null;
        foreach (RectTransform panel in this.panelsList)
        {
            if (panel.localPosition.x > highestDistance)
            {
                righterPanel = panel;
                highestDistance = panel.localPosition.x;
            }
        }
        return righterPanel;
    }

    private void SortPromotions()
    {
        for (int i = 0; i < this.promotions.Count; i++)
        {
            CarouselPromotion temp = this.promotions[i];
            // Random.Range with ints excludes the upper bound, so the swap partner is from i to
            // the last index.
            int randomIndex = UnityEngine.Random.Range(i, this.promotions.Count);
            this.promotions[i] = this.promotions[randomIndex];
            this.promotions[randomIndex] = temp;
        }
        // Sorting after the shuffle orders by the order value; promotions that share one can come
        // out in a different relative order on different runs.
        this.promotions.Sort(delegate (CarouselPromotion iPromo1, CarouselPromotion iPromo2)
        {
            return iPromo1.order.CompareTo(iPromo2.order);
        });
    }

    /// <summary>
    /// Built from the bundle ids sorted by order, then by bundle id, so reordering the same
    /// promotions changes the hash but the shuffle among equal orders does not. Null items and null
    /// ids are skipped. MD5 keeps the hash the same across runs.
    /// </summary>
    public int GetPromotionsHashCode()
    {
        string bundleIds = string.Empty;
        // Sorts a copy so the displayed order in this.promotions stays unchanged.
        List<CarouselPromotion> sortedPromotions = new List<CarouselPromotion>(this.promotions);
        sortedPromotions.Sort(delegate (CarouselPromotion iPromo1, CarouselPromotion iPromo2)
        {
            return iPromo1.order != iPromo2.order ? iPromo1.order.CompareTo(iPromo2.order) : string.CompareOrdinal(iPromo1.bundleId, iPromo2.bundleId);
        });
        foreach (PromotionItem promotion in sortedPromotions)
        {
            if (promotion != null && promotion.bundleId != null)
            {
                bundleIds += promotion.bundleId;
            }
        }
        // Only the first four of the sixteen digest bytes become the int, read in the machine's
        // byte order.
        return BitConverter.ToInt32(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(bundleIds)), 0);
    }

    private int ComparePanelsOrder(RectTransform panelA, RectTransform panelB)
    {
        // Ascending x, so sorting with it puts the leftmost panel at index 0.
        return panelA.anchoredPosition.x.CompareTo(panelB.anchoredPosition.x);
    }

    private int Mod(int number, int n)
    {
        // C# % keeps the sign of the dividend, so negatives are shifted up; for example Mod(-1, 3)
        // gives -1 + 3 = 2, and n of zero throws DivideByZeroException.
        int remainder = number % n;
        if (remainder >= 0)
        {
            return remainder;
        }
        return remainder + n;
    }

    /// <summary>
    /// MoveRectTransform calls this after the final position is set, to clear the transition flag.
    /// </summary>
    public delegate void NotifyEndMovementCallback();
}
