/*
 * Describes one purchasable character skin. Its texture is loaded from Resources on first access
 * and cached, and its unlocked state comes from saved game data. Init always unlocks index 0, and
 * also counts the character as unlocked when either all-skins pack is owned. Unlock and refund
 * write the per-skin flag, and unlock logs an analytics event only for purchases not paid with
 * real money.
 */
using UnityEngine;

namespace Purchases
{
    [System.Serializable]
    public class CharacterData : PurchaseInfo
    {
        [SerializeField] private string skinResourcesPath;

        private Texture skin;

        public Texture Skin
        {
            get
            {
                // If the path loads nothing, skin stays null and the load is retried on every
                // access.
                if(skin == null)
                {
                    skin = Resources.Load<Texture>(skinResourcesPath);
                }

                return skin;
            }
        }

        public override void Init(int index)
        {
            if (index == 0)
            {
                GameData.SaveUnlockSkin(true, index);
                GameData.SaveToDisk();
            }

            isUnLocked = GameData.LoadUnlockSkin(index) || GameData.IsPackUnlocked("AllSkins") || GameData.IsPackUnlocked("AllSkinsShop");
        }

        protected override void unlock(int index, bool saveGameData, bool logAnalytics)
        {
            if (saveGameData)
            {
                GameData.SaveUnlockSkin(true, index);
                GameData.SaveToDisk();
            }

            if (logAnalytics && currency != CurrencyType.RealMoney)
            {
                // Example: index 2 and id "rex" give the event name pur_3_Skin_rex.
                AlleTro.Bridge.logEventGoogleAnalytics("pur_" + (index + 1) + "_Skin_" + id, price.ToString(), currency.ToString(), null);
            }
        }

        protected override void refund(int index)
        {
            GameData.SaveUnlockSkin(false, index);
            GameData.SaveToDisk();
        }
    }
}
