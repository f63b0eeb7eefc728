using System;
using System.Collections.Generic;

namespace AlleTro
{
    public static class CrossPromotionsController
    {
        public static void GetPromotions(string promotionTag, List<string> promotionTypes, Action<Promotions> callback)
        {
        }
    }
}
