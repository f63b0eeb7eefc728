/*
 * This plays the help box's scale tween forward while the object is pressed, and reverses it on
 * release or on enable.
 */
using UnityEngine;

public class HelpboxController : MonoBehaviour {
	
	public TweenScale helpBox;

	void OnPress(bool isDown) {
		if (isDown)
			OpenHelpbox ();
		else
			CloseHelpbox ();
	}

	void OnEnable()
	{
		CloseHelpbox();
	}

	public void OpenHelpbox() 
	{
		helpBox.PlayForward ();
	}
	
	public void CloseHelpbox() 
	{
		helpBox.PlayReverse ();
	}
	
}
