/*
 * Shows one carousel item: it optionally spins about its y axis and reports to its CircularScroll
 * whenever its local x leaves ±ScrollMargin, which triggers recycling; Init must run before
 * Update, since Update reads circularScroll.
 */
using UnityEngine;
using Purchases;

public class CircularScrollElement : MonoBehaviour
{
	public int Index;

	public bool AllowAutoRotate;
	public float AnglesRotationPerSecond;
	private CircularScroll circularScroll;
	public bool AutoRotate
	{
		set
		{
			// Requests are ignored unless the element allows rotation.
			if (AllowAutoRotate)
			{
				autoRotate = value;
			}
		}
	}
	private bool autoRotate;

	public void Init(int index, CircularScroll circularScroll)
	{
		autoRotate = AllowAutoRotate;
		this.circularScroll = circularScroll;
		Index = index;
	}

	// Update is called once per frame
	void Update()
	{
		if (autoRotate)
		{
			Vector3 localEulerAngles = transform.localEulerAngles;
			localEulerAngles.y += AnglesRotationPerSecond * Time.deltaTime;
			transform.localEulerAngles = localEulerAngles;
		}

		// Checked every frame, so an element is recycled in the same frame it crosses the margin.
		if (transform.localPosition.x < -circularScroll.ScrollMargin || transform.localPosition.x > circularScroll.ScrollMargin)
		{
			circularScroll.OnElementOutsideScreen(this);
		}
	}
}
