/*
 * Makes a tunnel wall that costs life on a front hit and otherwise just marks a side hit. A front
 * hit needs the player's box front to be less than 0.5 past the wall's near face, with the player
 * outside the tunnel and neither sprint nor shield active.
 */
using UnityEngine;

public class TunnelWall : ObstacleType {

	private void Start() {
		base.Start();
		
		SetItemType();
	}
	
    protected override void SetItemType() {
        itemType = Item.TypeItem.TunnelWall;
    }


	public override void Enable() {
        base.Enable();

        PatternSystem.instance.AddActiveObstacle(gameObject);
    }

	public override void Disable() {
        base.Disable();

        PatternSystem.instance.RemoveActiveObstacle(gameObject);
	}


	protected override bool HitObstaclePlayer (Controller player) {
		if (player.GetBoxMax().z - 0.5f < GetBoxMin().z && !player.IsTunnel() && !player.IsSprintActive() && !player.IsShieldActive()) {
			GameAttribute.gameAttribute.life -= decreaseLife;
			logDead("FrontHit");
			
			GameAttribute.gameAttribute.ActiveShakeCamera();
			if (player.particles != null) {
				player.particles.EnableCrash(transform.position);
			}
			
		}else{
			// With shield but no sprint, the front-hit case costs one shield hit instead of life.
			player.sideHit = true;
			if (player.IsShieldActive() && !player.IsSprintActive()) {
				// El player NO esta en un tunel, decrementar escudo
				if (player.GetBoxMax().z - 0.5f < GetBoxMin().z && !player.IsTunnel()) {
					player.DecreaseShieldHits();
				}
			}
		}
		
		// False in every branch.
		return false;
	}



}
