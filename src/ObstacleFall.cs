using UnityEngine;

/// <summary>
/// Marks a direct child of an obstacle whose top can be driven on.
/// </summary>
public class ObstacleFall : MonoBehaviour
{
}
