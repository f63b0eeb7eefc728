/*
 * Runs a limited-time offer clock stored in PlayerPrefs under OfferTime as a start time in
 * seconds. The clock starts on the first enable after at least two records. The offer counts as
 * expired once offerTimeInHours have passed, or if the clock never started. While the offer is
 * live, FixedUpdate shows the remaining time as HH:MM:SS, and enabling may pop up the banner.
 */
using UnityEngine;

public class TimerOfferController : MonoBehaviour
{
	[SerializeField] private ShopBannerController offerPopUp;
	[SerializeField] private int racesBetweenOfferPopUps;
	[SerializeField] private int offerTimeInHours;
	[SerializeField] private UILabel timerLabel;
	
	private bool popUpShown = false;
	
	void OnEnable()
	{
		// A stored -1 means the clock never started; starting it also resets the Races counter, so
		// pop-up spacing counts from here.
		if(GameData.RecordsDone >= 2 && PlayerPrefs.GetInt("OfferTime",-1) < 0)
		{
			PlayerPrefs.SetInt("Races",0);
			PlayerPrefs.SetInt("OfferTime", (int)AlleTro.Bridge.secondsFromUnixStartUntillNow());
			PlayerPrefs.Save();
		}
		
		offerPopUp.ForceDisableIf(OfferHasExpired() || !offerPopUp.IsBannerAvailable());
		timerLabel.gameObject.SetActive(!OfferHasExpired() && offerPopUp.IsBannerAvailable());
		
		if(!OfferHasExpired() && offerPopUp.IsBannerAvailable() && shouldShowOffer())
		{
			offerPopUp.OnShowBannerButtonClicked();
		}
	}

	void FixedUpdate()
	{
		if(!OfferHasExpired() && offerPopUp.IsBannerAvailable()) 
		{
			int offerTime  = PlayerPrefs.GetInt ("OfferTime", -1);

			// For example, with a start of 1000, 24 hours and a current time of 80000: 87400 -
			// 80000 = 7400 seconds, which gives 2 hours, 3 minutes and 20 seconds and the text
			// 02:03:20.
			int secondsUntillOfferExpires = (int)(offerTime + (offerTimeInHours*3600) - AlleTro.Bridge.secondsFromUnixStartUntillNow());
			int hours = secondsUntillOfferExpires/3600;
			secondsUntillOfferExpires -= hours * 3600;
			int minutes = secondsUntillOfferExpires/60;
			secondsUntillOfferExpires -= minutes * 60;
			
			timerLabel.text = formatedStringOf(hours) + ":" + formatedStringOf(minutes) + ":" + formatedStringOf(secondsUntillOfferExpires);
		}
		else
		{
			timerLabel.gameObject.SetActive(false);
		}
	}
	
	private bool shouldShowOffer()
	{
		// racesBetweenOfferPopUps must be non-zero. The popUpShown latch shows the pop-up once per
		// multiple: with a spacing of 3, Races 0 shows it on the first enable only, Races 1 resets
		// the latch, and Races 3 shows it again.
		if(PlayerPrefs.GetInt("Races",0)%racesBetweenOfferPopUps==0 && !popUpShown)
		{
			popUpShown = true;
			return true;
		}
		else if(PlayerPrefs.GetInt("Races",0)%racesBetweenOfferPopUps!=0)
		{
			popUpShown = false;
		}
		
		return false;
	}
	
	public bool OfferHasExpired()
	{
		int offerTime  = PlayerPrefs.GetInt ("OfferTime", -1);
		
		if (offerTime < 0)
		{
			return true;
		}
		// The comparison is strict, so at exactly the full duration the offer is still live and
		// the timer reads 00:00:00.
		return AlleTro.Bridge.secondsFromUnixStartUntillNow() - offerTime > offerTimeInHours*3600;
	}
	
	private string formatedStringOf(int time)
	{
		return time < 10 ? "0" + time : time.ToString();
	}
}
