/*
 * Creates a fixed enemy pool in Awake: one follower, maxRandomEnemies random enemies cycling
 * through the prefabs, and one special enemy, all deactivated once created. Other code reaches the
 * pool through the static Instance and its accessors, which are only usable after this Awake has
 * run. DisableEnemies and DisableRandomEnemies call each pooled enemy's own Disable.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour
{
    /// <summary>
    /// Random and special enemies are spawned at this position, away from the play area.
    /// </summary>
    private static readonly Vector3 enemyDisabledPosition = new Vector3(-100, -100, -100);
    // Enemy prefabs
    [SerializeField]
    private GameObject[] randomEnemyPrefabs;
    [SerializeField]
    private GameObject followerEnemyPrefab;
    [SerializeField]
    private GameObject specialEnemyPrefab;

    // Enemy pull
    private List<ControllerEnemyRandom> randomEnemies;
    private ControllerEnemyRandom specialEnemy;
    private ControllerEnemyFollow followerEnemy;

    // Singleton
    private static EnemyManager instance;

    //Max number of enemies instantiated
    [SerializeField]
    private int maxRandomEnemies=3;

    public static EnemyManager Instance { get { return instance; } }

    public int MaxRandomEnemies { get { return maxRandomEnemies; } }

    public List<GameObject> GetAllRandomEnemies()
    {
        List<GameObject> allRandomEnemies=new List<GameObject>();
        // Builds a new list on every call, so callers may change it without touching the pool.
        foreach (ControllerEnemyRandom enemy in randomEnemies)
        {
            allRandomEnemies.Add(enemy.gameObject);
        }
        return allRandomEnemies;
    }
    public ControllerEnemyRandom SpecialEnemy { get { return specialEnemy; } }
    public GameObject SpecialEnemyObject { get { return specialEnemy.gameObject; } }
    public ControllerEnemyFollow FollowerEnemy { get { return followerEnemy; } }

    public void DisableEnemies()
    {
        followerEnemy.Disable();
        DisableRandomEnemies();
    }

    public void DisableRandomEnemies()
    {
        foreach (ControllerEnemyRandom enemy in randomEnemies)
            enemy.Disable();
        // The special enemy is disabled together with the random ones, but the follower is not.
        specialEnemy.Disable();
    }

    // Use this for initialization
    void Awake()
    {
        instance = this;
        initPools();
    }

    // Pull of enemies
    private void initPools()
    {
        initEnemyFollow();
        initRandomEnemyPull();
        initSpecialEnemy();
        // Deactivation comes last because it touches all three kinds of enemy created above.
        disablePull();
    }

    private void initRandomEnemyPull()
    {
        randomEnemies = new List<ControllerEnemyRandom>();
        for (int i = 0; i < maxRandomEnemies; ++i)
        {
            // Example: with 3 prefabs and maxRandomEnemies 5, the pool uses prefabs 0, 1, 2, 0, 1
            // and names them EnemyRandom[0] to EnemyRandom[4].
            GameObject newRandomEnemy = Instantiate(randomEnemyPrefabs[i % randomEnemyPrefabs.Length], enemyDisabledPosition, Quaternion.identity);
            newRandomEnemy.name = "EnemyRandom[" + i + "]";
            randomEnemies.Add(newRandomEnemy.GetComponent<ControllerEnemyRandom>());
        }
    }

    private void initEnemyFollow()
    {
        // The follower is created at its prefab's own position, and its ControllerEnemyFollow
        // component is left switched off.
        followerEnemy = Instantiate(followerEnemyPrefab).GetComponent<ControllerEnemyFollow>();
        followerEnemy.name = "EnemyFollow";
        followerEnemy.GetComponent<ControllerEnemyFollow>().enabled = false;
    }

    private void initSpecialEnemy()
    {
        specialEnemy = Instantiate(specialEnemyPrefab, enemyDisabledPosition, Quaternion.identity).GetComponent<ControllerEnemyRandom>();
    }
    

    private void disablePull()
    {
        foreach (ControllerEnemyRandom enemy in randomEnemies)
            enemy.gameObject.SetActive(false);
        followerEnemy.gameObject.SetActive(false);
        specialEnemy.gameObject.SetActive(false);
    }
}
