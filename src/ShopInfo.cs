/*
 * Holds a shop item's position and new flag, and loads its model from Resources only on the first
 * read of Model, remembering that instance's starting scale and rotation.
 */
using UnityEngine;

[System.Serializable]
public class ShopInfo
{
	[SerializeField] private string modelResourcesPath;

	public int IndexInShop;
	public bool IsNew;

	private GameObject model;

	private Vector3 originalScale = Constants.VectorOne;
	private Vector3 originalRotation = Constants.VectorZero;

	public GameObject Model
	{
		get 
		{
			// UnityEngine.Object overloads ==, so a model destroyed elsewhere also counts as null
			// here; a fresh copy is then loaded and its scale and rotation are recorded again.
			if(model == null)
			{
				model = MonoBehaviour.Instantiate(Resources.Load<GameObject>(modelResourcesPath));
				originalScale = model.transform.localScale;
				originalRotation = model.transform.localEulerAngles;
			}

			return model;
		}
	}

	public void DisableModelIfInstantiated()
	{
		if(model != null)
		{
			model.SetActive(false);
		}
	}

	public void DestroyModelIfInstantiated()
	{
		if(model != null)
		{
			MonoBehaviour.Destroy(model);
			// Clearing the field makes the next Model read load and measure a new instance.
			model = null;
		}
	}

	public Vector3 OriginalScale
	{
		get { return originalScale; }
	}

	public Vector3 OriginalRotation
	{
		get { return originalRotation; }
	}
}
