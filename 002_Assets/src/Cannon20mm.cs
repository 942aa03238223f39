/*
 * Single-barrel rapid-fire gun with limited ammunition that fires every 0.25 s. Awake records the
 * starting ammo as the reload amount. Shoot checks the delay, ammo and camera distance, shakes the
 * camera when the gun sits on the player's plane, and starts SingleShoot. SingleShoot shows the
 * barrel for 0.08 s while it launches one missile with a sound.
 */
using UnityEngine;
using System.Collections;

public class Cannon20mm: MonoBehaviour {
        Hull hull;
        public eMissile missileType;
        public Transform barrel;
        public int barrelsCount = 2;
        float time;
        float shootDelay = 0.25f;
        public int ammo = 500;
        public int caliber = 20;

        int maxAmmo;
	public void Awake() {
            maxAmmo = ammo;
            hull = Hull.Get(transform);
            if (barrel != null)
		barrel.gameObject.SetActive(false);
            else
                Debug.LogError("no barrelin 20mm cannon");
            
		time = Time.time + shootDelay;

            if (barrel != null)
                barrel.gameObject.AddComponent<BarrelFireRotator>();

            // Because maxAmmo takes this zero, NeedReload stays false and Reload restores nothing.
            if (Player.finishedMissions < 1)
                ammo = 0;

            maxAmmo = ammo;
	}


    public void Reload() {
       ammo = maxAmmo;
    }

    public bool NeedReload() {
        return ammo == 0 && maxAmmo > 0;
    }

	public void OnEnable() {
            if (barrel != null)
		barrel.gameObject.SetActive(false);
	}


	public void ParentBarrel(Transform t) {
            if (barrel != null)
		barrel.parent = t;
	}

    public bool HasAmmo() {
        return ammo > 0;
    }

	public void SetTarget(Transform t) {
		target = t;
	}
	Transform target;

        public bool Shoot() {
               return Shoot(new Vector3(0, -100, 0));
        }

	public bool Shoot(Vector3 vTarget) {
        if (time > Time.time || ammo <= 0)
			return false;
        // The delay is consumed before the distance check, so an out-of-range call still waits out
        // the delay but keeps its ammo.
        time = Time.time + shootDelay;

        if (Vector3.SqrMagnitude(PlaneCamera.t.position - transform.position) > 1500*1500)
            return false;

        PlaneBody p = PlaneSteering.GetPlane();
        // Shakes the camera only when this component is on the player's plane object itself.
        if (p != null && transform == p.transform) {
            PlaneCamera.Shake(4);
        }
        ammo --;

		StartCoroutine(SingleShoot(vTarget));

        // SingleShoot has already read target before yielding, so the target applies to this one
        // shot.
        target = null;

		return true;
	}

	public IEnumerator SingleShoot(Vector3 vTarget) {
            barrel.gameObject.SetActive(true);
            Missile missile = MissileManager.Get(missileType);
        if (missile != null) {
            Transform t = barrel;
            Quaternion q;
            if (vTarget.y > -10)
                q = Quaternion.LookRotation(vTarget - t.position, t.up);
            else
                q = t.rotation;
            // Spawns the missile 5 units in front of the barrel.
            missile.Setup(t.position + t.forward * 5, q, Vector3.zero, hull.party);
            if (target != null) {
                missile.SetTarget(target);
            }

            SoundManager.Play(eSoundFX.cannon20mm, missile.gameObject);
        }

            yield return new WaitForSeconds(0.08f);
            barrel.gameObject.SetActive(false);
	}
}
