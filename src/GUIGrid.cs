/*
 * Gathers this object's child transforms in Awake, then each frame eases every child's scale
 * toward one when it is near the horizontal screen center and toward minScale otherwise. FocusOn
 * asks UICenterOnChild to center a child.
 */
using UnityEngine;

public class GUIGrid : MonoBehaviour {
	public Transform[] elements;
	public float minScale;
	public float speedScale;
	private float thresholdTocenter;

	public Camera guiCamera;
	public int focusedIndex;

	private UICenterOnChild uicenter;

	void Awake() {
		// The integer division runs first. At width 900 the threshold is 300 and the center is
		// 450, so a child counts as centered when its screen x lies strictly between 150 and 750.
		thresholdTocenter = Screen.width/3;
		GetAllElements ();

		uicenter = GetComponent<UICenterOnChild> ();
	}

	void GetAllElements() {
		System.Array.Resize(ref elements, transform.childCount);
		int i = 0;
		foreach (Transform t in transform) {
			elements[i] = t;
			i++;
		}
	}

	void ScaleElements () {
		for (int i=0; i<elements.Length; i++) {
			Vector3 pos = guiCamera.WorldToScreenPoint(elements[i].position);
			if (Screen.width/2 - pos.x < thresholdTocenter && Screen.width/2 - pos.x > -thresholdTocenter) {
				elements[i].localScale = Vector3.Lerp(elements[i].localScale,Constants.VectorOne, Time.deltaTime * speedScale);	
				// When several children are inside the band, the highest index wins, because later
				// iterations overwrite this.
				focusedIndex = i;
			}
			else {
				elements[i].localScale = Vector3.Lerp (elements[i].localScale,new Vector3(minScale,minScale,minScale), Time.deltaTime * speedScale);
			}
		}
	}

	void OffLimits () {
		bool touchingScreen = false;
		touchingScreen = (Input.touchCount>0);
	}
			
	// Update is called once per frame
	void Update () {
		OffLimits ();
		ScaleElements ();
	}

	public int GetFocusedElement() {
		return focusedIndex;
	}

	public void FocusOn(int i) {
		uicenter.CenterOn (elements [i]);
	}
}
