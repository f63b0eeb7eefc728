/*
 * Wraps one Google Mobile Ads interstitial for a given ad unit. It re-raises the interstitial's
 * loaded, failed, opening and closed events as this object's own events, with the wrapper as
 * sender. Callers request an ad, wait for OnAdLoaded, then show it, and destroy it when done.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

namespace AlleTro
{
	public class AdMobAds
	{
		#region Instance

		public AdMobAds(string adUnit)
		{
			// The interstitial is created once, here, and every method below acts on it.
			adMobInterstitial = new InterstitialAd(adUnit);
			adMobInterstitial.OnAdLoaded += (sender, args) => 
			{ 
				Debug.Log("Anuncio: OnAdLoaded event received - AdmobPremium.");
				OnAdLoaded(this, args); 
			};
			
			adMobInterstitial.OnAdFailedToLoad += (sender, args) => 
			{ 
				Debug.Log("Anuncio: OnAdFailedLoaded event received - AdmobPremium.");
				OnAdFailedToLoad(this, args); 
			};
			
			adMobInterstitial.OnAdOpening += (sender, args) => 
			{ 
				Debug.Log("Anuncio: OnAdOpened event received - AdmobPremium.");
				OnAdOpening(this, args); 
			};
			
			
			adMobInterstitial.OnAdClosed += (sender, args) => 
			{ 
				Debug.Log("Anuncio: OnAdClosed event received - AdmobPremium.");
				OnAdClosed(this, args); 
			};
		}
		
		public void showAdmobAd() {
			adMobInterstitial.Show();
		}
		
		public void requestAdmobAd() {
			// Builds a request with default settings; the outcome arrives through OnAdLoaded or
			// OnAdFailedToLoad.
			AdRequest request = new AdRequest.Builder().Build();
			adMobInterstitial.LoadAd(request);
		}
		
		public void destroyAdMobAd() {
			adMobInterstitial.OnAdClosed -= OnAdClosed;
			adMobInterstitial.OnAdFailedToLoad -= OnAdFailedToLoad;
			adMobInterstitial.OnAdLoaded -= OnAdLoaded;
			adMobInterstitial.OnAdOpening -= OnAdOpening;
			adMobInterstitial.Destroy();
		}

		public static AdMobAds Create(string adUnit)
		{
			return new AdMobAds(adUnit);
		}

		#endregion
		
		private InterstitialAd adMobInterstitial;

		/// <summary>
		/// Each event starts with an empty delegate, so the forwarding lambdas can raise it without
		/// a null check when nobody has subscribed.
		/// </summary>
		public event EventHandler<EventArgs> OnAdLoaded = delegate {};

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad = delegate {};

		public event EventHandler<EventArgs> OnAdOpening = delegate {};
		
		public event EventHandler<EventArgs> OnAdClosed = delegate {};
		
	}
}
