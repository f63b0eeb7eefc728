/*
 * Each time it is enabled, looks up the pack named by packId and writes its item amounts into the
 * assigned labels. Nothing happens while ShopCharacter.Instance is null.
 */
using UnityEngine;

public class SetPackAmounts : MonoBehaviour {
	[SerializeField] private string packId;
	[SerializeField] private UILabel impulses;
	[SerializeField] private UILabel multipliers;
	[SerializeField] private UILabel shields;
	[SerializeField] private UILabel bucks;
	[SerializeField] private UILabel coins;

	private void OnEnable() {
		if( ShopCharacter.Instance != null ) {
            Purchases.Pack pack = Purchases.PurchasesManager.Instance.GetPackWithId(packId);
			setAmountsOf(pack);
		}
	}

	private void setAmountsOf(Purchases.Pack pack){
		setAmountOn(impulses, pack.ImpulsesAmount);
		setAmountOn(multipliers, pack.MultipliersAmount);
		setAmountOn(shields, pack.ShieldsAmount);
		setAmountOn(bucks, pack.BucksAmount);
		setAmountOn(coins, pack.CoinsAmount);
	}

	/// <summary>
	/// Labels that are not assigned are skipped. An amount of 3 is shown as "x3".
	/// </summary>
	private void setAmountOn(UILabel amountLabel, int itemAmount){
		if( amountLabel != null ) {
			amountLabel.text = "x" + itemAmount;
		}
	}
}
