/*
 * Shows the target once per flagged record: each enable reads the GUIController flag and then
 * clears it, so a later enable hides the target.
 */
using UnityEngine;

public class ShowOnNewHighScore : MonoBehaviour
{
	[SerializeField] private GameObject target;

	void OnEnable ()
	{
		target.SetActive(GUIController.Instance.ShowRecordLabel);
		GUIController.Instance.ShowRecordLabel = false;
	}
}
