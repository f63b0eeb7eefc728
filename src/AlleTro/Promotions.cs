/*
 * Holds the promotion items and option strings gathered by CrossPromotionsController. Views take
 * typed lists of the items and read the options as key/value pairs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro
{
    public class Promotions
    {
        /// <summary>
        /// Both lists are kept by reference as passed in; only GetPromotionList builds new ones.
        /// </summary>
        private List<PromotionItem> promotionItems;
        private List<string> options;

        public Promotions(List<PromotionItem> promotionItems, List<string> options)
        {
            this.promotionItems = promotionItems;
            this.options = options;
        }

        /// <summary>
        /// A fresh list each call, so a view may shuffle and sort its own copy.
        /// </summary>
        public List<T> GetPromotionList<T>() where T : PromotionItem
        {
            List<T> result = new List<T>();
            foreach (PromotionItem item in promotionItems)
            {
                // The type test also matches subclasses, so asking for PromotionItem returns every
                // item.
                if (item is T)
                {
                    result.Add((T)item);
                }
            }
            return result;
        }

        public bool IsValidPromotion<T>() where T : PromotionItem
        {
            // Builds the whole filtered list only to check that it has at least one entry.
            return GetPromotionList<T>().Count > 0;
        }

        /// <summary>
        /// Options are "KEY" or "KEY=VALUE"; a bare key maps to an empty value.
        /// </summary>
        public Dictionary<string, string> GetOptionsDictionary()
        {
            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (string option in options)
            {
                // Only the first '=' splits, so "A=B=C" gives key "A" and value "B=C".
                int separator = option.IndexOf('=');
                if (separator < 0)
                {
                    // The indexer overwrites, so a repeated key keeps its last value.
                    result[option] = string.Empty;
                }
                else
                {
                    result[option.Substring(0, separator)] = option.Substring(separator + 1);
                }
            }
            return result;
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
