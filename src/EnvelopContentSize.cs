/*
 * Resizes an NGUI widget to its texture's aspect ratio, fitted to the size of the panel on
 * targetRoot. Update does this work only when the widget's texture instance changes, which it
 * tracks through lastTextureInstanceId.
 */
using UnityEngine;

[RequireComponent(typeof(UIWidget))]
public class EnvelopContentSize : MonoBehaviour
{
	public Transform targetRoot;
	private UIWidget widget;
	private int lastTextureInstanceId = 0;

	void Awake ()
	{
		widget = GetComponent<UIWidget>();
	}

	void Update ()
	{
		bool texNotNull = widget.mainTexture != null;
		bool texChanged = texNotNull && (widget.mainTexture.GetInstanceID() != lastTextureInstanceId);
		
		if (texChanged)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(targetRoot, transform, false, true);
			UIPanel panel = targetRoot.GetComponent<UIPanel>();
			widget.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			widget.aspectRatio = (float)widget.mainTexture.width / (float)widget.mainTexture.height;
			
			// Example: in a 200x100 panel (ratio 2), a 100x100 texture (ratio 1) takes this branch
			// and becomes 100x100. A 400x100 texture (ratio 4) takes the else branch and becomes
			// 200x50.
			if (widget.aspectRatio <= (panel.width / panel.height)) 
			{
				widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;

				widget.SetDimensions(
					(int)((widget.mainTexture.width * panel.height) / widget.mainTexture.height),  
					(int)panel.height);
			}
			else
			{
				widget.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;

				widget.SetDimensions(
					(int)panel.width,  
					(int)((widget.mainTexture.height * panel.width) / widget.mainTexture.width));
			}

			// Recording the ID stops the resize from repeating until a different texture is
			// assigned.
			lastTextureInstanceId = widget.mainTexture.GetInstanceID();	
		} 
	}
}
