/*
 * Keeps per-car upgrade level tables in step with the vehicle list, also in the editor. Each
 * Update copies each vehicle's Id into the matching cars entry and gives any empty nitro, shield
 * or multiplier table a copy of the generic one.
 */
using UnityEngine;

/// <summary>
/// All information about upgrade costs, upgrade levels and modifer
/// </summary>
[ExecuteInEditMode]
public class UpgradesCost : MonoBehaviour
{
    [System.Serializable]
    public class CarCost
    {
        public string analyticsId;
        public ShopCharacter.ItemData[] nitroLevels;
        public ShopCharacter.ItemData[] shieldLevels;
        public ShopCharacter.ItemData[] multiplierLevels;
    }

    public CarCost[] cars;
    public ShopCharacter.ItemData[] genericNitroLevels;
    public ShopCharacter.ItemData[] genericShieldLevels;
    public ShopCharacter.ItemData[] genericMultiplierLevels;

    void Update()
    {
        // cars needs at least as many entries as there are vehicles, or the indexing throws.
        for (int i = 0; i < Purchases.PurchasesManager.Instance.Vehicles.Length; i++)
        {
            cars[i].analyticsId = Purchases.PurchasesManager.Instance.Vehicles[i].Id;

            if (cars[i].nitroLevels.Length == 0)
            {
                // Clone gives the car its own array, filled once; a non-empty table is not
                // refilled when the generic one changes.
                cars[i].nitroLevels = (ShopCharacter.ItemData[])genericNitroLevels.Clone();
            }

            if (cars[i].shieldLevels.Length == 0)
            {
                cars[i].shieldLevels = (ShopCharacter.ItemData[])genericShieldLevels.Clone();
            }

            if (cars[i].multiplierLevels.Length == 0)
            {
                cars[i].multiplierLevels = (ShopCharacter.ItemData[])genericMultiplierLevels.Clone();
            }
        }
    }
}
