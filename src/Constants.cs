/*
 * Shared read-only zero vector, one vector and identity rotation.
 */
using UnityEngine;

public class Constants 
{
    public static readonly Vector3 VectorZero = Vector3.zero;
    public static readonly Vector3 VectorOne = Vector3.one;
    public static readonly Quaternion RotationZero = Quaternion.Euler(VectorZero);
}
