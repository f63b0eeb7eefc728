using System.Collections;
using UnityEngine;

/// <summary>
/// A coin: the player's touch adds it to the race; a magnet flies it to its owner first.
/// </summary>
public class Coin : CollectableType {
	public override void Enable() {
		useAbsorb = false;
		base.Enable();
	}

	public override void ItemGet(Controller controller) {
		if (itemActive && controller.GetType() == typeof(Controller)) {
			itemActive = false;
			useAbsorb = false;
			GameAttribute.Instance.AddCoins(1);
			CoinSoundManager.Instance.PlayGetCoinApplyingPitch();
			if (controller.particles != null)
				controller.particles.EnableCoin(transform.position);
			HideObj();
		}
	}

	/// <summary>
	/// Lerps towards the owner, faster each frame, until inside its bounds. A police car keeps
	/// the coin: it is hidden and comes back only through the car's own coins.
	/// </summary>
	public IEnumerator UseAbsorb(Controller controller) {
		useAbsorb = true;
		float speed = 0;
		while (itemActive && !controller.InsideBounds(transform.position)) {
			transform.position = Vector3.Lerp(transform.position, controller.transform.position + new Vector3(0, .5f, 0), speed * Time.deltaTime);
			speed = Mathf.Min(speed + GameAttribute.gameAttribute.speed / 30f, GameAttribute.gameAttribute.speed * 2f);
			yield return null;
		}
		if (!itemActive)
			yield break;
		if (controller.GetType() == typeof(Controller)) {
			ItemGet(controller);
		}
		else {
			itemActive = false;
			useAbsorb = false;
			HideObj();
		}
	}
}
