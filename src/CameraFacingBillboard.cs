/*
 * Each frame, turns this object toward CameraFollow.instance's transform, using world up.
 */
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
	void Update()
	{
		transform.LookAt(CameraFollow.instance.transform, Vector3.up);
	}
}
