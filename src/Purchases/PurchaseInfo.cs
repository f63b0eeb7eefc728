using UnityEngine;

namespace Purchases
{
    [System.Serializable]
    public abstract class PurchaseInfo
    {
        [SerializeField] protected string id;
        [SerializeField] protected string productId;
        [SerializeField] protected float price;
        [SerializeField] protected CurrencyType currency;
        [SerializeField] protected string achievementId;
        [SerializeField] protected ShopInfo shopInfo;

        protected string name;
        protected string priceText;
        protected bool isUnLocked;

        public string ProductId
        {
            get { return productId; }
        }

        public string Id
        {
            get { return id; }
        }

        public float Price
        {
            get { return price; }
        }

        public CurrencyType Currency
        {
            get { return currency; }
        }

        public string PriceText
        {
            // Shows "BUY" until SetPriceText has stored a label.
            get { return string.IsNullOrEmpty(priceText) ? "BUY" : priceText; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public bool IsUnlocked
        {
            get { return isUnLocked; }
        }

        public string AchievementId
        {
            get { return achievementId; }
        }

        public ShopInfo ShopInfo
        {
            get { return shopInfo; }
        }

        public abstract void Init(int index);

        /// <summary>
        /// The in-memory flag is set before the subclass persists and logs the unlock.
        /// </summary>
        public void Unlock(int index, bool saveGameData = true, bool logAnalytics = true)
        {
            isUnLocked = true;
            unlock(index, saveGameData, logAnalytics);
        }

        public void Refund(int index)
        {
            isUnLocked = false;
            refund(index);
        }

        public void SetPriceText(bool useDefaultStringForRealMoneyPurchases)
        {
            if (currency != CurrencyType.RealMoney)
            {
                priceText = price.ToString();
            }
            else
            {
                // The localized store price is used only when the store is known to be ready.
                priceText = useDefaultStringForRealMoneyPurchases ? "BUY" : AlleTro.Bridge.getProductLocalizedPrice(productId);
            }
        }

        protected abstract void unlock(int index, bool saveGameData, bool logAnalytics);
        protected abstract void refund(int index);
    }
}
