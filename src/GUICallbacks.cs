using UnityEngine;
using AlleTro;
using Purchases;

public class GUICallbacks : MonoBehaviour
{
    public const string StudioMail = "support@studio.example";

    public static GUICallbacks instance;
    public static GUICallbacks Instance { get { return instance; } }

    void Awake()
    {
        instance = this;
    }

    public void OnClickPlay()
    {
        GUIController.instance.Play();
    }

    public void OnClickMail()
    {
        AppEventHandlerData data = AppEventHandlerData.Instance;
        Bridge.sendMail(data.GameName + " " + data.BundleVersion, StudioMail);
    }

    /// <summary>
    /// Pays the save-me in bucks and continues the race. When bucks are short, a buck pack is
    /// offered, and buying it from here pays the save-me again (ShopCharacter.BuyPackBills).
    /// </summary>
    public void OnClickGPSaveMe()
    {
        if (ShopCharacter.instance.TryToBuyWithGameCurrency(CurrencyType.Buck, GameController.instance.GetSaveMeCost(), "SaveMe", "SaveMe"))
            ContinueRace();
        else
            GameData.SaveBuyingNutsFromSaveMe(true);
    }

    public void OnGPSaveMeVideoComplete()
    {
        GameController.instance.ResumeSaveMeCountDown();
        ContinueRace();
    }

    /// <summary>
    /// Buys the box and, when the purchase went through, opens it over the buy-box panel. When
    /// coins are short, the pack offer shows and nothing opens.
    /// </summary>
    public void OnClickBuyBox()
    {
        if (ShopCharacter.instance.BuyBox())
            GUIController.instance.OpenPanelReward(GUIController.RewardType.Box);
    }

    private void ContinueRace()
    {
        GUIController.instance.SaveMeOff();
        GameController.instance.SaveMe();
    }
}
