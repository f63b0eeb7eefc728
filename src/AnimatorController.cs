/*
 * Drives a character Animator and up to three optional wheel Animators through named bool, float
 * and integer parameters. Awake runs Init, which picks the character Animator from the model of
 * the first of three controller components found, then Start puts the character into idle. Each
 * public state method first switches off the bool set by the previous state call, then sets its
 * own bool and records it. At most one state bool set by this class is therefore true at a time.
 * Wheel animators only get their "dead" bool toggled and are skipped when unassigned.
 */
using UnityEngine;

public class AnimatorController : MonoBehaviour
{

    /// <summary>
    /// Assigned only in Init; every other method dereferences it without a null check.
    /// </summary>
    private Animator characterAnimator;

    /// <summary>
    /// Each wheel animator may be left unassigned, so every use is guarded by a null check.
    /// </summary>
    public Animator wheelAnimatorFront;
    public Animator wheelAnimatorRear;
    public Animator wheelAnimatorExtra;

    private const string animatorIdle = "idle";
    private const string animatorRun = "run";
    private const string animatorDead = "dead";
    private const string animatorSwapLeft = "swapLeft";
    private const string animatorSwapRight = "swapRight";
    private const string animatorHit = "hit";
    private const string animatorJump = "jump";
    private const string animatorRoll = "roll";
    private const string animatorFall = "fall";
    private const string animatorSpeed = "speed";
    private const string animatorRandomJump = "randomJump";

    private const string animatorWheelHit = "hitEnemy";

    private bool hasDeadAnimation;

    /// <summary>
    /// Name of the character bool most recently set true by a state method, or empty when none is
    /// on.
    /// </summary>
    private string lastStateVar = string.Empty;

    public bool HasDeadAnimation => hasDeadAnimation;

    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Expects one of the three controller components on this object: the branches run in order and
    /// the first component found supplies the model. With none present, characterAnimator stays
    /// null and the next line throws.
    /// </summary>
    public void Init()
    {
        if (transform.GetComponent<Controller>() != null)
        {
            characterAnimator = transform.GetComponent<Controller>().GetModel().GetComponent<Animator>();
        }
        else if (transform.GetComponent<ControllerEnemyFollow>() != null)
        {
            characterAnimator = transform.GetComponent<ControllerEnemyFollow>().GetModel().GetComponent<Animator>();
        }
        else if (transform.GetComponent<ControllerEnemyRandom>() != null)
        {
            characterAnimator = transform.GetComponent<ControllerEnemyRandom>().GetModel().GetComponent<Animator>();
        }

        RuntimeAnimatorController runtimeController = characterAnimator.runtimeAnimatorController;
        // Only the first clip named "Character_Dead" is checked. The flag is set only if that clip
        // has a positive length, so a missing or zero-length clip leaves HasDeadAnimation false.
        for (int i = 0; i < runtimeController.animationClips.Length; i++)
        {
            if (runtimeController.animationClips[i].name == "Character_Dead")
            {
                if (runtimeController.animationClips[i].length > 0)
                {
                    hasDeadAnimation = true;
                }
                break;
            }
        }
    }

    private void Start()
    {
        PlayerIdle();
    }

    public void Pause()
    {
        characterAnimator.enabled = false;
        if (wheelAnimatorFront != null)
            wheelAnimatorFront.enabled = false;
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.enabled = false;
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.enabled = false;
    }

    public void Resume()
    {
        characterAnimator.enabled = true;
        if (wheelAnimatorFront != null)
            wheelAnimatorFront.enabled = true;
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.enabled = true;
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.enabled = true;
    }

    /// <summary>
    /// Pushes the current game speed only while the run or hit bool is on, so other states keep the
    /// last speed written.
    /// </summary>
    public void UpdateSpeed()
    {
        if (characterAnimator.GetBool(animatorRun) || characterAnimator.GetBool(animatorHit))
        {
            characterAnimator.SetFloat(animatorSpeed, GameAttribute.gameAttribute.speed);
        }
    }

    /// <summary>
    /// Sets "dead" on the front and rear wheel animators, which stops their spinning state while
    /// the character is idle.
    /// </summary>
    public void PlayerIdle()
    {
        ResetLastStateVar();

        characterAnimator.SetBool(animatorIdle, true);
        if (wheelAnimatorFront != null)
            wheelAnimatorFront.SetBool(animatorDead, true);
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.SetBool(animatorDead, true);

        SetLastStateVar(animatorIdle);
    }

    public void CharacterRun()
    {
        ResetLastStateVar();

        // Speed is written before the run bool is set, so the run state starts with the current
        // value.
        characterAnimator.SetFloat(animatorSpeed, GameAttribute.gameAttribute.speed);
        characterAnimator.SetBool(animatorRun, true);

        if (wheelAnimatorFront != null)
            wheelAnimatorFront.SetBool(animatorDead, false);
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.SetBool(animatorDead, false);
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.SetBool(animatorDead, false);

        SetLastStateVar(animatorRun);
    }

    /// <summary>
    /// Wheel bools are set before the character state switch; the "dead" bool then replaces
    /// whatever state was active.
    /// </summary>
    public void CharacterDead()
    {
        if (wheelAnimatorFront != null)
            wheelAnimatorFront.SetBool(animatorDead, true);
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.SetBool(animatorDead, true);
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.SetBool(animatorDead, true);

        ResetLastStateVar();

        characterAnimator.SetBool(animatorDead, true);

        SetLastStateVar(animatorDead);
    }

    public void CharacterSwapLeft()
    {
        ResetLastStateVar();

        characterAnimator.SetBool(animatorSwapLeft, true);

        SetLastStateVar(animatorSwapLeft);
    }

    public void CharacterSwapRight()
    {
        ResetLastStateVar();

        characterAnimator.SetBool(animatorSwapRight, true);

        SetLastStateVar(animatorSwapRight);
    }

    public void CharacterHit()
    {
        ResetLastStateVar();

        characterAnimator.SetFloat(animatorSpeed, GameAttribute.gameAttribute.speed);
        characterAnimator.SetBool(animatorHit, true);

        SetLastStateVar(animatorHit);
    }

    /// <summary>
    /// Random.Range with integers excludes the upper bound, giving a variant from 0 to 9. With
    /// nitro active the variant is always 0.
    /// </summary>
    public void CharacterJump(bool isNitroActive)
    {
        ResetLastStateVar();

        int jump = Random.Range(0, 10);

        if (isNitroActive)
        {
            jump = 0;
        }

        characterAnimator.SetInteger(animatorRandomJump, jump);

        characterAnimator.SetBool(animatorJump, true);

        SetLastStateVar(animatorJump);
    }

    public void CharacterRoll()
    {
        ResetLastStateVar();

        characterAnimator.SetBool(animatorRoll, true);

        SetLastStateVar(animatorRoll);
    }

    /// <summary>
    /// Same wheel handling as CharacterDead, but the character enters the "fall" state instead.
    /// </summary>
    public void CharacterFall()
    {
        if (wheelAnimatorFront != null)
            wheelAnimatorFront.SetBool(animatorDead, true);
        if (wheelAnimatorRear != null)
            wheelAnimatorRear.SetBool(animatorDead, true);
        if (wheelAnimatorExtra != null)
            wheelAnimatorExtra.SetBool(animatorDead, true);

        ResetLastStateVar();

        characterAnimator.SetBool(animatorFall, true);

        SetLastStateVar(animatorFall);
    }

    private void SetLastStateVar(string animatorVar)
    {
        lastStateVar = animatorVar;
    }

    /// <summary>
    /// Turns off the previous state bool so the states stay exclusive. For example, after
    /// CharacterRun, calling CharacterJump sets "run" false, then "jump" true, and lastStateVar
    /// becomes "jump". Calling the same state twice turns its bool off, then back on.
    /// </summary>
    private void ResetLastStateVar()
    {
        if (lastStateVar != string.Empty)
        {
            characterAnimator.SetBool(lastStateVar, false);
            lastStateVar = string.Empty;
        }
    }

    /// <summary>
    /// Calls the legacy Animator.Stop on the character only; the wheel animators keep running.
    /// </summary>
    public void StopAnimation()
    {
        characterAnimator.Stop();
    }
}
