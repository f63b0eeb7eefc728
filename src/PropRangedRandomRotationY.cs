/*
 * On each enable, sets the Y Euler angle to a random value between minRotation and maxRotation,
 * keeping the X and Z angles.
 */
using UnityEngine;

public class PropRangedRandomRotationY : MonoBehaviour 
{
    [SerializeField]
    private float maxRotation;
    [SerializeField]
    private float minRotation;

    private void OnEnable()
    {
        Vector3 currentRotation = transform.rotation.eulerAngles;
        currentRotation.y = Random.Range(minRotation, maxRotation);
        transform.rotation = Quaternion.Euler(currentRotation);
    }
}
