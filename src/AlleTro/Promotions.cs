using System.Collections.Generic;
using UnityEngine;

namespace AlleTro
{
    public class Promotions
    {
        public List<T> GetPromotionList<T>() where T : PromotionItem
        {
            return null;
        }

        public bool IsValidPromotion<T>() where T : PromotionItem
        {
            return false;
        }

        public Dictionary<string, string> GetOptionsDictionary()
        {
            return null;
        }
    }

    public class PromotionItem
    {
        public string bundleId;
        public string title;
        public string url;
        public int order;
        public Texture2D icon;
    }

    public class CarouselPromotion : PromotionItem
    {
        public Texture2D image;
    }

    public class IconPromotion : PromotionItem
    {
    }
}
