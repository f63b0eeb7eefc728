// Stand-in for NGUI's controls and roots (UIButton, UISlider, UICamera, UIRoot, UICenterOnChild): plain state; UIButton.Click() is the host's click, UICamera.Notify its drag events.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
	[SerializeField] Color mDefaultColor = Color.white;
	[SerializeField] bool mIsEnabled = true;

	public Color defaultColor { get { return mDefaultColor; } set { mDefaultColor = value; } }
	/// <summary>
	/// Unlike NGUI, a missing or disabled collider does not make the button disabled here.
	/// </summary>
	public bool isEnabled { get { return enabled && mIsEnabled; } set { mIsEnabled = value; } }

	public bool Click()
	{
		if (!isEnabled) return false;
		if (current == null)
		{
			current = this;
			try { EventDelegate.Execute(onClick); } finally { current = null; }
		}
		gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		return true;
	}
}

public class UISlider : MonoBehaviour
{
	public int numberOfSteps;
	[SerializeField] float mValue = 1f;

	public float value
	{
		get { return numberOfSteps > 1 ? Mathf.RoundToInt(mValue * (numberOfSteps - 1)) / (float)(numberOfSteps - 1) : mValue; }
		// Only stores the value; NGUI's slider also redraws and fires onChange.
		set { mValue = System.Math.Clamp(value, 0f, 1f); }
	}
}

public class UICamera : MonoBehaviour
{
	public static List<UICamera> list = new List<UICamera>();
	public static UICamera current;

	public bool useMouse = true;
	public bool useTouch = true;

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }

	/// <summary>Sends funcName with obj to the scripts on go, as UICamera does for the widget under the touch (OnDragStart, OnDrag, OnDragEnd...).</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;
}

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject { get; private set; }

	/// <summary>
	/// Only records the target; NGUI's version also scrolls the panel to center it.
	/// </summary>
	public void CenterOn(Transform target) { centeredObject = target != null ? target.gameObject : null; }
}
