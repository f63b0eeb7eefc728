/*
 * Shows either the standard or the multiplier coin model. The choice starts from the current coin
 * multiplier, and afterwards follows multiplier start, multiplier end and game-start events.
 */
using UnityEngine;

public class PoliceCoin : MonoBehaviour {
    [SerializeField]
    private GameObject standardCoin;
    [SerializeField]
    private GameObject multiplierCoin;

    /// <summary>
    /// The multiplier model is used only for values above 1, so a multiplier of exactly 1 shows the
    /// standard coin.
    /// </summary>
    void Start () {
        if (GameController.Instance.coinMultiplyValue > 1) {
            ChangeIconModelToMultiplier();
        }
        else {
            ChangeIconModelToStandard();
        }

        CoinMultiplier.OnCoinMultiplierActive += ChangeIconModelToMultiplier;
        Controller.OnCoinMultiplierFinish += ChangeIconModelToStandard;
        GameController.Instance.OnPlay += ChangeIconModelToStandard;
	}

    /// <summary>
    /// Unsubscribes from all three events so the static events do not keep calling into this
    /// destroyed object.
    /// </summary>
    void OnDestroy() {
        CoinMultiplier.OnCoinMultiplierActive -= ChangeIconModelToMultiplier;
        Controller.OnCoinMultiplierFinish -= ChangeIconModelToStandard;
        GameController.Instance.OnPlay -= ChangeIconModelToStandard;
    }

    void ChangeIconModelToMultiplier () {
        standardCoin.SetActive(false);
        multiplierCoin.SetActive(true);
    }

    void ChangeIconModelToStandard () {
        standardCoin.SetActive(true);
        multiplierCoin.SetActive(false);
    }
}
