/*
 * Drives the carousel for character skins: carousel indexes are shop indexes, and each is resolved
 * to a CharacterData by a linear search on IndexInShop. When an element changes index its old
 * model is detached and the character's model attached with its shop animation; when the selection
 * changes, the name, the new badge and the buy, select or selected widgets are updated.
 */
using UnityEngine;
using System.Collections.Generic;
using Purchases;

public class SkinSelectorOnCircularScroll : ShopItemSelectorOnCircularScroll
{
	[SerializeField]
	private GameObject characterSpotLight;

	private CharacterData selectedCharacter;

	public override int ElementsCount
	{
		get
		{
			return PurchasesManager.Instance.Characters.Length;
		}
	}

	public override int SelectedElementIndex
	{
		get
		{
			// The carousel counts in shop indexes, the saved selection is an array index.
			return PurchasesManager.Instance.Characters[GameData.LoadSelectSkin()].ShopInfo.IndexInShop;
		}
	}

	void OnEnable()
	{
		characterSpotLight.SetActive(true);
		PurchasesManager.Instance.LoadCharacterPrices();

		onScrollEnabled();
	}

	void OnDisable()
	{
		if (characterSpotLight != null)
		{
			characterSpotLight.SetActive(false);
		}

		OnScrollDisabled();
	}

	public override void InitStartingElements(List<CircularScrollElement> elements)
	{
		foreach (CircularScrollElement element in elements)
		{
			// A random normalized start time on every layer keeps the characters from animating in
			// step.
			element.gameObject.GetComponentInChildren<Animator>().Play("Shop", -1, Random.value);
		}
	}

	public override void OnSelectedElementChanged(CircularScrollElement selectedElement)
	{
		selectedCharacter = getCharacterAtShopIndex(selectedElement.Index);
		itemName.text = selectedCharacter.Name;

		if (selectedCharacter.IsUnlocked)
		{
			newItemSprite.SetActive(false);
			buyButtonReferences.HideButton();
			// Compares the data for the currently saved skin against the focused character to
			// choose between the select button and the selected widget.
			bool isSelected = PurchasesManager.Instance.Characters[ShopCharacter.Instance.GetSelectedSkin()] == selectedCharacter;
			selectItemButton.gameObject.SetActive(!isSelected);

			itemSelectedWidget.gameObject.SetActive(isSelected);
		}
		else
		{
			newItemSprite.SetActive(selectedCharacter.ShopInfo.IsNew);
			selectItemButton.gameObject.SetActive(false);
			itemSelectedWidget.gameObject.SetActive(false);

			buyButtonReferences.SetPrice(selectedCharacter.Currency, selectedCharacter.PriceText);
		}

	}

	public override void OnElementChangedIndex(CircularScrollElement element)
	{
		CharacterData characterData = getCharacterAtShopIndex(element.Index);
		print(characterData != null ? "true" : "false");
		print(characterData.ShopInfo.Model != null ? "true" : "false");
		GameObject itemModel = characterData.ShopInfo.Model;

		//detach any older model
		foreach (Transform child in element.transform)
		{
			// The child named "Pedestal" stays; every other child is deactivated and unparented.
			if (child.name != "Pedestal")
			{
				child.gameObject.SetActive(false);
				child.parent = null;
			}
		}

		anchorItemModelToScrollElement(element, itemModel, characterData.ShopInfo.OriginalScale, characterData.ShopInfo.OriginalRotation);
		itemModel.GetComponentInChildren<Animator>().Play("Shop", -1, Random.value);
	}

	CharacterData getCharacterAtShopIndex(int shopIndex)
	{
		int characterIndex = 0;
		// Stops at the first character whose IndexInShop matches, and returns null when none
		// matches.
		while (characterIndex < PurchasesManager.Instance.Characters.Length && PurchasesManager.Instance.Characters[characterIndex].ShopInfo.IndexInShop != shopIndex)
		{
			characterIndex++;
		}

		if (characterIndex >= PurchasesManager.Instance.Characters.Length)
		{
			return null;
		}
		else
		{
			return PurchasesManager.Instance.Characters[characterIndex];
		}
	}

	public void BuyCharacter()
	{
		// Removing before adding keeps repeated presses from subscribing twice; the handler also
		// removes itself after the first unlock.
		PurchasesManager.Instance.OnCharacterUnlocked -= onCharacterUnlocked;
		PurchasesManager.Instance.OnCharacterUnlocked += onCharacterUnlocked;
		ShopCharacter.Instance.BuySkin(PurchasesManager.Instance.GetCharacterIndex(selectedCharacter.Id));
	}

	void onCharacterUnlocked()
	{
		onItemUnlocked(true);
		PurchasesManager.Instance.OnCharacterUnlocked -= onCharacterUnlocked;
	}

	public void SelectCharacter()
	{
		selectItem();
		// Passes the array index found by Id, not the shop index the carousel shows.
		ShopCharacter.Instance.BuySkin(PurchasesManager.Instance.GetCharacterIndex(selectedCharacter.Id));
	}
}
