/*
 * This shows the impulse and shield counts from GameController and stacks them, and the nitro and
 * booster timers, into two slots each. Start copies the anchors set on each widget into slot
 * records, and later moves just reassign those records' anchors to the widgets. Awake publishes
 * the static Instance that BoosterTimerViewController calls.
 */
using UnityEngine;

public class PowerUpDisplayController : MonoBehaviour
{
	[Space(10)] public UIWidget powerUpImpulse;
	public UILabel powerUpImpulseAmount;
	public UIWidget powerUpShield;
	public UILabel powerUpShieldAmount;

	[Space(10)] public UIWidget nitroTimer;
	public UIWidget boosterTimer;

	/// <summary>
	/// A slot is the top and bottom anchor pair that a widget is pinned to.
	/// </summary>
	public class PowerUpDisplayPosition
	{
		public UIRect.AnchorPoint topAnchor;
		public UIRect.AnchorPoint bottomAnchor;

		public PowerUpDisplayPosition(UIRect.AnchorPoint topAnchor, UIRect.AnchorPoint bottomAnchor)
		{
			this.topAnchor = topAnchor;
			this.bottomAnchor = bottomAnchor;
		}
	}
	
	/// <summary>
	/// These are captured in Start from the starting layout, so the set methods need Start to have
	/// run.
	/// </summary>
	private PowerUpDisplayPosition powerUpTopAnchor;
	private PowerUpDisplayPosition powerUpBottomAnchor;
	private PowerUpDisplayPosition boosterTimerTopAnchor;
	private PowerUpDisplayPosition boosterTimerBottomAnchor;
	private static PowerUpDisplayController instance;

	public static PowerUpDisplayController Instance
	{
		get{ return instance; }
	}

	void Awake()
	{
		instance = this;
	}
	
	void Start()
	{
		powerUpTopAnchor = new PowerUpDisplayPosition(powerUpImpulse.topAnchor, powerUpImpulse.bottomAnchor);
		powerUpBottomAnchor = new PowerUpDisplayPosition(powerUpShield.topAnchor, powerUpShield.bottomAnchor);
		boosterTimerTopAnchor = new PowerUpDisplayPosition(nitroTimer.topAnchor, nitroTimer.bottomAnchor);
		boosterTimerBottomAnchor = new PowerUpDisplayPosition(boosterTimer.topAnchor, boosterTimer.bottomAnchor);
	}
	
	public void HighlightPowerUp(UIWidget powerUp)
	{
		powerUp.GetComponent<TweenScale>().enabled = true;
		GUIController.Instance.PlayTween(powerUp.GetComponent<TweenScale>());
	}
	
	public void UpdatePowerUpImpulse()
	{
		// A positive count shows the widget, replays its scale pulse and writes the number. Zero
		// or less hides it.
		if(GameController.Instance.raceTapTurbo > 0)
		{
			EnablePowerUpImpulse();
			HighlightPowerUp(powerUpImpulse);
			powerUpImpulseAmount.text = GameController.Instance.raceTapTurbo.ToString();
		}
		else
		{
			DisablePowerUp(powerUpImpulse);
		}
	}
	
	public void UpdatePowerUpShield()
	{
		if(GameController.Instance.raceShieldHits > 0)
		{
			EnablePowerUpShield();
			HighlightPowerUp(powerUpShield);
			powerUpShieldAmount.text = GameController.Instance.raceShieldHits.ToString();
		}
		else
		{
			DisablePowerUp(powerUpShield);
		}
	}
	
	public void EnablePowerUpImpulse()
	{
		powerUpImpulse.gameObject.SetActive(true);
	}
	
	public void EnablePowerUpShield()
	{
		powerUpShield.gameObject.SetActive(true);
		// The shield takes the top slot when the impulse is hidden. activeInHierarchy is also
		// false if a parent is inactive.
		if(!powerUpImpulse.gameObject.activeInHierarchy)	
		{
			SetPowerUpInPosition(powerUpShield, powerUpTopAnchor);
		}
		else //other active, it instances here
		{
			SetPowerUpInPosition(powerUpShield, powerUpBottomAnchor);
		}
	}

	public void DisablePowerUp(UIWidget powerUp)
	{
		powerUp.gameObject.SetActive(false);
	}
	
	public void UpdatePowerUps()
	{
		// Impulse goes first, so the shield's slot check sees the impulse's new visibility.
		UpdatePowerUpImpulse();
		UpdatePowerUpShield();
	}
	
	public void SetNitroTimerPosition(bool isOtherActive)
	{
		if(!isOtherActive)
		{
			SetPowerUpInPosition(nitroTimer, boosterTimerTopAnchor);
		}
		else
		{
			// The slot methods assign the stored anchor objects themselves, so this check finds a
			// booster timer placed in the top slot and gives nitro the other slot.
			if(boosterTimer.topAnchor == boosterTimerTopAnchor.topAnchor)
			{
				SetPowerUpInPosition(nitroTimer, boosterTimerBottomAnchor);
			}
			else
			{
				SetPowerUpInPosition(nitroTimer, boosterTimerTopAnchor);
			}
		}
	}
	
	public void SetBoosterTimerPosition(bool isOtherActive)
	{
		if(!isOtherActive)
		{
			SetPowerUpInPosition(boosterTimer, boosterTimerTopAnchor);
		}
		else
		{
			// This mirrors SetNitroTimerPosition: the booster takes whichever slot the nitro timer
			// is not in.
			if(nitroTimer.topAnchor == boosterTimerTopAnchor.topAnchor)
			{
				SetPowerUpInPosition(boosterTimer, boosterTimerBottomAnchor);
			}
			else
			{
				SetPowerUpInPosition(boosterTimer, boosterTimerTopAnchor);
			}
		}
	}
	
	/// <summary>
	/// Widgets placed in the same slot share the same anchor objects.
	/// </summary>
	private void SetPowerUpInPosition(UIWidget widget, PowerUpDisplayPosition position)
	{
		widget.topAnchor = position.topAnchor;
		widget.bottomAnchor = position.bottomAnchor;
	}
}
