/*
 * Runs a timed, chance-based boss encounter during the race. Update acts only while the game is
 * initialized and the player runs. The helicopter is in one of three states: present
 * (BossHasAppeared) and changing lanes, leaving (active but flag false) until it is leaveDistance
 * ahead of the player, or absent and rolling the chance at each nextCheck. Appear, Leave and Hide
 * are the only transitions.
 */
using UnityEngine;

/// <summary>
/// The boss: every bossCheckTime seconds of race time the helicopter comes in by
/// BossAppearanceProbability percent, flies ahead of the player changing lanes for bossDuration
/// seconds, then flies away and the level goes up. Race time is frozen while it is there.
/// </summary>
public class BossManager : MonoBehaviour
{
    public static BossManager Instance { get; private set; }

    public float BossAppearanceProbability = 25f;
    public float bossCheckTime = 45f;
    public float bossDuration = 20f;
    public float laneChangeTime = 2f;
    public float bossHeight = 3f;
    public float approachSpeed = 6f;
    public float leaveDistance = 60f;
    public HelicopterMovementController helicopter;

    public bool BossHasAppeared { get; private set; }
    public int GameLevel { get; private set; }
    public string LevelReachedLastGame { get; private set; }

    private EnemyPerception perception;
    private float nextCheck;
    private float bossTime;
    private float nextLaneChange;

    void Awake()
    {
        Instance = this;
        GameLevel = 1;
        LevelReachedLastGame = "1";
    }

    void Start()
    {
        perception = helicopter.GetComponent<EnemyPerception>();
        // The perception events keep a gap: too close sets the forward offset, too far drops it to
        // zero. The BossHasAppeared test keeps them from changing a leaving helicopter's speed.
        perception.OnEnemyReachedMinimunDistanceToPlayer += () => { if (BossHasAppeared) helicopter.SpeedOffset = approachSpeed; };
        perception.OnEnemyReachedMaximunDistanceToPlayer += () => { if (BossHasAppeared) helicopter.SpeedOffset = 0f; };
        GameController.Instance.OnPlay += OnPlay;
        GameController.Instance.OnGameFinished += OnGameFinished;
        Hide();
    }

    void OnPlay()
    {
        GameLevel = 1;
        nextCheck = bossCheckTime;
        Hide();
    }

    void OnGameFinished()
    {
        LevelReachedLastGame = GameLevel.ToString();
        Hide();
    }

    void Update()
    {
        GameController game = GameController.Instance;
        if (!game.IsInitialized() || !game.PlayerIsRunning())
            return;

        Transform player = game.GetPlayerController().transform;
        if (BossHasAppeared)
        {
            bossTime += Time.deltaTime;
            // With the defaults (20 s, a change every 2 s), it moves at 2, 4 … 18 s, nine times,
            // and leaves at 20 s.
            if (bossTime >= bossDuration)
                Leave();
            else if (bossTime >= nextLaneChange)
            {
                nextLaneChange += laneChangeTime;
                helicopter.Move(Random.Range(0, 2) == 0 ? MovementDirection.Left : MovementDirection.Right);
            }
        }
        else if (helicopter.gameObject.activeSelf)
        {
            if (helicopter.transform.position.z > player.position.z + leaveDistance)
                Hide();
        }
        else if (game.raceTime >= nextCheck)
        {
            nextCheck = game.raceTime + bossCheckTime;
            if (Random.Range(0f, 100f) < BossAppearanceProbability)
                Appear(player);
        }
    }

    void Appear(Transform player)
    {
        BossHasAppeared = true;
        bossTime = 0f;
        nextLaneChange = laneChangeTime;
        helicopter.gameObject.SetActive(true);
        // With TargetDistance -6, it starts 11 units behind the player in the middle lane, and
        // approachSpeed carries it forward.
        helicopter.transform.position = new Vector3(0f, bossHeight, player.position.z + CameraFollow.instance.TargetDistance - 5f);
        helicopter.SpeedOffset = approachSpeed;
        helicopter.StartRunning(LanePosition.Middle);
        perception.StartBehaviour();
    }

    void Leave()
    {
        BossHasAppeared = false;
        // The level rises only when the boss stays its full time, not when Hide cuts it short.
        GameLevel++;
        perception.StopBehaviour();
        helicopter.SpeedOffset = approachSpeed * 2f;
    }

    void Hide()
    {
        BossHasAppeared = false;
        perception.StopBehaviour();
        helicopter.StopRunning();
        helicopter.gameObject.SetActive(false);
    }
}
