/*
 * Shows one icon promotion at a time on an NGUI texture and opens its store page when clicked.
 * After initialization it requests IconPromotion promotions. On the first load it shuffles the
 * list and sorts it by order, then keeps it in static fields that later loads and instances reuse.
 * ChangeCrossPromotion moves a shared index cyclically and redraws the icon on the latest
 * Instance.
 */
using AlleTro;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// View controller for the icon promotions client
/// </summary>
public class IconPromotionsViewController : CrossPromotionsViewController
{
	#region Singleton

	/// <summary>
	/// Assigned in Awake, so it refers to the most recently awakened instance.
	/// </summary>
	public static IconPromotionsViewController Instance;

	#endregion

	#region Inspector

	[SerializeField] public GameObject crossPromotion;

	public UITexture iconCrossPromotion;

	#endregion

	#region Private fields

	private static List<IconPromotion> iconPromotions;
	private static int iconCrossPromotionIndex = 0;
	public const string PROMOTION_TYPE = "IconPromotion";

	#endregion

	#region NGUI methods

	void Awake()
	{
		Instance = this;
	}

	#endregion

	#region PromotionManager Implementation

	protected override void NotifyInitialized()
	{
		DisableCrossPromotion();
		GetPromotions(PROMOTION_TYPE);
	}

	protected override void NotifyLoadedPromotions(Promotions promotions)
	{
		DisableCrossPromotion();

		// The list is filled once per process; later notifications ignore their argument and
		// redisplay the cached list.
		if (iconPromotions == null)
		{
			if (promotions != null && promotions.IsValidPromotion<IconPromotion>())
			{
				iconPromotions = promotions.GetPromotionList<IconPromotion>();
			}

			if (iconPromotions != null)
			{
				// Fisher–Yates shuffle. Random.Range with int bounds excludes the upper one, so
				// randomIndex lies in [i, Count-1]. Promotions sharing an order value are thus not
				// tied to their stored sequence after the sort.
				for (int i = 0; i < iconPromotions.Count; i++)
				{
					IconPromotion temp = iconPromotions[i];
					int randomIndex = Random.Range(i, iconPromotions.Count);
					iconPromotions[i] = iconPromotions[randomIndex];
					iconPromotions[randomIndex] = temp;
				}
				
				iconPromotions.Sort(delegate(IconPromotion iPromo1, IconPromotion iPromo2)
				                    {
					return iPromo1.order.CompareTo(iPromo2.order);
				});

				SetCrossPromotionIcon();
			}
		}
		else
		{
			SetCrossPromotionIcon();
		}

	}

	private void SetCrossPromotionIcon()
	{
		// With an empty list the texture is left unchanged, and EnableCrossPromotion hides the
		// object.
		if (iconPromotions.Count > 0)
		{
			this.iconCrossPromotion.mainTexture = iconPromotions[iconCrossPromotionIndex].icon;
		}


		EnableCrossPromotion();
	}

	private void EnableCrossPromotion()
	{
		this.crossPromotion.SetActive(iconPromotions != null && iconPromotions.Count > 0);
	}

	public void DisableCrossPromotion()
	{
		this.crossPromotion.SetActive(false);
	}

	public bool IsCrossPromotionEnabled()
	{
		return this.crossPromotion.activeSelf;
	}

	public static void ChangeCrossPromotion()
	{
		if (iconPromotions != null && iconPromotions.Count > 0)
		{
			// Example: with 3 promotions the index runs 0, 1, 2, 0.
			iconCrossPromotionIndex = (iconCrossPromotionIndex + 1) % iconPromotions.Count;

			//Set texture to target position if it exists.
			if (Instance != null)
			{
				Instance.SetCrossPromotionIcon();
			}
		}
	}

	#endregion

	#region Exposed methods

	public void OnClick()
	{
		// The reported order is the 1-based position in the sorted list, not the promotion's order
		// field.
		CrossPromotionsExternal.OpenIconPromotionGame(iconPromotions[iconCrossPromotionIndex].title, iconCrossPromotionIndex + 1, iconPromotions[iconCrossPromotionIndex].url);
	}
	#endregion
}
