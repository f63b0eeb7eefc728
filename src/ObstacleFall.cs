using UnityEngine;

public class ObstacleFall : MonoBehaviour
{
}
