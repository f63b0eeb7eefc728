/*
 * Checks each frame whether any touch is over a Unity UI element. While one is, it turns off mouse
 * and touch input on every NGUI camera, so the two UI systems don't both react to the same touch.
 * The touching flag limits switching to changes of state. disabledCameras remembers which cameras
 * to turn back on.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockNGUIEventsController : MonoBehaviour
{
	private bool touching;
	private List<UICamera> disabledCameras = new List<UICamera>();

	void Update()
	{
		if (IsTouchingUnityUI())
		{
			Debug.Log("Touching: true");
			if (!touching)
			{
				touching = true;
				SetNGUICamerasEnabled(false);
			}
		}
		else if (touching)
		{
			Debug.Log("Touching: false");
			touching = false;
			SetNGUICamerasEnabled(true);
		}
	}

	private void SetNGUICamerasEnabled(bool enabled)
	{
		foreach (UICamera cam in UICamera.list)
		{
			cam.useMouse = enabled;
			cam.useTouch = enabled;

			if (!enabled && !disabledCameras.Contains(cam))
			{
				disabledCameras.Add(cam);
			}
		}

		if (enabled)
		{
			// Cameras that were disabled earlier but have since left UICamera.list are restored
			// too, and then forgotten.
			foreach (UICamera previousCamera in disabledCameras)
			{
				previousCamera.useMouse = enabled;
				previousCamera.useTouch = enabled;
			}

			disabledCameras.Clear();
		}
	}

	private bool IsTouchingUnityUI()
	{
		if (UnityEngine.EventSystems.EventSystem.current != null)
		{
			// Only touches are checked, not the mouse pointer.
			foreach (UnityEngine.Touch touch in Input.touches)
			{
				if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(touch.fingerId))
				{
					return true;
				}
			}
		}

		return false;
	}
}
