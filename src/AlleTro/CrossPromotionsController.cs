/*
 * Loads cross-promotions from Parse in a coroutine on the singleton's MonoBehaviour and hands them
 * back as one Promotions object. It first queries the active CrossPromotion rows for a tag. Then,
 * for each row whose type was asked for, it queries the class that row names and downloads each
 * entry's textures. Entries without a bundle id, or without their needed textures, are dropped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using Parse;
using UnityEngine;

namespace AlleTro
{
    /// <summary>
    /// Reads the CrossPromotion rows of a tag from Parse, then the active rows of the promotion
    /// classes they name, keeping those with a bundle id for this platform and images that load.
    /// The callback runs on the main thread, with null when the CrossPromotion query fails.
    /// </summary>
    public static class CrossPromotionsController
    {
        /// <summary>
        /// The call returns at once. The callback runs later, from the coroutine.
        /// </summary>
        public static void GetPromotions(string promotionTag, List<string> promotionTypes, Action<Promotions> callback)
        {
            CrossPromotionsGameObjectSingleton.GetComponent().StartCoroutine(LoadPromotions(promotionTag, promotionTypes, callback));
        }

        private static IEnumerator LoadPromotions(string promotionTag, List<string> promotionTypes, Action<Promotions> callback)
        {
            Task<IEnumerable<ParseObject>> crossPromotionsTask = ParseObject.GetQuery("CrossPromotion").WhereEqualTo("tag", promotionTag).WhereEqualTo("active", true).FindAsync();
            // The task is polled once per frame instead of awaited, so the rest of the coroutine
            // and the callback stay on Unity's main thread.
            while (!crossPromotionsTask.IsCompleted)
            {
                yield return null;
            }
            // Only a failure of this first query gives null. Later failures just drop rows.
            if (crossPromotionsTask.IsFaulted || crossPromotionsTask.IsCanceled)
            {
                callback(null);
                yield break;
            }

            List<PromotionItem> items = new List<PromotionItem>();
            List<string> options = new List<string>();
            foreach (ParseObject crossPromotion in crossPromotionsTask.Result)
            {
                string promotionType = CrossPromotionsUtils.GetOsParseField<string>("promotiontype", crossPromotion);
                // Rows of unrequested types are skipped before their options are read, so their
                // options are left out too.
                if (!promotionTypes.Contains(promotionType))
                {
                    continue;
                }
                List<string> promotionOptions = CrossPromotionsUtils.GetOsParseFieldList<string>("options", crossPromotion);
                if (promotionOptions != null)
                {
                    // Options from every matching row are pooled, duplicates included.
                    // GetOptionsDictionary later keeps the last value for each key.
                    options.AddRange(promotionOptions);
                }

                // The promotionid field holds the name of the Parse class to query.
                Task<IEnumerable<ParseObject>> rowsTask = ParseObject.GetQuery(CrossPromotionsUtils.GetOsParseField<string>("promotionid", crossPromotion)).WhereEqualTo("active", true).FindAsync();
                while (!rowsTask.IsCompleted)
                {
                    yield return null;
                }
                if (rowsTask.IsFaulted || rowsTask.IsCanceled)
                {
                    // A failed class query skips only this CrossPromotion row. Items found so far
                    // are kept.
                    continue;
                }

                foreach (ParseObject row in rowsTask.Result)
                {
                    // Rows seeded for the other platform have no bundle id under this prefix.
                    string bundleId = CrossPromotionsUtils.GetOsParseField<string>("bundleid", row);
                    if (bundleId == null)
                    {
                        continue;
                    }
                    // The type string must equal "CarouselPromotion" exactly. Every other accepted
                    // type becomes an IconPromotion.
                    bool isCarousel = promotionType == nameof(CarouselPromotion);
                    Texture2D[] textures = new Texture2D[2];
                    // Unity runs a yielded IEnumerator as a nested coroutine, so the icon has
                    // finished loading before the next step.
                    yield return LoadTexture(row, "icon", textures, 0);
                    if (isCarousel)
                    {
                        yield return LoadTexture(row, "image", textures, 1);
                    }
                    // An icon entry needs only slot 0. A carousel entry needs both slots, or it is
                    // dropped.
                    if (textures[0] == null || (isCarousel && textures[1] == null))
                    {
                        continue;
                    }

                    PromotionItem item = isCarousel ? (PromotionItem)new CarouselPromotion { image = textures[1] } : new IconPromotion();
                    item.bundleId = bundleId;
                    item.title = CrossPromotionsUtils.GetOsParseField<string>("title", row);
                    item.url = CrossPromotionsUtils.GetOsParseField<string>("url", row);
                    // The order value is only stored; items stay in query order.
                    item.order = CrossPromotionsUtils.GetOsParseField<int>("order", row);
                    item.icon = textures[0];
                    items.Add(item);
                }
            }
            callback(new Promotions(items, options));
        }

        /// <summary>
        /// Parse files are downloaded from their URL; a failed download leaves the slot null.
        /// </summary>
        private static IEnumerator LoadTexture(ParseObject row, string key, Texture2D[] textures, int slot)
        {
            // With no file under the key, the slot stays null, and the caller drops the entry.
            ParseFile file = CrossPromotionsUtils.GetOsParseField<ParseFile>(key, row);
            if (file == null)
            {
                yield break;
            }
            WWW request = new WWW(file.Url.AbsoluteUri);
            // Yielding the WWW request suspends the coroutine until the download ends, whether it
            // succeeds or fails.
            yield return request;
            if (string.IsNullOrEmpty(request.error))
            {
                textures[slot] = request.texture;
            }
            else
            {
                Debug.LogWarning("Promotion " + key + " not loaded: " + request.error);
            }
        }
    }
}
