using System;
using System.Collections;
using UnityEngine;

public class Controller : MonoBehaviour
{
    public enum Position { Left, Middle, Right, Null }
    public enum DirectionInput { Left, Right, Null }

    public static event Action OnCoinMultiplierFinish;
    public event Action OnEnterTunnel;
    public event Action OnPlayerDead;

    public CharacterParticlesController particles;
    public EnemyParticlesController enemyParticles;
    public GameObject magnet;
    public float headLightsOn;
    public float headLightsOff;
    public float boosterTime;
    public float sprintTime;
    public float jumpTime;
    public float magnetTime;
    public float scoreMultiplyTime;
    public bool sideHit;
    public Vector3 hitDir;

    protected AnimatorController animatorController;
    protected float speedMove;
    protected DirectionInput directInput = DirectionInput.Null;
    protected Position positionStand = Position.Null;
    protected bool updateAction;
    protected Transform obstacleHit;
    protected string enemyHit = string.Empty;
    protected float updateLightT;
    protected float forceMag;
    protected float forceMagDefault;
    protected float forceMagAir;
    protected float nullFloat = float.MinValue;

    public virtual void EnableUpdateAction()
    {
    }

    public void DisableUpdateAction()
    {
    }

    public virtual void UpdateAction()
    {
    }

    protected virtual void GetItem(Item it)
    {
    }

    protected virtual void UpdateSpeed()
    {
    }

    protected virtual void EnemyHit(Transform other)
    {
    }

    protected virtual void UpdateHeadLights()
    {
    }

    protected IEnumerator WaitStart()
    {
        yield break;
    }

    public IEnumerator Flashing()
    {
        yield break;
    }

    IEnumerator Dead()
    {
        yield break;
    }

    public void InitPlayer()
    {
    }

    public void Reset()
    {
    }

    public void EnablePilot()
    {
    }

    public void DisablePilot()
    {
    }

    public void EnableInput()
    {
    }

    public void BlockInput()
    {
    }

    public void EnablePhysics()
    {
    }

    public void DisablePhysics()
    {
    }

    public bool PhysicsEnabled()
    {
        return false;
    }

    protected void CheckLane()
    {
    }

    protected void MoveForward()
    {
    }

    protected void UpdateRamp()
    {
    }

    protected void RampReset()
    {
    }

    protected void UpdateObstacleFall()
    {
    }

    protected void UpdateGroundInfo()
    {
    }

    protected void UpdateDeadShadow()
    {
    }

    protected void ResetShadow()
    {
    }

    public void TriggerRampIn(Ramp ramp)
    {
    }

    public Position GetPositionStand()
    {
        return positionStand;
    }

    protected void SetPositionStand(Position pos)
    {
    }

    public float GetCurrentLaneX()
    {
        return 0;
    }

    public bool IsChangingLane()
    {
        return false;
    }

    public bool IsGrounded()
    {
        return false;
    }

    public float GetGroundHeight()
    {
        return 0;
    }

    public bool IsRamp()
    {
        return false;
    }

    public bool IsTunnel()
    {
        return false;
    }

    public Vector3 GetBoxCenter()
    {
        return Vector3.zero;
    }

    public Vector3 GetBoxSize()
    {
        return Vector3.zero;
    }

    public Vector3 GetBoxMax()
    {
        return Vector3.zero;
    }

    public Vector3 GetBoxMin()
    {
        return Vector3.zero;
    }

    public bool InsideBounds(Vector3 pos)
    {
        return false;
    }

    public float GetForceMagAir()
    {
        return 0;
    }

    public void SetForceMag(float mag)
    {
    }

    protected float GetTorqueMagSkid()
    {
        return 0;
    }

    protected void SetTorqueMag(float mag)
    {
    }

    public GameObject GetModel()
    {
        return null;
    }

    public AnimatorController GetAnimatorController()
    {
        return null;
    }

    public void Animation(float speed)
    {
    }

    public float GetAnimationSpeed()
    {
        return 0;
    }

    public void UpdateAnimationSpeed(float speed)
    {
    }

    public void TurnHeadLightsOn()
    {
    }

    public void TurnHeadLightsOff()
    {
    }

    public void TurnPoliceLightsOn()
    {
    }

    public void TurnPoliceLightsOff()
    {
    }

    public bool IsSprintActive()
    {
        return false;
    }

    public bool IsShieldActive()
    {
        return false;
    }

    public void StartShield()
    {
    }

    public void DecreaseShieldHits()
    {
    }

    public bool IsMultiplyActive()
    {
        return false;
    }

    public void FullMultiply()
    {
    }

    public void EndFullMultiply()
    {
    }

    public bool IsFullMultiplyActive()
    {
        return false;
    }

    public void ResetImpulses()
    {
    }

    public void AddEnemyScoreAndCoins(float score, int coins, ControllerEnemyRandom enemy = null)
    {
    }
}
