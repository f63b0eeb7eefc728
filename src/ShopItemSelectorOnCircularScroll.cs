/*
 * Holds the shop UI shared by the carousel item controllers: subclasses call onScrollEnabled and
 * OnScrollDisabled to subscribe and unsubscribe from the unlock-all banner's purchase result, and
 * use the helpers to place item models on elements and switch between the buy, select and selected
 * widgets. The left anchors of all three buttons depend on whether the banner is shown.
 */
using UnityEngine;
using Purchases;


public abstract class ShopItemSelectorOnCircularScroll : ScrollSelectorController
{
	[SerializeField]
	protected UIWidget itemSelectedWidget;

	[SerializeField]
	protected UIWidget selectItemButton;

	[SerializeField]
	protected BuyButtonGuiReferences buyButtonReferences;

	[SerializeField]
	protected UILabel itemName;

	[SerializeField]
	protected GameObject newItemSprite;

	[SerializeField]
	protected ShopBannerController unlockAllItemsController;

	protected void onScrollEnabled()
	{
		unlockAllItemsController.OnTransactionFinished += onUnlockAllItemsTransactionFinished;

		// With the banner shown, buttons start at the middle of their anchor target; without it
		// they start 30 units from its left edge.
		float relativeOffset = unlockAllItemsController.IsBannerAvailable() ? .5f : 0;
		int absoluteOffset = unlockAllItemsController.IsBannerAvailable() ? 0 : 30;
		setLeftAnchorsOfButtons(relativeOffset, absoluteOffset);
	}

	protected void OnScrollDisabled()
	{
		if (unlockAllItemsController != null)
		{
			unlockAllItemsController.OnTransactionFinished -= onUnlockAllItemsTransactionFinished;
		}
	}

	protected void anchorItemModelToScrollElement(CircularScrollElement element, GameObject model, Vector3 originalScale, Vector3 originalRotation)
	{
		model.SetActive(true);

		// Position is set before parenting so the model lands on the element in world space; scale
		// and rotation are then set relative to the element, so the carousel's element scaling
		// also scales the model.
		model.transform.position = element.transform.position;
		model.transform.parent = element.transform;
		model.transform.localScale = originalScale;
		model.transform.localEulerAngles = originalRotation;
	}

	protected void onItemUnlocked(bool isSelected)
	{
		buyButtonReferences.HideButton();
		selectItemButton.gameObject.SetActive(!isSelected);
		itemSelectedWidget.gameObject.SetActive(isSelected);
	}

	protected void selectItem()
	{
		selectItemButton.gameObject.SetActive(false);
		itemSelectedWidget.gameObject.SetActive(true);
	}

	protected void setLeftAnchorsOfButtons(float relativeAnchor, int absoluteAnchor)
	{
		buyButtonReferences.ButtonSpriteComponent.leftAnchor.relative = relativeAnchor;
		buyButtonReferences.ButtonSpriteComponent.leftAnchor.absolute = absoluteAnchor;
		selectItemButton.leftAnchor.relative = relativeAnchor;
		selectItemButton.leftAnchor.absolute = absoluteAnchor;
		itemSelectedWidget.leftAnchor.relative = relativeAnchor;
		itemSelectedWidget.leftAnchor.absolute = absoluteAnchor;
	}

	void onUnlockAllItemsTransactionFinished(bool purchased)
	{
		if (purchased)
		{
			// A successful purchase switches to the no-banner layout.
			setLeftAnchorsOfButtons(0, 30);
		}
	}
}
