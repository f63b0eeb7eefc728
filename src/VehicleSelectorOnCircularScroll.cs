/*
 * Drives the carousel for vehicles: carousel indexes are shop indexes, and each is resolved to a
 * VehicleData by a linear search on IndexInShop. When an element changes index its old model is
 * detached and the vehicle's model attached; when the selection changes, the name, the new badge
 * and the buy, select or selected widgets are updated, and OnVehicleSelected is raised with the
 * focused vehicle.
 */
using UnityEngine;
using System.Collections.Generic;
using Purchases;

public class VehicleSelectorOnCircularScroll : ShopItemSelectorOnCircularScroll
{
	public delegate void VehicleSelectedEventHandler(VehicleData vehicleInfo);
	/// <summary>
	/// Starting with an empty delegate lets the event be raised without a null check.
	/// </summary>
	public event VehicleSelectedEventHandler OnVehicleSelected = delegate { };

	VehicleData selectedVehicle;
	CircularScrollElement selectedElementInShop;

	public override int ElementsCount
	{
		get
		{
			return PurchasesManager.Instance.Vehicles.Length;
		}
	}

	public override int SelectedElementIndex
	{
		get
		{
			// The carousel counts in shop indexes, the saved selection is an array index.
			return PurchasesManager.Instance.Vehicles[GameData.LoadSelectPlayer()].ShopInfo.IndexInShop;
		}
	}

	public VehicleData SelectedVehicle
	{
		get
		{
			return selectedVehicle;
		}
	}

	void OnEnable()
	{
		PurchasesManager.Instance.LoadVehiclePrices();

		onScrollEnabled();
	}

	void OnDisable()
	{
		OnScrollDisabled();
	}

	public override void InitStartingElements(List<CircularScrollElement> elements)
	{
	}

	public override void OnSelectedElementChanged(CircularScrollElement selectedElement)
	{
		selectedVehicle = getVehicleAtShopIndex(selectedElement.Index);
		itemName.text = selectedVehicle.Name;

		if (selectedVehicle.IsUnlocked)
		{
			newItemSprite.SetActive(false);
			buyButtonReferences.HideButton();
			// Compares the data for the currently saved car against the focused vehicle to choose
			// between the select button and the selected widget.
			bool isSelected = PurchasesManager.Instance.Vehicles[ShopCharacter.Instance.GetSelectedCar()] == selectedVehicle;
			selectItemButton.gameObject.SetActive(!isSelected);

			itemSelectedWidget.gameObject.SetActive(isSelected);
		}
		else
		{
			newItemSprite.SetActive(selectedVehicle.ShopInfo.IsNew);
			selectItemButton.gameObject.SetActive(false);
			itemSelectedWidget.gameObject.SetActive(false);

			buyButtonReferences.SetPrice(selectedVehicle.Currency, selectedVehicle.PriceText);
		}

		// Raised after the widgets are updated, on every selection change, whether or not the
		// vehicle is unlocked.
		OnVehicleSelected(selectedVehicle);
	}

	public override void OnElementChangedIndex(CircularScrollElement element)
	{
		VehicleData vehicleData = getVehicleAtShopIndex(element.Index);
		GameObject itemModel = vehicleData.ShopInfo.Model;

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

		anchorItemModelToScrollElement(element, itemModel, vehicleData.ShopInfo.OriginalScale, vehicleData.ShopInfo.OriginalRotation);
	}

	VehicleData getVehicleAtShopIndex(int shopIndex)
	{
		int vehicleIndex = 0;
		// Stops at the first vehicle whose IndexInShop matches, and returns null when none
		// matches.
		while (vehicleIndex < PurchasesManager.Instance.Vehicles.Length && PurchasesManager.Instance.Vehicles[vehicleIndex].ShopInfo.IndexInShop != shopIndex)
		{
			vehicleIndex++;
		}

		if (vehicleIndex >= PurchasesManager.Instance.Vehicles.Length)
		{
			return null;
		}
		else
		{
			return PurchasesManager.Instance.Vehicles[vehicleIndex];
		}
	}

	public void BuyVehicle()
	{
		// Removing before adding keeps repeated presses from subscribing twice; the handler also
		// removes itself after the first unlock.
		PurchasesManager.Instance.OnVehicleUnlocked -= onVehicleUnlocked;
		PurchasesManager.Instance.OnVehicleUnlocked += onVehicleUnlocked;
		ShopCharacter.Instance.BuyCar(PurchasesManager.Instance.GetVehicleIndex(selectedVehicle.Id));
	}

	void onVehicleUnlocked()
	{
		onItemUnlocked(true);
		PurchasesManager.Instance.OnVehicleUnlocked -= onVehicleUnlocked;
	}

	public void SelectVehicle()
	{
		selectItem();
		// Passes the array index found by Id, not the shop index the carousel shows.
		ShopCharacter.Instance.BuyCar(PurchasesManager.Instance.GetVehicleIndex(selectedVehicle.Id));
	}
}
