/*
 * Returns the scene's CrossPromotionsGameObjectSingleton component. If none exists, it first
 * creates an unnamed, hidden game object carrying one, which survives scene loads.
 */
using UnityEngine;
using AlleTro;

public class CrossPromotionsGameObjectSingleton : MonoBehaviour 
{
	#region GameObject

    public static MonoBehaviour GetComponent()
	{
		CrossPromotionsGameObjectSingleton manager = FindObjectOfType<CrossPromotionsGameObjectSingleton>();

		if (manager == null)
		{
			GameObject managerObj = new GameObject(string.Empty);
			manager = managerObj.AddComponent<CrossPromotionsGameObjectSingleton>();
			managerObj.hideFlags = HideFlags.HideInHierarchy | HideFlags.DontSaveInBuild;
			DontDestroyOnLoad(manager);
			
		}

		return manager;
	}
	
	#endregion
}
