using UnityEngine;

/// <summary>
/// Shows a waiting panel with a blurred GUI camera behind it, and animates a clock sprite whose
/// fill swings back and forth while the panel is visible.
/// </summary>
public class GUIWait : MonoBehaviour {
	public GameObject cameraGUI;
	public GameObject cameraGUI3D;
	public GameObject panelWait;

	public UISprite clock;
	public UISprite backClock;
	
	//Values to control the cronometer in game
	private float clockT;
	private float clockDuration = 3;
	private float clockDelta = 0.025f;
	
	//Blur Filter
	private UnityStandardAssets.ImageEffects.Blur blurNGUI;
	private UnityStandardAssets.ImageEffects.Blur blurNGUI3D;

	// Use this for initialization
	void Start () {
		blurNGUI = cameraGUI.GetComponent<UnityStandardAssets.ImageEffects.Blur> ();
		blurNGUI3D = cameraGUI3D.GetComponent<UnityStandardAssets.ImageEffects.Blur> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (IsPanelWait ()) {
			clockUpdate ();
		} else {
			// While the panel is not active in the hierarchy, this keeps it switched off every
			// frame.
			Disable ();
		}
	}

	public void Enable () {
		panelWait.SetActive (true);
	}

	public void Disable () {
		panelWait.SetActive (false);
	}
	
	//Waits
	public void OpenPanelWait () {
		Enable ();
		blurNGUI.enabled = true;

		// Starts a countdown from a full clock.
		clockT = clockDuration;
		clock.fillAmount = clockT;
		clock.invert = false;
	}
	
	public void ClosePanelWait () {
		Disable();
		blurNGUI.enabled = false;
		blurNGUI3D.enabled = false;
	}
	
	public bool IsPanelWait () {
		return panelWait.activeInHierarchy;
	}
	
	/// <summary>
	/// clockT moves by 0.025 per frame between 0 and 3, and fill is clockT divided by 3. After
	/// roughly 120 frames down it turns and climbs back, and invert records the direction.
	/// </summary>
	private void clockUpdate() {
		clock.fillAmount = clockT/clockDuration;
		if (clock.invert) {
			clockT += clockDelta;
			if (clockT > clockDuration) {
				clockT = clockDuration - clockDelta;
				clock.invert = false;
			}
		}else {
			clockT -= clockDelta;
			if (clockT < 0) {
				clockT = clockDelta;
				clock.invert = true;	
			}
		}	
	}
}
