/*
 * Describes one purchasable vehicle: its prefab path, curved-shader materials, camera option, and
 * upgrade levels for nitro, shield and score multiplier with min and max bounds. Init loads the
 * unlock state and the three levels from GameData. Index 0 is always unlocked, and either
 * all-vehicles pack unlocks every vehicle. After an app update or a first load, saved levels are
 * clamped into range. The vehicle object is instantiated from Resources on first access, kept
 * inactive, and destroyed by InstantiateVehicleIf(false); unlock and refund write the saved car
 * flag.
 */
using UnityEngine;

namespace Purchases
{
    [System.Serializable]
    public class VehicleData : PurchaseInfo
    {
        [SerializeField] private string vehicleResourcesPath;
        [SerializeField] private string[] necessaryMaterialsOnCurvedShader;
        [SerializeField] private bool cameraNearer;
        /// <summary>
        /// Only each max gets the initializer 10; each min defaults to 0 unless set in the
        /// inspector.
        /// </summary>
        [SerializeField] private int nitroMinLevel, nitroMaxLevel = 10;
	    [SerializeField] private int shieldMinLevel, shieldMaxLevel = 10;
	    [SerializeField] private int scoreMultiplierMinLevel, scoreMultiplierMaxLevel = 10;

        private int nitroLevel;
        private int shieldLevel;
        private int scoreMultiplierLevel;
        private GameObject vehicleInstance;

        public bool CameraNearer
        {
            get { return cameraNearer; }
        }

        public int NitroLevel
        {
            get { return nitroLevel; }
        }

        public int ShieldLevel
        {
            get { return shieldLevel; }
        }

        public int ScoreMultiplierLevel
        {
            get { return scoreMultiplierLevel; }
        }

        public int NitroMaxLevel
        {
            get { return nitroMaxLevel; }
        }

        /// <summary>
        /// Increments the in-memory level; this method does no saving and no range check, as do the
        /// other two upgrades.
        /// </summary>
        public void UpgradeNitro()
        {
            ++nitroLevel;
        }

        public void UpgradeShield()
        {
            ++shieldLevel;
        }

        public void UpgradeScoreMultiplier()
        {
            ++scoreMultiplierLevel;
        }

        public int ShieldMaxLevel
        {
            get { return shieldMaxLevel; }
        }

        public int ScoreMultiplierMaxLevel
        {
            get { return scoreMultiplierMaxLevel; }
        }

        /// <summary>
        /// True activates the instance, creating it through Vehicle if needed. False destroys any
        /// existing instance, so the next access to Vehicle loads the prefab again.
        /// </summary>
        public void InstantiateVehicleIf(bool conditionMatchces)
        {
            if (conditionMatchces)
            {
                Vehicle.SetActive(true);
            }
            else if (vehicleInstance != null)
            {
                GameObject.Destroy(vehicleInstance);
                vehicleInstance = null;
            }
        }

        public GameObject Vehicle
        {
            get 
            {
                // Unity's overloaded == makes a destroyed object compare equal to null, so a
                // destroyed vehicle is recreated here.
                if (vehicleInstance == null)
                {
                    GameObject prefab = Resources.Load<GameObject>(vehicleResourcesPath);
                    vehicleInstance = GameObject.Instantiate(prefab);
                    // New instances start inactive; InstantiateVehicleIf(true) is what shows them.
                    vehicleInstance.SetActive(false);
                }
               
                return vehicleInstance; 
            }
        }

        public string[] NecessaryMaterialsOnCurvedShader
        {
            get { return necessaryMaterialsOnCurvedShader; }
        }

        public override void Init(int index)
        {
            if (index == 0)
            {
                GameData.SaveUnlockCar(true, index);
                GameData.SaveToDisk();
            }

            isUnLocked = GameData.LoadUnlockCar(index) || GameData.IsPackUnlocked("AllPlayers") || GameData.IsPackUnlocked("AllPlayersShop");
            // Si se actualizó la app o se borraron los datos se encierra el nivel para que no sea menor/mayor al mínimo/máximo permitido
            if (AppEventHandler.FirstTimeNewVersion() || GameData.IsFirstLoad())
            {
                // Example: a saved nitro level of 12 with max 10 is saved back as 10, and -1 with
                // min 0 becomes 0.
                GameData.SaveNitroLevel(encloseCurrentLevel(GameData.LoadNitroLevel(index), nitroMinLevel, nitroMaxLevel), index);
            }
            // Read back from GameData whether or not clamping ran, so the in-memory level matches
            // the saved one.
            nitroLevel = GameData.LoadNitroLevel(index);
            if (AppEventHandler.FirstTimeNewVersion() || GameData.IsFirstLoad())
            {
                GameData.SaveShieldLevel(encloseCurrentLevel(GameData.LoadShieldLevel(index), shieldMinLevel, shieldMaxLevel), index);
            }
            shieldLevel = GameData.LoadShieldLevel(index);
            if (AppEventHandler.FirstTimeNewVersion() || GameData.IsFirstLoad())
            {
                GameData.SaveMultScoreLevel(encloseCurrentLevel(GameData.LoadMultScoreLevel(index), scoreMultiplierMinLevel, scoreMultiplierMaxLevel), index);
            }
            scoreMultiplierLevel = GameData.LoadMultScoreLevel(index);
        }

        /// <summary>
        /// Clamps currentLevel into [minLevel, maxLevel]; for example 7 in [0, 5] returns 5, and 3
        /// stays 3.
        /// </summary>
        private int encloseCurrentLevel(int currentLevel, int minLevel, int maxLevel)
        {
            if (currentLevel < minLevel)
            {
                return minLevel;
            }
            else if (currentLevel > maxLevel)
            {
                return maxLevel;
            }
            else
            {
                return currentLevel;
            }            
        }

        protected override void unlock(int index, bool saveGameData, bool logAnalytics)
        {
            if (saveGameData)
            {
                GameData.SaveUnlockCar(true, index);
                GameData.SaveToDisk();
            }

            if (logAnalytics && currency != CurrencyType.RealMoney)
            {
                // Example: index 0 and id "t1" log pur_1_Dinos_t1 with the price and currency as
                // strings.
                AlleTro.Bridge.logEventGoogleAnalytics("pur_" + (index + 1) + "_Dinos_" + id, price.ToString(), currency.ToString(), null);
            }
        }

        /// <summary>
        /// Clears only the saved car flag; levels and any existing instance are left as they are.
        /// </summary>
        protected override void refund(int index)
        {
            GameData.SaveUnlockCar(false, index);
            GameData.SaveToDisk();
        }
    }
}
