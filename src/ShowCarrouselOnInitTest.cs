/*
 * On start, finds a carousel view controller in the scene and asks it to show itself if it must
 * show on start. It logs whether the carousel was shown and when it closes.
 */
using UnityEngine;

/// <summary>
/// Test script for showing carrousel
/// </summary>
public class ShowCarrouselOnInitTest : MonoBehaviour
{
	#region Private fields

	private CarouselPromotionsViewController viewController;

	#endregion

	void Start()
	{
		viewController = FindObjectOfType<CarouselPromotionsViewController>();

		if (viewController != null)
		{
			viewController.ShowIfMustShowOnStart(
				delegate(bool shown) 
				{
					if (shown)
						Debug.Log("Carousel shown!");
					else
						Debug.Log("Carousel not shown!");
			 	}, 
				() =>
				{
					Debug.Log("Carousel closed!!!");
				}, 
				10.0f);
		}
	}
}
