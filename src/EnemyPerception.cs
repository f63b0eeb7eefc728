/*
 * Once StartBehaviour caches the player, each FixedUpdate compares this object's z with the
 * player's z plus configured offsets and raises events. The minimum event fires at or behind
 * player z plus the minimum, the maximum event at or beyond player z plus the maximum, and the
 * custom event inside an optional band. The events fire on every physics step while their
 * condition holds, not only on entering it. StopBehaviour halts all checks until StartBehaviour is
 * called again.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyPerception : MonoBehaviour
{
    public delegate void EnemyReachedMinimunDistanceToPlayerEventHandler();
    public event EnemyReachedMinimunDistanceToPlayerEventHandler OnEnemyReachedMinimunDistanceToPlayer;

    public delegate void EnemyReachedMaximunDistanceToPlayerEventHandler();
    public event EnemyReachedMinimunDistanceToPlayerEventHandler OnEnemyReachedMaximunDistanceToPlayer;

    public delegate void EnemyIsInCustomRangeEventHandler();
    public event EnemyIsInCustomRangeEventHandler OnEnemyIsInCustomRange;

    [SerializeField]
    private float minimunDistanceToPlayer;
    [SerializeField]
    private float maximunDistanceToPlayer;
    public float MinimunDistanceToPlayer
    {
        get { return minimunDistanceToPlayer; }
        set { minimunDistanceToPlayer = value; }
    }

    public float MaximunDistanceToPlayer
    {
        get { return maximunDistanceToPlayer; }
        set { maximunDistanceToPlayer = value; }
    }

    private Controller player;
    private bool behaviourStarted;

    /// <summary>
    /// Key is the lower offset from the player's z and Value the upper one; (0, 0) means no band is
    /// set.
    /// </summary>
    private KeyValuePair<float,float> customRange;
    public void setCustomRange(float minDistance, float maxDistance)
    {
        customRange = new KeyValuePair<float,float>(minDistance,maxDistance);
    }
    public void removeCustomRange()
    {
        customRange = new KeyValuePair<float, float>(0, 0);
    }

    public void StartBehaviour()
    {
        // Starting the behaviour clears any band left over from an earlier run.
        customRange = new KeyValuePair<float, float>(0, 0);
        behaviourStarted = true;
        player = GameController.Instance.GetPlayerController();
    }

    public void StopBehaviour()
    {
        behaviourStarted = false;
    }

    void FixedUpdate()
    {
        if (!behaviourStarted || player == null) return;

        // Example: with a minimum of -5 and the player at z 100, this fires while the enemy's z is
        // 95 or less.
        if (transform.position.z <= player.transform.position.z + minimunDistanceToPlayer)
        {
            if (OnEnemyReachedMinimunDistanceToPlayer != null)
            {
                OnEnemyReachedMinimunDistanceToPlayer();
            }
        }

        if (transform.position.z >= player.transform.position.z + maximunDistanceToPlayer)
        {
            if (OnEnemyReachedMaximunDistanceToPlayer != null)
            {
                OnEnemyReachedMaximunDistanceToPlayer();
            }
        }

        checkCustomRange();
    }

    void checkCustomRange()
    {
        // Example: a band of (2, 10) with the player at z 100 fires while the enemy's z is between
        // 102 and 110 inclusive. A band of exactly (0, 0) cannot be used, because it reads as no
        // band.
        if ((customRange.Key != 0 || customRange.Value != 0) &&
            player.transform.position.z + customRange.Key <= transform.position.z &&
            player.transform.position.z + customRange.Value >= transform.position.z
            )
        {
            if (OnEnemyIsInCustomRange != null)
            {
                OnEnemyIsInCustomRange();
            }
        }
    }
}
