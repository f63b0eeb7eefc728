/*
 * Shows one of two purchasable bundles in the shop and buys it through the AlleTro bridge. On
 * enable, once the pattern system has finished loading, it shows the starter bundle until
 * ShopCharacter reports it unlocked, and the boost bundle after that. It then fills in prices and
 * item counts. A purchase subscribes onTransactionFinished before calling the bridge, and that
 * handler swaps the starter bundle for the boost bundle on success and then removes itself. The
 * TimerOfferController decides which starter product id is priced and bought.
 */
using UnityEngine;
using Purchases;

public class ShopBoostBannerController : MonoBehaviour
{
	[SerializeField] private UILabel starterPackPrice;
	[SerializeField] private UILabel boostPackPrice;

	[SerializeField] private UILabel starterPackImpulsesAmount;
	[SerializeField] private UILabel starterPackShieldsAmount;
	[SerializeField] private UILabel starterPackMultipliersAmount;
	[SerializeField] private UILabel starterPackCoinsAmount;
	[SerializeField] private UILabel starterPackBucksAmount;
	
	[SerializeField] private UILabel boostPackImpulsesAmount;
	[SerializeField] private UILabel boostPackShieldsAmount;
	[SerializeField] private UILabel boostPackMultipliersAmount;
	[SerializeField] private UILabel boostPackCoinsAmount;
	[SerializeField] private UILabel boostPackBucksAmount;

	[SerializeField] private GameObject starterPack;
	[SerializeField] private GameObject boostPack;

	[SerializeField] private TimerOfferController starterLimitedOfferController;
	
	void OnEnable() 
	{
		if(PatternSystem.instance != null && PatternSystem.instance.GetLoadingComplete())
		{
			starterPack.SetActive(!ShopCharacter.Instance.IsStarterPackUnlocked());
			boostPack.SetActive(ShopCharacter.Instance.IsStarterPackUnlocked());

			setPrices();
			setStarterPackAmounts();
			setBoostPackAmounts();
		}
	}
	
	private void setPrices()
	{
		// Price and purchase must choose the same id: both use the regular starter id once the
		// timer offer has expired, and the offer id before that.
		starterPackPrice.text = AlleTro.Bridge.getProductLocalizedPrice(starterLimitedOfferController.OfferHasExpired() ? 
		                                                                "com.lc.samurai.assassin.free.starterpack" : 
		                                                                "com.lc.samurai.assassin.free.starterpackoffer");
		boostPackPrice.text = AlleTro.Bridge.getProductLocalizedPrice("com.lc.samurai.assassin.free.boostpack");
	}
	
	private void setStarterPackAmounts()
	{
		// Item counts always come from the regular starter pack data, even while the offer id is
		// the one being priced and bought.
		Pack starterPackData = PurchasesManager.Instance.GetPackWithId("com.lc.samurai.assassin.free.starterpack");

		// Each count is shown with an X prefix, so a pack with 3 shields shows X3.
		starterPackImpulsesAmount.text = "X" + starterPackData.ImpulsesAmount;
		starterPackShieldsAmount.text = "X" + starterPackData.ShieldsAmount;
		starterPackMultipliersAmount.text = "X" + starterPackData.MultipliersAmount;
		starterPackBucksAmount.text = "X" + starterPackData.BucksAmount;
		starterPackCoinsAmount.text = "X" + starterPackData.CoinsAmount;
	}
	
	private void setBoostPackAmounts()
	{
		Pack boostPackData = PurchasesManager.Instance.GetPackWithId("com.lc.samurai.assassin.free.boostpack");

		boostPackImpulsesAmount.text = "X" + boostPackData.ImpulsesAmount;
		boostPackShieldsAmount.text = "X" + boostPackData.ShieldsAmount;
		boostPackMultipliersAmount.text = "X" + boostPackData.MultipliersAmount;
		boostPackBucksAmount.text = "X" + boostPackData.BucksAmount;
		boostPackCoinsAmount.text = "X" + boostPackData.CoinsAmount;
	}
	
	public void OnStarterPackClicked()
	{
		buyPack(starterLimitedOfferController.OfferHasExpired() ? "com.lc.samurai.assassin.free.starterpack" : "com.lc.samurai.assassin.free.starterpackoffer");
	}
	
	public void OnBoostPackClicked()
	{
		buyPack("com.lc.samurai.assassin.free.boostpack");
	}
	
	private void buyPack(string packId)
	{
		// The handler is in place before the bridge is asked to buy, so the purchase result has
		// somewhere to go.
		AppEventHandler.Instance.OnTransactionFinished += onTransactionFinished;

		if(PatternSystem.instance.GetLoadingComplete())
		{
			ShopCharacter.instance.buying = true;
			AlleTro.Bridge.buyProduct(packId);
		}
	}

	private void onTransactionFinished(bool succeded)
	{
		// The swap happens only on success and only while the starter bundle is showing; a failed
		// purchase still unsubscribes below.
		if(succeded && starterPack.activeSelf)
		{
			starterPack.SetActive(false);
			boostPack.SetActive(true);
		}

		AppEventHandler.Instance.OnTransactionFinished -= onTransactionFinished;
	}
}
