using UnityEngine;

public class AdaptMaskToWidget : MonoBehaviour
{
	[SerializeField]
	private UIWidget widget;

	private SpriteMask mask;

	[SerializeField]
	private float distFactor = 1.0f;

	[SerializeField]
	private Vector2 sizePercentage = new Vector2 (100, 100);

	// Use this for initialization
	void Start () 
	{
		mask = GetComponent<SpriteMask>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// sizePercentage is in percent, so (100,100) matches the widget's size exactly.
		mask.size = new Vector2 (widget.localSize.x * sizePercentage.x / 100, widget.localSize.y * sizePercentage.y / 100);
	}
}
