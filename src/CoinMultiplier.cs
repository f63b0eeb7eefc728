using System;
using UnityEngine;

/// <summary>
/// The coin multiplier pick-up (x2, x5, x10): taking it tells the coins to show their multiplied model.
/// </summary>
public class CoinMultiplier : CollectableType {
	public static event Action OnCoinMultiplierActive;

	public override void ItemGet(Controller controller) {
		if (itemActive && controller.GetType() == typeof(Controller) && OnCoinMultiplierActive != null)
			OnCoinMultiplierActive();
		base.ItemGet(controller);
	}
}
