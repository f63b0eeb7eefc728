/*
 * Shows in-race power-up levels as rows of sprites for nitro, shield and score multiplier. The
 * rows are built once with the same layout as the shop rows, but drawn at the container's depth.
 * SetUpgradeLevels colors each row from the vehicle's levels and resets the use counters, taking
 * the nitro counter from GameController. Each Update call then marks the next sprite in its row as
 * used.
 */
using UnityEngine;
using Purchases; 

public class UpgradesPowerUpController : MonoBehaviour
{
	public Color unreachebleLevelColor;
	public Color usableLevelColor;
	public Color usedLevelColor;
	
	public UISprite spriteLevelPrefab;
	public float spriteSize;

	public UIWidget nitroLevelsContainer;
	public UIWidget shieldLevelsContainer;
	public UIWidget multiplierLevelsContainer;

	private UISprite[] nitroLevels;
	private UISprite[] shieldLevels;
	private UISprite[] multiplierLevels;

	private int nitroIndex;
	private int shieldIndex;
	private int multiplierIndex;

	void Start()
	{
		if(nitroLevels == null)
		{
			init();
		}
	}
	
	void OnEnable()
	{
		// Start and OnEnable both guard init, so the rows are built once, whichever of them runs
		// first.
		if(nitroLevels == null)
		{
			init();
		}
	}

	private void init()
	{
		nitroLevels = new UISprite[ShopCharacter.Instance.NitroMaxLevel];
		shieldLevels = new UISprite[ShopCharacter.Instance.ShieldMaxLevel];
		multiplierLevels = new UISprite[ShopCharacter.Instance.MultiplierMaxLevel];
		
		initLevels(ShopCharacter.Instance.NitroMaxLevel, nitroLevels, nitroLevelsContainer);
		initLevels(ShopCharacter.Instance.ShieldMaxLevel, shieldLevels, shieldLevelsContainer);
		initLevels(ShopCharacter.Instance.MultiplierMaxLevel, multiplierLevels, multiplierLevelsContainer);
	}

	private void initLevels(int maxLevel, UISprite[] levels, UIWidget levelsContainer)
	{
		float leftSpriteAnchor = 1f/(maxLevel*spriteSize + maxLevel + 1f); 
		for(int k = 0; k < maxLevel; k++)
		{
			levels[k] = Instantiate(spriteLevelPrefab);
			levels[k].transform.parent = levelsContainer.transform;
			// Gives each sprite the container's draw depth.
			levels[k].depth = levelsContainer.depth;
			levels[k].leftAnchor.Set(levelsContainer.transform, leftSpriteAnchor*(k+1) + leftSpriteAnchor*spriteSize*k, 0);
			levels[k].rightAnchor.Set(levelsContainer.transform, leftSpriteAnchor*(k+1) + leftSpriteAnchor*spriteSize*(k+1),0);
			levels[k].topAnchor.Set(levelsContainer.transform, 1, -6);
			levels[k].bottomAnchor.Set(levelsContainer.transform, 0, 4);
			levels[k].transform.localScale = Vector3.one;
		}
	}

	public void SetUpgradeLevels(VehicleData vehicleInfo)
	{
		shieldIndex = multiplierIndex = 0;
		// The nitro counter starts from GameController's raceTapTurbo, while shields and
		// multipliers start at zero.
		nitroIndex = GameController.Instance.raceTapTurbo;

		setUpgradeLevels(nitroLevels, vehicleInfo.NitroLevel, nitroIndex);
		setUpgradeLevels(shieldLevels, vehicleInfo.ShieldLevel);
		setUpgradeLevels(multiplierLevels, vehicleInfo.ScoreMultiplierLevel);
	}

	private void setUpgradeLevels(UISprite[] levels, int currentLevel, int index = 0)
	{
		// For example, with level 3 and index 1: sprite 0 is used, sprites 1 and 2 are usable, and
		// the rest are unreachable.
		for(int k = 0; k < levels.Length; k++)
		{
			if(k < index)
			{
				levels[k].color = usedLevelColor;
			}
			else if(k < currentLevel)
			{
				levels[k].color = usableLevelColor;
			}
			else
			{
				levels[k].color = unreachebleLevelColor;
			}
		}
	}
	
	public void UpdateNitroLevel()
	{
		// Each call marks one sprite and advances the counter, so calls must not outnumber the
		// sprites in the row, or the index runs past the array.
		nitroLevels[nitroIndex].color = usedLevelColor;
		nitroIndex++;
	}
	
	public void UpdateShieldLevel()
	{
		shieldLevels[shieldIndex].color = usedLevelColor;
		shieldIndex++;
	}
	
	public void UpdateMultiplierLevel()
	{
		multiplierLevels[multiplierIndex].color = usedLevelColor;
		multiplierIndex++;
	}
}
