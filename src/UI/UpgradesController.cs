/*
 * Shows, for the vehicle chosen on the circular scroll, a row of level sprites for nitro, shield
 * and score multiplier, plus a buy button for each next level. init builds the rows once, sized by
 * ShopCharacter's global maximum levels, and subscribes to vehicle selection. Enabling also
 * listens for vehicle unlocks until disabled, and redraws the current selection. A locked vehicle
 * slides the upgrades panel out; an unlocked one slides it in with current prices.
 */
using UnityEngine;
using Purchases;

namespace UI
{
	public class UpgradesController : MonoBehaviour
	{
		public Color unreachebleLevelColor;
		public Color lockedLevelColor;
		public Color unlockedLevelColor;
		
		public UISprite spriteLevelPrefab;
		public float spriteSize;
		
		public UIWidget nitroLevelsContainer;
		public UIWidget shieldLevelsContainer;
		public UIWidget multiplierLevelsContainer;
		
		private UISprite[] nitroLevels;
		private UISprite[] shieldLevels;
		private UISprite[] multiplierLevels;

		public BuyButtonGuiReferences buyNitroUpgradeReferences;
		public BuyButtonGuiReferences buyShieldUpgradeReferences;
		public BuyButtonGuiReferences buyMultiplierUpgradeReferences;

		public string maxLevelPriceText;

		public TweenPosition upgradesTweener;

		private VehicleData selectedVehicleInfo;
		
		void Start()
		{
			// OnEnable runs before Start, so init normally happens there; the null check keeps
			// init and its event subscription to a single run.
			if(nitroLevels == null)
			{
				init();
			}
		}
		
		private void init()
		{
			GetComponent<VehicleSelectorOnCircularScroll>().OnVehicleSelected += onVehicleSelected;

			nitroLevels = new UISprite[ShopCharacter.Instance.NitroMaxLevel];
			shieldLevels = new UISprite[ShopCharacter.Instance.ShieldMaxLevel];
			multiplierLevels = new UISprite[ShopCharacter.Instance.MultiplierMaxLevel];
			
			initLevels(ShopCharacter.Instance.NitroMaxLevel, nitroLevels, nitroLevelsContainer);
			initLevels(ShopCharacter.Instance.ShieldMaxLevel, shieldLevels, shieldLevelsContainer);
			initLevels(ShopCharacter.Instance.MultiplierMaxLevel, multiplierLevels, multiplierLevelsContainer);
		}

		private void initLevels(int maxLevel, UISprite[] levels, UIWidget levelsContainer)
		{
			// The row is split into maxLevel sprites of spriteSize units and maxLevel + 1 gaps of
			// one unit, and this value is one unit as a fraction of the width. For example,
			// maxLevel 3 and spriteSize 2 give 0.1, so the sprites span 0.1 to 0.3, 0.4 to 0.6,
			// and 0.7 to 0.9.
			float leftSpriteAnchor = 1f/(maxLevel*spriteSize + maxLevel + 1f); 
			for(int k = 0; k < maxLevel; k++)
			{
				levels[k] = Instantiate(spriteLevelPrefab);
				levels[k].transform.parent = levelsContainer.transform;
				levels[k].leftAnchor.Set(levelsContainer.transform, leftSpriteAnchor*(k+1) + leftSpriteAnchor*spriteSize*k, 0);
				levels[k].rightAnchor.Set(levelsContainer.transform, leftSpriteAnchor*(k+1) + leftSpriteAnchor*spriteSize*(k+1),0);
				// Top and bottom follow the container's height, inset by 6 pixels at the top and 4
				// at the bottom.
				levels[k].topAnchor.Set(levelsContainer.transform, 1, -6);
				levels[k].bottomAnchor.Set(levelsContainer.transform, 0, 4);
				levels[k].transform.localScale = Constants.VectorOne;
            }
        }

		private void OnEnable()
		{
			if(nitroLevels == null)
			{
				init();
			}

			PurchasesManager.Instance.OnVehicleUnlocked += onVehicleUnlocked;
			
			VehicleData vehicleInfo = GetComponent<VehicleSelectorOnCircularScroll>().SelectedVehicle;

			if(vehicleInfo != null)
			{
				onVehicleSelected(vehicleInfo);
			}
		}

		private void OnDisable()
		{
			// The null check covers a disable that happens when the purchases manager no longer
			// exists.
			if(PurchasesManager.Instance != null)
			{
				PurchasesManager.Instance.OnVehicleUnlocked -= onVehicleUnlocked;
			}
		}

	    private void onVehicleSelected(VehicleData vehicleInfo)
	    {
			selectedVehicleInfo = vehicleInfo;

			setUpgradeLevels(vehicleInfo);

			if(vehicleInfo.IsUnlocked)
			{
				upgradesTweener.PlayForward();
				updateBuyUpgradeButtons(vehicleInfo);
			}
			else
			{
				upgradesTweener.PlayReverse();
			}
		}
		
		private void setUpgradeLevels(VehicleData vehicleInfo)
		{
			setUpgradeLevels(nitroLevels, vehicleInfo.NitroLevel, vehicleInfo.NitroMaxLevel);
			setUpgradeLevels(shieldLevels, vehicleInfo.ShieldLevel, vehicleInfo.ShieldMaxLevel);
			setUpgradeLevels(multiplierLevels, vehicleInfo.ScoreMultiplierLevel, vehicleInfo.ScoreMultiplierMaxLevel);
		}

		private void setUpgradeLevels(UISprite[] levels, int currentLevel, int maximumLevel)
		{
			// Rows are sized by the global maximum, so a vehicle with a lower cap shows its extra
			// sprites as unreachable. For example, with 5 sprites, a vehicle maximum of 4 and
			// level 2: sprites 0 and 1 are unlocked, 2 and 3 are locked, and 4 is unreachable.
			for(int k = 0; k < levels.Length; k++)
			{
				if(k < currentLevel)
				{
					levels[k].color = unlockedLevelColor;
				}
				else if(k < maximumLevel)
				{
					levels[k].color = lockedLevelColor;
				}
				else
				{
					levels[k].color = unreachebleLevelColor;
				}
			}
		}
		
		private void updateBuyUpgradeButtons(VehicleData vehicleInfo)
		{			
			// Price lists are indexed by the current level, so the entry at that index is the cost
			// of the next level: level 2 shows the price at index 2. At the cap the button is
			// disabled and shows maxLevelPriceText.
			if(vehicleInfo.NitroLevel < vehicleInfo.NitroMaxLevel)
			{
				buyNitroUpgradeReferences.SetPrice(ShopCharacter.Instance.nitroLevels[vehicleInfo.NitroLevel]);
			}
			else
			{
				buyNitroUpgradeReferences.DisableButton(maxLevelPriceText);
			}
			
			if(vehicleInfo.ShieldLevel < vehicleInfo.ShieldMaxLevel)
			{
				buyShieldUpgradeReferences.SetPrice(ShopCharacter.Instance.shieldLevels[vehicleInfo.ShieldLevel]);
			}
			else
			{
				buyShieldUpgradeReferences.DisableButton(maxLevelPriceText);
			}
			
			if(vehicleInfo.ScoreMultiplierLevel < vehicleInfo.ScoreMultiplierMaxLevel)
			{
				buyMultiplierUpgradeReferences.SetPrice(ShopCharacter.Instance.multScoreLevels[vehicleInfo.ScoreMultiplierLevel]);
			}
			else
			{
				buyMultiplierUpgradeReferences.DisableButton(maxLevelPriceText);
			}
		}
		
		public void BuyNitroUpgrade()	
		{
			if(ShopCharacter.Instance.UpgradeNitro(PurchasesManager.Instance.GetVehicleIndex(selectedVehicleInfo.Id))) 
			{
				// Colors the sprite at the level read after the upgrade, minus one, which is the
				// newest reached level; this expects a successful upgrade to have raised the level
				// on selectedVehicleInfo.
				nitroLevels[selectedVehicleInfo.NitroLevel - 1].color = unlockedLevelColor;
				updateBuyUpgradeButtons(selectedVehicleInfo);
			}
		}
		
		public void BuyShieldUpgrade() 
		{
			if(ShopCharacter.Instance.UpgradeShield(PurchasesManager.Instance.GetVehicleIndex(selectedVehicleInfo.Id))) 
			{
				shieldLevels[selectedVehicleInfo.ShieldLevel - 1].color = unlockedLevelColor;
				updateBuyUpgradeButtons(selectedVehicleInfo);
			}
		}
		
		public void BuyMultiplierUpgrade() 
		{
			if(ShopCharacter.Instance.UpgradeMultScore(PurchasesManager.Instance.GetVehicleIndex(selectedVehicleInfo.Id))) 
			{
				multiplierLevels[selectedVehicleInfo.ScoreMultiplierLevel - 1].color = unlockedLevelColor;
				updateBuyUpgradeButtons(selectedVehicleInfo);
			}
		}

		private void onVehicleUnlocked()
		{
			if(selectedVehicleInfo != null)
			{
				// An unlock redraws the current selection and slides the panel in, since the panel
				// was slid out while the vehicle was locked.
				upgradesTweener.PlayForward();
				setUpgradeLevels(selectedVehicleInfo);
				updateBuyUpgradeButtons(selectedVehicleInfo);
			}
		}
	}
}
