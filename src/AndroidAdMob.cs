/*
 * Client creates the AndroidAdMobController singleton on first access and sets its editor testing
 * mode and fill rate from AndroidNativeSettings; later accesses return the cached instance.
 */
using UnityEngine;

public static class AndroidAdMob {


	private static GoogleMobileAdInterface _Client = null;
	//--------------------------------------
	// PUBLIC METHODS
	//--------------------------------------
	public static GoogleMobileAdInterface Client {
		get {
			if(_Client == null) {
				_Client = SA.Common.Pattern.Singleton<AndroidAdMobController>.Instance;

				_Client.InitEditorTesting(AndroidNativeSettings.Instance.Is_Ad_EditorTestingEnabled, AndroidNativeSettings.Instance.Ad_EditorFillRate);
			}

			return _Client;
		}



	}

}
