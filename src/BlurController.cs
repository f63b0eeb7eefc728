/*
 * Turns a Blur image effect on while any of a fixed set of GUIController panels is shown. Start
 * fetches the Blur and disables it. Every FixedUpdate then polls the panels and writes the enabled
 * flag only when the wanted state differs from the current one.
 */
using UnityStandardAssets.ImageEffects;
using UnityEngine;

[RequireComponent(typeof(Blur))]
public class BlurController : MonoBehaviour
{
	private Blur blur;

	public void EnableBlur()
	{
		blur.enabled = true;
	}
	public void DisableBlur()
	{
		blur.enabled = false;
	}
	public bool IsBlurEnabled()
	{
		return blur.enabled;
	}

	public void SetBlurEnabledIf(bool conditionResult)
	{
		if(blur.enabled != conditionResult)
		{
			blur.enabled = conditionResult;
		}
	}

	/// <summary>
	/// True if any of the eight listed panels is active.
	/// </summary>
	private bool activePanelRequiresBlur()
	{
		return (GUIController.instance.IsPanelOptions() || GUIController.instance.IsPanelSaveMe() || GUIController.instance.IsPanelNews() || GUIController.instance.IsPanelDialog() || GUIController.instance.IsPanelInfoMission() || GUIController.instance.IsPanelInfoRecord() || GUIController.instance.IsPanelConsumibles() || GUIController.instance.IsPanelPause());
	}

	void Start () 
	{
		blur = GetComponent<Blur>();

		DisableBlur ();
	}

    void FixedUpdate()
    {
		SetBlurEnabledIf(activePanelRequiresBlur());
	}

}
