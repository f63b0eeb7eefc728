using System;
using UnityEngine;

// The coin multiplier pick-up (x2, x5, x10): from now on coins count that many times.
public class CoinMultiplier : CollectableType
{
    public static event Action OnCoinMultiplierActive;

    public override void ItemGet(Controller controller)
    {
        if (itemActive && controller.GetType() == typeof(Controller))
        {
            GameController.Instance.coinMultiplyValue = itemType == TypeItem.ItemCoinMultiplyX10 ? 10 : itemType == TypeItem.ItemCoinMultiplyX5 ? 5 : 2;
            if (OnCoinMultiplierActive != null)
                OnCoinMultiplierActive();
        }
        base.ItemGet(controller);
    }
}
