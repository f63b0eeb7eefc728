/*
 * Shows and hides the player's visual effects, each of which is a single shared object owned by
 * CharacterParticlesPool. At Start it caches each effect's ParticleSystem duration, gathers the
 * nitro systems and switches everything off. When GameController raises OnPlay,
 * SetParticlesForPlayer reparents every pooled effect onto this character's anchor transforms.
 * Gameplay code then calls the Enable and Disable methods. One-shot effects are switched on, and a
 * coroutine switches them off after their cached duration. Nitro, shield and magnet stay as set
 * until another call changes them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterParticlesController : MonoBehaviour
{
    #region inspector variables

    // Positions
    [Header("Position")]
    [Space(5, order=0)]
    [SerializeField] Transform startNitroPosition;
    [SerializeField] Transform nitroPosition;
    [SerializeField] Transform nitroFirePosition;
    [SerializeField] Transform sidecrashObstaclePosition;
    [SerializeField] Transform frontObstaclePosition;
    [SerializeField] Transform sidecrashCarPosition;
    [SerializeField] Transform crashNitroPosition;
    [SerializeField] Transform coinPosition;
    [SerializeField] Transform billPosition;
    [SerializeField] Transform billFallPosition;
    [SerializeField] Transform itemPosition;
    [SerializeField] Transform fallRampPosition;
    [SerializeField] Transform initialSkidPosition;
    [SerializeField] Transform coinBagPosition;
    [SerializeField] Transform enemyCoinPosition;
    [SerializeField] Transform enemyHitCoinsPosition;
    [SerializeField] Transform enemyXlHitCoinsPosition;
    [SerializeField] Transform brokenShieldPosition;
    [SerializeField] Transform magnetPosition;
    [SerializeField] Transform shieldPosition;
    [SerializeField] Transform temporaryShieldPosition;

    //particles bool position
    [Space(5, order = 0)]
    [SerializeField]
    private bool isBike;

    [Header("Y")]
    [Space(5, order = 0)]
    [SerializeField] float coinY = 0.1f;
    [SerializeField] float billY = 0.4f;
    /// <summary>
    /// Added to the item anchor's z, not its y, in EnableItem.
    /// </summary>
    [SerializeField] float itemY = 1.5f;
    [SerializeField] float coinBagY = 0.4f;
    /// <summary>
    /// Absolute local x given to the side-crash text; setCrashPosition only picks its sign.
    /// </summary>
    [SerializeField] float sidecrashCarTextPosition = 0.4f;
    /// <summary>
    /// Local position the coin anchor takes while the parent Controller reports a ramp, replacing
    /// the pos-based placement.
    /// </summary>
    [SerializeField] Vector3 coinPosRamp = new Vector3(0, 0, 1.1f);
    #endregion

    #region private variables

    // Durations
    float startNitroDuration;
    /// <summary>
    /// Each duration is read once in initDurations from the pooled effect's ParticleSystem and sets
    /// how long its disable timer waits.
    /// </summary>
    float sidecrashObstacleDuration;
    float sidecrashCarDuration;
    float crashNitroDuration;
    float coinDuration;
    float billDuration;
    float billFallDuration;
    float itemDuration;
    float fallRampDuration;
    float initialSkidDuration;
    float coinBagDuration;
    float enemyHitCoinsDuration;
    float enemyXLHitCoinsDuration;
    float enemyCoinDuration;

    // Nitro
    GameObject nitro;
    /// <summary>
    /// Every ParticleSystem gathered under the pooled Nitro object, plus Nitro's own system in the
    /// last slot; EnableNitro and DisableNitro toggle emission on all of them.
    /// </summary>
    ParticleSystem[] nitroParticles;
    /// <summary>
    /// Cached in DisableAll; EnableMagnet and DisableMagnet change emission through this handle, so
    /// DisableAll must have run before either is called.
    /// </summary>
    ParticleSystem.EmissionModule magnetEmission;

    // Crash
    Dictionary<GameObject, Coroutine> crashCoroutines = new Dictionary<GameObject, Coroutine>();

    #endregion

    #region Unity Methods

    /// <summary>
    /// Relies on CharacterParticlesPool.Awake having already created the effects, which Unity's
    /// Awake-before-Start order gives when both objects are in the loaded scene.
    /// </summary>
    void Start()
    {
        InitParticles();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so GameController.Instance must already exist when this
        // component is enabled; OnDisable removes the same handler so a disabled character is not
        // repositioned when OnPlay fires.
        GameController.Instance.OnPlay += SetParticlesForPlayer;
    }

    private void OnDisable()
    {
        GameController.Instance.OnPlay -= SetParticlesForPlayer;
    }

    private void InitParticles()
    {
        // initNitroParticleSystem must run before DisableAll: GetComponentsInChildren skips
        // inactive objects by default, so once Nitro is switched off it would find no systems.
        initDurations();
        initNitroParticleSystem();
        DisableAll();
    }

    private void initDurations()
    {
        startNitroDuration = CharacterParticlesPool.Instance.StartNitro.GetComponent<ParticleSystem>().duration;
        sidecrashObstacleDuration = CharacterParticlesPool.Instance.SidecrashObstacle.GetComponent<ParticleSystem>().duration;
        sidecrashCarDuration = CharacterParticlesPool.Instance.SidecrashCar.GetComponent<ParticleSystem>().duration;
        crashNitroDuration = CharacterParticlesPool.Instance.CrashNitro.GetComponent<ParticleSystem>().duration;
        coinDuration = CharacterParticlesPool.Instance.Coin.GetComponent<ParticleSystem>().duration;
        billDuration = CharacterParticlesPool.Instance.Bill.GetComponent<ParticleSystem>().duration;
        billFallDuration = CharacterParticlesPool.Instance.BillFall.GetComponent<ParticleSystem>().duration;
        itemDuration = CharacterParticlesPool.Instance.Item.GetComponent<ParticleSystem>().duration;
        fallRampDuration = CharacterParticlesPool.Instance.FallRamp.GetComponent<ParticleSystem>().duration;
        initialSkidDuration = CharacterParticlesPool.Instance.InitialSkid.GetComponent<ParticleSystem>().duration;
        coinBagDuration = CharacterParticlesPool.Instance.CoinBag.GetComponent<ParticleSystem>().duration;
        enemyHitCoinsDuration = CharacterParticlesPool.Instance.EnemyHitCoins.GetComponent<ParticleSystem>().duration;
        enemyXLHitCoinsDuration = CharacterParticlesPool.Instance.EnemyXlHitCoins.GetComponent<ParticleSystem>().duration;
        enemyCoinDuration = CharacterParticlesPool.Instance.EnemyCoin.GetComponent<ParticleSystem>().duration;
    }

    private void initNitroParticleSystem()
    {
        ParticleSystem[] childNitroParticles = CharacterParticlesPool.Instance.Nitro.GetComponentsInChildren<ParticleSystem>();
        
        // Sized one larger than the found systems so the last slot can hold Nitro's own
        // ParticleSystem; with two found the array is [child0, child1, root].
        nitroParticles = new ParticleSystem[childNitroParticles.Length+1];

        for (int i = 0; i < childNitroParticles.Length; i++)
        {
            ParticleSystem childNitro = childNitroParticles[i];
            // Only the systems found here start with emission off; the root added below keeps its
            // setting until EnableNitro or DisableNitro runs.
            childNitro.enableEmission = false;
            nitroParticles[i] = childNitro;
        }
        nitroParticles[nitroParticles.Length-1] = CharacterParticlesPool.Instance.Nitro.GetComponent<ParticleSystem>();
    }
    #endregion

    /// <summary>
    /// Switches off every shared effect except the magnet. The magnet's object is left as it is and
    /// only its emission is stopped, and the emission handle is cached here for EnableMagnet and
    /// DisableMagnet.
    /// </summary>
    public void DisableAll()
    {
        CharacterParticlesPool.Instance.StartNitro.SetActive(false);
        CharacterParticlesPool.Instance.Nitro.SetActive(false);
        CharacterParticlesPool.Instance.SidecrashObstacle.SetActive(false);
        CharacterParticlesPool.Instance.SidecrashCar.SetActive(false);
        CharacterParticlesPool.Instance.CrashNitro.SetActive(false);
        CharacterParticlesPool.Instance.Coin.SetActive(false);
        CharacterParticlesPool.Instance.Bill.SetActive(false);
        CharacterParticlesPool.Instance.BillFall.SetActive(false);
        CharacterParticlesPool.Instance.Item.SetActive(false);
        CharacterParticlesPool.Instance.FallRamp.SetActive(false);
        CharacterParticlesPool.Instance.InitialSkid.SetActive(false);
        CharacterParticlesPool.Instance.Shield.SetActive(false);
        CharacterParticlesPool.Instance.CoinBag.SetActive(false);
        CharacterParticlesPool.Instance.EnemyHitCoins.SetActive(false);
        CharacterParticlesPool.Instance.EnemyXlHitCoins.SetActive(false);
        CharacterParticlesPool.Instance.EnemyCoin.SetActive(false);
        CharacterParticlesPool.Instance.BrokenShield.SetActive(false);
        CharacterParticlesPool.Instance.TemporaryShield.SetActive(false);
        magnetEmission = CharacterParticlesPool.Instance.Magnet.GetComponent<ParticleSystem>().emission;
        magnetEmission.enabled = false;
    }

    #region set particles for player method

    /// <summary>
    /// Reparents each shared effect onto this character's anchor so it follows the character;
    /// setFirePosition must come after Nitro is moved because its bike branch reads Nitro's new x.
    /// </summary>
    public void SetParticlesForPlayer()
    {
        setParticlePosition(CharacterParticlesPool.Instance.StartNitro, startNitroPosition);
        setParticlePosition(CharacterParticlesPool.Instance.Nitro, nitroPosition);
        setParticlePosition(CharacterParticlesPool.Instance.SidecrashObstacle, sidecrashObstaclePosition);
        setParticlePosition(CharacterParticlesPool.Instance.SidecrashCar, sidecrashCarPosition);
        setParticlePosition(CharacterParticlesPool.Instance.CrashNitro, crashNitroPosition);
        setParticlePosition(CharacterParticlesPool.Instance.Coin, coinPosition);
        setParticlePosition(CharacterParticlesPool.Instance.Bill, billPosition);
        setParticlePosition(CharacterParticlesPool.Instance.BillFall, billFallPosition);
        setParticlePosition(CharacterParticlesPool.Instance.Item, itemPosition);
        setParticlePosition(CharacterParticlesPool.Instance.FallRamp, fallRampPosition);
        setParticlePosition(CharacterParticlesPool.Instance.InitialSkid, initialSkidPosition);
        setParticlePosition(CharacterParticlesPool.Instance.Shield, shieldPosition);
        setParticlePosition(CharacterParticlesPool.Instance.CoinBag, coinBagPosition);
        setParticlePosition(CharacterParticlesPool.Instance.EnemyHitCoins, enemyHitCoinsPosition);
        setParticlePosition(CharacterParticlesPool.Instance.EnemyXlHitCoins, enemyXlHitCoinsPosition);
        setParticlePosition(CharacterParticlesPool.Instance.EnemyCoin, enemyCoinPosition);
        setParticlePosition(CharacterParticlesPool.Instance.BrokenShield, brokenShieldPosition);
        setParticlePosition(CharacterParticlesPool.Instance.TemporaryShield, temporaryShieldPosition);
        setParticlePosition(CharacterParticlesPool.Instance.Magnet, magnetPosition);
        setFirePosition();
    }
    #endregion

    #region  enable / disable particle methods

    // Nitro
    public void EnableStartNitro()
    {
        CharacterParticlesPool.Instance.StartNitro.SetActive(true);
        // Switched off again by DisableParticle after the effect's own duration, counted in scaled
        // time.
        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.StartNitro, startNitroDuration));
    }

    public void EnableNitro()
    {
        // The object is activated and emission turned on for every gathered system, so
        // IsNitroActive reports true afterward.
        CharacterParticlesPool.Instance.Nitro.SetActive(true);
        foreach (ParticleSystem nitroParticle in nitroParticles)
        {
            // emission is a struct handle; setting enabled on this copy still changes the live
            // system.
            var nitroEmission = nitroParticle.emission;
            nitroEmission.enabled = true; 
        }
    }

    /// <summary>
    /// Needs at least two direct children under the pooled Nitro object, since NitroFires is filled
    /// from them.
    /// </summary>
    private void setFirePosition()
    {
        //Left Fire
        Transform leftFire = CharacterParticlesPool.Instance.NitroFires[0].transform;

        //Right Fire
        Transform rightFire = CharacterParticlesPool.Instance.NitroFires[1].transform;
       
        // Car: the left fire sits on the nitroFirePosition anchor and the right one mirrors it
        // across world x = 0, e.g. anchor (0.6, 0.3, -1.2) puts the right fire at (-0.6, 0.3,
        // -1.2).
        if (!isBike) {
            leftFire.position = nitroFirePosition.position;
            rightFire.position = new Vector3(-nitroFirePosition.position.x, nitroFirePosition.position.y, nitroFirePosition.position.z);
        }
        else
        {
             // Bike: both fires share one point made of Nitro's x and the anchor's y and z.
             rightFire.position = leftFire.position = new Vector3(CharacterParticlesPool.Instance.Nitro.transform.position.x, nitroFirePosition.position.y, nitroFirePosition.position.z);
        }
      
    }

    /// <summary>
    /// Only emission stops; Nitro stays active, so particles already emitted run out on their own.
    /// </summary>
    public void DisableNitro()
    {
        foreach (ParticleSystem nitroParticle in nitroParticles)
        {
            var nitroEmission = nitroParticle.emission;
            nitroEmission.enabled = false;
        }
    }

    public bool IsNitroActive()
    {
        // Reads only slot 0, which EnableNitro and DisableNitro set in step with the rest.
        return nitroParticles[0].emission.enabled;
    }

    public void PauseNitro()
    {
        // Only the root system is addressed; Unity's Pause and Play include child systems by
        // default.
        CharacterParticlesPool.Instance.Nitro.GetComponent<ParticleSystem>().Pause();
    }
    public void ResumeNitro()
    {
        CharacterParticlesPool.Instance.Nitro.GetComponent<ParticleSystem>().Play();
    }

    // Shield
    public void EnableShield()
    {
        // Shield and BrokenShield are swapped. Turning the shield on hides the broken effect, and
        // DisableShield does the reverse, leaving BrokenShield on with no timer.
        CharacterParticlesPool.Instance.Shield.SetActive(true);
        CharacterParticlesPool.Instance.BrokenShield.SetActive(false);
    }

    public void EnableTemporaryShield()
    {
        CharacterParticlesPool.Instance.TemporaryShield.SetActive(true);
    }
    public void DisableShield()
    {
        CharacterParticlesPool.Instance.Shield.SetActive(false);
        CharacterParticlesPool.Instance.BrokenShield.SetActive(true);
    }

    public void DisableTemporaryShield()
    {
        CharacterParticlesPool.Instance.TemporaryShield.SetActive(false);
    }

    // Magnet
    public void EnableMagnet()
    {
        CharacterParticlesPool.Instance.Magnet.SetActive(true);
        // Uses the handle cached in DisableAll; DisableMagnet only clears emission, so the object
        // stays active between uses.
        magnetEmission.enabled = true;
    }

    public void DisableMagnet()
    {
        magnetEmission.enabled = false;
    }

    // Coins
    public void EnableCoin(Vector3 pos)
    {
        CharacterParticlesPool.Instance.Coin.SetActive(true);
        // GetComponentInParent also checks this GameObject, so Controller may sit here or above.
        // On a ramp the anchor takes the fixed local offset coinPosRamp and pos is ignored.
        if (gameObject.GetComponentInParent<Controller>().IsRamp())
        {
            coinPosition.localPosition = coinPosRamp;
        }
        else
        {

            // Otherwise the anchor moves to pos raised by coinY, e.g. pos (2, 0, 5) with coinY 0.1
            // gives (2, 0.1, 5); the Coin effect follows because SetParticlesForPlayer parented it
            // there.
            coinPosition.position = new Vector3(pos.x, pos.y + coinY, pos.z);
        }

        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.Coin, coinDuration));
    }



    public void EnableCoinBag(Vector3 pos)
    {
        CharacterParticlesPool.Instance.CoinBag.SetActive(true);
        // Same lift as the coin, using coinBagY (0.4 by default).
        coinBagPosition.position = new Vector3(pos.x, pos.y + coinBagY, pos.z);
        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.CoinBag, coinBagDuration));
    }

    public void EnableInitialSkid()
    {
        CharacterParticlesPool.Instance.InitialSkid.SetActive(true);
        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.InitialSkid, initialSkidDuration));
    }

    public void EnableEnemyHitCoins()
    {
        CharacterParticlesPool.Instance.EnemyHitCoins.SetActive(true);
        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.EnemyHitCoins, enemyHitCoinsDuration));
    }

    /// <summary>
    /// Only one crash effect is chosen: nitro takes precedence over a side hit with a car, which
    /// takes precedence over an obstacle hit. crashCoroutines keeps each effect's own timer.
    /// </summary>
    public void EnableCrash(Vector3 obstaclePos, bool isFrontCrash = true, bool isCrashSideWithCar = false, bool isNitroActive = false)
    {
        if (isNitroActive)
        {
            enableCrash(CharacterParticlesPool.Instance.CrashNitro);
            crashCoroutines[CharacterParticlesPool.Instance.CrashNitro] = StartCoroutine(DisableCrash(CharacterParticlesPool.Instance.CrashNitro, crashNitroDuration));
        }
        else if (isCrashSideWithCar)
        {
            // The car anchor and its text are flipped to the obstacle's side before the effect is
            // restarted.
            setCrashPosition(obstaclePos, sidecrashCarPosition, CharacterParticlesPool.Instance.SidecrashCarText);
            enableCrash(CharacterParticlesPool.Instance.SidecrashCar);
            crashCoroutines[CharacterParticlesPool.Instance.SidecrashCar] = StartCoroutine(DisableCrash(CharacterParticlesPool.Instance.SidecrashCar, sidecrashCarDuration));
        }
        else
        {
            // Front and side obstacle hits share the single SidecrashObstacle object, moved onto
            // whichever anchor applies, so they also share one timer slot.
            if (isFrontCrash)
            {
                setParticlePosition(CharacterParticlesPool.Instance.SidecrashObstacle, frontObstaclePosition);
                enableCrash(CharacterParticlesPool.Instance.SidecrashObstacle);
            }
            else
            {
                setParticlePosition(CharacterParticlesPool.Instance.SidecrashObstacle, sidecrashObstaclePosition);
                enableCrash(CharacterParticlesPool.Instance.SidecrashObstacle);
                // Flips the side anchor toward the obstacle; the effect is already its child, so
                // it moves with it.
                setCrashPosition(obstaclePos, sidecrashObstaclePosition);
            }
            crashCoroutines[CharacterParticlesPool.Instance.SidecrashObstacle] = StartCoroutine(DisableCrash(CharacterParticlesPool.Instance.SidecrashObstacle, sidecrashObstacleDuration));
        }
    }

    /// <summary>
    /// If the effect is still showing, its pending DisableCrash is stopped first so an older timer
    /// cannot switch off the restarted effect early. The off/on toggle then sends the object
    /// through deactivation and activation again.
    /// </summary>
    private void enableCrash(GameObject particle)
    {
        if (particle.activeSelf)
        {
            Coroutine crashCoroutine;
            if (crashCoroutines.TryGetValue(particle, out crashCoroutine))
            {
                StopCoroutine(crashCoroutine);
            }
            particle.SetActive(false);
        }
        particle.SetActive(true);
    }

    private void setCrashPosition(Vector3 obstaclePos, Transform particlePosition, GameObject crashText = null)
    {
        // Only the sign of the anchor's local x changes, chosen by which side of this character
        // the obstacle lies on in world x. For example, local x -0.5, obstacle x 3 and character x
        // 1 give posDif 2 and local x 0.5. Mathf.Sign returns 1 for 0, so an obstacle at the same
        // x gives the positive side.
        float posDif = obstaclePos.x - transform.position.x;
        particlePosition.localPosition = new Vector3(Mathf.Abs(particlePosition.localPosition.x) * Mathf.Sign(posDif), particlePosition.localPosition.y, particlePosition.localPosition.z);
        if (crashText != null)
        {
            // Text goes to plus or minus sidecrashCarTextPosition on the same side as the anchor.
            crashText.transform.localPosition = new Vector3(sidecrashCarTextPosition * Mathf.Sign(particlePosition.localPosition.x), crashText.transform.localPosition.y, crashText.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Same waits as DisableParticle; EnableCrash stores the returned Coroutine so enableCrash can
    /// stop it.
    /// </summary>
    public IEnumerator DisableCrash(GameObject particle, float duration)
    {

        if (Time.timeScale == 0)
        {
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(duration);
        if (Time.timeScale == 0)
        {
            yield return new WaitForFixedUpdate();
        }
        particle.SetActive(false);
    }

    public void EnableEnemyXLHitGetCoins()
    {
        CharacterParticlesPool.Instance.EnemyXlHitCoins.SetActive(true);
        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.EnemyXlHitCoins, enemyXLHitCoinsDuration));
    }

    public void EnableEnemyCoin(Vector3 pos)
    {
        CharacterParticlesPool.Instance.EnemyCoin.SetActive(true);
        // Anchor goes exactly to pos, with no lift.
        enemyCoinPosition.position = pos;
        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.EnemyCoin, enemyCoinDuration));
    }

    public void EnableBill(Vector3 pos)
    {
        CharacterParticlesPool.Instance.Bill.SetActive(true);
        billPosition.position = new Vector3(pos.x, pos.y + billY, pos.z);
        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.Bill, billDuration));
    }

    public void EnableBillFall()
    {
        CharacterParticlesPool.Instance.BillFall.SetActive(true);
        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.BillFall, billFallDuration));
    }

    public void EnableItem(Vector3 pos)
    {
        CharacterParticlesPool.Instance.Item.SetActive(true);
        // x comes from pos, y stays at the anchor's current world y, and z is pos.z plus itemY,
        // e.g. pos (1, 0, 10) with itemY 1.5 gives (1, y, 11.5).
        itemPosition.position = new Vector3(pos.x, itemPosition.position.y, pos.z + itemY);
        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.Item, itemDuration));
    }

    public void EnableFallRamp()
    {
        CharacterParticlesPool.Instance.FallRamp.SetActive(true);

        //check if current player is bike 
        if (isBike)
        {
            // FallRampSecond is the pool's first child of FallRamp; it is shown only for a
            // non-bike character.
            CharacterParticlesPool.Instance.FallRampSecond.SetActive(false);
        }
        else
        {
            CharacterParticlesPool.Instance.FallRampSecond.SetActive(true);
        }
        StartCoroutine(DisableParticle(CharacterParticlesPool.Instance.FallRamp, fallRampDuration));
    }

    private IEnumerator DisableParticle(GameObject particle, float particleDuration)
    {

        // With timeScale 0, FixedUpdate does not run, so this wait holds until time resumes.
        // WaitForSeconds then counts scaled seconds, and the second check delays the switch-off
        // again if a pause began meanwhile.
        if (Time.timeScale == 0)
        {
            yield return new WaitForFixedUpdate();
        }
        yield return new WaitForSeconds(particleDuration);
        if (Time.timeScale == 0)
        {
            yield return new WaitForFixedUpdate();
        }
        particle.SetActive(false);
    }

    #endregion

    #region set particle position method
    /// <summary>
    /// Assigning parent keeps world rotation, so the old local rotation is saved and restored to
    /// keep the effect's orientation relative to its new anchor. Local position and scale are then
    /// reset from Constants, so an earlier anchor's placement does not carry over.
    /// </summary>
    private static void setParticlePosition(GameObject particle, Transform particlePosition)
    {
        Quaternion localRot = particle.transform.localRotation;
        particle.transform.parent = particlePosition;
        particle.transform.localPosition = Constants.VectorZero;
        particle.transform.localRotation = localRot;
        particle.transform.localScale = Constants.VectorOne;

    }
    #endregion
}
