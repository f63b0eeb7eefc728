/*
 * Describes a store pack: which vehicles and characters it unlocks, either listed ids or all of
 * them, and how many impulses, shields, multipliers, coins and bucks it grants. OnPackBought
 * grants the contents unless a non-consumable pack is already owned, then records the pack in
 * GameData; OnPackRestored routes through the same path. Item unlocks from a pack never save
 * per-item flags, so ownership rests on the pack flag. InitUnlock reapplies owned non-consumable
 * packs at startup, and OnRefund takes back items that were not also unlocked some other way.
 */
using UnityEngine;

namespace Purchases
{
    [System.Serializable]
    public class Pack
    {
        [SerializeField] private string id;
        /// <summary>
        /// Consumable packs skip the already-owned check and are not reapplied by InitUnlock.
        /// </summary>
        [SerializeField] private bool isConsumable;
        /// <summary>
        /// Passed as the source label to AddCoins and AddBills.
        /// </summary>
        [SerializeField] private string analyticsName;
        /// <summary>
        /// Key under which GameData stores this pack's owned flag; when empty, the flag is never
        /// saved or cleared, and InitUnlock does nothing.
        /// </summary>
        [SerializeField] private string gameDataId;
        [SerializeField] private string analyticsAffiliation;

        [SerializeField] private string[] vehicleIds;
        /// <summary>
        /// When true, vehicleIds is ignored and every vehicle in PurchasesManager is unlocked or
        /// refunded.
        /// </summary>
        [SerializeField] private bool unlockAllVehicles;
        [SerializeField] private string[] characterIds;
        [SerializeField] private bool unlockAllCharacters;

        [SerializeField] private int impulsesAmount;
        [SerializeField] private int shieldsAmount;
        [SerializeField] private int multipliersAmount;
        [SerializeField] private int coinsAmount;
        [SerializeField] private int bucksAmount;

        public string Id
        {
            get { return id; }
        }

        public bool IsConsumable
        {
            get { return isConsumable; }
        }

        public string GameDataId
        {
            get { return gameDataId; }
        }

        public int ImpulsesAmount
        {
            get { return impulsesAmount; }
        }

        public int ShieldsAmount
        {
            get { return shieldsAmount; }
        }

        public int MultipliersAmount
        {
            get { return multipliersAmount; }
        }

        public int CoinsAmount
        {
            get { return coinsAmount; }
        }

        public int BucksAmount
        {
            get { return bucksAmount; }
        }

        public string[] UnlockableCharactersId
        {
            get { return characterIds; }
        }

        public string[] UnlockableVehiclesId
        {
            get { return vehicleIds; }
        }

        public void OnPackBought(bool logAnalytics = true)
        {
            // A non-consumable pack that already counts as owned grants nothing again, not even
            // currency, but its owned flag is still saved below.
            if (!packAlreadyUnlocked())
            {
                unlockVehicles();
                unlockCharacters();

                ShopCharacter.Instance.AddImpulses(impulsesAmount);
                ShopCharacter.Instance.AddShields(shieldsAmount);
                ShopCharacter.Instance.AddFullMultiplys(multipliersAmount);

                ShopCharacter.Instance.AddCoins(coinsAmount, analyticsName);
                ShopCharacter.Instance.AddBills(bucksAmount, analyticsName);
            }

            // Saved even when the contents were skipped, so the pack stays marked as owned.
            if (!string.IsNullOrEmpty(GameDataId))
            {
                GameData.SavePackUnlocked(GameDataId, true);
            }
        }

        public void OnPackRestored()
        {
            OnPackBought(false);
        }

        /// <summary>
        /// Reapplies a saved non-consumable pack's items in memory; the unlock calls pass
        /// saveGameData false, so no per-item flags are written.
        /// </summary>
        public void InitUnlock()
        {
            if (!IsConsumable && !string.IsNullOrEmpty(GameDataId) && GameData.IsPackUnlocked(GameDataId))
            {
                unlockVehicles(false);
                unlockCharacters(false);
            }
        }

        /// <summary>
        /// Refunds the pack's items first, then clears its owned flag when it has a GameDataId.
        /// </summary>
        public void OnRefund()
        {
            refundVehicles();
            refundCharacters();

            if (!string.IsNullOrEmpty(GameDataId))
            {
                GameData.SavePackUnlocked(GameDataId, false);
            }
        }

        private void unlockVehicles(bool playSound = true)
        {
            if (unlockAllVehicles)
            {
                // UnlockAllVehicles unlocks every vehicle with saveGameData false, and false here
                // also turns off analytics.
                PurchasesManager.Instance.UnlockAllVehicles(false);
            }
            else
            {
                for (int i = 0; i < vehicleIds.Length; i++)
                {
                    // Unknown ids are ignored by PurchasesManager.UnlockVehicle; there is no
                    // analytics and no per-item save.
                    PurchasesManager.Instance.UnlockVehicle(vehicleIds[i], false, false);
                }
            }
        }

        private void unlockCharacters(bool playSound = true)
        {
            if (unlockAllCharacters)
            {
                PurchasesManager.Instance.UnlockAllCharacters(false);
            }
            else
            {
                for (int i = 0; i < characterIds.Length; i++)
                {
                    PurchasesManager.Instance.UnlockCharacter(characterIds[i], false, false);
                }
            }
        }

        private void refundVehicles()
        {
            if (unlockAllVehicles)
            {
                refundAllVehicles();
            }
            else
            {
                for (int i = 0; i < vehicleIds.Length; i++)
                {
                    int vehicleIndex = PurchasesManager.Instance.GetVehicleIndex(vehicleIds[i]);
                    // A vehicle keeps its unlock if its own saved flag is set, which pack unlocks
                    // never write, or if an all-vehicles pack is owned.
                    if (!GameData.LoadUnlockCar(vehicleIndex) && 
                        !GameData.IsPackUnlocked("AllPlayers") && !GameData.IsPackUnlocked("AllPlayersShop"))
                    {
                        PurchasesManager.Instance.RefundVehicle(vehicleIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the listed-id path, this checks only each vehicle's own saved flag, not the
        /// all-vehicles pack flags.
        /// </summary>
        private void refundAllVehicles()
        {
            for (int i = 0; i < PurchasesManager.Instance.Vehicles.Length; i++)
            {
                if (!GameData.LoadUnlockCar(i))
                {
                    PurchasesManager.Instance.RefundVehicle(i);
                }
            } 
        }

        private void refundCharacters()
        {
            if (unlockAllCharacters)
            {
                refundAllCharacters();
            }
            else
            {
                for (int i = 0; i < characterIds.Length; i++)
                {
                    int characterIndex = PurchasesManager.Instance.GetCharacterIndex(characterIds[i]);
                    // Same rule as for vehicles: a character keeps its unlock when its own skin
                    // flag or an all-skins pack says so.
                    if (!GameData.LoadUnlockSkin(characterIndex) &&
                        !GameData.IsPackUnlocked("AllSkins") && !GameData.IsPackUnlocked("AllSkinsShop"))
                    {
                        PurchasesManager.Instance.RefundCharacter(characterIndex);
                    }
                }
            }
        }

        private void refundAllCharacters()
        {
            for (int i = 0; i < PurchasesManager.Instance.Characters.Length; i++)
            {
                if (!GameData.LoadUnlockSkin(i))
                {
                    PurchasesManager.Instance.RefundCharacter(i);
                }
            }
        }

        /// <summary>
        /// A non-consumable pack counts as owned when its vehicles are already unlocked. With
        /// unlockAllVehicles set, ShopCharacter decides; otherwise each listed id is checked.
        /// Characters are not checked.
        /// </summary>
        private bool packAlreadyUnlocked()
        {
            if (IsConsumable)
                return false;

            if (unlockAllVehicles)
            {
                if (!ShopCharacter.Instance.AllPlayersUnlocked())
                {
                    return false;
                }
            }
            else
            {
                for (int i = 0; i < vehicleIds.Length; i++)
                {
                    if (!PurchasesManager.Instance.GetVehicleById(vehicleIds[i]).IsUnlocked)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
