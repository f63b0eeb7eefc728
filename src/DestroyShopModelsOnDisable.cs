/*
 * When this object is disabled, asks the shop entry of every vehicle and every character in
 * PurchasesManager to destroy its model if one has been created.
 */
using UnityEngine;

public class DestroyShopModelsOnDisable : MonoBehaviour {
	private void OnDisable() {
		for (int i = 0; i < Purchases.PurchasesManager.Instance.Vehicles.Length; i++) {
			Purchases.PurchasesManager.Instance.Vehicles[i].ShopInfo.DestroyModelIfInstantiated();
		}

		for (int i = 0; i < Purchases.PurchasesManager.Instance.Characters.Length; i++) {
			Purchases.PurchasesManager.Instance.Characters[i].ShopInfo.DestroyModelIfInstantiated();
		}
	}
}
