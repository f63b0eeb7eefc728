/*
 * Each frame this polls the player's sprint and booster times and drains one UI bar for each, from
 * 1 down to 0. On the first frame a timer runs, it records the starting time and asks
 * PowerUpDisplayController for a top or bottom slot, based on whether the other timer is running.
 * It also sets the icons from the matching BoosterTimerElements entry and plays the spark and
 * scale tweens. When a time reaches zero, the bar is hidden and the other timer is moved to the
 * top slot. ChangeIcon chooses the entry that the booster bar uses the next time it starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BoosterTimerViewController : MonoBehaviour
{
	[Space(10)] public UISlider sprintBar;
	public UISprite sprintIcon;
	public UISprite sprintIconMultiplier;
	public GameObject sprintSpark;

	[Space(10)] public UISlider boosterBar;
	public UISprite boosterIcon;
	public UISprite boosterIconMultiplier;
	public GameObject boosterSpark;

	public BoosterTimerElements[] boosterTimerElements;
	/// <summary>
	/// This is built in Start from the inspector array. Dictionary.Add throws if two entries share
	/// a typeItem.
	/// </summary>
	private Dictionary<Item.TypeItem, BoosterTimerElements> boosterTimerElementsDictionary;
	private BoosterTimerElements currentBooster;

	private bool nitroEnable = false;
	/// <summary>
	/// This is the largest sprint time seen while the current sprint runs, and it is the divisor
	/// for the bar's fill.
	/// </summary>
	private float nitroTime = 0;
	private bool boosterEnabled = false;
	/// <summary>
	/// This is the largest booster time seen while the current booster runs, and it is the booster
	/// bar's divisor.
	/// </summary>
	private float boosterTime = 0;

	private static BoosterTimerViewController instance;

	public static BoosterTimerViewController Instance
	{
		get{ return instance; }
	}

	void Awake()
	{
		instance = this;
		// The spark tweens stay off until SetSpark restarts them.
		DisableTween (sprintSpark.GetComponent<TweenPosition> ());
		DisableTween (boosterSpark.GetComponent<TweenPosition> ());
	}

	void DisableTween(TweenPosition tween){
		tween.enabled = false;
	}

	void Start()
	{
		boosterTimerElementsDictionary = new Dictionary<Item.TypeItem, BoosterTimerElements>();
		for(int i = 0; i < boosterTimerElements.Length; i++)
		{
			boosterTimerElementsDictionary.Add(boosterTimerElements[i].typeItem, boosterTimerElements[i]);
		}
	}

	void Update()
	{
		UpdateNitro();
		UpdateBooster();
	}

	void UpdateNitro()
	{
		if (GameController.Instance.GetPlayerController () != null && GameController.Instance.GetPlayerController().IsSprintActive()) 
		{
			// If the sprint time rises mid-run, the divisor rises too, so the fill stays at or
			// below 1.
			if(GameController.Instance.GetPlayerController().sprintTime > nitroTime)
				nitroTime = GameController.instance.GetPlayerController().sprintTime;

			if(!nitroEnable)
			{
				// The booster time is still nonzero while a booster runs, so the nitro bar takes
				// the free slot.
				PowerUpDisplayController.Instance.SetNitroTimerPosition(boosterTime > 0f);
				nitroTime = GameController.instance.GetPlayerController().sprintTime;
				nitroEnable = true;
				// The indexer throws if no element is configured for ItemSprint.
				BoosterTimerElements sprint = boosterTimerElementsDictionary[Item.TypeItem.ItemSprint];
				SetSpark(sprint.spark, sprintSpark);
				sprintIcon.spriteName = sprint.iconName;
				sprintIconMultiplier.spriteName = sprint.multiplierIconName;
				sprintBar.value = 1;
				ShowItemBar(sprintBar.transform, sprintIcon);
			}
			else
			{
				// For example, with a starting time of 5 and 3 left, the bar shows 0.6.
				sprintBar.value = GameController.instance.GetPlayerController().sprintTime/nitroTime;
			}
		} 
		else if(nitroEnable)
		{
				nitroTime = 0;
				sprintBar.value = 0;
				nitroEnable = false;
				HideItemBar(sprintBar.transform, sprintIcon);
				// With nitro gone, the booster timer moves to the top slot.
				PowerUpDisplayController.Instance.SetBoosterTimerPosition(false);
		}
	}

	void UpdateBooster()
	{
		if (GameController.Instance.GetPlayerController () != null && GameController.Instance.GetPlayerController().boosterTime > 0.0f) 
		{
			if(GameController.Instance.GetPlayerController().boosterTime > boosterTime)
				boosterTime = GameController.instance.GetPlayerController().boosterTime;

			if(!boosterEnabled)
			{
				PowerUpDisplayController.Instance.SetBoosterTimerPosition(nitroTime > 0f);
				boosterTime = GameController.Instance.GetPlayerController().boosterTime;
				boosterEnabled = true;
				// This reads currentBooster, which is set only by ChangeIcon.
				SetSpark(currentBooster.spark, boosterSpark);
				boosterIcon.spriteName = currentBooster.iconName;
				boosterIconMultiplier.spriteName = currentBooster.multiplierIconName;
				boosterBar.value = 1;
				ShowItemBar(boosterBar.transform, boosterIcon);
			}
			else
			{
				// For example, a 10 s booster with 2.5 s left gives a fill of 0.25.
				boosterBar.value = GameController.Instance.GetPlayerController().boosterTime/boosterTime;
			}
		} 
		else if(boosterEnabled)
		{
				boosterTime = 0;
				boosterBar.value = 0;
				boosterEnabled = false;
				HideItemBar(boosterBar.transform, boosterIcon);
				// With the booster gone, the nitro timer moves to the top slot.
				PowerUpDisplayController.Instance.SetNitroTimerPosition(false);
		}
	}

	/// <summary>
	/// With a texture, this enables and skins the parent mask and replays the spark's slide from
	/// its start. With a null texture, it hides the spark and its mask.
	/// </summary>
	void SetSpark(Texture2D spark, GameObject sparkPosition)
	{
		if(spark != null)
		{
			sparkPosition.GetComponentInParent<SpriteMask>().enabled = true;
			sparkPosition.SetActive(true);
			sparkPosition.transform.parent.GetComponent<SpriteMask>().texture = spark;
			sparkPosition.GetComponent<TweenPosition>().ResetToBeginning();
			sparkPosition.GetComponent<TweenPosition>().PlayForward();
		}
		else
		{
			sparkPosition.GetComponentInParent<SpriteMask>().enabled = false;
			sparkPosition.SetActive(false);
		}
	}

	void ShowItemBar(Transform item, UISprite itemIcon)
	{
		// The icon's enabled state marks the bar as shown, so the show tween plays only on a
		// hidden-to-shown change.
		if (!itemIcon.enabled) 
		{
			foreach(Transform child in item.transform)
			{
				UISprite sprite = child.gameObject.GetComponent<UISprite>();
				if(sprite != null)
					sprite.enabled = true;
			}
			itemIcon.enabled = true;
			itemIcon.GetComponent<TweenScale>().ResetToBeginning();
			itemIcon.GetComponent<TweenScale>().PlayForward();	
		}
	}

	void HideItemBar(Transform item, UISprite itemIcon)
	{
		if (itemIcon.enabled) 
		{
			foreach(Transform child in item.transform)
			{
				UISprite sprite = child.gameObject.GetComponent<UISprite>();
				if(sprite != null)
					sprite.enabled = false;
			}	
			itemIcon.enabled = false;
		}
	}

	public void ChangeIcon (Item.TypeItem typeItem)
	{
		// If no entry has this type, TryGetValue sets currentBooster to null.
		boosterTimerElementsDictionary.TryGetValue(typeItem, out currentBooster);
	}

	/// <summary>
	/// This puts both sparks back at the start of their tween, hidden and unmasked.
	/// </summary>
	public void OpenPanelPlay()
	{
		sprintSpark.GetComponentInParent<SpriteMask>().enabled = false;
		sprintSpark.GetComponent<TweenPosition>().ResetToBeginning();
		sprintSpark.SetActive(false);
		boosterSpark.GetComponentInParent<SpriteMask>().enabled = false;
		boosterSpark.GetComponent<TweenPosition>().ResetToBeginning();
		boosterSpark.SetActive(false);
	}
	
	public void StartPlaying()
	{
		HideItemBar(boosterBar.transform, boosterIcon);
		HideItemBar(sprintBar.transform, sprintIcon);
	}

	[System.Serializable]
	public class BoosterTimerElements
	{
		public Item.TypeItem typeItem;
		public string iconName;
		public string multiplierIconName;
		public Texture2D spark;
	}
}
