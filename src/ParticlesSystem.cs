using UnityEngine;
using System.Collections;

/// <summary>
/// Shows short particle bursts on this car and hides each one again after its particle system's
/// duration. Every effect field is optional; a null field makes its Enable and Disable calls do
/// nothing.
/// </summary>
public class ParticlesSystem : MonoBehaviour {

	public float coinY = 0.1f;
	public Vector3 coinPosRamp = new Vector3(0.0f, 0.0f, 1.1f);
	public float billY = 0.4f;
	public float billFallY = 0.4f;
	public float itemY = 1.5f;
	public float coinBagY = 0.4f;

	public GameObject startNitro,
	nitro,
	crash,
	crashText,
	crashSideCar,
	crashSideCarText,
	crashNitro,
	crashNitroText,
	coin,
	bill,
	billFall,
	item,
	fallRamp,
	derrapeInicial,
	shield,
	coinBag,
	coinEnemy;

	public Vector3 crashSidePos;
	public Vector3 crashPosText;
	public Vector3 crashSideCarPos;
	public Vector3 crashSideCarPosText;
	public Vector3 crashNitroPos;

	public Vector3 crashFrontPos;

	/// <summary>
	/// Filled from each ParticleSystem's duration in InitParticles. They stay 0 for unassigned
	/// effects, and shield has no duration because it stays on until DisableShield.
	/// </summary>
	private float startNitroDuration,
	crashDuration,
	crashSideCarDuration,
	crashNitroDuration,
	coinDuration,
	billDuration,
	billFallDuration,
	itemDuration,
	fallRampDuration,
	derrapeInicialDuration,
	coinBagDuration,
	coinEnemyDuration;

	private ParticleSystem[] nitroParticles;
	// Each crash type's own DisableCrash timer (0 = nitro, 1 = side with car, 2 = ordinary), and the coin burst's.
	private Coroutine[] crashCoroutines = new Coroutine[3];
	private Coroutine coinCoroutine;

	// At the start we do some initial setup to make sure the particle systems are in the right state
	void Start() {
		// Every burst starts hidden and nitro starts with emission off. Enable calls made before
		// Start runs would be undone here.
		InitParticles();
	}

	/** Sets the initial state of all particle systems and recolects their durations. */
	private void InitParticles() {
		// Each effect object must carry a ParticleSystem on its root, or reading its duration
		// throws.
		if (startNitro != null) {
			startNitroDuration = startNitro.GetComponent<ParticleSystem>().duration;
			startNitro.SetActive(false);
		}
		if (nitro != null) {
			ParticleSystem[] particleSystems = nitro.GetComponentsInChildren<ParticleSystem>();
			// One slot more than the child systems, so the system on the nitro root itself goes
			// last. The nitro object stays active, and only emission is switched.
			nitroParticles = new ParticleSystem[particleSystems.Length + 1];
			for (int i = 0; i < particleSystems.Length; ++i) {
				ParticleSystem particle = particleSystems[i];
				particle.enableEmission = false;
				nitroParticles[i] = particle;
			}
			// If the root also has a ParticleSystem, GetComponentsInChildren already returned it,
			// so it sits in the array twice.
			nitroParticles[nitroParticles.Length - 1] = nitro.GetComponent<ParticleSystem>();
		}
		if (crash != null) {
			crashDuration = crash.GetComponent<ParticleSystem>().duration;
			crash.SetActive(false);
		}
		if (crashSideCar != null) {
			crashSideCarDuration = crashSideCar.GetComponent<ParticleSystem>().duration;
			crashSideCar.SetActive(false);
		}
		if (crashNitro != null) {
			crashNitroDuration = crashNitro.GetComponent<ParticleSystem>().duration;
			crashNitro.SetActive(false);
		}
		if (coin != null) {
			coinDuration = coin.GetComponent<ParticleSystem>().duration;
			coin.SetActive(false);
		}
		if (bill != null) {
			billDuration = bill.GetComponent<ParticleSystem>().duration;
			bill.SetActive(false);
		}
		if (billFall != null) {
			billFallDuration = billFall.GetComponent<ParticleSystem>().duration;
			billFall.SetActive(false);
		}
		if (item != null) {
			itemDuration = item.GetComponent<ParticleSystem>().duration;
			item.SetActive(false);
		}
		if (fallRamp != null) {
			fallRampDuration = fallRamp.GetComponent<ParticleSystem>().duration;
			fallRamp.SetActive(false);
		}
		if (derrapeInicial != null) {
			derrapeInicialDuration = derrapeInicial.GetComponent<ParticleSystem>().duration;
			derrapeInicial.SetActive(false);
		}
		if (shield != null) {
			shield.SetActive(false);
		}
		if (coinBag != null) {
			coinBagDuration = coinBag.GetComponent<ParticleSystem>().duration;
			coinBag.SetActive(false);
		}
		if (coinEnemy != null) {
			coinEnemyDuration = coinEnemy.GetComponent<ParticleSystem>().duration;
			coinEnemy.SetActive(false);
		}
	}

	/** Disables all particle systems. */
	public void DisableAll() {
		if (startNitro != null) {
			startNitro.SetActive(false);
		}
		if (nitro != null) {
			nitro.SetActive(false);
		}
		if (crashSideCar != null) {
			crashSideCar.SetActive(false);
		}
		if (crashNitro != null) {
			crashNitro.SetActive(false);
		}
		if (crash != null) {
			crash.SetActive(false);
		}
		if (coin != null) {
			coin.SetActive(false);
		}
		if (bill != null) {
			bill.SetActive(false);
		}
		if (billFall != null) {
			billFall.SetActive(false);
		}
		if (item != null) {
			item.SetActive(false);
		}
		if (fallRamp != null) {
			fallRamp.SetActive(false);
		}
		if (derrapeInicial != null) {
			derrapeInicial.SetActive(false);
		}
		if (shield != null) {
			shield.SetActive(false);
		}
		if (coinBag != null) {
			coinBag.SetActive(false);
		}
		if (coinEnemy != null) {
			coinEnemy.SetActive(false);
		}
	}

	/************************
	START NITRO PARTICLE
	*************************/

	/** Enables start nitro particle. */
	public void EnableStartNitro() {
		if (startNitro != null) {
			startNitro.SetActive(true);
			StartCoroutine(DisableStartNitro());
		}
	}

	/** Disables start nitro particle. Execute as coroutine. */
	public IEnumerator DisableStartNitro() {
		if (startNitro != null) {
			// WaitForSeconds runs on scaled time, and FixedUpdate does not run while timeScale is
			// 0. So while paused this wait holds until the game resumes, and the burst is not cut
			// short or hidden during the pause.
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(startNitroDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			startNitro.SetActive(false);
		}
	}

	/********************
	NITRO PARTICLE
	***********************/

	/** Enables nitro particles. */
	public void EnableNitro() {
		if (nitro != null) {
			nitro.SetActive(true);
			// Needs InitParticles to have run, since nitroParticles is only filled there.
			foreach (ParticleSystem particle in nitroParticles) {
				particle.enableEmission = true;
			}
		}
	}

	/** Pause nitro particles. */
	public void PauseNitro() {
		nitro.GetComponent<ParticleSystem>().Pause();
	}

	/** Resume nitro particles. */
	public void ResumeNitro() {
		nitro.GetComponent<ParticleSystem>().Play();
	}

	/** Disables nitro particles. */
	public void DisableNitro() {
		if (nitro != null) {
			foreach (ParticleSystem particle in nitroParticles) {
				particle.enableEmission = false;
			}
		}
	}

	/** Return if nitro is active. */
	public bool IsNitroActive() {
		// Reads only the first entry, so the result follows the first system in nitro's hierarchy.
		// It throws if nitro was never assigned.
		return nitroParticles [0].enableEmission;
	}

	/********************************
	SHIELD PARTICLE
	*********************************/

	/** Enables shield particle. */
	public void EnableShield() {
		if(shield != null) {
			shield.SetActive(true);
		}
	}

	/** Disables shield particle. */
	public void DisableShield() {
		if(shield != null) {
			shield.SetActive(false);
		}
	}

	/**********************
	CRASH PARTICLES
	******************************/

	/** Enables crash particles. */
	public void EnableCrash(Vector3 obstaclePos, bool isFrontCrash, bool isCrashSideWithCar, bool isNitroActive) {
		int type;
		if (isNitroActive) {
			type = 0;
			if (crashNitro != null) {
				// A crash of the same kind already showing is restarted. Only that type's timer is
				// stopped, so the new timer gets the full duration and other crash effects still hide.
				if(crashNitro.activeSelf) {
					StopCoroutine(crashCoroutines[type]);
					crashNitro.SetActive(false);
				}
				crashNitro.SetActive(true);
				crashNitro.transform.localPosition = crashNitroPos;
			}
		}
		else if (isCrashSideWithCar) {
			type = 1;
			if (crashSideCar != null) {
				if(crashSideCar.activeSelf) {
					StopCoroutine(crashCoroutines[type]);
					crashSideCar.SetActive(false);
				}
				crashSideCar.SetActive(true);
				// Positions are mirrored on x to the obstacle's side. When the obstacle's x equals
				// the car's, the effect keeps wherever it was last placed.
				if (obstaclePos.x > transform.localPosition.x) {
					crashSideCar.transform.localPosition = crashSideCarPos;
					if(crashSideCarText != null) {
						crashSideCarText.transform.localPosition = crashSideCarPosText;
					}
				}
				else if (obstaclePos.x < transform.localPosition.x) {
					crashSideCar.transform.localPosition = new Vector3(-crashSideCarPos.x, crashSideCarPos.y, crashSideCarPos.z);
					if(crashSideCarText != null) {
						crashSideCarText.transform.localPosition = new Vector3(-crashSideCarPosText.x, crashSideCarPosText.y, crashSideCarPosText.z);
					}
				}
			}
		}
		else {
			type = 2;
			if (crash != null) {
				if(crash.activeSelf) {
					StopCoroutine(crashCoroutines[type]);
					crash.SetActive(false);
				}
				crash.SetActive(true);
				// A front crash uses its own position and leaves the crash text where it was.
				if (isFrontCrash) {
					crash.transform.localPosition = crashFrontPos;
				}
				else if (obstaclePos.x > transform.localPosition.x) {
					crash.transform.localPosition = crashSidePos;
					if(crashText != null) {
						crashText.transform.localPosition = crashPosText;
					}
				}
				else if (obstaclePos.x < transform.localPosition.x) {
					crash.transform.localPosition = new Vector3(-crashSidePos.x, crashSidePos.y, crashSidePos.z);
					if(crashText != null) {
						crashText.transform.localPosition = new Vector3(-crashPosText.x, crashPosText.y, crashPosText.z);
					}
				}
			}
		}
		// Kept by type so the StopCoroutine calls above stop only this type's timer. Type 0 =
		// nitro, 1 = side with car, 2 = ordinary.
		crashCoroutines[type] = StartCoroutine(DisableCrash(type));
	}

	/** Disables crash particles. Execute as coroutine. Type: 0 = Nitro crash, 1 = Crash side with car, 2 = Ordinary crash. */
	public IEnumerator DisableCrash(int crashType) {
		// Each branch hides only the effect of its own type, after that type's duration.
		if (crashType == 0) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(crashNitroDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			if(crashNitro != null) {
				crashNitro.SetActive(false);
			}
		}
		else if (crashType == 1) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(crashSideCarDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			if(crashSideCar != null) {
				crashSideCar.SetActive(false);
			}
		}
		else {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(crashDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			if(crash != null) {
				crash.SetActive(false);
			}
		}
	}

	/************************
	COIN PARTICLES
	*************************/

	/** Enables coin particles. */
	public void EnableCoin(Vector3 pos) {
		if (coin != null) {
			// On a ramp the coin burst goes to a fixed local offset on this car and the pickup
			// position is ignored. Needs a Controller on the same object.
			if (gameObject.GetComponent<Controller>().IsRamp()) {
				coin.transform.localPosition = coinPosRamp;
			}
			else {
				// World position, raised by coinY. A pickup at (2, 0, 30) with coinY 0.1 shows at
				// (2, 0.1, 30).
				coin.transform.position = new Vector3(pos.x, pos.y + coinY, pos.z);
			}
			coin.SetActive(true);
			// An earlier burst's timer is stopped, so it cannot hide this burst before its duration
			// runs out.
			if (coinCoroutine != null) {
				StopCoroutine(coinCoroutine);
			}
			coinCoroutine = StartCoroutine(DisableCoin());
		}
	}

	/** Disables coin particles. Execute as coroutine. */
	public IEnumerator DisableCoin() {
		if (coin != null) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(coinDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			coin.SetActive(false);
		}
	}

	/************************
	COIN BAG PARTICLES
	*************************/

	/** Enables coin bag particles. */
	public void EnableCoinBag(Vector3 pos) {
		if (coinBag != null) {
			coinBag.transform.position = new Vector3(pos.x, pos.y + coinBagY, pos.z);
			coinBag.SetActive(true);
			StartCoroutine(DisableCoinBag());
		}
	}

	/** Disables coin bag particles. Execute as coroutine. */
	public IEnumerator DisableCoinBag() {
		if (coinBag != null) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(coinBagDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			coinBag.SetActive(false);
		}
	}

	/************************
	COIN ENEMY PARTICLES
	*************************/

	/** Enables coin enemy particles. */
	public void EnableCoinEnemy(Vector3 pos) {
		if (coinEnemy != null) {
			// Placed exactly at the given position, with no height offset.
			coinEnemy.transform.position = new Vector3(pos.x, pos.y, pos.z);
			coinEnemy.SetActive(true);
			StartCoroutine(DisableCoinEnemy());
		}
	}

	/** Disables coin enemy particles. Execute as coroutine. */
	public IEnumerator DisableCoinEnemy() {
		if (coinEnemy != null) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(coinEnemyDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			coinEnemy.SetActive(false);
		}
	}

	/************************
	BILL PARTICLES
	*************************/

	/** Enables bill particles. */
	public void EnableBill(Vector3 pos) {
		if (bill != null) {
			bill.transform.position = new Vector3(pos.x, pos.y + billY, pos.z);
			bill.SetActive(true);
			StartCoroutine(DisableBill());
		}
	}

	/** Disables bill particles. Execute as coroutine. */
	public IEnumerator DisableBill() {
		if (bill != null) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(billDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			bill.SetActive(false);
		}
	}

	/************************
	BILL  FALL PARTICLES
	*************************/

	/** Enables bill fall particles. */
	public void EnableBillFall() {
		if (billFall != null) {
			billFall.SetActive(true);
			StartCoroutine(DisableBillFall());
		}
	}

	/** Disables bill fall particles. Execute as coroutine. */
	public IEnumerator DisableBillFall() {
		if (billFall != null) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(billFallDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			billFall.SetActive(false);
		}
	}
	/************************
	ITEM PARTICLES
	*************************/

	/** Enables item particles. */
	public void EnableItem(Vector3 pos) {
		if (item != null) {
			// Keeps the item effect's current world height and shifts it forward on z. A pickup at
			// (1, 0, 50) with itemY 1.5 goes to (1, current y, 51.5).
			item.transform.position = new Vector3(pos.x, item.transform.position.y, pos.z + itemY);
			item.SetActive(true);
			StartCoroutine(DisableItem());
		}
	}

	/** Disables item particles. Execute as coroutine. */
	public IEnumerator DisableItem() {
		if (item != null) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(itemDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			item.SetActive(false);
		}
	}

	/************************
	FALL RAMP PARTICLES
	*************************/

	/** Enables fall ramp particles. */
	public void EnableFallRamp() {
		if (fallRamp != null) {
			fallRamp.SetActive(true);
			StartCoroutine(DisableFallRamp());
		}
	}

	/** Disables fall ramp particles. Execute as coroutine. */
	public IEnumerator DisableFallRamp() {
		if (fallRamp != null) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(fallRampDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			fallRamp.SetActive(false);
		}
	}

	/************************
	INITIAL DRIFT PARTICLES
	*************************/

	/** Enables initial drift particles. */
	public void EnableDerrapeInicial() {
		if (derrapeInicial != null) {
			derrapeInicial.SetActive(true);
			StartCoroutine(DisableDerrapeInicial());
		}
	}

	/** Disables initial drift particles. Execute as coroutine. */
	public IEnumerator DisableDerrapeInicial() {
		if (derrapeInicial != null) {
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			yield return new WaitForSeconds(derrapeInicialDuration);
			if (Time.timeScale == 0.0f) {
				yield return new WaitForFixedUpdate();
			}
			derrapeInicial.SetActive(false);
		}
	}
}
