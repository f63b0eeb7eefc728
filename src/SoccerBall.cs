/*
 * Holds a ball kinematic at its start point until the player comes within
 * distanceToPlayerForThrowing behind it along z. It then switches the ball to physics once and
 * throws it with an impulse whose x sign points it toward x = 0. A collision with an object tagged
 * Player kicks it sideways, up and forward. Each enable resets the ball to its waiting state.
 */
using UnityEngine;

public class SoccerBall : MonoBehaviour
{
    [SerializeField]
    private float distanceToPlayerForThrowing;
    [SerializeField]
    private Vector3 force;
    [SerializeField]
    private Transform startPosition;

    private Rigidbody ballRigidbody;
    private bool throwed;

    /// <summary>
    /// Runs after the first OnEnable, and also places the ball at startPosition in world space.
    /// </summary>
    private void Start()
    {
        throwed = false;
        ballRigidbody = GetComponent<Rigidbody>();
        transform.position = startPosition.position;
    }

    private void OnEnable()
    {
        if (ballRigidbody == null)
        {
            ballRigidbody = GetComponent<Rigidbody>();
        }
        
        reset();
    }

    private void Update()
    {
        Controller player = GameController.Instance.GetPlayerController();
        if (player != null)
        {
            if (transform.position.z <= player.transform.position.z + distanceToPlayerForThrowing)
            {
                if (transform.position.z > player.transform.position.z && !throwed)
                {
                    throwBall();
                }
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            // The sideways push is -20 or 20 with equal odds, plus 20 up and 20 along z.
            ballRigidbody.AddForce(new Vector3((Random.value > 0.5 ? -1 : 1) * 20, 20, 20), ForceMode.Impulse);
        }
    }

    private void throwBall()
    {
        throwed = true;
        ballRigidbody.isKinematic = false;
        ballRigidbody.useGravity = true;

        // Example: force.x 5 with the ball at x = 2 gives -5, pushing it toward the middle; at x =
        // -2 it gives 5.
        float forceX = transform.position.x > 0 ? -force.x : force.x;

        ballRigidbody.AddForce(new Vector3(forceX, force.y, force.z), ForceMode.Impulse);
    }

    private void reset()
    {
        // Clears motion left over from a previous throw and returns the ball to kinematic,
        // gravity-free waiting at startPosition.
        ballRigidbody.velocity = Constants.VectorZero;
        ballRigidbody.useGravity = false;
        ballRigidbody.isKinematic = true;
        transform.localPosition = startPosition.localPosition;
        throwed = false;
    }
}
