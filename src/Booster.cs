using UnityEngine;

/// <summary>
/// Marks the parent of a group of pick-ups laid together: taking one hides the whole group.
/// </summary>
public class Booster : MonoBehaviour
{
}
