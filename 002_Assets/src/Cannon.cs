/*
 * Fires missiles from the first barrel with a fixed delay between shots and a heat model: each
 * shot raises a counter, and once it reaches shotsInSeries the next wait is eight delays long.
 * Awake prepares the barrels and starts CoolDown, which lowers the counter while the gun is idle
 * and keeps temperature in step. Shoot checks timing and camera distance, then starts SingleShoot,
 * which flashes the barrel for 0.07 s and places the missile. A target from SetTarget applies only
 * to the next shot, and Update stops the firing sound once its 0.2 s window ends.
 */
using UnityEngine;
using System.Collections;

public class Cannon: MonoBehaviour {
        Hull hull;
        public eMissile missileType;
        public Transform[] barrel;
        public float shootDelay = 0.8f;
        float time;
        AudioSource audios;

	public int shotsInSeries = 3;
        int shots;
        public int barrelsCount = 2;

	public void Awake() {
		hull = Hull.Get(transform);

		foreach(Transform b in barrel) {
			b.gameObject.SetActive(false);
		}

		// With no barrels assigned, an empty child is created so that barrel[0] always exists for
		// SingleShoot.
		if (barrel.Length < 1) {
			barrel = new Transform[1];
			barrel[0] = new GameObject("barrel").transform;
			barrel[0].SetParent(transform, false);
		}

		// Barrels stay hidden here and are shown only during SingleShoot's muzzle flash.
		foreach(Transform b in barrel) { // add FireRotator on barrel
			b.gameObject.AddComponent<BarrelFireRotator>();
			b.gameObject.SetActive(false);
		}

		// No shot is allowed until shootDelay has passed since Awake.
		time = Time.time + shootDelay;
		StartCoroutine(CoolDown());
	}

	public IEnumerator CoolDown() {
		yield return new WaitForSeconds(1f);
		while (true) {
			// A shot counts as cooled only after two delays with no firing. With shotsInSeries 3
			// and shots 3, each idle step sets temperature to 0.67, then 0.33, then 0.
			if ((shots> 0) && (time + shootDelay < Time.time))
            			shots --;
			  temperature = shots * 1f / shotsInSeries;
			  yield return new WaitForSeconds(shootDelay);
		}
	}

	float temperature;
	public float GetTemperature() {
		return temperature;
	}

    float audioTime = -1;
    float audioDist = 400;
    public void Start() {
        audios = GetComponent<AudioSource>();
    }

	public void OnEnable() {
		foreach(Transform b in barrel) {
			b.gameObject.SetActive(false);
		}
	}

	public void ParentBarrel(Transform t) {
		foreach(Transform b in barrel) {
			b.parent = t;
		}
	}

        public bool Shoot() {
               return Shoot(new Vector3(0, -100, 0));
        }
        public bool CanShoot() {
              return time < Time.time;
        }

	public bool Shoot(Vector3 vTarget) {
		if (time > Time.time)
			return false;

        // A shot that finds the series full still fires and pushes shots past shotsInSeries. With
        // shootDelay 0.8, the next shot waits 6.4 s.
        if (shots >= shotsInSeries) {
            temperature = 1;
            time = Time.time + shootDelay * 8;
        }
        else {
            time = Time.time + shootDelay;
            temperature = shots * 1f / shotsInSeries;
        }

        // The timer is already advanced, so a gun farther than 1500 units from the camera loses
        // its turn without firing or counting a shot.
        if (Vector3.SqrMagnitude(PlaneCamera.t.position - transform.position) > 1500 * 1500)
            return false;

        shots ++;

		StartCoroutine(SingleShoot(vTarget));

        // SingleShoot reads target before its first yield, so clearing it here limits the target
        // to this shot.
        target = null;

        // Sound plays only within audioDist of the player and when the effects slider is above
        // 0.1. audioTime keeps it running for 0.2 s after each shot.
        if ((transform.position - PlaneSteering.Pos()).sqrMagnitude < audioDist * audioDist && audios != null) {
            float v = MUI_data.GetFloat(eSlider.soundFX);
            if (v > 0.1f) {
                audioTime = Time.time + 0.2f;
                audios.volume = v;
                if (!audios.isPlaying)
                    audios.Play();
            }
        }
		return true;
	}

	public IEnumerator SingleShoot(Vector3 vTarget) {
		barrel[0].gameObject.SetActive(true);
		Missile missile = MissileManager.Get(missileType);
		if (missile != null) {
			Transform t = barrel[0];
			Quaternion q;
            // The parameterless Shoot passes y = -100, which falls below -10, so the barrel's own
            // rotation is used.
            if (vTarget.y > -10)
                q = Quaternion.LookRotation(vTarget - t.position, t.up);
            else
                q = t.rotation;
			missile.Setup(t.position, q, Vector3.zero, hull.party);
            // Pushes the missile 7 to 10 units ahead along its heading.
            missile.transform.position += missile.transform.forward * (7 + UnityEngine.Random.Range(0f, 3f));
            if (target != null) {
                missile.SetTarget(target);
            }
		}
		yield return new WaitForSeconds(0.07f);
		barrel[0].gameObject.SetActive(false);
	}

	public void SetTarget(Transform t) {
		target = t;
	}
	Transform target;
	public void Update() {
		if (audioTime > Time.time)
			return;

		if (audios != null && audios.isPlaying) {
			audios.Stop();
		}
	}
}
