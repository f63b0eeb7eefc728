/*
 * Creates one instance of each character effect prefab at startup and exposes them through a
 * static Instance so CharacterParticlesController can move and toggle them. Awake stores the
 * instance and instantiates every prefab at the pool's position with the prefab's rotation. It
 * then picks out sub-objects: FallRamp's first child, SidecrashCar's text child and each child of
 * Nitro. ResetPool reparents all of them under the pool, and the controller reparents them onto a
 * character's anchors when play starts.
 */
using UnityEngine;

public class CharacterParticlesPool : MonoBehaviour 
{

    #region inspector variables

    [Header("Prefabs")]
    [SerializeField] GameObject startNitroPrefab;
    [SerializeField] GameObject nitroPrefab;
    [SerializeField] GameObject sidecrashObstaclePrefab;
    [SerializeField] GameObject sidecrashCarPrefab;
    [SerializeField] GameObject crashNitroPrefab;
    [SerializeField] GameObject coinPrefab;
    [SerializeField] GameObject billPrefab;
    [SerializeField] GameObject billFallPrefab;
    [SerializeField] GameObject itemPrefab;
    [SerializeField] GameObject fallRampPrefab;
    [SerializeField] GameObject initialSkidPrefab;
    [SerializeField] GameObject shieldPrefab;
    [SerializeField] GameObject coinBagPrefab;
    [SerializeField] GameObject enemyHitCoinsPrefab;
    [SerializeField] GameObject enemyXlHitCoinsPrefab;
    [SerializeField] GameObject enemyCoinPrefab;
    [SerializeField] GameObject brokenShieldPrefab;
    [SerializeField] GameObject temporaryShieldPrefab;
    [SerializeField] GameObject magnetPrefab;
    [SerializeField] GameObject abracadabraPrefab;

    #endregion

    #region private variables

    GameObject startNitro;
    GameObject nitro;
    GameObject sidecrashObstacle;
    GameObject sidecrashCar;
    GameObject crashNitro;
    GameObject coin;
    GameObject bill;
    GameObject billFall;
    GameObject item;
    GameObject fallRamp;
    GameObject initialSkid;
    GameObject shield;
    GameObject coinBag;
    GameObject enemyHitCoins;
    GameObject enemyXlHitCoins;
    GameObject enemyCoin;
    GameObject brokenShield;
    GameObject temporaryShield;
    GameObject magnet;
    /// <summary>
    /// Child of the SidecrashCar instance chosen in Awake; setCrashPosition moves it sideways.
    /// </summary>
    GameObject sidecrashCarText;
    /// <summary>
    /// First child of the FallRamp instance; shown or hidden by EnableFallRamp.
    /// </summary>
    GameObject fallRampSecond;
    /// <summary>
    /// Every direct child of the Nitro instance, in hierarchy order; the controller reads slots 0
    /// and 1.
    /// </summary>
    GameObject[] nitroFires;
    GameObject abracadabra;

    /// <summary>
    /// Set in Awake; null until a pool has woken, and a later pool's Awake replaces it.
    /// </summary>
    static CharacterParticlesPool instance;

    #endregion

    #region properties

    public GameObject StartNitro
    {
        get { return startNitro; }
    }

    public GameObject Nitro
    {
        get { return nitro; }
    }

    public GameObject SidecrashObstacle
    {
        get { return sidecrashObstacle; }
    }

    public GameObject SidecrashCar
    {
        get { return sidecrashCar; }
    }

    public GameObject CrashNitro
    {
        get { return crashNitro; }
    }

    public GameObject Coin
    {
        get { return coin; }
    }

    public GameObject Bill
    {
        get { return bill; }
    }

    public GameObject BillFall
    {
        get { return billFall; }
    }

    public GameObject Item
    {
        get { return item; }
    }

    public GameObject FallRamp
    {
        get { return fallRamp; }
    }

    public GameObject InitialSkid
    {
        get { return initialSkid; }
    }

    public GameObject Shield
    {
        get { return shield; }
    }

    public GameObject CoinBag
    {
        get { return coinBag; }
    }

    public GameObject EnemyHitCoins
    {
        get { return enemyHitCoins; }
    }

    public GameObject EnemyXlHitCoins
    {
        get { return enemyXlHitCoins; }
    }

    public GameObject EnemyCoin
    {
        get { return enemyCoin; }
    }

    public GameObject BrokenShield
    {
        get { return brokenShield; }
    }

    public GameObject TemporaryShield
    {
        get { return temporaryShield; }
    }

    public GameObject Magnet
    {
        get { return magnet; }
    }

    public GameObject SidecrashCarText
    {
        get { return sidecrashCarText; }
    }

    public GameObject FallRampSecond
    {
        get
        {
            return fallRampSecond;
        }
    }

    public GameObject[] NitroFires
    {
        get
        {
            return nitroFires;
        }
    }

    public GameObject Abracadabra
    {
        get { return abracadabra; }
    }

    public static CharacterParticlesPool Instance
    {
        get
        {
            return instance;
        }
    }

    #endregion

    #region Unity methods

    void Awake()
    {
        // Set first so the static accessor is ready; the controller's Start reads it.
        instance = this;
        // Each prefab yields exactly one object, so every effect is shared and can show in one
        // place at a time.
        startNitro = Instantiate(startNitroPrefab, transform.position, startNitroPrefab.transform.rotation);
        nitro = Instantiate(nitroPrefab, transform.position, nitroPrefab.transform.rotation);
        sidecrashObstacle = Instantiate(sidecrashObstaclePrefab, transform.position, sidecrashObstaclePrefab.transform.rotation);
        sidecrashCar = Instantiate(sidecrashCarPrefab, transform.position, sidecrashCarPrefab.transform.rotation);
        crashNitro = Instantiate(crashNitroPrefab, transform.position, crashNitroPrefab.transform.rotation);
        coin = Instantiate(coinPrefab, transform.position, coinPrefab.transform.rotation);
        bill = Instantiate(billPrefab, transform.position, billPrefab.transform.rotation);
        billFall = Instantiate(billFallPrefab, transform.position, billFallPrefab.transform.rotation);
        item = Instantiate(itemPrefab, transform.position, itemPrefab.transform.rotation);
        fallRamp = Instantiate(fallRampPrefab, transform.position, fallRampPrefab.transform.rotation);
        initialSkid = Instantiate(initialSkidPrefab, transform.position, initialSkidPrefab.transform.rotation);
        shield = Instantiate(shieldPrefab, transform.position, shieldPrefab.transform.rotation);
        coinBag = Instantiate(coinBagPrefab, transform.position, coinBagPrefab.transform.rotation);
        enemyHitCoins = Instantiate(enemyHitCoinsPrefab, transform.position, enemyHitCoinsPrefab.transform.rotation);
        enemyXlHitCoins = Instantiate(enemyXlHitCoinsPrefab, transform.position, enemyXlHitCoinsPrefab.transform.rotation);
        enemyCoin = Instantiate(enemyCoinPrefab, transform.position, enemyCoinPrefab.transform.rotation);
        brokenShield = Instantiate(brokenShieldPrefab, transform.position, brokenShieldPrefab.transform.rotation);
        temporaryShield = Instantiate(temporaryShieldPrefab, transform.position, temporaryShieldPrefab.transform.rotation);
        magnet = Instantiate(magnetPrefab, transform.position, magnetPrefab.transform.rotation);
        // Taken by child index 0, so the FallRamp prefab must keep that child first.
        fallRampSecond = fallRamp.transform.GetChild(0).gameObject;
        abracadabra = Instantiate(abracadabraPrefab, transform.position, abracadabraPrefab.transform.rotation);
        // Stops at the first child tagged ParticleChild; if none is tagged, the field ends up
        // holding the last child examined.
        for (int i = 0; i < sidecrashCar.transform.childCount; i++)
        {
            sidecrashCarText = sidecrashCar.transform.GetChild(i).gameObject;
            if (sidecrashCarText.CompareTag("ParticleChild"))
            {
                break;
            }
        }
        nitroFires = new GameObject[nitro.transform.childCount];
        for (int i = 0; i < nitro.transform.childCount; i++)
        {
            nitroFires[i] = nitro.transform.GetChild(i).gameObject;
        }
        // ResetPool touches every reference filled in above, including the sub-objects, so it runs
        // last.
        ResetPool();
    }

    #endregion

    /// <summary>
    /// Puts every pooled object directly under the pool, including the two taken from inside
    /// FallRamp and SidecrashCar.
    /// </summary>
    public void ResetPool()
    {
        resetParticle(startNitro);
        resetParticle(nitro);
        resetParticle(sidecrashObstacle);
        resetParticle(sidecrashCar);
        resetParticle(crashNitro);
        resetParticle(coin);
        resetParticle(bill);
        resetParticle(billFall);
        resetParticle(item);
        resetParticle(fallRamp);
        resetParticle(initialSkid);
        resetParticle(shield);
        resetParticle(coinBag);
        resetParticle(enemyHitCoins);
        resetParticle(enemyXlHitCoins);
        resetParticle(enemyCoin);
        resetParticle(brokenShield);
        resetParticle(temporaryShield);
        resetParticle(magnet);
        resetParticle(fallRampSecond);
        resetParticle(sidecrashCarText);
        resetParticle(abracadabra);
    }

    /// <summary>
    /// Setting parent keeps world position and rotation; the local rotation is restored so the
    /// effect keeps the orientation it had relative to its previous parent.
    /// </summary>
    private void resetParticle(GameObject particle)
    {
        Quaternion localRot = particle.transform.localRotation;
        particle.transform.parent = transform;
        particle.transform.localRotation = localRot;
    }
}
