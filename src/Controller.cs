/*
 * Moves one racing car per frame while updateAction is on. UpdateAction checks for death and
 * pause, applies queued turbo taps, counts power-ups down and reads input, then settles ground,
 * lane, ramp, fall and forward motion in that order. Subclasses reuse it, but IsPlayer is true
 * only for this exact type, and only the player ends power-ups, feeds the follower's input queue
 * and passes tutorial steps. Pick-ups arrive through OnTriggerEnter and GetItem. Height is
 * kinematic, from groundHeight, vSpeed and SetBottom; the Rigidbody takes over only on death, when
 * Dead runs the save-me countdown.
 */
using System;
using System.Collections;
using UnityEngine;

public class Controller : MonoBehaviour
{
    /// <summary>
    /// CheckLane uses the order Left, Middle, Right as numbers: a change adds -1 or +1 and must
    /// stay between Left and Right.
    /// </summary>
    public enum Position { Left, Middle, Right, Null }
    public enum DirectionInput { Left, Right, Null }

    public static event Action OnCoinMultiplierFinish;
    public event Action OnEnterTunnel;
    public event Action OnPlayerDead;

    public CharacterParticlesController particles;
    public EnemyParticlesController enemyParticles;
    public GameObject magnet;
    public GameObject model;
    public GameObject pilot;
    public GameObject shadow;
    public GameObject[] headLights = new GameObject[0];
    public GameObject[] policeLights = new GameObject[0];
    public float headLightsOn;
    public float headLightsOff;
    /// <summary>
    /// Length of the most recent boost, counting down to zero; each new boost overwrites it,
    /// whatever power-up it belongs to.
    /// </summary>
    public float boosterTime;
    public float sprintTime;
    public float jumpTime;
    public float magnetTime;
    public float scoreMultiplyTime;
    public float coinMultiplyTime;
    public float billMultiplyTime;
    /// <summary>
    /// Set from outside; the next CheckLane clears it and undoes a lane change still under way.
    /// </summary>
    public bool sideHit;
    /// <summary>
    /// Added to straight up to aim the death impulse in EnablePhysics.
    /// </summary>
    public Vector3 hitDir;

    public float laneSpeed = 12f;
    public float jumpSpeed = 9f;
    public float gravity = 30f;
    public float sprintSpeed = 10f;
    public float sprintDuration = 5f;
    public float magnetDuration = 10f;
    public float multiplyDuration = 10f;
    public float coinMultiplyDuration = 10f;
    public float flashingDuration = 3f;
    public float deadWait = 1f;

    protected AnimatorController animatorController;
    protected float speedMove;
    protected DirectionInput directInput = DirectionInput.Null;
    protected Position positionStand = Position.Null;
    protected bool updateAction;
    protected Transform obstacleHit;
    protected string enemyHit = string.Empty;
    protected float updateLightT;
    /// <summary>
    /// Magnitude of the death impulse; Reset restores forceMagDefault, and GetForceMagAir offers
    /// the weaker in-air value for SetForceMag.
    /// </summary>
    protected float forceMag;
    protected float forceMagDefault = 4f;
    protected float forceMagAir = 1.5f;
    /// <summary>
    /// Sentinel for no ground under the car, compared exactly; readers treat it as the road at
    /// height 0.
    /// </summary>
    protected float nullFloat = float.MinValue;

    float torqueMag = 2f;
    float torqueMagSkid = 4f;
    float groundHeight = float.MinValue;
    /// <summary>
    /// Vertical speed in units per second, positive upwards; zero while resting.
    /// </summary>
    float vSpeed;
    float animSpeed = 1f;
    /// <summary>
    /// The lane held before the latest change, so a side hit can send the car back; Null when there
    /// is nothing to undo.
    /// </summary>
    Position lanePrev = Position.Null;
    Ramp ramp;
    bool slope;
    bool tunnel;
    bool inputEnabled = true;
    /// <summary>
    /// True once the current press has produced a swipe, so one press gives at most one move.
    /// </summary>
    bool swiped;
    bool sprinting;
    bool magnetOn;
    bool multiplyOn;
    bool coinMultiplyOn;
    bool billMultiplyOn;
    bool fullMultiply;
    int shieldHits;
    /// <summary>
    /// How many of GameController.raceTapTurbo have become sprints; UpdateAction starts one per
    /// frame while this lags behind.
    /// </summary>
    int tapTurbo;
    Vector2 swipeStart;
    Vector3 shadowPos;
    BoxCollider box;
    Rigidbody body;

    /// <summary>
    /// Exact type test: subclasses of Controller are never the player.
    /// </summary>
    bool IsPlayer => GetType() == typeof(Controller);
    /// <summary>
    /// World height of the collider's bottom: with centre y 0.5, size y 1 and position y 0, it is
    /// 0.
    /// </summary>
    float Bottom => transform.position.y + GetBoxCenter().y - GetBoxSize().y / 2;

    void Awake()
    {
        animatorController = GetComponent<AnimatorController>();
        box = GetComponent<BoxCollider>();
        body = GetComponent<Rigidbody>();
        forceMag = forceMagDefault;
        if (shadow)
            shadowPos = shadow.transform.localPosition;
    }

    void Update()
    {
        if (updateAction)
            UpdateAction();
    }

    void OnTriggerEnter(Collider other)
    {
        // Child triggers (the magnet) report here too; only what touches the car's own box counts, and
        // another car's magnet is not that car. Thrown clones pass through.
        if (box != null && !box.bounds.Intersects(other.bounds) || other.gameObject.layer == LayerMask.NameToLayer("Throw") || other.GetComponent<Magnet>() != null)
            return;
        if (other.GetComponent<Controller>() != null)
        {
            // Another car counts as an enemy hit; by default EnemyHit only hands it to GetItem
            // when it carries an Item.
            enemyHit = other.name;
            EnemyHit(other.transform);
            return;
        }
        // The item may sit on a parent of the touched collider.
        Item item = other.GetComponentInParent<Item>();
        if (item != null)
            GetItem(item);
    }

    /// <summary>
    /// Sent by the Tunnel pieces.
    /// </summary>
    void EnterTunnel()
    {
        // The event fires on the first entrance only; later EnterTunnel messages do nothing until
        // ExitTunnel clears the flag.
        if (!tunnel && OnEnterTunnel != null)
            OnEnterTunnel();
        tunnel = true;
    }

    void ExitTunnel()
    {
        tunnel = false;
    }

    public virtual void EnableUpdateAction()
    {
        updateAction = true;
    }

    public void DisableUpdateAction()
    {
        updateAction = false;
    }

    public virtual void UpdateAction()
    {
        GameAttribute gameAttribute = GameAttribute.gameAttribute;
        // Death is checked before the pause so it is caught at once; turning updateAction off
        // keeps Dead from starting again next frame.
        if (gameAttribute.life <= 0)
        {
            StartCoroutine("Dead");
            DisableUpdateAction();
            return;
        }
        // While paused, before the race or while patterns load, nothing runs, so power-up timers
        // and movement stand still.
        if (gameAttribute.pause || !gameAttribute.isPlaying || !PatternSystem.instance.GetLoadingComplete())
            return;
        // A used impulse (ShopCharacter.UseImpulse counts it) sprints once the consumables panel is closed.
        if (GameController.instance.raceTapTurbo > tapTurbo && !GUIController.instance.IsPanelConsumibles())
        {
            // One sprint per frame; two queued taps give one sprint refreshed a frame later, not
            // double speed.
            tapTurbo++;
            StartSprint();
        }
        UpdatePowerUps(Time.deltaTime);
        ReadInput();
        UpdateHeadLights();
        // Ground info must come before the ramp, which may overwrite groundHeight, and both before
        // the fall step that uses it.
        UpdateGroundInfo();
        CheckLane();
        UpdateRamp();
        UpdateObstacleFall();
        MoveForward();
        if (animatorController)
            animatorController.UpdateSpeed();
    }

    protected virtual void GetItem(Item item)
    {
        // The item reacts first (a collectable hides itself when the player takes it); the effect
        // is then applied here unless no life is left.
        item.ItemGet(this);
        GameController gameController = GameController.instance;
        GameAttribute gameAttribute = GameAttribute.gameAttribute;
        if (gameAttribute.life <= 0)
            return;
        switch (item.itemType)
        {
            case Item.TypeItem.Bill:
                // A bill adds billMultiplyValue: 2 while the bill multiplier runs, 1 after it
                // ends.
                gameAttribute.bill += gameController.billMultiplyValue;
                GUIController.instance.HighlightBillIcon();
                particles.EnableBill(item.transform.position);
                break;
            case Item.TypeItem.ItemSprint:
            case Item.TypeItem.ItemBooster:
                StartSprint();
                break;
            case Item.TypeItem.ItemMagnet:
                magnetOn = true;
                // Taking a magnet again restarts its full duration rather than adding to what is
                // left.
                magnetTime = magnetDuration;
                Boost(item.itemType, magnetDuration);
                magnet.SetActive(true);
                particles.EnableMagnet();
                break;
            case Item.TypeItem.ItemMultiplyX2:
            case Item.TypeItem.ItemMultiplyX5:
            case Item.TypeItem.ItemMultiplyX10:
                multiplyOn = true;
                scoreMultiplyTime = multiplyDuration;
                // The multiplier comes from the item's name: ItemMultiplyX5 gives 5.
                gameAttribute.multiplyValue = Times(item.itemType);
                GUIController.instance.StartScoreX2();
                Boost(item.itemType, multiplyDuration);
                break;
            case Item.TypeItem.ItemCoinMultiplyX2:
            case Item.TypeItem.ItemCoinMultiplyX5:
            case Item.TypeItem.ItemCoinMultiplyX10:
                coinMultiplyOn = true;
                coinMultiplyTime = coinMultiplyDuration;
                gameController.coinMultiplyValue = Times(item.itemType);
                Boost(item.itemType, coinMultiplyDuration);
                break;
            case Item.TypeItem.ItemBillMultiply:
                billMultiplyOn = true;
                // The bill multiplier borrows coinMultiplyDuration for its length.
                billMultiplyTime = coinMultiplyDuration;
                gameController.billMultiplyValue = 2;
                Boost(item.itemType, coinMultiplyDuration);
                break;
            case Item.TypeItem.ItemShield:
                StartShield();
                break;
            case Item.TypeItem.Magic_Box:
                gameController.magicBoxCount++;
                break;
            case Item.TypeItem.Collect:
                CollectMission.instance.Collect();
                GUIController.instance.HighlightCollectIcon();
                break;
            case Item.TypeItem.Mission:
                DailyMission dailyMission = DailyMission.instance;
                string[] symbols = { dailyMission.GetSymbol1(), dailyMission.GetSymbol2(), dailyMission.GetSymbol3(), dailyMission.GetSymbol4() };
                bool[] done = { dailyMission.GetSymbolDone1(), dailyMission.GetSymbolDone2(), dailyMission.GetSymbolDone3(), dailyMission.GetSymbolDone4() };
                // The first symbol not yet done is completed. Done flags {true, false, false,
                // true} give index 1, the second symbol; with all done, IndexOf gives -1 and
                // nothing happens.
                int firstUndone = Array.IndexOf(done, false);
                if (firstUndone >= 0)
                    dailyMission.CompleteSymbol(symbols[firstUndone]);
                break;
            default:
                // Other item types get no effect and no particle.
                return;
        }
        if (item.itemType != Item.TypeItem.Bill)
            particles.EnableItem(item.transform.position);
    }

    static int Times(Item.TypeItem itemType)
    {
        string typeName = itemType.ToString();
        // Parses what follows the last 'X' of the enum name, so it fits only the X2, X5 and X10
        // types: ItemCoinMultiplyX10 gives 10.
        return int.Parse(typeName.Substring(typeName.LastIndexOf('X') + 1));
    }

    void Boost(Item.TypeItem itemType, float time)
    {
        boosterTime = time;
        BoosterTimerViewController.Instance.ChangeIcon(itemType);
    }

    void StartSprint()
    {
        // The timer is always refreshed, but speed is added only when not already sprinting. At
        // speed 20 with sprintSpeed 10 the car runs at 30 however many boosts stack, and
        // UpdatePowerUps takes the 10 back once.
        sprintTime = sprintDuration;
        GameController.instance.TutorialStepDone("nitro", "Nitro");
        if (!sprinting)
        {
            sprinting = true;
            GameAttribute.gameAttribute.speed += sprintSpeed;
            particles.EnableStartNitro();
            particles.EnableNitro();
        }
    }

    /// <summary>
    /// Counts the power-up timers down and ends those that ran out (or were zeroed by GameAttribute.ResetController).
    /// </summary>
    void UpdatePowerUps(float deltaTime)
    {
        GameController gameController = GameController.instance;
        // Each timer is decremented inside its condition, so it runs down only while its power-up
        // is on; Reset passes float.MaxValue to end every active one at once.
        if (sprinting && (sprintTime -= deltaTime) <= 0)
        {
            sprinting = false;
            GameAttribute.gameAttribute.speed -= sprintSpeed;
            if (particles)
                particles.DisableNitro();
        }
        if (magnetOn && (magnetTime -= deltaTime) <= 0)
        {
            magnetOn = false;
            magnet.SetActive(false);
            if (particles)
                particles.DisableMagnet();
        }
        if (multiplyOn && (scoreMultiplyTime -= deltaTime) <= 0)
        {
            multiplyOn = false;
            GameAttribute.gameAttribute.multiplyValue = 1;
            GUIController.instance.EndScoreX2();
        }
        if (coinMultiplyOn && (coinMultiplyTime -= deltaTime) <= 0)
        {
            coinMultiplyOn = false;
            gameController.coinMultiplyValue = 1;
            if (OnCoinMultiplierFinish != null)
                OnCoinMultiplierFinish();
        }
        if (billMultiplyOn && (billMultiplyTime -= deltaTime) <= 0)
        {
            billMultiplyOn = false;
            gameController.billMultiplyValue = 1;
        }
        // Clamped so IsSprintActive and IsMultiplyActive read false once their power-up has ended.
        sprintTime = Mathf.Max(0, sprintTime);
        magnetTime = Mathf.Max(0, magnetTime);
        scoreMultiplyTime = Mathf.Max(0, scoreMultiplyTime);
        boosterTime = Mathf.Max(0, boosterTime - deltaTime);
    }

    void ReadInput()
    {
        if (!inputEnabled)
            return;
        DirectionInput direction = DirectionInput.Null;
        // Keys are read first; a swipe this frame can override the direction or add a jump.
        bool jump = Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.Space);
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
            direction = DirectionInput.Left;
        else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
            direction = DirectionInput.Right;
        Vector2 pointerPosition;
        bool began;
        bool held;
        // A touch takes precedence over the mouse; with a touch down, every frame after Began
        // counts as held.
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            pointerPosition = touch.position;
            began = touch.phase == TouchPhase.Began;
            held = true;
        }
        else
        {
            pointerPosition = Input.mousePosition;
            began = Input.GetMouseButtonDown(0);
            // The release frame counts as held, so a quick flick is still measured.
            held = Input.GetMouseButton(0) || Input.GetMouseButtonUp(0);
        }
        if (began)
        {
            swipeStart = pointerPosition;
            swiped = false;
        }
        else if (held && !swiped)
        {
            Vector2 swipe = pointerPosition - swipeStart;
            // A swipe needs 5% of the screen width, 54 pixels on a 1080-wide screen. The larger
            // axis decides, and a mostly downward swipe does nothing.
            if (swipe.magnitude > Screen.width * 0.05f)
            {
                swiped = true;
                if (Mathf.Abs(swipe.x) > Mathf.Abs(swipe.y))
                    direction = swipe.x < 0 ? DirectionInput.Left : DirectionInput.Right;
                else if (swipe.y > 0)
                    jump = true;
            }
        }
        // An empty frame keeps any pending direction; CheckLane uses it later in this same frame.
        if (direction != DirectionInput.Null)
            directInput = direction;
        // Jumps start only when grounded and off a ramp's slope, where UpdateRamp sets vSpeed
        // itself.
        if (jump && IsGrounded() && !slope)
        {
            vSpeed = jumpSpeed;
            if (animatorController)
                animatorController.CharacterJump(IsSprintActive());
            GameController.instance.TutorialStepDone("jump", "Jump");
        }
    }

    protected virtual void UpdateSpeed()
    {
        speedMove = GameAttribute.gameAttribute.speed;
    }

    protected virtual void EnemyHit(Transform other)
    {
        Item item = other.GetComponent<Item>();
        if (item != null)
            GetItem(item);
    }

    protected virtual void UpdateHeadLights()
    {
        if (Time.time - updateLightT > 1f)
        {
            // Day or night is checked at most once a second.
            updateLightT = Time.time;
            if (SettingMaterial.instance.IsNight())
                TurnHeadLightsOn();
            else
                TurnHeadLightsOff();
        }
    }

    protected IEnumerator WaitStart()
    {
        yield return null;
        EnableUpdateAction();
    }

    public IEnumerator Flashing()
    {
        GameAttribute.gameAttribute.ageless = true;
        particles.EnableTemporaryShield();
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        // Elapsed time stops while paused, so the flashing lasts flashingDuration of play.
        // Renderers switch every 0.1 s, fifteen off phases in the default 3 s.
        for (float elapsed = 0; elapsed < flashingDuration; elapsed += GameAttribute.gameAttribute.pause ? 0 : Time.deltaTime)
        {
            foreach (Renderer childRenderer in renderers)
                childRenderer.enabled = (int)(elapsed * 10) % 2 == 0;
            yield return null;
        }
        foreach (Renderer childRenderer in renderers)
            childRenderer.enabled = true;
        particles.DisableTemporaryShield();
        GameAttribute.gameAttribute.ageless = false;
    }

    IEnumerator Dead()
    {
        // Subscribers hear of the death before the car goes limp and tumbles from the
        // EnablePhysics impulse.
        if (OnPlayerDead != null)
            OnPlayerDead();
        UpdateAnimationSpeed(0);
        EnablePhysics();
        if (animatorController)
            animatorController.CharacterDead();
        yield return new WaitForSeconds(deadWait);
        GameController gameController = GameController.instance;
        // In the tutorial the car is saved at once, with no countdown.
        if (gameController.IsDoingTutorial())
        {
            gameController.SaveMe();
            yield break;
        }
        gameController.SetWaitTimeSaveMe();
        GUIController.instance.SaveMeOn(gameController.saveMeTime);
        // The deadline moves on while the countdown is paused (GameController counts it up).
        while (Time.time < gameController.GetWaitTimeSaveMe())
        {
            GUIController.instance.SaveMeUpdate(gameController.GetWaitTimeSaveMe() - Time.time);
            yield return null;
        }
        GUIController.instance.SaveMeOff();
        // Reached only if the countdown runs out; InitPlayer's StopAllCoroutines ends this
        // coroutine early.
        gameController.ResetGame();
    }

    public void InitPlayer()
    {
        enabled = true;
        // Stops a running Dead or Flashing before the state is reset.
        StopAllCoroutines();
        positionStand = Position.Middle;
        Reset();
        shieldHits = 0;
        fullMultiply = false;
        tunnel = false;
        inputEnabled = true;
        // Taps already counted in this race are treated as used, so they do not come back as
        // sprints.
        tapTurbo = GameController.instance.raceTapTurbo;
        GameAttribute.gameAttribute.multiplyValue = 1;
        if (magnet)
            magnet.SetActive(false);
        if (GetAnimatorController())
            animatorController.CharacterRun();
        UpdateAnimationSpeed(1);
        updateAction = true;
    }

    public void Reset()
    {
        DisablePhysics();
        RampReset();
        sideHit = false;
        directInput = DirectionInput.Null;
        lanePrev = Position.Null;
        forceMag = forceMagDefault;
        transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
        // Snaps x to the lane and sets the box bottom on the road: size y 1 with centre y 0.5
        // gives y 0, the inverse of Bottom.
        transform.position = new Vector3(GetCurrentLaneX(), GetBoxSize().y / 2 - GetBoxCenter().y, transform.position.z);
        ResetShadow();
        // Only the player ends power-ups here; float.MaxValue runs every active timer out.
        if (IsPlayer)
            UpdatePowerUps(float.MaxValue);
    }

    public void EnablePilot()
    {
        if (pilot)
            pilot.SetActive(true);
    }

    public void DisablePilot()
    {
        if (pilot)
            pilot.SetActive(false);
    }

    public void EnableInput()
    {
        inputEnabled = true;
    }

    public void BlockInput()
    {
        inputEnabled = false;
    }

    public void EnablePhysics()
    {
        body.isKinematic = false;
        body.useGravity = true;
        // With hitDir zero and the default magnitude 4, the impulse is straight up, (0, 4, 0); the
        // torque about the car's right axis tips it over.
        body.AddForce((hitDir + Vector3.up) * forceMag, ForceMode.Impulse);
        body.AddTorque(transform.right * torqueMag, ForceMode.Impulse);
    }

    public void DisablePhysics()
    {
        if (body == null)
            return;
        body.isKinematic = true;
        body.useGravity = false;
        body.velocity = Vector3.zero;
        body.angularVelocity = Vector3.zero;
    }

    public bool PhysicsEnabled()
    {
        return body != null && !body.isKinematic;
    }

    /// <summary>
    /// Takes a lane change from directInput (a side hit undoes the one under way) and slides to the lane's x.
    /// </summary>
    protected void CheckLane()
    {
        if (sideHit)
        {
            sideHit = false;
            // A side hit only undoes a change still in motion; for the player, the follower drops
            // the matching queued input.
            if (IsChangingLane() && lanePrev != Position.Null)
            {
                positionStand = lanePrev;
                lanePrev = Position.Null;
                if (IsPlayer)
                    GameController.instance.GetEnemyFollowController().PopInput();
            }
        }
        if (directInput != DirectionInput.Null)
        {
            // Middle with Left gives Left, but Left with Left gives -1 and Right with Right gives
            // 3; both fail the range test and drop the input.
            Position newLane = positionStand + (directInput == DirectionInput.Left ? -1 : 1);
            if (newLane >= Position.Left && newLane <= Position.Right)
            {
                lanePrev = positionStand;
                positionStand = newLane;
                if (animatorController)
                {
                    if (directInput == DirectionInput.Left)
                        animatorController.CharacterSwapLeft();
                    else
                        animatorController.CharacterSwapRight();
                }
                if (IsPlayer)
                {
                    GameController gameController = GameController.instance;
                    gameController.GetEnemyFollowController().PushInput(directInput);
                    // Tutorial steps: reaching the left lane passes the first, the right lane the
                    // second.
                    if (gameController.IsDoingTutorial() && newLane == Position.Left)
                        gameController.PassFirstStep();
                    else if (gameController.IsDoingTutorial() && newLane == Position.Right)
                        gameController.PassSecondStep();
                }
            }
            // The input is used up whether or not the lane changed.
            directInput = DirectionInput.Null;
        }
        Vector3 position = transform.position;
        // Slides at laneSpeed: with the default 12, a 3-unit lane gap takes 0.25 s.
        transform.position = new Vector3(Mathf.MoveTowards(position.x, GetCurrentLaneX(), laneSpeed * Time.deltaTime), position.y, position.z);
    }

    protected void MoveForward()
    {
        UpdateSpeed();
        transform.position += Vector3.forward * speedMove * Time.deltaTime;
    }

    /// <summary>
    /// On a ramp's slope the car follows it; past the top it is on the platform or in the air.
    /// </summary>
    protected void UpdateRamp()
    {
        slope = false;
        if (ramp == null)
            return;
        float positionZ = transform.position.z;
        Vector3 min = ramp.GetGroundRampMin();
        Vector3 max = ramp.GetGroundRampMax();
        if (positionZ < max.z)
        {
            slope = true;
            // Height follows the slope linearly: from (z 0, y 0) to (z 10, y 2), z 5 gives 1.
            // vSpeed is the climb rate, 0.2 × 20 = 4 at speed 20, so leaving the top carries that
            // upward speed into a flight.
            groundHeight = Mathf.Lerp(min.y, max.y, (positionZ - min.z) / (max.z - min.z));
            vSpeed = (max.y - min.y) / (max.z - min.z) * speedMove;
            SetBottom(groundHeight);
        }
        else if (ramp.PlatformAfterRamp() && positionZ < ramp.GetBoxMax(ramp.GetPlatform().GetComponent<BoxCollider>()).z)
            groundHeight = ramp.GetPlatformHeight();
        else
            ramp = null;
    }

    protected void RampReset()
    {
        ramp = null;
        slope = false;
        vSpeed = 0;
        groundHeight = nullFloat;
    }

    /// <summary>
    /// Jumps, ramp flights and falls from a top: gravity down to the ground height (the road is 0).
    /// </summary>
    protected void UpdateObstacleFall()
    {
        if (slope)
            return;
        float ground = groundHeight == nullFloat ? 0 : groundHeight;
        float bottom = Bottom;
        // A resting car is snapped to the ground without integrating, so small drift cannot build
        // up.
        if (vSpeed == 0 && bottom <= ground)
        {
            SetBottom(ground);
            return;
        }
        // With jumpSpeed 9 and gravity 30, a jump peaks after 0.3 s at 1.35 units and lands near
        // -9, enough for the player's landing particle.
        vSpeed -= gravity * Time.deltaTime;
        bottom += vSpeed * Time.deltaTime;
        if (bottom <= ground)
        {
            bottom = ground;
            if (vSpeed < -5 && IsPlayer)
                particles.EnableFallRamp();
            vSpeed = 0;
        }
        SetBottom(bottom);
    }

    /// <summary>
    /// The ground is the top of an ObstacleFall obstacle under the car, else none (nullFloat).
    /// </summary>
    protected void UpdateGroundInfo()
    {
        groundHeight = nullFloat;
        Vector3 position = transform.position;
        foreach (GameObject obstacle in PatternSystem.instance.GetActiveObstacles())
        {
            Item item = obstacle.GetComponent<Item>();
            Vector3 min = item.GetBoxMin();
            Vector3 max = item.GetBoxMax();
            // An ObstacleFall counts only under the car's x/z with its top no more than 0.3 above
            // the bottom, and the highest such top wins. With the bottom at 0, a top at 0.2
            // qualifies and one at 1 does not.
            if (item.HasObstacleFall() && position.x > min.x && position.x < max.x && position.z > min.z && position.z < max.z && max.y <= Bottom + 0.3f && max.y > groundHeight)
                groundHeight = max.y;
        }
    }

    void SetBottom(float bottom)
    {
        Vector3 position = transform.position;
        // Moves the transform so the box bottom lands on the given height.
        transform.position = new Vector3(position.x, bottom - GetBoxCenter().y + GetBoxSize().y / 2, position.z);
    }

    protected void UpdateDeadShadow()
    {
        if (shadow)
        {
            // The dead shadow lies flat just above the road under the car, whatever the tumbling
            // body does.
            shadow.transform.position = new Vector3(transform.position.x, 0.01f, transform.position.z);
            shadow.transform.rotation = Quaternion.identity;
        }
    }

    protected void ResetShadow()
    {
        if (shadow)
        {
            shadow.transform.localPosition = shadowPos;
            shadow.transform.localRotation = Quaternion.identity;
        }
    }

    public void TriggerRampIn(Ramp ramp)
    {
        this.ramp = ramp;
    }

    public Position GetPositionStand()
    {
        return positionStand;
    }

    protected void SetPositionStand(Position pos)
    {
        positionStand = pos;
    }

    public float GetCurrentLaneX()
    {
        GameController gameController = GameController.instance;
        switch (positionStand)
        {
            case Position.Left: return gameController.GetLeftLaneX();
            case Position.Right: return gameController.GetRightLaneX();
            case Position.Middle: return gameController.GetMiddleLaneX();
        }
        // Null gives the current x, so CheckLane does not slide the car.
        return transform.position.x;
    }

    public bool IsChangingLane()
    {
        // MoveTowards ends exactly on the lane, so beyond 0.01 the car is still moving.
        return Mathf.Abs(transform.position.x - GetCurrentLaneX()) > 0.01f;
    }

    public bool IsGrounded()
    {
        // Grounded within 0.05 of the ground height, or of 0 when there is none.
        return Bottom <= (groundHeight == nullFloat ? 0 : groundHeight) + 0.05f;
    }

    public float GetGroundHeight()
    {
        return groundHeight;
    }

    public bool IsRamp()
    {
        return ramp != null;
    }

    public bool IsTunnel()
    {
        return tunnel;
    }

    public Vector3 GetBoxCenter()
    {
        return Vector3.Scale(box.center, transform.localScale);
    }

    public Vector3 GetBoxSize()
    {
        return Vector3.Scale(box.size, transform.localScale);
    }

    public Vector3 GetBoxMax()
    {
        return box.bounds.max;
    }

    public Vector3 GetBoxMin()
    {
        return box.bounds.min;
    }

    public bool InsideBounds(Vector3 pos)
    {
        return box.bounds.Contains(pos);
    }

    public float GetForceMagAir()
    {
        return forceMagAir;
    }

    public void SetForceMag(float mag)
    {
        forceMag = mag;
    }

    protected float GetTorqueMagSkid()
    {
        return torqueMagSkid;
    }

    protected void SetTorqueMag(float mag)
    {
        torqueMag = mag;
    }

    public GameObject GetModel()
    {
        return model;
    }

    public AnimatorController GetAnimatorController()
    {
        if (!animatorController)
            animatorController = GetComponent<AnimatorController>();
        return animatorController;
    }

    public void Animation(float speed)
    {
        if (!animatorController)
            return;
        // Any speed but 0 just resumes; the value itself is not passed to the animator.
        if (speed == 0)
            animatorController.Pause();
        else
            animatorController.Resume();
    }

    public float GetAnimationSpeed()
    {
        return animSpeed;
    }

    public void UpdateAnimationSpeed(float speed)
    {
        animSpeed = speed;
        Animation(speed);
    }

    public void TurnHeadLightsOn()
    {
        foreach (GameObject headLight in headLights)
            headLight.SetActive(true);
    }

    public void TurnHeadLightsOff()
    {
        foreach (GameObject headLight in headLights)
            headLight.SetActive(false);
    }

    public void TurnPoliceLightsOn()
    {
        foreach (GameObject policeLight in policeLights)
            policeLight.SetActive(true);
    }

    public void TurnPoliceLightsOff()
    {
        foreach (GameObject policeLight in policeLights)
            policeLight.SetActive(false);
    }

    public bool IsSprintActive()
    {
        return sprintTime > 0;
    }

    public bool IsShieldActive()
    {
        return shieldHits > 0;
    }

    public void StartShield()
    {
        // The number of hits comes from GameController; DecreaseShieldHits takes one per hit.
        shieldHits = GameController.instance.shieldHits;
        GameController.instance.TutorialStepDone("shield", "Shield");
        particles.EnableShield();
    }

    public void DecreaseShieldHits()
    {
        // Clamped at 0, so extra calls leave the shield off; its particle turns off on the last
        // hit.
        if (--shieldHits <= 0)
        {
            shieldHits = 0;
            particles.DisableShield();
        }
    }

    public bool IsMultiplyActive()
    {
        return scoreMultiplyTime > 0;
    }

    public void FullMultiply()
    {
        fullMultiply = true;
        GUIController.instance.ShowScoreReward();
    }

    public void EndFullMultiply()
    {
        fullMultiply = false;
    }

    public bool IsFullMultiplyActive()
    {
        return fullMultiply;
    }

    public void ResetImpulses()
    {
        GameController gameController = GameController.instance;
        // Zeroes the race counters and the local count together, so UpdateAction sees no pending
        // turbo.
        gameController.raceTapTurbo = 0;
        gameController.raceShieldHits = 0;
        gameController.ResetFullMultiplyValue();
        tapTurbo = 0;
    }

    public void AddEnemyScoreAndCoins(float score, int coins, ControllerEnemyRandom enemy = null)
    {
        GameController gameController = GameController.instance;
        // An XL enemy ignores the passed score and coins and uses GameController's fixed XL
        // values.
        bool isEnemyXL = enemy != null && enemy.isEnemyRandomXL;
        GameAttribute.gameAttribute.ScoreAdd(isEnemyXL ? gameController.scoreAddEnemyXL : score, "POLICE\n+");
        GameAttribute.gameAttribute.AddCoins(isEnemyXL ? gameController.coinsAddEnemyXL : coins);
        if (enemy != null)
            enemy.GiveCoin();
        Missions.Instance.OnPlayerHitsPolice();
        gameController.TutorialStepDone("enemy", "PoliceHit");
    }
}
