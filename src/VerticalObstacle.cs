/*
 * Makes an obstacle that drops from height 50 onto the track ahead of the player, with falling and
 * crashing particle effects and a decal left where it lands. Enable decides from race time whether
 * a drop is allowed. When it is, the obstacle is registered with the pattern system and the drop
 * time is stored. An admitted obstacle waits for play, is raised to 50 and falls in Update once it
 * is less than 45 ahead of the player in z. The falling particle systems are cached once, and a
 * pause flag makes pause and resume act only on a change.
 */
using UnityEngine;
using System.Collections;

public class VerticalObstacle : ObstacleType {
	
	/// <summary>
	/// Root of the falling effect; its systems fill fallingParticles.
	/// </summary>
	public GameObject particlesVerticalFalling;
	public GameObject particlesVerticalCrashing;
	/// <summary>
	/// Decal laid on the ground at the landing point and hidden at each Enable.
	/// </summary>
	public GameObject textureVerticalCrashing;

	protected bool verticalMovingItem;
	/// <summary>
	/// Set by PauseFallingParticles; ResumeFallingParticles acts only while it is true.
	/// </summary>
	private bool fallingParticlesPause = false;
	
	/// <summary>
	/// Null until InitFallingParticles fills it, after which it is reused.
	/// </summary>
	private ParticleSystem[] fallingParticles;
	
	private void Start() {
		base.Start();
		
		SetItemType();
		
		InitFallingParticles();
	}
	
    protected override void SetItemType() {
        itemType = Item.TypeItem.Vertical_Obstacle;
    }
	
	protected override void Update() {
		base.Update();
		
		VerticalMovingItem();
	}


	public override void Enable() {
		float lastDropTime;
		float minDropInterval;
		
		// There are three phases. Before IniTime nothing spawns, since raceTime - 0 > raceTime is
		// false. Up to MoreTime, spawns are spaced by MinTime. Past MoreTime, minDropInterval is 0, so
		// any raceTime later than the last spawn passes.
		if (GameController.instance.raceTime >= GameController.instance.verticalObstacleIniTime && GameController.instance.raceTime <= GameController.instance.verticalObstacleMoreTime) {
			lastDropTime = GameController.instance.verticalObstacleTime;
			minDropInterval = GameController.instance.verticalObstacleMinTime;
		} else if (GameController.instance.raceTime > GameController.instance.verticalObstacleMoreTime) {
			lastDropTime = GameController.instance.verticalObstacleTime;
			minDropInterval = 0;
		} else {
			lastDropTime = 0;
			minDropInterval = GameController.instance.raceTime;
		}

		// Any decal from an earlier landing is hidden whether or not this drop is admitted.
		if (textureVerticalCrashing != null) {
			textureVerticalCrashing.SetActive(false);
		}
		
		// For example, between IniTime and MoreTime, a last drop at 40, a MinTime of 10 and a
		// raceTime of 52 give 12 > 10, so the obstacle drops.
		if (GameController.instance.raceTime - lastDropTime > minDropInterval) {
            base.Enable();

			if (particlesVerticalFalling != null) {
				particlesVerticalFalling.SetActive(false);
			}
			DisableCrashingParticles();
			
			foreach (Transform child in transform) {
				if (child.GetComponent<Renderer>() != null) {
					child.GetComponent<Renderer>().enabled = true;
				}
			}

            // Only admitted drops join the active-obstacle list, and Disable removes them.
            PatternSystem.instance.AddActiveObstacle(gameObject);

			StartCoroutine(UseVerticalMovingItem());

            GameController.instance.verticalObstacleTime = GameController.instance.raceTime;
		} else {
			// A rejected drop gets the base Disable with child renderers off and is never
			// registered.
			base.Disable();
			
			foreach (Transform child in transform) {
				if (child.GetComponent<Renderer>() != null) {
					child.GetComponent<Renderer>().enabled = false;
				}
			}
		}
	}
	
	protected void ResetVerticalMovingItem () {
		verticalMovingItem = false;
	}

	

	public IEnumerator UseVerticalMovingItem() {
		float initialYPos = 50;
		
        while (!GameAttribute.gameAttribute.isPlaying) {
            if (Time.timeScale == 0f) {
                yield return new WaitForFixedUpdate();
            } else {
                yield return 0;
            }
        }

		// The start height is always 50, whatever the spawn y.
		transform.position = new Vector3(transform.position.x, initialYPos, transform.position.z);
		
		// Each fresh drop begins with falling particles on, crash particles off and the pause flag
		// cleared.
		EnableFallingParticles();
		DisableCrashingParticles();
		
		verticalMovingItem = true;
		fallingParticlesPause = false;
	}

	public override void Disable() {
        base.Disable();

        PatternSystem.instance.RemoveActiveObstacle(gameObject);

        if (verticalMovingItem) {
			ResetVerticalMovingItem();
		}
		
		// Stops the falling sound even if the obstacle has already landed.
		SoundManager.Instance.Stop("ObstacleFalling");
	}

	private void VerticalMovingItem () {
		if (itemActive && verticalMovingItem) {
			float distance = 45f;
			
			if (!GameAttribute.gameAttribute.isPlaying) {
				ResetVerticalMovingItem();
			} else {
				// During play, paused falling particles are restarted every frame.
				ResumeFallingParticles();
				
				// On landing, y is clamped to 0, the crash sound replaces the falling sound and
				// the decal is laid at y 0.01 under the landing point.
				if (transform.position.y <= 0) {
					transform.position = new Vector3(transform.position.x, 0, transform.position.z);
					
					SoundManager.Instance.Play("ObstacleFallingCrash");
					SoundManager.Instance.Stop("ObstacleFalling");

					if (textureVerticalCrashing != null) {
						textureVerticalCrashing.transform.position = new Vector3(transform.position.x, 0.01f, transform.position.z);
						textureVerticalCrashing.SetActive(true);
					}

					ResetVerticalMovingItem();
				}else if (transform.position.z - GameController.Instance.GetPlayerController().transform.position.z < distance) {
					Vector3 movement = Vector3.down * (speedMove + GameAttribute.gameAttribute.speed) * Time.deltaTime;
					
					// As it falls, the falling sound plays from y 20, falling emission stops at 5
					// and crash particles start at 1.
					if (transform.position.y <= 1) {
						EnableCrashingParticles();
					}
					
					if (transform.position.y <= 5) {
						DisableFallingParticles();
					}
					
					if (transform.position.y <= 20) {
						SoundManager.Instance.Play("ObstacleFalling");
					}
					
					transform.Translate(movement);
				}
			}
		} else if (verticalMovingItem) {
			ResetVerticalMovingItem();
		}
	}
	
	public void EnableFallingParticles() {
		// Init does nothing once the cache is filled, so calling it here only fills the cache the
		// first time.
		InitFallingParticles();
		
		ResumeFallingParticles();
		
		// Turns emission on for every cached system, including the children that Init left off.
		if (particlesVerticalFalling != null) {
			particlesVerticalFalling.SetActive(true);
			foreach (ParticleSystem particle in fallingParticles) {
				particle.enableEmission = true;
			}
		}
	}
	
	public void PauseFallingParticles() {
		// Repeat calls do nothing until ResumeFallingParticles clears the flag.
		if (particlesVerticalFalling != null && !fallingParticlesPause) {
			foreach (ParticleSystem particle in fallingParticles) {
				particle.Pause();
			}
			
			fallingParticlesPause = true;
		}
	}
	
	public void ResumeFallingParticles() {
		if (particlesVerticalFalling != null && fallingParticlesPause) {
			foreach (ParticleSystem particle in fallingParticles) {
				particle.Play();
			}
			
			fallingParticlesPause = false;
		}
	}
	
	/// <summary>
	/// Stops new particles only; ones already emitted finish their lifetime.
	/// </summary>
	public void DisableFallingParticles() {
		if (particlesVerticalFalling != null) {
			foreach (ParticleSystem particle in fallingParticles) {
				particle.enableEmission = false;
			}
		}
	}
	
	public void EnableCrashingParticles() {
		if (particlesVerticalCrashing != null) {
			particlesVerticalCrashing.SetActive(true);
		}
	}
	
	public void DisableCrashingParticles() {
		if (particlesVerticalCrashing != null) {
			particlesVerticalCrashing.SetActive(false);
		}
	}
	
	private void InitFallingParticles() {
		// The array gets one slot per system returned by GetComponentsInChildren, plus a last slot
		// for the root's own ParticleSystem.
		if (particlesVerticalFalling != null && fallingParticles == null) {
			ParticleSystem[] childParticles = particlesVerticalFalling.GetComponentsInChildren<ParticleSystem>();
			fallingParticles = new ParticleSystem[childParticles.Length + 1];
			
			for (int i = 0; i < childParticles.Length; i++) {
				ParticleSystem particle = childParticles[i];
				
				// Child systems start with emission off until EnableFallingParticles turns it on.
				particle.enableEmission = false;
				fallingParticles[i] = particle;
			}
			
			fallingParticles[fallingParticles.Length - 1] = particlesVerticalFalling.GetComponent<ParticleSystem>();
		}
	}
	
}
