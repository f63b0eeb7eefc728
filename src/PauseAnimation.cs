/*
 * Stops the legacy Animation on this object when the game's pause flag turns on and plays it again
 * when the flag turns off, reacting to GameAttribute's pause event only while enabled.
 */
using UnityEngine;

public class PauseAnimation : MonoBehaviour
{
    private Animation animationComponent;

    // Use this for initialization
    void Start()
    {
        animationComponent = GetComponent<Animation>();
    }

    void OnEnable()
    {
        GameAttribute.gameAttribute.OnPauseStateChanged += onPauseStateChanged;
    }

    void OnDisable()
    {
        GameAttribute.gameAttribute.OnPauseStateChanged -= onPauseStateChanged;
    }

    void onPauseStateChanged()
    {
        // Skips the call when Start has not run yet or the object has no Animation component.
        if(animationComponent != null)
        {
            if (GameAttribute.gameAttribute.pause)
            {
                animationComponent.Stop();
            }
            else
            {
                animationComponent.Play();
            }
        }
    }
}
