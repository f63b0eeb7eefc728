/*
 * Drives a pursuing vehicle that chases the player and repeats the player's lane changes. Run
 * places it level with the player's ground and sets a speed above game speed. UpdateSpeed then
 * closes in until it is within follow distance, eases off and matches game speed. PushInput
 * records each player direction with the player's z at that moment, and IAInput replays it once
 * this vehicle reaches that z. Stop decelerates it until it halts or drops behind the camera; when
 * life reaches zero, Dead skids it to an angle and hands it to physics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControllerEnemyFollow : Controller
{
    bool running;
    bool stoping;
    bool reachingPlayer;
    /// <summary>
    /// Extra speed over game speed while catching up with the player.
    /// </summary>
    float speedInc = 2f;
    /// <summary>
    /// Amount taken off speedMove each frame while stopping; Enable sets it to twice the game
    /// controller's value.
    /// </summary>
    float speedAdd;
    /// <summary>
    /// Target skid yaw in degrees; 0 means no angle has been chosen yet.
    /// </summary>
    float angleSkid;
    /// <summary>
    /// Seconds accumulated since the slowdown near the player began.
    /// </summary>
    float deltaTime;
    bool slowingDown;
    /// <summary>
    /// While true, Run skips its short delay and keeps the current position instead of moving next
    /// to the player.
    /// </summary>
    bool firstRun;

    /// <summary>
    /// Parallel lists that share an index: a direction and the player z where it was given.
    /// </summary>
    List<Controller.DirectionInput> input = new List<Controller.DirectionInput>();
    List<float> inputPos = new List<float>();

    void Start()
    {
        // Each of these game events turns physics off for this vehicle.
        GameController.Instance.OnPlayerUsedSaveMe += DisablePhysics;
		GameController.Instance.OnGameFinished += DisablePhysics;
        GameController.Instance.OnPlay += DisablePhysics;
    }
    public void ReStart()
    {
        stoping = false;
        reachingPlayer = false;
        running = false;
        StartCoroutine(WaitStart());
    }

    protected override void GetItem(Item it)
    {
        it.ItemGet(this);
    }

    void Update()
    {
        if (GameAttribute.gameAttribute.life > 0)
        {
            if (!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete())
            {
                if(IsRunning())
                    UpdateGroundInfo();
            }
        }

        if (updateAction)
            UpdateAction();

    }

    public override void EnableUpdateAction()
    {
        updateAction = true;
    }

    public override void UpdateAction()
    {
        if (GameAttribute.gameAttribute.life > 0)
        {
            if (!GameAttribute.gameAttribute.pause && GameAttribute.gameAttribute.isPlaying && PatternSystem.instance.GetLoadingComplete() && running)
            {
                UpdateHeadLights();
                IAInput();
                CheckLane();
                UpdateRamp();
                UpdateObstacleFall();
                MoveForward();
            }
        }
        else
        {
            StartCoroutine("Dead");
            DisableUpdateAction();
        }
    }

    IEnumerator Dead()
    {
        EndStop();
        // Dead advances one frame per loop until Skid reports the yaw is within 1 degree of its
        // target; when time is frozen it waits for a fixed update instead.
        while (Skid())
        {
            if (Time.timeScale == 0)
                yield return new WaitForFixedUpdate();
            else
                yield return 0;
        }

        // Once the skid is done, a backward hit direction and skid torque are applied before
        // physics takes over.
        hitDir = -Vector3.forward;
        SetTorqueMag(GetTorqueMagSkid());
        EnablePhysics();

        if (animatorController)
            animatorController.CharacterDead();
    }

    

    public void Enable()
    {
        enabled = true;
        firstRun = true;
        speedAdd = GameController.instance.speedAdd * 2;
        gameObject.SetActive(true);
        ReStart();
    }

    public void Disable()
    {
        EndStop();
        DisablePhysics();
        gameObject.SetActive(false);
        firstRun = true;
        StopAllCoroutines();
        enabled = false;
    }

    public IEnumerator Run()
    {
        if (!running)
        {
            running = true;

            // Every Run after the first waits about three frames' worth of time so a fast vehicle
            // does not reappear at once.
            if (!firstRun)
            {
                //Tirar um pouco atraso caso o inimigo esteja com a velocidade muito alta
                if (Time.timeScale == 0)
                    yield return new WaitForFixedUpdate();

                yield return new WaitForSeconds(Time.deltaTime * 3);

                if (Time.timeScale == 0)
                    yield return new WaitForFixedUpdate();
            }

            Controller playerController = GameController.instance.GetPlayerController();

            positionStand = playerController.GetPositionStand();

            float height = playerController.GetGroundHeight();

            // nullFloat marks a player with no ground below. Adding half the box height minus the
            // box center puts the box bottom on the ground, e.g. ground 3, size y 2, center y 0.5
            // gives 3 + 1 - 0.5 = 3.5.
            if (height != nullFloat)
                height = height + GetBoxSize().y / 2 - GetBoxCenter().y;
            else
                height = GetBoxSize().y / 2 - GetBoxCenter().y;

            //Parado no ar, sem gravidade e sem colidir com o chão
            DisablePhysics();

            RampReset();
            
            if(!firstRun)
                transform.position = new Vector3(playerController.GetCurrentLaneX(), height, GameController.instance.GetPlayerController().transform.position.z + CameraFollow.instance.TargetDistance);
            
            transform.localRotation = Quaternion.LookRotation(Vector3.forward,Vector3.up);

            UpdateAnimationSpeed(1);

            TurnPoliceLightsOn();

            slowingDown = false;
            deltaTime = 0;
            speedMove = GameAttribute.gameAttribute.speed + speedInc;
            obstacleHit = null;
            enemyHit = string.Empty;
            angleSkid = 0;
            firstRun = false;
            reachingPlayer = true;
        }
    }

    public void Stop()
    {
        if (running)
        {
            stoping = true;
        }
    }

    void EndStop()
    {
        UpdateAnimationSpeed(0);
        GameAttribute.gameAttribute.RestoreSideHit();
        ResetInputs();
        stoping = false;
        running = false;
    }
    protected override void UpdateSpeed()
    {
        if (reachingPlayer)
        {
            // Once the vehicle is within follow distance of the player, slowingDown latches so the
            // slowdown continues even if the gap grows again.
            if (transform.position.z >= GameController.instance.GetPlayerController().transform.position.z - GameController.instance.GetEnemyFollowDistance() || slowingDown)
            {
                slowingDown = true;
                deltaTime += Time.deltaTime;

                // With speed 20 the speed falls as 22 - 15t; once it is no longer above 21 (after
                // about 0.067 s) it snaps to 20 and the catch-up phase ends.
                float slowedSpeed = GameAttribute.gameAttribute.speed + speedInc - 15 * deltaTime;

                if (slowedSpeed > GameAttribute.gameAttribute.speed + speedInc / 2)
                {
                    speedMove = slowedSpeed;
                }
                else
                {
                    speedMove = GameAttribute.gameAttribute.speed;
                    reachingPlayer = false;
                    slowingDown = false;
                }                
            }
            else
            {
                speedMove = GameAttribute.gameAttribute.speed + speedInc;
            }
        }
        else
        {
            if (stoping)
            {
                // The decrease is per frame, not scaled by frame time.
                speedMove -= speedAdd;

                // Stopping ends when speed is no longer positive or the vehicle is more than 1
                // unit behind the camera's z.
                if (speedMove <= 0 || GameController.instance.cameraFol.transform.position.z - 1 > transform.position.z)
                {
                    EndStop();
                }
            }
            else
            {
                speedMove = GameAttribute.gameAttribute.speed;
            }
        }      
    }

    bool Skid()
    {
        // The integer Random.Range gives 5 to 9 degrees, steered away from the side lane. For any
        // other position angleSkid stays 0, so the target yaw is 0 and the choice is tried again
        // on the next call.
        if (angleSkid == 0)
        {
            if (GetPositionStand() == Position.Right)
            {
                angleSkid = -Random.Range(5, 10);
            }
            else if (GetPositionStand() == Position.Left)
            {
                angleSkid = Random.Range(5, 10);
            }
            else if (GetPositionStand() == Position.Null)
            {
                if (Random.Range(0, 2) == 0)
                {
                    angleSkid = -Random.Range(5, 10);
                }
                else
                {
                    angleSkid = Random.Range(5, 10);
                }
            }
        }

        transform.localRotation = Quaternion.Slerp(transform.localRotation, Quaternion.Euler(transform.localRotation.eulerAngles.x, angleSkid, transform.localRotation.eulerAngles.z), 40 * Time.deltaTime);

        // Returns true while the yaw is more than 1 degree from the target, which keeps Dead
        // looping.
        return Mathf.Abs(Mathf.DeltaAngle(transform.eulerAngles.y, angleSkid)) > 1f;
    }

    /// <summary>
    /// Hits from other enemies are ignored.
    /// </summary>
    protected override void EnemyHit(Transform other)
    {
    }

    public void PushInput(DirectionInput dir)
    {
        // Null directions, and inputs while not running, are not recorded.
        if (dir != DirectionInput.Null && running)
        {
            input.Add(dir);
            inputPos.Add(GameController.instance.GetPlayerController().transform.position.z);
        }
    }
    public void PopInput()
    {
        // Removes the most recently recorded pair, undoing the last PushInput.
        if (input.Count > 0)
        {
            input.RemoveAt(input.Count - 1);
            inputPos.RemoveAt(inputPos.Count - 1);
        }
    }
    void IAInput()
    {
        if (inputPos.Count > 0)
        {
            // Only the oldest entry is checked, so at most one input is used per frame, and
            // directInput is Null on every other frame.
            if (transform.position.z >= inputPos[0])
            {
                directInput = input[0];
                input.RemoveAt(0);
                inputPos.RemoveAt(0);
            }
            else
            {
                directInput = Controller.DirectionInput.Null;

            }
        }
        else
        {
            directInput = Controller.DirectionInput.Null;
        }
    }
    void ResetInputs()
    {
        input.Clear();
        inputPos.Clear();
    }

    public bool IsRunning()
    {
        return running;
    }

    protected override void UpdateHeadLights()
	{
		// The day or night check runs at most once per second.
		if (Time.time - updateLightT > 1f)
		{
			updateLightT = Time.time;

			if (SettingMaterial.instance.IsNight())
			{
				TurnHeadLightsOn();
			}
			else
			{
				TurnHeadLightsOff();
			}
		}
	}
}
