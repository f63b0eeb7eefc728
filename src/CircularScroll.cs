/*
 * Runs a looping horizontal carousel built from a fixed pool of dragElementsCount elements, placed
 * under centerTransform one distanceBetweenElements apart, each showing an item index that wraps
 * around the controller's ElementsCount. Drags move every element at once; releasing starts a
 * decaying inertia coroutine, which then hands off to a recentering coroutine that brings the
 * middle slot back to the center. When an element moves past ScrollMargin it calls back here and
 * is moved to the opposite end with the next or previous item index, so the pool never grows. Each
 * recycle or enable tells scrollSelectorController which elements changed and which one is
 * selected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CircularScroll : MonoBehaviour
{
	[SerializeField]
	private CircularScrollElement dragPrefab;

	[SerializeField]
	private int dragElementsCount;

	[SerializeField]
	private Transform centerTransform;
	
	[SerializeField]
	private float distanceBetweenElements;

	[SerializeField]
	private float dragAmount;

	[SerializeField]
	private float recenterSpeed;

	[SerializeField]
	private float scaleFactorWhenNotSelected;

	[SerializeField]
	private ScrollSelectorController scrollSelectorController;

	[SerializeField]
	private float secondsOfInertMovement;

	[SerializeField]
	private UIButton zoomItemButton;

	/// <summary>
	/// Kept in left-to-right order by OnElementOutsideScreen, so a list position is a slot and
	/// focusedElementIndex always names the middle one.
	/// </summary>
	private List<CircularScrollElement> dragElements;

	private BoxCollider dragCollider;

	private int elementsCount;

	private int focusedElementIndex;

	/// <summary>
	/// Raw horizontal delta of the latest drag frame, used as the starting speed of inertMovement.
	/// </summary>
	private float lastMovement;

	public int SelectedIndex
	{
		get
		{
			return dragElements[focusedElementIndex].Index;
		}
	}

	public GameObject SelectedObject
	{
		get
		{
			return dragElements[focusedElementIndex].gameObject;
		}
	}

	public CircularScrollElement SelectedElement
	{
		get
		{
			return dragElements[focusedElementIndex];
		}
	}

	public float ScrollMargin
	{
		get
		{
			// Example: 5 elements spaced 2 apart give 5 / 2f * 2 = 5, while the outermost element
			// sits at 4, so an element is recycled once it passes half a spacing beyond the end
			// slot.
			return dragElementsCount / 2f * distanceBetweenElements;
		}
	}

	void OnEnable()
	{
		centerTransform.gameObject.SetActive(true);

		// Unity runs Awake before the first OnEnable, so dragElements is already filled here; each
		// element's model is anchored again before the selection is reported.
		for (int i = 0; i < dragElements.Count; i++)
		{
			scrollSelectorController.OnElementChangedIndex(dragElements[i]);
		}
		StartCoroutine(centerSelection());
		scrollSelectorController.InitStartingElements(dragElements);
		scrollSelectorController.OnSelectedElementChanged(SelectedElement);
	}

	void OnDisable()
	{
		if (centerTransform != null && centerTransform.gameObject != null)
		{
			centerTransform.gameObject.SetActive(false);
		}
	}

	public void Enable()
	{
		dragCollider.enabled = true;
	}

	public void Disable()
	{
		dragCollider.enabled = false;
	}

	void Awake()
	{
		elementsCount = scrollSelectorController.ElementsCount;
		// Example: 5 elements gives slot 2, and 4 elements also gives slot 2, whose offset (2 - 2)
		// * spacing is 0.
		focusedElementIndex = dragElementsCount / 2;
		dragCollider = GetComponent<BoxCollider>();
		dragElements = new List<CircularScrollElement>();

		for (int i = 0; i < dragElementsCount; i++)
		{
			float positionInXAxixs = (i - focusedElementIndex) * distanceBetweenElements;
			//Instantiate circular scroll element
			CircularScrollElement scrollElement = Instantiate(dragPrefab);
			//set as child of CircularScroll object
			scrollElement.transform.parent = centerTransform;
			//set relative position in X axis to CircularScroll object, initializing all childs to negative and positive relative positions to center
			scrollElement.transform.localPosition = Vector3.right * positionInXAxixs;
			scrollElement.transform.localEulerAngles = Constants.VectorZero;
			scrollElement.transform.localScale = Constants.VectorOne;
			// Example: 5 elements, selected item 0 of 10 gives raw indexes -2..2, which the wrap
			// below turns into 8, 9, 0, 1, 2.
			int indexOfElement = scrollSelectorController.SelectedElementIndex - focusedElementIndex + i;
			// Only one wrap is applied, so this is correct only while the raw index stays within
			// one elementsCount of the valid range.
			if (indexOfElement >= elementsCount)
			{
				indexOfElement = indexOfElement - elementsCount;
			}
			else if (indexOfElement < 0)
			{
				indexOfElement = elementsCount + indexOfElement;
			}
			scrollElement.Init(indexOfElement, this);

			dragElements.Add(scrollElement);

			scrollSelectorController.OnElementChangedIndex(scrollElement);
		}
	}

	void instantiateModels()
	{
	}

	private void OnDragEnd()
	{
		zoomItemButton.isEnabled = true;
		// Inertia ends by starting centerSelection, so releasing a drag always settles a slot on
		// the center.
		StartCoroutine(inertMovement());
	}

	private void OnDragStart()
	{
		zoomItemButton.isEnabled = false;
		// Stops both inertia and recentering so they cannot fight the finger.
		StopAllCoroutines();
	}

	void OnDrag(Vector2 delta)
	{
		lastMovement = delta.x;
		moveAllElements(delta.x * dragAmount);
	}

	IEnumerator inertMovement()
	{
		float time = 0f;
		while (time < secondsOfInertMovement)
		{
			time += Time.deltaTime;
			// Lerp clamps its fraction, so the step shrinks linearly from lastMovement to 0 over
			// secondsOfInertMovement.
			moveAllElements(Mathf.Lerp(lastMovement, 0, time / secondsOfInertMovement) * dragAmount);
			yield return 0;
		}

		StartCoroutine(centerSelection());
	}

	IEnumerator centerSelection()
	{
		// Moves toward the center until the focused element crosses it, so it can overshoot by at
		// most one frame's recenterSpeed * deltaTime.
		if (dragElements[focusedElementIndex].transform.position.x < centerTransform.position.x)
		{
			while (dragElements[focusedElementIndex].transform.position.x < centerTransform.position.x)
			{
				moveAllElements(recenterSpeed * Time.deltaTime);
				yield return 0;
			}
		}
		else if (dragElements[focusedElementIndex].transform.position.x > centerTransform.position.x)
		{
			while (dragElements[focusedElementIndex].transform.position.x > centerTransform.position.x)
			{
				moveAllElements(-recenterSpeed * Time.deltaTime);
				yield return 0;
			}
		}
	}

	private void moveAllElements(float horizontalMovement)
	{
		for (int i = 0; i < dragElements.Count; i++)
		{
			dragElements[i].transform.localPosition = Vector3.right * (dragElements[i].transform.localPosition.x + horizontalMovement);
		}
	}

	void Update()
	{
		foreach (CircularScrollElement element in dragElements)
		{
			bool isLeftSide = element.transform.localPosition.x < 0;
			float referenceDistance = isLeftSide ? -distanceBetweenElements : distanceBetweenElements;
			// Gives 0 at the center and 1 at one spacing away, clamped; at half a spacing the
			// scale is midway between 1 and scaleFactorWhenNotSelected.
			float lerpAmountForScale = Mathf.InverseLerp(0, referenceDistance, element.transform.localPosition.x);
			element.transform.localScale = Constants.VectorOne * Mathf.Lerp(1.0f, scaleFactorWhenNotSelected, lerpAmountForScale);
		}
	}

	public void OnElementOutsideScreen(CircularScrollElement element)
	{
		int indexOfElement = dragElements.IndexOf(element);

		// The leftmost element goes to the right end and takes the item after the current last
		// one, wrapped with the modulo.
		if (indexOfElement == 0)
		{
			element.Index = (dragElements[dragElementsCount - 1].Index + 1) % elementsCount;
			element.transform.localPosition = Vector3.right * (dragElements[dragElementsCount - 1].transform.localPosition.x + distanceBetweenElements);

			dragElements.RemoveAt(0);
			dragElements.Insert(dragElementsCount - 1, element);
		}
		else if (indexOfElement == dragElementsCount - 1)
		{
			// The rightmost element goes to the left end and takes the item before the current
			// first one; 0 - 1 wraps to elementsCount - 1.
			element.Index = dragElements[0].Index - 1;

			if (element.Index < 0)
			{
				element.Index = elementsCount + element.Index;
			}

			element.transform.localPosition = Vector3.right * (dragElements[0].transform.localPosition.x - distanceBetweenElements);

			dragElements.RemoveAt(dragElementsCount - 1);
			dragElements.Insert(0, element);
		}

		// The middle slot now holds a different element after the rotation, so the selection is
		// reported again.
		scrollSelectorController.OnElementChangedIndex(element);
		scrollSelectorController.OnSelectedElementChanged(SelectedElement);
	}

	public void SetAutoRotationTo(bool autoRotateActive)
	{
		for (int i = 0; i < dragElements.Count; i++)
		{
			dragElements[i].AutoRotate = autoRotateActive;
		}
	}
}
