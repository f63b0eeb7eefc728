using UnityEngine;

// Marks the parent of a group of pick-ups laid together: taking one hides the whole group.
public class Booster : MonoBehaviour
{
}
