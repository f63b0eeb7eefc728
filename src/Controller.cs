using System;
using System.Collections;
using UnityEngine;

public class Controller : MonoBehaviour
{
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
    public float boosterTime;
    public float sprintTime;
    public float jumpTime;
    public float magnetTime;
    public float scoreMultiplyTime;
    public float coinMultiplyTime;
    public float billMultiplyTime;
    public bool sideHit;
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
    protected float forceMag;
    protected float forceMagDefault = 4f;
    protected float forceMagAir = 1.5f;
    protected float nullFloat = float.MinValue;

    float torqueMag = 2f, torqueMagSkid = 4f, groundHeight = float.MinValue, vSpeed, animSpeed = 1f;
    Position lanePrev = Position.Null;
    Ramp ramp;
    bool slope, tunnel, inputEnabled = true, swiped, sprinting, magnetOn, multiplyOn, coinMultiplyOn, billMultiplyOn, fullMultiply;
    int shieldHits, tapTurbo;
    Vector2 swipeStart;
    Vector3 shadowPos;
    BoxCollider box;
    Rigidbody body;

    BoxCollider Box => box ? box : box = GetComponent<BoxCollider>();
    Rigidbody Body => body ? body : body = GetComponent<Rigidbody>();
    bool IsPlayer => GetType() == typeof(Controller);
    float Bottom => transform.position.y + GetBoxCenter().y - GetBoxSize().y / 2;

    void Awake()
    {
        animatorController = GetComponent<AnimatorController>();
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
        if (Box != null && !Box.bounds.Intersects(other.bounds) || other.gameObject.layer == LayerMask.NameToLayer("Throw") || other.GetComponent<Magnet>() != null)
            return;
        if (other.GetComponent<Controller>() != null)
        {
            enemyHit = other.name;
            EnemyHit(other.transform);
            return;
        }
        Item it = other.GetComponentInParent<Item>();
        if (it != null)
            GetItem(it);
    }

    // Sent by the Tunnel pieces.
    void EnterTunnel()
    {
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
        GameAttribute ga = GameAttribute.gameAttribute;
        if (ga.life <= 0)
        {
            StartCoroutine("Dead");
            DisableUpdateAction();
            return;
        }
        if (ga.pause || !ga.isPlaying || !PatternSystem.instance.GetLoadingComplete())
            return;
        // A used impulse (ShopCharacter.UseImpulse counts it) sprints once the consumables panel is closed.
        if (GameController.instace.raceTapTurbo > tapTurbo && !GUIController.instance.IsPanelConsumibles())
        {
            tapTurbo++;
            StartSprint();
        }
        UpdatePowerUps(Time.deltaTime);
        ReadInput();
        UpdateHeadLights();
        UpdateGroundInfo();
        CheckLane();
        UpdateRamp();
        UpdateObstacleFall();
        MoveForward();
        if (animatorController)
            animatorController.UpdateSpeed();
    }

    protected virtual void GetItem(Item it)
    {
        it.ItemGet(this);
        GameController gc = GameController.instace;
        GameAttribute ga = GameAttribute.gameAttribute;
        if (ga.life <= 0)
            return;
        switch (it.itemType)
        {
            case Item.TypeItem.Bill:
                ga.bill += gc.billMultiplyValue;
                GUIController.instance.HighlightBillIcon();
                particles.EnableBill(it.transform.position);
                break;
            case Item.TypeItem.ItemSprint:
            case Item.TypeItem.ItemBooster:
                StartSprint();
                break;
            case Item.TypeItem.ItemMagnet:
                magnetOn = true;
                magnetTime = magnetDuration;
                Boost(it.itemType, magnetDuration);
                magnet.SetActive(true);
                particles.EnableMagnet();
                break;
            case Item.TypeItem.ItemMultiplyX2:
            case Item.TypeItem.ItemMultiplyX5:
            case Item.TypeItem.ItemMultiplyX10:
                multiplyOn = true;
                scoreMultiplyTime = multiplyDuration;
                ga.multiplyValue = Times(it.itemType);
                GUIController.instance.StartScoreX2();
                Boost(it.itemType, multiplyDuration);
                break;
            case Item.TypeItem.ItemCoinMultiplyX2:
            case Item.TypeItem.ItemCoinMultiplyX5:
            case Item.TypeItem.ItemCoinMultiplyX10:
                coinMultiplyOn = true;
                coinMultiplyTime = coinMultiplyDuration;
                gc.coinMultiplyValue = Times(it.itemType);
                Boost(it.itemType, coinMultiplyDuration);
                break;
            case Item.TypeItem.ItemBillMultiply:
                billMultiplyOn = true;
                billMultiplyTime = coinMultiplyDuration;
                gc.billMultiplyValue = 2;
                Boost(it.itemType, coinMultiplyDuration);
                break;
            case Item.TypeItem.ItemShield:
                StartShield();
                break;
            case Item.TypeItem.Magic_Box:
                gc.magicBoxCount++;
                break;
            case Item.TypeItem.Collect:
                CollectMission.instance.Collect();
                GUIController.instance.HighlightCollectIcon();
                break;
            case Item.TypeItem.Mission:
                DailyMission dm = DailyMission.instance;
                string[] symbols = { dm.GetSymbol1(), dm.GetSymbol2(), dm.GetSymbol3(), dm.GetSymbol4() };
                bool[] done = { dm.GetSymbolDone1(), dm.GetSymbolDone2(), dm.GetSymbolDone3(), dm.GetSymbolDone4() };
                int i = Array.IndexOf(done, false);
                if (i >= 0)
                    dm.CompleteSymbol(symbols[i]);
                break;
            default:
                return;
        }
        if (it.itemType != Item.TypeItem.Bill)
            particles.EnableItem(it.transform.position);
    }

    static int Times(Item.TypeItem t)
    {
        string s = t.ToString();
        return int.Parse(s.Substring(s.LastIndexOf('X') + 1));
    }

    void Boost(Item.TypeItem t, float time)
    {
        boosterTime = time;
        BoosterTimerViewController.Instance.ChangeIcon(t);
    }

    void StartSprint()
    {
        sprintTime = sprintDuration;
        GameController.instace.TutorialStepDone("nitro", "Nitro");
        if (!sprinting)
        {
            sprinting = true;
            GameAttribute.gameAttribute.speed += sprintSpeed;
            particles.EnableStartNitro();
            particles.EnableNitro();
        }
    }

    // Counts the power-up timers down and ends those that ran out (or were zeroed by GameAttribute.ResetController).
    void UpdatePowerUps(float dt)
    {
        GameController gc = GameController.instace;
        if (sprinting && (sprintTime -= dt) <= 0)
        {
            sprinting = false;
            GameAttribute.gameAttribute.speed -= sprintSpeed;
            if (particles)
                particles.DisableNitro();
        }
        if (magnetOn && (magnetTime -= dt) <= 0)
        {
            magnetOn = false;
            magnet.SetActive(false);
            if (particles)
                particles.DisableMagnet();
        }
        if (multiplyOn && (scoreMultiplyTime -= dt) <= 0)
        {
            multiplyOn = false;
            GameAttribute.gameAttribute.multiplyValue = 1;
            GUIController.instance.EndScoreX2();
        }
        if (coinMultiplyOn && (coinMultiplyTime -= dt) <= 0)
        {
            coinMultiplyOn = false;
            gc.coinMultiplyValue = 1;
            if (OnCoinMultiplierFinish != null)
                OnCoinMultiplierFinish();
        }
        if (billMultiplyOn && (billMultiplyTime -= dt) <= 0)
        {
            billMultiplyOn = false;
            gc.billMultiplyValue = 1;
        }
        sprintTime = Mathf.Max(0, sprintTime);
        magnetTime = Mathf.Max(0, magnetTime);
        scoreMultiplyTime = Mathf.Max(0, scoreMultiplyTime);
        boosterTime = Mathf.Max(0, boosterTime - dt);
    }

    void ReadInput()
    {
        if (!inputEnabled)
            return;
        DirectionInput d = DirectionInput.Null;
        bool up = Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.Space);
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
            d = DirectionInput.Left;
        else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
            d = DirectionInput.Right;
        Vector2 p;
        bool began, held;
        if (Input.touchCount > 0)
        {
            Touch t = Input.GetTouch(0);
            p = t.position;
            began = t.phase == TouchPhase.Began;
            held = true;
        }
        else
        {
            p = Input.mousePosition;
            began = Input.GetMouseButtonDown(0);
            held = Input.GetMouseButton(0) || Input.GetMouseButtonUp(0);
        }
        if (began)
        {
            swipeStart = p;
            swiped = false;
        }
        else if (held && !swiped)
        {
            Vector2 s = p - swipeStart;
            if (s.magnitude > Screen.width * 0.05f)
            {
                swiped = true;
                if (Mathf.Abs(s.x) > Mathf.Abs(s.y))
                    d = s.x < 0 ? DirectionInput.Left : DirectionInput.Right;
                else if (s.y > 0)
                    up = true;
            }
        }
        if (d != DirectionInput.Null)
            directInput = d;
        if (up && IsGrounded() && !slope)
        {
            vSpeed = jumpSpeed;
            if (animatorController)
                animatorController.CharacterJump(IsSprintActive());
            GameController.instace.TutorialStepDone("jump", "Jump");
        }
    }

    protected virtual void UpdateSpeed()
    {
        speedMove = GameAttribute.gameAttribute.speed;
    }

    protected virtual void EnemyHit(Transform other)
    {
        Item it = other.GetComponent<Item>();
        if (it != null)
            GetItem(it);
    }

    protected virtual void UpdateHeadLights()
    {
        if (Time.time - updateLightT > 1f)
        {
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
        for (float t = 0; t < flashingDuration; t += GameAttribute.gameAttribute.pause ? 0 : Time.deltaTime)
        {
            foreach (Renderer r in renderers)
                r.enabled = (int)(t * 10) % 2 == 0;
            yield return null;
        }
        foreach (Renderer r in renderers)
            r.enabled = true;
        particles.DisableTemporaryShield();
        GameAttribute.gameAttribute.ageless = false;
    }

    IEnumerator Dead()
    {
        if (OnPlayerDead != null)
            OnPlayerDead();
        UpdateAnimationSpeed(0);
        EnablePhysics();
        if (animatorController)
            animatorController.CharacterDead();
        yield return new WaitForSeconds(deadWait);
        GameController gc = GameController.instace;
        if (gc.IsDoingTutorial())
        {
            gc.SaveMe();
            yield break;
        }
        gc.SetWaitTimeSaveMe();
        GUIController.instance.SaveMeOn(gc.saveMeTime);
        // The deadline moves on while the countdown is paused (GameController counts it up).
        while (Time.time < gc.GetWaitTimeSaveMe())
        {
            GUIController.instance.SaveMeUpdate(gc.GetWaitTimeSaveMe() - Time.time);
            yield return null;
        }
        GUIController.instance.SaveMeOff();
        gc.ResetGame();
    }

    public void InitPlayer()
    {
        enabled = true;
        StopAllCoroutines();
        positionStand = Position.Middle;
        Reset();
        shieldHits = 0;
        fullMultiply = false;
        tunnel = false;
        inputEnabled = true;
        tapTurbo = GameController.instace.raceTapTurbo;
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
        transform.position = new Vector3(GetCurrentLaneX(), GetBoxSize().y / 2 - GetBoxCenter().y, transform.position.z);
        ResetShadow();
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
        Body.isKinematic = false;
        Body.useGravity = true;
        Body.AddForce((hitDir + Vector3.up) * forceMag, ForceMode.Impulse);
        Body.AddTorque(transform.right * torqueMag, ForceMode.Impulse);
    }

    public void DisablePhysics()
    {
        if (Body == null)
            return;
        Body.isKinematic = true;
        Body.useGravity = false;
        Body.velocity = Vector3.zero;
        Body.angularVelocity = Vector3.zero;
    }

    public bool PhysicsEnabled()
    {
        return Body != null && !Body.isKinematic;
    }

    // Takes a lane change from directInput (a side hit undoes the one under way) and slides to the lane's x.
    protected void CheckLane()
    {
        if (sideHit)
        {
            sideHit = false;
            if (IsChangingLane() && lanePrev != Position.Null)
            {
                positionStand = lanePrev;
                lanePrev = Position.Null;
                if (IsPlayer)
                    GameController.instace.GetEnemyFollowController().PopInput();
            }
        }
        if (directInput != DirectionInput.Null)
        {
            Position to = positionStand + (directInput == DirectionInput.Left ? -1 : 1);
            if (to >= Position.Left && to <= Position.Right)
            {
                lanePrev = positionStand;
                positionStand = to;
                if (animatorController)
                {
                    if (directInput == DirectionInput.Left)
                        animatorController.CharacterSwapLeft();
                    else
                        animatorController.CharacterSwapRight();
                }
                if (IsPlayer)
                {
                    GameController gc = GameController.instace;
                    gc.GetEnemyFollowController().PushInput(directInput);
                    if (gc.IsDoingTutorial() && to == Position.Left)
                        gc.PassFirstStep();
                    else if (gc.IsDoingTutorial() && to == Position.Right)
                        gc.PassSecondStep();
                }
            }
            directInput = DirectionInput.Null;
        }
        Vector3 p = transform.position;
        transform.position = new Vector3(Mathf.MoveTowards(p.x, GetCurrentLaneX(), laneSpeed * Time.deltaTime), p.y, p.z);
    }

    protected void MoveForward()
    {
        UpdateSpeed();
        transform.position += Vector3.forward * speedMove * Time.deltaTime;
    }

    // On a ramp's slope the car follows it; past the top it is on the platform or in the air.
    protected void UpdateRamp()
    {
        slope = false;
        if (ramp == null)
            return;
        float z = transform.position.z;
        Vector3 min = ramp.GetGroundRampMin(), max = ramp.GetGroundRampMax();
        if (z < max.z)
        {
            slope = true;
            groundHeight = Mathf.Lerp(min.y, max.y, (z - min.z) / (max.z - min.z));
            vSpeed = (max.y - min.y) / (max.z - min.z) * speedMove;
            SetBottom(groundHeight);
        }
        else if (ramp.PlatformAfterRamp() && z < ramp.GetBoxMax(ramp.GetPlatform().GetComponent<BoxCollider>()).z)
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

    // Jumps, ramp flights and falls from a top: gravity down to the ground height (the road is 0).
    protected void UpdateObstacleFall()
    {
        if (slope)
            return;
        float g = groundHeight == nullFloat ? 0 : groundHeight, b = Bottom;
        if (vSpeed == 0 && b <= g)
        {
            SetBottom(g);
            return;
        }
        vSpeed -= gravity * Time.deltaTime;
        b += vSpeed * Time.deltaTime;
        if (b <= g)
        {
            b = g;
            if (vSpeed < -5 && IsPlayer)
                particles.EnableFallRamp();
            vSpeed = 0;
        }
        SetBottom(b);
    }

    // The ground is the top of an ObstacleFall obstacle under the car, else none (nullFloat).
    protected void UpdateGroundInfo()
    {
        groundHeight = nullFloat;
        Vector3 p = transform.position;
        foreach (GameObject o in PatternSystem.instance.GetActiveObstacles())
        {
            Item it = o.GetComponent<Item>();
            Vector3 min = it.GetBoxMin(), max = it.GetBoxMax();
            if (it.HasObstacleFall() && p.x > min.x && p.x < max.x && p.z > min.z && p.z < max.z && max.y <= Bottom + 0.3f && max.y > groundHeight)
                groundHeight = max.y;
        }
    }

    void SetBottom(float b)
    {
        Vector3 p = transform.position;
        transform.position = new Vector3(p.x, b - GetBoxCenter().y + GetBoxSize().y / 2, p.z);
    }

    protected void UpdateDeadShadow()
    {
        if (shadow)
        {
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
        GameController gc = GameController.instace;
        switch (positionStand)
        {
            case Position.Left: return gc.GetLeftLaneX();
            case Position.Right: return gc.GetRightLaneX();
            case Position.Middle: return gc.GetMiddleLaneX();
        }
        return transform.position.x;
    }

    public bool IsChangingLane()
    {
        return Mathf.Abs(transform.position.x - GetCurrentLaneX()) > 0.01f;
    }

    public bool IsGrounded()
    {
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
        return Vector3.Scale(Box.center, transform.localScale);
    }

    public Vector3 GetBoxSize()
    {
        return Vector3.Scale(Box.size, transform.localScale);
    }

    public Vector3 GetBoxMax()
    {
        return Box.bounds.max;
    }

    public Vector3 GetBoxMin()
    {
        return Box.bounds.min;
    }

    public bool InsideBounds(Vector3 pos)
    {
        return Box.bounds.Contains(pos);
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
        foreach (GameObject l in headLights)
            l.SetActive(true);
    }

    public void TurnHeadLightsOff()
    {
        foreach (GameObject l in headLights)
            l.SetActive(false);
    }

    public void TurnPoliceLightsOn()
    {
        foreach (GameObject l in policeLights)
            l.SetActive(true);
    }

    public void TurnPoliceLightsOff()
    {
        foreach (GameObject l in policeLights)
            l.SetActive(false);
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
        shieldHits = GameController.instace.shieldHits;
        GameController.instace.TutorialStepDone("shield", "Shield");
        particles.EnableShield();
    }

    public void DecreaseShieldHits()
    {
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
        GameController gc = GameController.instace;
        gc.raceTapTurbo = 0;
        gc.raceShieldHits = 0;
        gc.ResetFullMultiplyValue();
        tapTurbo = 0;
    }

    public void AddEnemyScoreAndCoins(float score, int coins, ControllerEnemyRandom enemy = null)
    {
        GameController gc = GameController.instace;
        bool xl = enemy != null && enemy.isEnemyRandomXL;
        GameAttribute.gameAttribute.ScoreAdd(xl ? gc.scoreAddEnemyXL : score, "POLICE\n+");
        GameAttribute.gameAttribute.AddCoins(xl ? gc.coinsAddEnemyXL : coins);
        if (enemy != null)
            enemy.GiveCoin();
        Missions.Instance.OnPlayerHitsPolice();
        gc.TutorialStepDone("enemy", "PoliceHit");
    }
}
