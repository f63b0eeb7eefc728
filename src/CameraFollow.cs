using UnityEngine;

/// <summary>
/// Race camera. It keeps TargetDistance on z from its target (negative: behind it, where the
/// follower police car also starts), eases its height and lane offset, and turns to look down the
/// road.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    public static CameraFollow instance;

    public float distanceDefault = -6f;
    public float distanceSmall = -4.8f;
    public float height = 2.5f;
    public float pitch = 12f;
    public float moveSpeed = 4f;
    public float turnSpeed = 4f;
    public float shakeTime = 0.4f;
    public float shakeAmount = 0.15f;

    public float TargetDistance { get; set; }

    private Transform target;
    private Vector3 offset;
    private float shake;

    void Awake()
    {
        instance = this;
        TargetDistance = distanceDefault;
    }

    /// <summary>
    /// Starts following from wherever the intro left the camera.
    /// </summary>
    public void Init(Transform target)
    {
        this.target = target;
        offset = transform.position - target.position;
        shake = 0;
    }

    /// <summary>
    /// During a race (save-me) it snaps behind the player; otherwise it lets go of the player so
    /// the menu can place it.
    /// </summary>
    public void Reset()
    {
        shake = 0;
        if (target != null && GameController.instance.IsInitialized())
        {
            offset = FollowOffset();
            transform.rotation = Forward();
            transform.position = target.position + offset;
        }
        else
        {
            target = null;
        }
    }

    public void ActiveShake()
    {
        shake = shakeTime;
    }

    public bool IsLookingForward()
    {
        return target != null && Quaternion.Angle(transform.rotation, Forward()) < 1f;
    }

    void LateUpdate()
    {
        if (target == null)
            return;

        offset = Vector3.Lerp(offset, FollowOffset(), moveSpeed * Time.deltaTime);
        transform.rotation = Quaternion.Slerp(transform.rotation, Forward(), turnSpeed * Time.deltaTime);

        Vector3 shakeOffset = Vector3.zero;
        if (shake > 0)
        {
            shake -= Time.deltaTime;
            shakeOffset = new Vector3(Mathf.Sin(Time.time * 50f), Mathf.Cos(Time.time * 43f), 0f) * shakeAmount * Mathf.Max(shake, 0) / shakeTime;
        }
        transform.position = target.position + offset + shakeOffset;
    }

    private Vector3 FollowOffset()
    {
        return new Vector3(0f, height, TargetDistance);
    }

    private Quaternion Forward()
    {
        return Quaternion.Euler(pitch, 0f, 0f);
    }
}
