/*
 * Picks one entry of an inspector-filled device list for the current screen, and publishes itself
 * through the static instance, which survives scene loads. GetResolution tries an exact width and
 * height match first, optionally accepting a rotated match, then falls back to the closest aspect
 * ratio. RefreshPanel then forces every UIRoot to a fixed constrained height taken from that
 * entry, and asks each GUITextureResolution under a given object to swap its texture.
 * GetResolution must have run (it does in Awake) before GetDevice or RefreshPanel read the
 * selected index.
 */
using UnityEngine;
using System.Collections;

public class GUIResolution : MonoBehaviour {
	
	[System.Serializable]
	public class Device {
		public string name;
		public int width;
		public int height;
		public float pixelSize = 1;
	}
	
	//Lista de dispositivos y resoluciones
	public Device[] deviceList;
	//Dispositivo actual
	private int device = 0;
	
	public bool useForBothLandscapePortrait = false;
	
	public static GUIResolution instance;

	void Awake () {	
		instance = this;	
		DontDestroyOnLoad (gameObject);

		GetResolution (); 
	}
	

	#region funciones utilizadas
	//Encontrar la mejor resolucion para la resolución actual.
	public void GetResolution () {
		// -1 marks "no exact match yet". It stays -1 if the list is empty.
		device = -1;
		float aspect = (float)Screen.width/(float)Screen.height;
		for(int i=0; i<deviceList.Length; i++) {
			Device d = deviceList[i];
			if (useForBothLandscapePortrait) {
				if (((d.width == Screen.width) && (d.height == Screen.height))
				    ||
				    ((d.width == Screen.height) && (d.height == Screen.width)))
				{
					device = i;
					break;
				}
			}else {
				if ((d.width == Screen.width) && (d.height == Screen.height)) {
				device = i;
				break;
				}
			}
		}
		// Fallback example: screen 1136x640 gives an aspect of about 1.775. Against a 1024x768
		// entry (1.333, diff 0.442) and a 960x640 entry (1.5, diff 0.275), the 960x640 entry is
		// chosen.
		if (device == -1) {
			//Si no encopntramos uno que se acomode mejor buscaremos el aspect ratio mas cercano.
			int bestDevice = -1;
			float bestAspectDiff = 0;
			for(int i=0; i<deviceList.Length; i++) {
				Device d = deviceList[i];
				float deviceAspect = (float)d.width/(float)d.height;
				// The loop index is passed by ref only so the helper can store it. When rotation
				// is allowed, each entry is tested in both orientations under the same index.
				checkAspect (aspect, deviceAspect,ref i, ref bestAspectDiff, ref bestDevice);
				if (useForBothLandscapePortrait) {
					deviceAspect = (float)d.height/(float)d.width;
					checkAspect (aspect, deviceAspect,ref i, ref bestAspectDiff, ref bestDevice);
				}
			}
			device = bestDevice;
		}
	}
	
	//Funcion auxiliar par comprobar el aspect ratio
	void checkAspect (float aspect, float deviceAspect, ref int i, ref float bestAspectDiff, ref int bestDevice) {
		float diff = Mathf.Abs(aspect - deviceAspect);
		// The first candidate seeds the best difference. After that only a strictly smaller
		// difference replaces it, so ties keep the earlier entry.
		if (bestDevice == -1) {
			//Inicializamos
			bestAspectDiff = diff;
			bestDevice = i;
		}else {
			if (diff < bestAspectDiff) {
				bestAspectDiff = diff;
				bestDevice = i;
			}	
		}
	}

	public Device GetDevice(){
		return deviceList [device];
	}

	public void RefreshPanel (GameObject go) {
		FixRoot ();
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		if (widgets != null) {
			foreach (UIWidget widget in widgets) {
				GUITextureResolution textureResolution = widget.GetComponent<GUITextureResolution>();
				if (textureResolution != null) {
					textureResolution.Refresh();
				}
			}
		}
	}
	private void FixRoot () {
		int width = deviceList[device].width;
		int height = deviceList[device].height;
		// The UI height in pixels is the device height scaled by pixelSize. For example, 768 × 2
		// gives 1536.
		int pixel = (int) (height * deviceList [device].pixelSize);
		if (useForBothLandscapePortrait) {
			float aspect = (float)Screen.width/(float)Screen.height;
			float deviceAspect = (float)deviceList[device].width/(float)deviceList[device].height;
			float aspectDiff = Mathf.Abs (aspect - deviceAspect);
			// The screen is rotated against the listed device when the flipped ratio is the closer
			// one (as GetResolution picked it), so the width is used instead.
			if (aspectDiff > Mathf.Abs (aspect - 1f/deviceAspect)) {
				//Invertimos para portrait
				pixel = (int) (width * deviceList [device].pixelSize);
			}
		}
		// FindObjectsOfTypeAll also returns inactive roots, so every loaded UIRoot gets the same
		// fixed height. Equal manual, minimum and maximum heights pin the scale.
		UIRoot [] rootList = Resources.FindObjectsOfTypeAll (typeof(UIRoot)) as UIRoot[];
		if (rootList == null || rootList.Length==0) {
			Debug.LogWarning ("retinaPro; Could not find the UIRoot. Please add a UIRoot to your scene. The manual height will be set to :" + pixel);
		}else {
			foreach (UIRoot root in rootList) {
				root.scalingStyle = UIRoot.Scaling.Constrained;
				root.manualHeight = pixel;
				root.minimumHeight = pixel;
				root.maximumHeight = pixel;
			}
		}
	}
	/// <summary>
	/// Marks the panel's parent changed and broadcasts CreatePanel, then snaps the object and each
	/// child widget to pixel-perfect size and refreshes the panel again.
	/// </summary>
	private void RefreshVisible (GameObject go) {
		if (go == null) {
			return;
		}
		UIPanel panel = go.GetComponent<UIPanel> ();
		if (panel != null) {
			NGUITools.MarkParentAsChanged(go);
			go.BroadcastMessage("CreatePanel",SendMessageOptions.DontRequireReceiver);
		}

		UIWidget widget = go.GetComponent<UIWidget> ();
		if (widget != null) {
			widget.MakePixelPerfect();
			widget.MarkAsChanged();
		}
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		if (widgets != null) {
			foreach (UIWidget w in widgets) {
				w.MakePixelPerfect();
				w.MarkAsChanged();
			}
		}
		if (panel != null) {
			panel.Refresh ();
			go.BroadcastMessage("CreatePanel",SendMessageOptions.DontRequireReceiver);
			NGUITools.MarkParentAsChanged(go);
		}
	}
	
	/// <summary>
	/// Spreads the work over several end-of-frame waits: one visual refresh, then two frames later
	/// colliders are rebuilt and the visuals refreshed twice more, so widget sizes have settled
	/// before colliders are fitted to them.
	/// </summary>
	IEnumerator refreshColliders (GameObject go) {
		yield return new WaitForEndOfFrame();
		RefreshVisible (go);
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		FixColliders (go);
		RefreshVisible (go);
		yield return new WaitForEndOfFrame();
		RefreshVisible (go);
		yield return null;
	}
	
	/// <summary>
	/// Refits every BoxCollider on the object and its children to its widget through NGUITools,
	/// then rebuilds the panel.
	/// </summary>
	private void FixColliders (GameObject go) {
		if (go == null) {
			return;
		}
		UIPanel panel = go.GetComponent<UIPanel> ();
		BoxCollider bx = go.GetComponent<BoxCollider> ();
		if (bx != null) {
			NGUITools.AddWidgetCollider(bx.gameObject);
		}
		
		BoxCollider[] boxes = go.GetComponentsInChildren<BoxCollider>();
		if (boxes != null) {
			foreach (BoxCollider box in boxes) {
				NGUITools.AddWidgetCollider(box.gameObject);
			}
		}
		if (panel != null) {
			go.BroadcastMessage("CreatePanel",SendMessageOptions.DontRequireReceiver);
			panel.Refresh();

		}
	}
	//Fin de funciones utilizadas
	#endregion
}
