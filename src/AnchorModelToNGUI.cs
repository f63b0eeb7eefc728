/*
 * Each physics step, this projects an NGUI widget's centre to the screen through the GUI camera,
 * then back into the world through the 3D camera.
 */
using UnityEngine;

public class AnchorModelToNGUI : MonoBehaviour {

	[SerializeField]private UIWidget anchoredWidget;

	private Camera cameraGUI;

	[SerializeField] private Camera cameraGUI3D;
	
	private void OnEnable()
	{
		cameraGUI = GameObject.FindWithTag("GUICamera").GetComponent<Camera>();
	}

	private void FixedUpdate () 
	{
		Vector3 screenPositionInGUI = cameraGUI.WorldToScreenPoint(anchoredWidget.worldCenter);
		
		// The depth is fixed two units beyond the near clip plane.
		screenPositionInGUI.z = cameraGUI3D.nearClipPlane + 2; 
		
		this.transform.position = cameraGUI3D.ScreenToWorldPoint(screenPositionInGUI);
	}	
}
