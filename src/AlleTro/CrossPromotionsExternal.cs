/*
 * Logs analytics events and opens store pages when a player taps a cross-promoted game in the
 * carousel or on the icon. All state is static and shared. OpenCarousel is expected when the
 * carousel appears: it picks the category suffix and clears the opened-game flag.
 * OpenCarouselPromotionGame sets that flag, and CloseCarousel reads it to log a "None" event when
 * the carousel closed with no game opened.
 */
using System;

namespace AlleTro
{
	public class CrossPromotionsExternal
	{
		#region Delegates & Events

		public delegate void NotifyPromotionClosedCallback ();

		#endregion

		#region Private fields


		private const string PROMOTION_CATEGORY_PREFIX = "CrossPromotion";
        private static bool openedCarouselGame;
		private static Action currentProductViewDismissedAction;
		private static NotifyPromotionClosedCallback currentPromotionClosedCallback;

		#endregion
		
		#region Promotion clicked methods

		public static void OpenCarouselPromotionGame(string title, int order, string url, NotifyPromotionClosedCallback callBack)
		{
			//Tracking event
			Bridge.logEventGoogleAnalytics(PROMOTION_CATEGORY_PREFIX + "_Carousel" + promotionCategorySuffix, title, order.ToString(), null);

			// Set so that CloseCarousel skips its "None" event.
			openedCarouselGame = true;

			Bridge.viewStoreProduct(url);

			// The callback runs as soon as viewStoreProduct returns.
			if (callBack != null)
			{
				callBack();
			}
		}

		public static void OpenIconPromotionGame(string title, int order, string url)
		{
            //Open store
            Bridge.viewStoreProduct(url);
			
			//Tracking event
			Bridge.logEventGoogleAnalytics("Cross Promotion", title, "Icon " + order, null);
		}

		#endregion

        #region Events

        private static string promotionCategorySuffix = string.Empty;

		public static void OpenCarousel(bool showingOnStart)
        {
			// Example: OpenCarousel(true) makes later carousel events use category
			// "CrossPromotion_Carousel_Auto"; false gives "CrossPromotion_Carousel".
			if (showingOnStart)
				promotionCategorySuffix = "_Auto";
			else
				promotionCategorySuffix = string.Empty;

            openedCarouselGame = false;
        }

        public static void CloseCarousel() 
        {
            if (!openedCarouselGame)
            {
				Bridge.logEventGoogleAnalytics(PROMOTION_CATEGORY_PREFIX + "_Carousel" + promotionCategorySuffix, "None", "None", null);
            }
        }

        private static void OnIosPromotionClosed()
        {
            // The bridge's dismiss handler is cleared before the stored callback is invoked.
            Bridge.OnProductViewDismissed = null;

            if (currentPromotionClosedCallback != null)
            {
                currentPromotionClosedCallback();
            }
        }
        #endregion
    }
}
