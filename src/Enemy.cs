/*
 * Decides what an enemy collision does to the player and returns whether the hit counts as
 * blocked. Without sprint, a hit from above pays score and coins. A front hit on an enemy that is
 * neither running nor stopped by the player goes through the shield check, and anything else is a
 * side hit. With sprint, the enemy is either thrown or causes a side hit, and score is paid either
 * way. A sound is then picked from the tag, the XL flag and the remaining life.
 */
using UnityEngine;

public class Enemy : Obstacle {

	protected override bool HitObstaclePlayer (Controller player) {
		bool blocked = false;
		
		// Nothing happens, and false is returned, while the player is ageless or has no life left.
		if (!GameAttribute.gameAttribute.ageless && GameAttribute.gameAttribute.life > 0) {
			ControllerEnemyRandom enemyRandom = gameObject.GetComponent<ControllerEnemyRandom>();
			if (!player.IsSprintActive()) {
				// Blocked is true only when neither sprint nor shield is active, and it is the
				// method's only return value.
				blocked = !player.IsShieldActive();
				bool enemyPlaying = !enemyRandom.IsRunning() && !enemyRandom.StopByPlayer();
				player.hitDir = GetHitDir(player);
				
				if (AboveHit(player)) {
					player.AddEnemyScoreAndCoins(GameController.Instance.scoreAddEnemy, GameController.Instance.coinsAddEnemy, enemyRandom);
				} else if (FrontHit(player, Vector3.Dot(player.transform.forward, GetHitDir(player))) && enemyPlaying && enemyIsNotFlyingOverPlayer(player)) {
					checkIfPlayerCollisionIsSavedByShield(player, playerDeathByFrontHit);
					
					GameAttribute.gameAttribute.ActiveShakeCamera();
					if (player.particles != null) {
						player.particles.EnableCrash(transform.position);
					}
					
				} else {
					player.sideHit = true;
					GameAttribute.gameAttribute.ActiveShakeCamera();
					if (player.particles != null) {
						player.particles.EnableCrash(transform.position, false, gameObject.layer == LayerMask.NameToLayer("Player"));
					}
				}
				
				// After a fatal hit, the player gets the air force if their box centre is above
				// the enemy's centre by more than a third of the enemy's box height. For example,
				// with a height of 3 that margin is 1.
				if (GameAttribute.gameAttribute.life <= 0) {
					if (player.transform.position.y + player.GetBoxCenter().y > transform.position.y + GetBoxCenter().y + GetBoxSize().y/3.0f) {
						player.SetForceMag(player.GetForceMagAir());
					}
				}
			} else {
				if (hitObstacleHide) {
					if (player.particles != null) {
						player.particles.EnableCrash(transform.position, false, false, true);
					}
					
					// With hitObstacleHide, the enemy is knocked toward the camera.
					ThrowClon(this, (GameController.Instance.cameraFol.transform.position - transform.position).normalized, 50, 0, 2);
				} else {
					player.sideHit = true;
				}
				
				GameAttribute.gameAttribute.ActiveShakeCamera();
				player.AddEnemyScoreAndCoins(GameController.Instance.scoreAddEnemy, GameController.Instance.coinsAddEnemy);
			}
			
			
			if (tag == "Enemy" && !enemyRandom.isEnemyRandomXL) {
				SoundManager.Instance.ForcePlay("EnemyHit");
			} else {
				if (GameAttribute.gameAttribute.life <= 0) {
					SoundManager.Instance.Play("HitDead");
				} else {
					SoundManager.Instance.ForcePlay("Hit");
				}
			}
			
		}
		
		return blocked;
	}
}
