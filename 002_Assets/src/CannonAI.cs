/*
 * Aims a turret and barrel at the nearest enemy hull and fires a Cannon, and can also simulate
 * flak bursts against air targets. Awake reparents the cannon's barrels under barrel, sets the
 * shot delay and starts FindTarget, which looks for a target every 1.1 s while none is held. It
 * also starts Flak when enabled. Update calls AttackTarget each frame while the hull is alive.
 * AttackTarget drops targets that are out of range or below the turret, turns toward the target
 * and shoots when aligned. flakHitDist and lastFlakTime are static and shared by every CannonAI.
 */
using UnityEngine;
using System.Collections;

public class CannonAI: MonoBehaviour {
        Hull hull;

	public Transform turret;
	public Transform barrel;
	public Cannon cannon;

	public float rSpeed = 180f;
	public float maxElevation = 45f;
	public bool airTargets = true;
	public bool groundTargets = true;
	public Hull target;
    public Hull targetFlak;
    public bool flak;
    public bool moveBarrel = true;

	float elevation;

	// Use this for initialization
	public void Awake () {
                hull = Hull.Get(transform);
		if (turret == null)
			turret = transform;
		if (cannon == null)
			cannon = GetComponent<Cannon>();
		// Barrels then follow this barrel's yaw and pitch. When no cannon is assigned, it must be
		// on the same object.
		cannon.ParentBarrel(barrel);
		StartCoroutine (FindTarget ());
        if (flak) {
            StartCoroutine(Flak());
        }
        if (moveBarrel)
            cannon.shootDelay = 0.2f;
        else
            cannon.shootDelay = 0.3f;
	}
    public static int flakHitDist = 150;
    /// <summary>
    /// After 5 s, sets the shared hit radius from cloud cover: 130 above 30 clouds, otherwise 170.
    /// </summary>
    public IEnumerator Start() {
        yield return new WaitForSeconds(5);
        if (Weather.clouds > 30)
            flakHitDist = 130;
        else
            flakHitDist = 170;
    }
	public IEnumerator FindTarget() {
		yield return new WaitForSeconds(Random.Range(0f,3f));
		while (true) {
			if (target == null) {
				if (airTargets && groundTargets) {
					target = HullManager.GetNearestEnemyHull(hull);
				} else if (airTargets) {
					target = HullManager.GetNearestEnemyAirHull(hull);
                    // FindTarget fills targetFlak only in the air-only branch.
                    targetFlak = target;
				} else if (groundTargets) {
					target = HullManager.GetNearestEnemyGroundHull(hull);
				}
			}
			yield return new WaitForSeconds(1.1f);
		}
	}
    static float lastFlakTime;
        public IEnumerator Flak() {
            while (true) {
                // The shared timer lets at most one burst start every 0.1 s across all guns.
                if (lastFlakTime < Time.time) { // flak explosion
                    if (targetFlak != null) {
                        Vector3 v =  targetFlak.transform.position;
                        if (v.y > 250) {
                            Transform t = targetFlak.transform;
                            Vector3 vDist = t.position - turret.position;
                            // 1562500 is 1250 squared. Only targets above 250 in height and within
                            // 1250 units draw flak.
                            if (vDist.sqrMagnitude < 1562500) {
                                lastFlakTime = Time.time + 0.1f;
                                // Places the burst 200 units ahead of the target, plus a random
                                // offset of up to 90.
                                FX_Effect e = FX_Manager.Get(eFX.flakExplosion, t.position + t.forward * 200 + UnityEngine.Random.insideUnitSphere * 90, Vector3.zero);
                                e.transform.LookAt(transform);
                                yield return new WaitForSeconds(0.4f);
                                if (targetFlak != null && e != null) {
                                    // After 0.4 s, the target takes damage only if it is still
                                    // within flakHitDist of the burst.
                                    if ((e.transform.position - targetFlak.transform.position).magnitude < flakHitDist) {
                                        targetFlak.SendMessage("HitNoArmor", 1 + targetFlak.flakAdd);
                                    }
                                }
                            }
                        }
                    }
                }
                yield return new WaitForSeconds(Random.Range(1f,3f));
            }
        }
	// Update is called once per frame
	public void Update () {
                if (hull == null || !hull.IsAlive())
                    return;
		if (target != null) {
			AttackTarget();
		}
	}
	public void AttackTarget() {
        // Guns with a fixed barrel skip aiming while the cannon is waiting.
        if (!moveBarrel && !cannon.CanShoot())
            return;
		Vector3 vDir = target.transform.position - turret.position;
		float dist = vDir.magnitude;
		if (dist > 500) {
			target = null;
			return;
		}
		vDir /= dist;
		// A negative dot means the target lies below the turret's horizontal plane, so it is
		// dropped.
		if (Vector3.Dot(vDir, turret.up) < 0) {
			target = null;
			return;
		}

		if (!moveBarrel) {
            // A dot above 0.8 is roughly within 37 degrees of the barrel. Moving barrels require
            // 0.92, about 23 degrees, and flak guns never fire the cannon.
            if (Vector3.Dot(vDir, barrel.forward) > .8f) {
                cannon.Shoot(target.transform.position);
            }
            return;
        }

		if (Vector3.Dot(vDir, barrel.forward) > .92f && !flak) {
            cannon.Shoot(target.transform.position);
        }

		float angle = rSpeed * Time.deltaTime;
		// Yaw scales with the target's sideways component, so turning slows as the turret lines
		// up.
		turret.Rotate(0, Vector3.Dot(vDir, turret.right) * angle, 0);
		// Negative elevation raises the barrel. With maxElevation 45, pitch stays between -45 and
		// 1 degree.
		elevation = Mathf.Clamp(elevation - angle * Vector3.Dot(vDir, barrel.up), -maxElevation, 1f);
		Vector3 vE = barrel.localEulerAngles;
		vE.x = elevation;
		barrel.localEulerAngles = vE;
	}

	/// <summary>
	/// Maps 0 to 360 degrees into -180 to 180. For example, 270 becomes -90.
	/// </summary>
	public float ClampAngle(float a) {
		return a > 180 ? a - 360 : a;
	}
}
