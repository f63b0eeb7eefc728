/*
 * Puts either the iphone or the ipad texture on this object's UITexture, chosen by the device name
 * GUIResolution selected. The two iPhone names get the iphone texture, and every other name, or no
 * device, gets the ipad texture.
 */
using UnityEngine;

public class GUITextureResolution : MonoBehaviour {
	//Texture del dispositivo actual
	public Texture2D ipad;
	public Texture2D iphone;
	
	//UITexture
	private UITexture texture;
	
	//Resolución
	private GUIResolution.Device device;

	private bool init = false;

	// Use this for initialization
	void Start () {
		// GUIResolution.RefreshPanel can call Refresh again later to re-apply the choice.
		Refresh ();
	}
	
	//Se refresca el sprite con el resolution original
	public void Refresh () {
		// Caches the UITexture on first use, so Refresh works even if called before Start.
		InitTexture ();
		device = GUIResolution.instance.GetDevice ();

		if (device != null) {
			switch (device.name)
			{
			case "iPad2x":
				texture.mainTexture = ipad;
				break;
			case "iPad":
				texture.mainTexture = ipad;
				break;
			case "iPhone4":
				texture.mainTexture = iphone;
				break;
			case "iPhone5":
				texture.mainTexture = iphone;
				break;
			case "Nexus7":
				texture.mainTexture = ipad;
				break;
			default:
				texture.mainTexture = ipad;
				break;
					
			}	
		}else{
			texture.mainTexture = ipad;
		}

	}

	private void InitTexture () {
		if (!init) {
			init = true;
			texture = transform.GetComponent<UITexture>();
		}
	}
}
