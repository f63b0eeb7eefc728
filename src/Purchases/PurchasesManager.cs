/*
 * A ScriptableObject asset holding the shop catalog: characters, vehicles and three pack lists. It
 * is loaded lazily from Resources as a singleton. It resolves ids to indexes by linear search and
 * routes unlocks and refunds by index to the matching CharacterData or VehicleData, raising
 * OnVehicleUnlocked or OnCharacterUnlocked after every single unlock. It also sets the no-ads and
 * double-coins flags on GameController and in saved data. It fills price labels from the store
 * bridge, falling back to defaults while the store is not ready.
 */
using UnityEngine;

namespace Purchases
{
    [CreateAssetMenu(fileName = "Purchases Manager", menuName = "Runner/Create Purchases Manager", order = 3)]
    public class PurchasesManager : ScriptableObject
    {
        /// <summary>
        /// Starts as an empty delegate so invoking it with no subscribers does not throw.
        /// </summary>
        public System.Action OnVehicleUnlocked = delegate { };
        public System.Action OnCharacterUnlocked = delegate { };

        [SerializeField] private CharacterData[] characters;
        [SerializeField] private VehicleData[] vehicles;
        [SerializeField] private Pack[] packs;
        [SerializeField] private Pack[] coinPacks;
        [SerializeField] private Pack[] buckPacks;

        public CharacterData[] Characters
        {
            get { return characters; }
        }

        public VehicleData[] Vehicles
        {
            get { return vehicles; }
        }

        public Pack[] Packs
        {
            get { return packs; }
        }

        public Pack[] CoinPacks
        {
            get { return coinPacks; }
        }

        public Pack[] BuckPacks
        {
            get { return buckPacks; }
        }

        /// <summary>
        /// Cached after the first load. If no asset named Purchases Manager is found in Resources,
        /// Instance returns null and retries the load on each access.
        /// </summary>
        private static PurchasesManager instance;
        public static PurchasesManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<PurchasesManager>("Purchases Manager");
                }

                return instance;
            }
        }

        public void UnlockCarBox(int index)
        {
            // The box flag and the unlock are both saved; the unlock is not logged.
            GameData.SaveUnlockCarBox(true, index);
            UnlockVehicle(index, false);
        }

        /// <summary>
        /// Mirrors UnlockCarBox for characters: saves the box flag, then unlocks and saves the
        /// character without analytics.
        /// </summary>
        public void UnlockSkinBox(int index)
        {
            GameData.SaveUnlockSkinBox(true, index);
            UnlockCharacter(index, false);
        }

        /// <summary>
        /// Each vehicle is unlocked with saveGameData false, so no per-vehicle flag is written;
        /// OnVehicleUnlocked fires once per vehicle.
        /// </summary>
        public void UnlockAllVehicles(bool logAnalytics = true)
        {
            for (int i = 0; i < vehicles.Length; i++)
            {
                UnlockVehicle(i, logAnalytics, false);
            }
        }

        /// <summary>
        /// An unknown id gives index -1 and is ignored without error.
        /// </summary>
        public void UnlockVehicle(string id, bool logAnalytics = true, bool saveGameData = true)
        {
            int index = GetVehicleIndex(id);
            if (index >= 0 && index < vehicles.Length)
            {
                UnlockVehicle(index, logAnalytics, saveGameData);
            }            
        }

        /// <summary>
        /// Linear search on Id; returns the first match, or null when none matches.
        /// </summary>
        public VehicleData GetVehicleById(string id)
        {
            var availableVehicle = 0;
            while (availableVehicle < Vehicles.Length && id != vehicles[availableVehicle].Id) availableVehicle++;
            return availableVehicle < vehicles.Length ? vehicles[availableVehicle] : null;
        }

        /// <summary>
        /// Example: with vehicle ids [a, b, c], "b" gives 1, while "z" runs past the end and gives
        /// -1.
        /// </summary>
        public int GetVehicleIndex(string vehicleId)
        {
            var vehicleIndex = 0;
            while (vehicleIndex < Vehicles.Length && vehicleId != vehicles[vehicleIndex].Id) vehicleIndex++;
          
            return vehicleIndex < vehicles.Length ? vehicleIndex: -1;
        }

        public CharacterData GetCharacterById(string id)
        {
            var availableCharacter = 0;
            while (availableCharacter < Characters.Length && id != characters[availableCharacter].Id) availableCharacter++;
            return availableCharacter < characters.Length ? characters[availableCharacter] : null;
        }

        public int GetCharacterIndex(string characterId)
        {
            var characterIndex = 0;
            while (characterIndex < Characters.Length && characterId != characters[characterIndex].Id) characterIndex++;

            return characterIndex < characters.Length ? characterIndex : -1;
        }

        /// <summary>
        /// Expects a valid index, as the id overload ensures. The event fires after the data
        /// change, so listeners see the new state.
        /// </summary>
        public void UnlockVehicle(int index, bool logAnalytics = true, bool saveGameData = true)
        {
            vehicles[index].Unlock(index, saveGameData, logAnalytics);
            OnVehicleUnlocked();
        }

        public void UnlockAllCharacters(bool logAnalytics = true)
        {
            for (int i = 0; i < characters.Length; i++)
            {
                UnlockCharacter(i, logAnalytics, false);
            }
        }

        public void UnlockCharacter(string id, bool logAnalytics = true, bool saveGameData = true)
        {
            int index = GetCharacterIndex(id);
            if (index >= 0 && index < characters.Length)
            {
                UnlockCharacter(index, logAnalytics, saveGameData);
            }
        }

        public void UnlockCharacter(int index, bool logAnalytics = true, bool saveGameData = true)
        {
            characters[index].Unlock(index, saveGameData, logAnalytics);
            OnCharacterUnlocked();
        }

        /// <summary>
        /// Refunds raise no event, unlike unlocks.
        /// </summary>
        public void RefundVehicle(int index)
        {
            vehicles[index].Refund(index);
        }

        public void RefundCharacter(int index)
        {
            characters[index].Refund(index);
        }

        /// <summary>
        /// Sets the runtime flag on GameController and persists it at once with SaveToDisk;
        /// RefundNoAds and the Coinsx2 pair follow the same pattern.
        /// </summary>
        public void BuyNoAds()
        {
            GameController.instance.noAds = true;
            GameData.SaveNoAds(true);
            GameData.SaveToDisk();
        }

        public void RefundNoAds()
        {
            GameController.instance.noAds = false;
            GameData.SaveNoAds(false);
            GameData.SaveToDisk();
        }

        public void BuyCoinsx2()
        {
            GameController.instance.coinsx2 = true;
            GameData.SaveCoinsx2(true);
            GameData.SaveToDisk();
        }

        public void RefundCoinsx2()
        {
            GameController.instance.coinsx2 = false;
            GameData.SaveCoinsx2(false);
            GameData.SaveToDisk();
        }

        /// <summary>
        /// Searches only packs, not coinPacks or buckPacks; returns null when no id matches.
        /// </summary>
        public Pack GetPackWithId(string id)
        {
            var availablePack = 0;
            while(availablePack < packs.Length && packs[availablePack].Id != id) availablePack++;
            return availablePack < packs.Length ? packs[availablePack] : null;
        }

        public void LoadVehiclePrices()
        {
            loadPurchasePrices(vehicles);
        }

        public void LoadCharacterPrices()
        {
            loadPurchasePrices(characters);
        }

        /// <summary>
        /// When the store is loaded and connected, real-money items get localized prices. Otherwise
        /// a store load is requested and real-money labels show BUY for now. Items in other
        /// currencies always show their numeric price.
        /// </summary>
        private void loadPurchasePrices(PurchaseInfo[] purchases)
        {
            if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected)
            {
                setPurchasesPriceText(purchases, false);
            }
            else
            {
                AlleTro.Bridge.loadStore();
                //Default text when it's unknown if the player is connected or not and the price return empty
                setPurchasesPriceText(purchases, true);
            }
        }

        private void setPurchasesPriceText(PurchaseInfo[] purchases, bool useDefaultPriceTextForRealMoneyPurchases)
        {
            for (int i = 0; i < purchases.Length; i++)
            {
                purchases[i].SetPriceText(useDefaultPriceTextForRealMoneyPurchases);
            }
        }
    }
}
