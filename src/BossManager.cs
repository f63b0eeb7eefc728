using UnityEngine;

public class BossManager : MonoBehaviour
{
    public static BossManager Instance { get; private set; }

    public float BossAppearanceProbability;

    public bool BossHasAppeared { get; private set; }
    public int GameLevel { get; private set; }
    public string LevelReachedLastGame { get; private set; }

    void Awake()
    {
        Instance = this;
    }
}
