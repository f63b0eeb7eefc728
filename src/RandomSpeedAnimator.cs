/*
 * Gives the Animator a random base speed in [0.8, 1.2] at Start, then each frame scales it by game
 * and day state: playing at night doubles it, playing by day or idle at night keeps it, idle by
 * day halves it, so a base of 1.0 gives 2, 1, 1 or 0.5.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class RandomSpeedAnimator : MonoBehaviour
{

    private float speed;
    private Animator anim;

    // Use this for initialization
    void Start()
    {
        anim = GetComponent<Animator>();
        anim.speed = speed = UnityEngine.Random.Range(0.8f, 1.2f);
    }

    // Update is called once per frame
    void Update()
    {
        if (GameController.instance.IsPlaying())
        {
            if (SettingMaterial.instance.IsNight())
            {
                // Each branch checks before writing, so the speed is assigned only when the state
                // changes.
                if (anim.speed != speed * 2.0f)
                {
                    anim.speed = speed * 2.0f;
                }
            }
            else
            {
                if (anim.speed != speed)
                {
                    anim.speed = speed;
                } 
            }
        }
        else
        {
            if (SettingMaterial.instance.IsNight())
            {
                if (anim.speed != speed)
                {
                    anim.speed = speed;
                }
            }
            else
            {
                if (anim.speed != speed / 2.0f)
                {
                    anim.speed = speed / 2.0f;
                }
            }
        }
    }
}
