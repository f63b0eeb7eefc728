/*
 * This shows the countdown to the next free box in a label. Once a box is available, the label is
 * hidden and the free-box button is enabled.
 */
using UnityEngine;
using System;

[RequireComponent( typeof(UILabel))]
public class BoxTimer : MonoBehaviour {

	private UILabel timerLabel;


	void Start(){
		timerLabel = this.GetComponent<UILabel>();
	}

	void Update () {
		if (ShopCharacter.instance.IsFreeBoxAvailable ()) {
			timerLabel.enabled = false;
			GUIController.instance.EnableFreeBoxBtt ();
		} else {
			timerLabel.enabled = true;
			updateTimer();
		}
	
	}

	private void updateTimer(){
		updateTimerLabel (getSecondsTillNextFreeBox ());
	}

	/// <summary>
	/// Both waits are whole seconds from now in UTC. The per-box wait is used only when the box
	/// limit is not reached and it ends first. For example, 90 s against 3600 s gives 90. Otherwise
	/// the daily reset wait is used.
	/// </summary>
	private int getSecondsTillNextFreeBox(){
		int secondsTillNextFreeBox = (int)((new TimeSpan (ShopCharacter.instance.GetNextFreeBoxTime ().Ticks - System.DateTime.UtcNow.Ticks)).TotalSeconds);
		int secondsTillDailyReset = (int)((new TimeSpan (ShopCharacter.instance.GetNextFreeBoxResetTime ().Ticks - System.DateTime.UtcNow.Ticks)).TotalSeconds);
		if (!ShopCharacter.instance.MaxFreeBoxes () && secondsTillNextFreeBox < secondsTillDailyReset) {
			return secondsTillNextFreeBox;
		} else {
			return secondsTillDailyReset;
		}
	}

	private void updateTimerLabel(int secondsTillNextFreeBox){
		int hours = secondsTillNextFreeBox/3600;
		int minutes = (secondsTillNextFreeBox%3600)/60;
		int seconds = secondsTillNextFreeBox%60;

		// Hours are shown only when nonzero. For example, 3725 s reads "01:02:05" and 125 s reads
		// "02:05".
		timerLabel.text = (hours == 0) ? string.Empty : ( ((hours < 10) ? "0"+hours : hours.ToString()) + ":");
		timerLabel.text += ((minutes < 10) ? "0" : string.Empty) + minutes + ":" + ((seconds < 10) ? "0" : string.Empty) + seconds;  
	}
}
