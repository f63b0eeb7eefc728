/*
 * Currency kinds for purchases; Virtual is another name for Coin, value 0.
 */
namespace Purchases
{
    public enum CurrencyType
    {
        Coin = 0,
        Buck = 1,
        RealMoney = 2,
        Virtual = Coin
    }
}
