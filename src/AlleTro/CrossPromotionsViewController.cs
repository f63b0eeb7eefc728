using System.Collections.Generic;
using UnityEngine;

namespace AlleTro
{
    /*
     * IMPORTANT!!! Since screen initialization is done on Start, EVERY instance MUST
     *              be attached to object that is active FROM THE BEGINING! This means
     *              it must be active on the editor and, if that object has a parent,
     *              that parent must be active from the beginning!
     */
    public class CrossPromotionsViewController : MonoBehaviour
    {

        public string promotionTag;

        /// <summary>
        /// Initialization runs in Start, so an inactive object never initializes.
        /// </summary>
        private void Start()
        {
            NotifyInitialized();
        }

        protected void GetPromotions(string promotionType)
        {
            // Requests promotions of a single type for this promotionTag. NotifyLoadedPromotions
            // receives the result.
            CrossPromotionsController.GetPromotions(promotionTag, new List<string> { promotionType }, NotifyLoadedPromotions);
        }

        protected virtual void NotifyLoadedPromotions(Promotions promotions)
        {
        }

        protected virtual void NotifyInitialized()
        {
        }
    }
}
