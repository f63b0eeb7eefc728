/*
 * Freezes this object's Animator while the game is paused by setting its speed to 0, and restores
 * speed 1 on unpause, reacting to GameAttribute's pause event while the component is enabled.
 */
using UnityEngine;

public class PauseAnimator : MonoBehaviour
{
    private Animator animator;

    // Use this for initialization
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    void OnEnable()
    {
        resetAnimatorSpeed();
        GameAttribute.gameAttribute.OnPauseStateChanged += onPauseStateChanged;
        GameController.Instance.OnGameFinished += resetAnimatorSpeed;
        GameController.Instance.OnPlay += resetAnimatorSpeed;
    }

    void OnDisable()
    {
        GameAttribute.gameAttribute.OnPauseStateChanged -= onPauseStateChanged;
        GameController.Instance.OnGameFinished -= resetAnimatorSpeed;
        GameController.Instance.OnPlay -= resetAnimatorSpeed;
    }

    void onPauseStateChanged()
    {
        // Reads the shared pause flag on each event instead of toggling, so repeated notifications
        // with the same state give the same speed.
        animator.speed = GameAttribute.gameAttribute.pause ? 0 : 1;
    }

    private void resetAnimatorSpeed()
    {
    }
}
