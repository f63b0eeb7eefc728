using UnityEngine;

public class Booster : MonoBehaviour
{
}
