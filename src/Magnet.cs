/*
 * Pulls coins into whoever owns this trigger: a coin entering a magnet parented to the player is
 * absorbed toward the player, and one entering a magnet under an enemy goes to that enemy's random
 * controller. The owner is identified only by the parent's tag.
 */
using UnityEngine;

public class Magnet : MonoBehaviour {

    void OnTriggerEnter (Collider collider) {
        Coin coin = collider.GetComponent<Coin>();
        // Both the "Item" tag and a Coin component are required; other colliders are ignored.
        if (collider.tag == "Item" && coin != null) {
            if (transform.parent.tag == "Player") {
                coin.StartCoroutine(coin.UseAbsorb(GameController.instance.GetPlayerController()));
            }
            else if (transform.parent.tag == "Enemy" &&  //Solo absorbe monedas que no han sido lanzadas
                !coin.useAbsorb) {
                coin.StartCoroutine(coin.UseAbsorb(transform.parent.GetComponent<ControllerEnemyRandom>()));
            }
        }
    }
}
