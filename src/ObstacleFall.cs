using UnityEngine;

// Marks a direct child of an obstacle whose top can be driven on.
public class ObstacleFall : MonoBehaviour
{
}
