/*
 * On each enable, starts the animator in startingStateName at a random normalized time, with no
 * blend.
 */
using UnityEngine;

public class RandomAnimationPhase : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private string startingStateName;

    private void OnEnable()
    {
        animator.CrossFade(startingStateName, 0, -1, Random.value);
    }
}
