/*
 * This toggles drag rotation of a model with an enable/disable button pair, keeping only one
 * button visible. When a camera is set, it also glides the camera over zoomDuration between its
 * position saved on enable and a zoomed transform. Start disables rotation, and OnEnable runs
 * before Start, so the camera position is saved before that first zoom out.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class DragRotationController : MonoBehaviour {
	
	[SerializeField]private RotateModelWithDrag dragRotator;	
	
	[SerializeField]private UIButton enableButton;
	[SerializeField]private UIButton disableButton;	

	[SerializeField]private int downBarFinalPositionWhenTweeningDown;
	[SerializeField]private float tweenDurationInSeconds;	
	[SerializeField]private TweenPosition downBarTweener;

	[SerializeField] private Camera targetCamera;
	[SerializeField] private Transform cameraZoomedTrasnform;

	[SerializeField] private float zoomDuration;

	private Vector3 cameraOriginalPosition;

	private void Start () {
		DisableRotation();		
	}

	private void OnEnable()
	{
		// The down bar's tween target and duration are reapplied from the inspector values on
		// every enable.
		downBarTweener.to.y = downBarFinalPositionWhenTweeningDown;
		downBarTweener.duration = tweenDurationInSeconds;
		
		if(targetCamera != null)
		{
			// The camera position is saved again on each enable and is the zoom-out end point.
			cameraOriginalPosition = targetCamera.transform.position;	
		}
	}
	
	

	public void EnableRotation(){		
		dragRotator.Enable();
		
		enableButton.gameObject.SetActive(false);
		disableButton.gameObject.SetActive(true);

		if(targetCamera != null)
		{
			// A zoom still running the other way is stopped, so only one moves the camera.
			StopAllCoroutines();
			StartCoroutine( ZoomIn() );
		}
		
	}

	public void DisableRotation(){		
		dragRotator.Disable();
		
		enableButton.gameObject.SetActive(true);
		disableButton.gameObject.SetActive(false);

		if(targetCamera != null)
		{
			// A zoom still running the other way is stopped, so only one moves the camera.
			StopAllCoroutines();
			StartCoroutine( ZoomOut() );
		}		
	}

	/// <summary>
	/// Each zoom starts from its fixed end point rather than from where the camera is now.
	/// </summary>
	private IEnumerator ZoomIn()
	{
		float timeZooming = 0;
		while(timeZooming < zoomDuration)
		{
			timeZooming += Time.deltaTime;

			// InverseLerp clamps to 0..1, so the last frame lands on the target. For example, with
			// a 0.5 s zoom, the camera is halfway after 0.25 s.
			targetCamera.transform.position = Vector3.Lerp(cameraOriginalPosition,cameraZoomedTrasnform.position,Mathf.InverseLerp(0,zoomDuration,timeZooming) );

			// The coroutine waits one frame per step.
			yield return 0;
		}

	}

	private IEnumerator ZoomOut()
	{
		float timeZooming = 0;
		while(timeZooming < zoomDuration)
		{
			timeZooming += Time.deltaTime;
			
			targetCamera.transform.position = Vector3.Lerp(cameraZoomedTrasnform.position,cameraOriginalPosition,Mathf.InverseLerp(0,zoomDuration,timeZooming) );
			
			yield return 0;
		}
		
	}
	
}
