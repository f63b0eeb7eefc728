/*
 * Makes a coin bag that drops from height 50 onto the track and pays coins when the player touches
 * it. Enable admits a drop only when enough race time has passed since the last one and stores the
 * new drop time in GameController. Otherwise it hides the bag through the base Disable. An
 * admitted bag waits for play and is raised to 50. Update then lowers it while it is less than 50
 * ahead of the player in z, showing particles and the falling sound below 15 and easing off in the
 * last 5 units.
 */
using UnityEngine;
using System.Collections;

public class VerticalCoins : ObstacleType {

	/// <summary>
	/// Coins granted on pickup, settable through Value.
	/// </summary>
	[SerializeField]
	private int itemValue;

	protected bool verticalMovingItem;
	/// <summary>
	/// Keeps the crash sound to one play per drop; UseVerticalMovingItem clears it.
	/// </summary>
	private bool verticalCrashSound = false;
	
	[SerializeField]
	protected int minimumDistanceFromPlayer = 50;

    public int Value {
        set {
            itemValue = value;
        }
    }
	
	private void Start() {
		base.Start();
		
		SetItemType();
	}
	
    protected override void SetItemType() {
        itemType = Item.TypeItem.Vertical_Coins;
    }
	
	protected override void Update() {
		base.Update();
		
		VerticalMovingItem();
	}
	

	public override void ItemGet(Controller controller) {
		// Only the exact player type collects; enemy controllers leave the bag untouched.
		if (controller.GetType() == typeof(Controller)) {
			// The text shows itemValue times the multiplier, doubled under coinsx2. For example,
			// value 10 with multiplier 2 and coinsx2 shows +40.
			int multiplyValue = GameController.Instance.coinMultiplyValue;
			if (GameController.Instance.coinsx2) {
				multiplyValue *= 2;
			}
			
			GUIController.Instance.TextAdd("COINS" + '\n' + "+" + (itemValue * multiplyValue), true);
			
			if (controller.particles != null) {
				controller.particles.EnableCoinBag(transform.position);
			}
			
			SoundManager.Instance.Stop("CoinsFalling");
			SoundManager.Instance.Play("GetCoinBag");
			
			GameAttribute.Instance.AddCoins(itemValue);
			
			if (controller.particles != null) {
				controller.particles.EnableCoin(transform.position);
			}
			
			HideObj();
		}
	}




	public override void Enable() {
		float lastDropTime;
		float minDropInterval;
		
		// Before verticalCoinsIniTime the test becomes raceTime > raceTime, which fails, so no bag
		// drops. After it, bags are spaced by more than verticalCoinsMinTime. For example, a last
		// drop at 30, a minimum of 20 and a raceTime of 55 give 25 > 20, so the bag is admitted.
		if (GameController.Instance.raceTime >= GameController.Instance.verticalCoinsIniTime) {
			lastDropTime = GameController.Instance.verticalCoinsTime;
			minDropInterval = GameController.Instance.verticalCoinsMinTime;
		} else {
			lastDropTime = 0;
			minDropInterval = GameController.Instance.raceTime;
		}

		if (GameController.Instance.raceTime - lastDropTime > minDropInterval) {
            base.Enable();
			
			foreach (Transform child in transform) {
				if (child.GetComponent<Renderer>() != null) {
					child.GetComponent<Renderer>().enabled = true;
				}
			}

			StartCoroutine(UseVerticalMovingItem());

            // The recorded time is the spacing reference for the next bag.
            GameController.Instance.verticalCoinsTime = GameController.Instance.raceTime;
		} else {
			base.Disable();
			
			foreach (Transform child in transform) {
				if (child.GetComponent<Renderer>() != null) {
					child.GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}

    public IEnumerator UseVerticalMovingItem() {
		float initialYPos = 50;
		
        while (!GameAttribute.gameAttribute.isPlaying) {
            if (Time.timeScale == 0f) {
                yield return new WaitForFixedUpdate();
            } else {
                yield return 0;
            }
        }

		transform.position = new Vector3(transform.position.x, initialYPos, transform.position.z);
		
		verticalMovingItem = true;
		verticalCrashSound = false;
    }

    public override void Disable() {
		// Unlike a rejected Enable, this skips the base Disable. It clears itemActive, ends the
		// fall, stops the falling sound and deactivates the object.
		itemActive = false;

		if (verticalMovingItem) {
			ResetVerticalMovingItem();
		}

		SoundManager.Instance.Stop("CoinsFalling");

		gameObject.SetActive(false);
	}

	private void VerticalMovingItem () {
		if (itemActive && verticalMovingItem) {
			float distance = 50f;
			
			if (!GameAttribute.gameAttribute.isPlaying) {
				ResetVerticalMovingItem();
			} else if (transform.position.y <= 0) {
				transform.position = new Vector3(transform.position.x, 0, transform.position.z);
				
				ResetVerticalMovingItem();
			} else if (transform.position.z - GameController.Instance.GetPlayerController().transform.position.z < distance) {
				float botYPos = 15;
				
				// Fall speed is speedMove plus the game speed, in units per second.
				Vector3 movement = Vector3.down * (speedMove + GameAttribute.gameAttribute.speed) * Time.deltaTime;
				
				if (transform.position.y <= botYPos) {
					// Below 15 the particles are set to ground height and shown; above 15 they are
					// hidden.
					for (int i = 0; i < particles.Length; i ++) {
						particles[i].transform.position = new Vector3(particles[i].transform.position.x, 0, particles[i].transform.position.z);
						particles[i].gameObject.SetActive(true);
					}
				} else {
					for (int i = 0; i < particles.Length; i ++) {
						particles[i].gameObject.SetActive(false);
					}
				}
				
				if (transform.position.y <= botYPos) {
					SoundManager.Instance.Play("CoinsFalling");
				}
				
				if (itemType == Item.TypeItem.Vertical_Coins) {
					float offsetPos = 5;
					
					if (transform.position.y <= offsetPos) {
						// In the last 5 units the step blends toward a fixed 0.1 per frame. For
						// example, at y 2.5 the weight is (5 - 2.5) / 5 = 0.5, halfway between the
						// speed-based step and 0.1.
						movement = Vector3.Lerp(movement, Vector3.down / 10.0f, ((offsetPos - transform.position.y) / offsetPos));
						
						if (!verticalCrashSound) {
							SoundManager.Instance.Play("CoinsFallingCrash");
							
							verticalCrashSound = true;
						}
					}
				}
				
				transform.Translate(movement);
			}
		} else if (verticalMovingItem) {
			ResetVerticalMovingItem();
		}
	}

	protected void ResetVerticalMovingItem () {
		verticalMovingItem = false;
	}

}
