/*
 * Sets the AspectRatioFitter to envelope its parent, using the texture's width-to-height ratio.
 * This happens whenever the RawImage has a texture whose instance ID differs from
 * lastTextureInstanceId.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnvelopContentSizeUnityUI : MonoBehaviour
{
	public RawImage image;
	public AspectRatioFitter fitter;
	private int lastTextureInstanceId = 0;
	
	void Awake ()
	{
	}

	void Update ()
	{
		bool texNotNull = image.mainTexture != null;
		bool texChanged = texNotNull && (image.mainTexture.GetInstanceID() != lastTextureInstanceId);
		
		if (texChanged)
		{
			fitter.aspectMode = AspectRatioFitter.AspectMode.EnvelopeParent;
			fitter.aspectRatio = (float) image.mainTexture.width / (float) image.mainTexture.height;
		} 
	}
}
