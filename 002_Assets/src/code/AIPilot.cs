/*
 * Flies a computer-controlled plane. Update runs once per frame and picks one behaviour in
 * priority order: climb away from ground, reload or home flight, turn back at the map edge, dodge
 * a plane, evasive roll, attack or bombing run, then level flight. Each behaviour steers only
 * through SetJoystick, which limits how fast the stick can move. The FindTarget coroutine picks a
 * target once per second from the attack flags and registers it through SetTarget. ApplyPilots
 * sets crew skill levels, and these turn on Aim and the PilotMagic, GunnerIdle and BombardierMagic
 * routines.
 */
using UnityEngine;
using System.Collections;

public class AIPilot : MonoBehaviour {
	/// <summary>
	/// Seconds a plane spends in reload flight before Update refills its weapons.
	/// </summary>
	public static int maxFlyReloadTime = 90;

	float time = 0f;
	public Hull target = null;
	float setTargetTime = 0f;
	PlaneBody targetPlane = null;

	/// <summary>
	/// Awake reads this to set the attack flags, so it must be assigned before Awake runs.
	/// </summary>
	public eAI type = eAI.fighter;

	[HideInInspector]
	public Vector2 myJoystick = Vector2.zero;

	PlaneBody plane;

	Hull hull;

	/// <summary>
	/// AttackTarget, Aim and BombTarget all read and change this same state.
	/// </summary>
	public int state = 0; // 0 - attack, 1 - reposition

	/// <summary>
	/// Set to whole seconds from the int cast in FlyReload.
	/// </summary>
	public int flyReloadTime = -1;
	public bool flyUp = false;
	public static LayerMask groundLayerMask;
	public static LayerMask hullLayerMask;
	public static LayerMask hullGroundLayerMask;

	BombBay bombBay;
	TorpedoBay torpedoBay;
	RocketBay rocketBay;
	Cannon20mm c20mm;

	bool isPlayerTeam = false;

	public bool attackPlanes = false;
	public bool attackVehicles = false;
	public bool attackStructures = false;

	public bool flyHome = false;
	public bool flyReload = false;


	/// <summary>
	/// Non-fighters get more flak on their hull. They attack structures only if they carry bombs at
	/// the moment Awake runs.
	/// </summary>
	public void Awake() {
		if (plane == null) {
			plane = GetComponent<PlaneBody>();
		}
		bombBay = GetComponent<BombBay>();
		torpedoBay = GetComponent<TorpedoBay>();
		rocketBay = GetComponent<RocketBay>();
		c20mm = GetComponent<Cannon20mm>();

		hull = Hull.Get(transform);

		// Int Random.Range excludes the upper bound, so this gives 0 to 29.
		time = Random.Range(0,30);

		if (type == eAI.fighter) {
			attackPlanes = true;
		} else {
			attackVehicles = true;
			if (bombBay != null && bombBay.HasBombs()) {
				attackStructures = true;
			}
			hull.flakAdd++;
		}

		StartCoroutine(FindTarget());

		// Spreads the first ground check 0.5 to 2 s into the future.
		lastCheckGroundTime = Time.time + Random.Range(0.5f,2);
	}
	
	void OnDestroy() {
		SetTarget(null);
	}

	void OnDisable() {
		SetTarget(null);
	}

	/// <summary>
	/// Planes in reload or home flight are excluded. With checkDist, a plane also qualifies only
	/// within 4000 units of the world origin.
	/// </summary>
	public bool CanBePlayedByPlayer(bool checkDist) {
		if (flyReload || flyHome) {
			return false;
		}
		if (checkDist && transform != null) {
			return transform.position.magnitude < 4000;
		}
		return true;
	}

	int pilotLevel = 0;
	int bombardierLevel = 0;
	int gunnerLevel = 0;

	public void SetAce() {
		pilotLevel = 5;
	}

	/// <summary>
	/// Each skill is the highest value among the crew. Null pilots are skipped. Pilot level uses
	/// the fighter skill for fighters and the bomber skill for everything else.
	/// </summary>
	public void ApplyPilots(PlayerPlane pp) {
		pilotLevel = 0;
		bombardierLevel = 0;
		if (pp == null) return;
		int id = pp.pilotsI.Length;
		while (id-- > 0) {
			Pilot p = Player.GetPilot(pp.pilotsI[id]);
			if (p == null) continue;

			if (type == eAI.fighter) {
				pilotLevel = Mathf.Max(pilotLevel, p.skills[(int)ePilotSkill.fighterPilot]);
			} else {
				pilotLevel = Mathf.Max(pilotLevel, p.skills[(int)ePilotSkill.bomberPilot]);
			}
			bombardierLevel = Mathf.Max(bombardierLevel, p.skills[(int)ePilotSkill.bombardier]);
			gunnerLevel = Mathf.Max(gunnerLevel, p.skills[(int)ePilotSkill.gunner]);
		}

		if (type != eAI.fighter) {
			// Integer division: pilot level 3 lowers flak by 1.
			hull.flakAdd -= pilotLevel/2;
			if (gunnerLevel > 0) {
				StartCoroutine("GunnerIdle");
			}
		}

		// Clears both ground flags, leaving only the attackPlanes value that Awake set.
		attackVehicles = false;
		attackStructures = false;

		if (pilotLevel > 0) {
			StartCoroutine(PilotMagic());
		}
	}

	/// <summary>
	/// Every 10 - gunnerLevel seconds (level 3 gives 7 s), deals 5 damage to a hull found with the
	/// first flag set, the flag FindTarget passes as attackPlanes. The player's current aim target
	/// is skipped.
	/// </summary>
	IEnumerator GunnerIdle() {
		while (true) {
			yield return new WaitForSeconds(10-gunnerLevel);
			Hull h = HullManager.GetEnemyHullForAI(hull, true, false, false);
			if (h != null && PlaneSteering.aimTarget != h) {
				h.Hit(5);
			}
		}
	}

	public void SetPlayerTeam() {
		isPlayerTeam = true;
	}

	/// <summary>
	/// The guard keeps repeat calls from restarting the timer or notifying PlaneSteering again.
	/// </summary>
	public void FlyReload() {
		if (flyReload) return;
		PlaneSteering.instance.OnFlyReload(this);
		flyReload = true;

		flyReloadTime = (int)Time.time;
	}

	/// <summary>
	/// Makes the hull immune and clears every attack flag. FindTarget ends on its next pass when it
	/// sees flyHome.
	/// </summary>
	public void FlyHome() {
		hull.immune = true;
		flyHome = true;
		flyReload = false;

		attackPlanes = false;
		attackVehicles = false;
		attackStructures = false;
	}

	/// <summary>
	/// Always change the target through this method so the target's attacker list stays in step.
	/// setTargetTime changes only for a non-null target.
	/// </summary>
	protected void SetTarget(Hull h) {
		if (target != null) {
			target.RemoveAttacker(this);
		}
		target = h;
		if (target != null) {
			target.AddAttacker(this);
			setTargetTime = Time.time;
		}
	}

	/// <summary>
	/// The first wait is 2, 3 or 4 s. After that the loop runs once per second, stops when the hull
	/// dies or flyHome is set, and waits 3 s at a time while the player flies this plane.
	/// </summary>
	public IEnumerator FindTarget() {
		yield return new WaitForSeconds(Random.Range(2, 5));

		while (true) {
			if (target != null && !target.IsAlive()) {
				SetTarget(null);
			}

			if (!hull.IsAlive()) {
				SetTarget(null);
				break;
			}

			if (flyHome) {
				SetTarget(null);
				break;
			}

			if (PlaneSteering.GetPlane() == plane) {
				SetTarget(null);
				yield return new WaitForSeconds(3);
				continue;
			}

			if (target == null) {

				// -1 means not counted yet. The bomber check below reuses the count instead of
				// counting again.
				int baloonCount = -1;
				if (attackStructures && bombBay != null && bombBay.HasBombs()) {
					baloonCount = HullManager.GetEnemyBaloonsCount(hull);
					if (baloonCount < 1) {
						// Structures are picked only when no enemy balloons remain.
						SetTarget(HullManager.GetEnemyHullForAI(hull, false, false, true));
					}
				}

				// Fighters with the 20mm cannon search with the diamond radar type; the rest use
				// triangle.
				if (attackPlanes && !attackVehicles) { // fighter
					if (c20mm) {
						SetTarget(HullManager.GetEnemyPlane(hull, eRadarType.diamond));
					} else {
						SetTarget(HullManager.GetEnemyPlane(hull, eRadarType.triangle));
					}
				}

				if (target == null) {
					bool ab = attackVehicles;
					// When MissionGenerator.IsOurBaseMission() is true, bombers skip vehicles
					// while enemy balloons exist.
					if (ab && type == eAI.bomber && MissionGenerator.IsOurBaseMission()) { // bomber
						if (baloonCount < 0) {
							baloonCount = HullManager.GetEnemyBaloonsCount(hull);
						}
						if (baloonCount > 0) {
							ab = false;
						}
					}

					if (attackPlanes || ab) {
						SetTarget(HullManager.GetEnemyHullForAI(hull, attackPlanes, ab, false));
					}
				}

			    // Aim uses this cached PlaneBody to lead a moving target.
			    if (target != null) {
					targetPlane = target.GetComponent<PlaneBody>();
				} else {
					targetPlane = null;
				}
			} else if (attackPlanes && !attackVehicles && Time.time - setTargetTime > 45) { // fighter
				Hull enemyH = null;
				if(c20mm) {
					enemyH = HullManager.GetEnemyPlane(hull, eRadarType.diamond);
				} else {
					enemyH = HullManager.GetEnemyPlane(hull, eRadarType.triangle);
				}
				if (enemyH != null) SetTarget(enemyH);
			}
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// When the turn input is large, the cast follows the heading rotated by a third of changeDir
	/// in degrees; changeDir (30,0) gives a 10° offset. The cast reaches max(200, speed*2): speed
	/// 150 gives 300.
	/// </summary>
	public bool IsGroundAhead() {
		Vector3 v;
		if (plane.changeDir.sqrMagnitude > 5) {
			Quaternion q = transform.rotation * Quaternion.Euler(plane.changeDir.x/3, plane.changeDir.y/3, 0);
			v = q * Vector3.forward;
		} else {
			v = transform.forward;
		}
		RaycastHit hit = new RaycastHit();
		return Physics.SphereCast(transform.position, 20, v, out hit, Mathf.Max(200, plane.speed*2), groundLayerMask);
	}

	float lastCheckGroundTime = 0;

	/// <summary>
	/// Sharper turns mean more frequent checks. A changeDir magnitude over 30 checks every 0.3 s,
	/// over 20 every 0.5 s, over 10 every 0.7 s, otherwise every 1 s, and every 1 s while climbing.
	/// flyUp makes Update do nothing but climb.
	/// </summary>
	void StepCheckGround() {
		float dt = 1;
		float chDirSqrMag = plane.changeDir.sqrMagnitude;
		if (flyUp) {
			dt = 1;
		} else if (chDirSqrMag > 30*30) {
			dt = 0.3f; 
		} else if (chDirSqrMag > 20*20) {
			dt = 0.5f; 
		} else if (chDirSqrMag > 10*10) {
			dt = 0.7f; 
		} else {
			dt = 1;
		}

		if (lastCheckGroundTime + dt > Time.time) {
			return;
		}
		lastCheckGroundTime = Time.time;

		if (IsGroundAhead() || plane.GetH() < 30) {
			flyUp = true;
		} else {
			flyUp = false;
		}
	}

	float evasiveTime = 0;

	/// <summary>
	/// A friendly plane not flown by the player heads home once its damage passes 0.7. A new
	/// evasion starts only if the current window ends within 1 s. It lasts 1.8 to 2.7 s and rolls
	/// opposite to the current stick x.
	/// </summary>
	public void WasHit() {
		if (hull.party == eParty.friend && PlaneSteering.GetPlane() != plane && hull.GetDamage() > 0.7f) {
			Radio.Message(eRadio.autoFlyingHome);
			FlyHome();
		}

		if (evasiveTime > Time.time + 1) return;		
		evasiveTime = Time.time + Random.Range(1.8f, 2.7f);
		if (myJoystick.x > 0) {
			evasiveDir = -1;
		} else {
			evasiveDir = 1;
		}

		if (type == eAI.bomber) {
			evasiveTime += Random.Range(3,5); // ai bomber goes straight pretty long
			// The int cast turns ±0.5 into 0, so Evasive gives bombers no roll during their extra
			// 3 to 4 s.
			evasiveDir = (int)(evasiveDir * 0.5f);
		} else {
			myJoystick.x *= -0.8f;
		}
	}

	public bool HasMaxBombs() {
		return bombBay != null && bombBay.HasMaxBombs();
	}

	public bool CanReload() {
		if (torpedoBay != null && torpedoBay.NeedReload()) {
			return true;
		}
		if (rocketBay != null && rocketBay.NeedReload()) {
			return true;
		}
		if (bombBay != null && bombBay.NeedReload()) {
			return true;
		}
		if (c20mm != null && c20mm.NeedReload()) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// StepCheckGround runs before the alive check. Each branch returns, so only one behaviour
	/// steers in a frame.
	/// </summary>
	public void Update() {
		StepCheckGround();
		if (plane == null || hull == null || !hull.IsAlive()) { // alive check again
			return;
		}

		if (PlaneSteering.GetPlane() == plane) {
			return;
		}

		if (flyUp) {
			FlyUp();
			return;
		}

		if (flyReload && Time.time - flyReloadTime > maxFlyReloadTime) {
			flyReload = false;

			// When reload flight ends, the plane is turned to face the point (0,500,0) and every
			// bay it has is refilled.
			transform.LookAt(new Vector3(0,500,0));

			if (torpedoBay != null) {
				torpedoBay.Reload();
			}
			if (rocketBay != null) {
				rocketBay.Reload();
			}
			if (bombBay != null) {
				bombBay.Reload();
			}
			if (torpedoBay != null) {
				torpedoBay.Fill();
			}
			if (rocketBay != null) {
				rocketBay.FillRockets();
			}
			if (c20mm != null) {
				c20mm.Reload();
			}
		}

		if (flyHome || flyReload) {
			// Stick y of -pitch/25 eases the nose back to level.
			SetJoystick(new Vector2(0, -plane.GetPitch()/25));
			return;
		}

		if (CheckBack()) { // check if goes to cloudmap border
			return;
		}

		if (avoidTime > Time.time) {
			AvoidPlane();
			return;
		}

		if (evasiveTime > Time.time) {
			Evasive();
			return;
		}

		if (target != null) {
			if (target.IsBuilding()) {
				if (bombBay != null && bombBay.HasBombs()) {
					BombTarget();
					return;
				}
				if (rocketBay != null && rocketBay.HasRocket()) {
					AttackTarget();
					return;
				}
				attackStructures = false;
				SetTarget(null);
			} else {
				if (bombBay != null && bombBay.HasBombs() && target.IsShip()) {
					BombTarget();
					return;
				}
				AttackTarget();
				return;
			}
		}

		time += Time.deltaTime;
		// Keeps the timer wrapping within 0 to 60 s.
		if (time > 60) {
			time = 0;
		}

		Vector2 j = Vector2.zero;
		j.y = - plane.GetPitch()/15;
		SetJoystick( j * 0.3f);
	}

	/// <summary>
	/// Moves myJoystick toward j by at most 1 per axis per second, scaled by deltaTime. The rate is
	/// ×5 while climbing (passed through SetJoystickPlayer) and ×2 during evasion or avoidance.
	/// Example: from 0 toward 3 at deltaTime 0.02, the normal step is +0.02.
	/// </summary>
	public void SetJoystick(Vector2 j) {
		Vector2 dt = j-myJoystick;
		if (dt.x > 1) {
			dt.x = 1;
		} else if (dt.x < -1) {
			dt.x = -1;
		}

		if (dt.y > 1) {
			dt.y = 1;
		} else if (dt.y < -1) {
			dt.y = -1;
		}

		if (flyUp) {
			myJoystick += dt*Time.deltaTime*5;
			plane.SetJoystickPlayer(myJoystick);
		} else if (evasiveTime > Time.time || avoidTime > Time.time) {
			myJoystick += dt*Time.deltaTime*2;
 			plane.SetJoystick(myJoystick);
		} else {
			myJoystick += dt*Time.deltaTime;
 			plane.SetJoystick(myJoystick);
		}
	}

	bool disableCheckBack = false;

	/// <summary>
	/// Beyond 2000 units from the origin on the xz plane, a plane not facing back within dot 0.9
	/// (about 26°) banks toward the origin at 0.7 stick, sets throttle to 0.7 and drops its target.
	/// BombTarget sets disableCheckBack each frame, so this check is skipped for that frame and a
	/// bombing run is not cut off.
	/// </summary>
	public bool CheckBack() {
		if (flyHome) {
			return false;
		}

		if (disableCheckBack) {
			disableCheckBack = false;
			return false;
		}

		Vector3 pd = transform.position;
		pd.y = 0; // out of -y, only xz stuff
		float ppmag = pd.magnitude;
		if (ppmag > 2000) {
			pd /= ppmag;
			float dd = Vector3.Dot(transform.forward, -pd);
			if (dd < 0.9f) {
				float dd2 = Vector3.Dot(transform.right, pd);
				SetJoystick(new Vector2(dd2 > 0 ? -0.7f : 0.7f, -plane.GetPitch()/25));
				plane.SetTrottle(0.7f);
				SetTarget(null);
				return true;
			}
		}
		return false;
	}

	float avoidTime = 0;
	Transform planeToAvoid;
	/// <summary>
	/// Opens a 2.5 s dodge window. Another AIPilot's PilotMagic calls this through SendMessage.
	/// </summary>
	public void AvoidThisPlane(Transform t) {
		planeToAvoid = t;
		avoidTime = Time.time + 2.5f;
	}
		
	/// <summary>
	/// Rolls away with stick x of 5 × the sideways dot; SetJoystick limits how fast it gets there.
	/// If the plane being avoided is gone, the window ends.
	/// </summary>
	public void AvoidPlane() {
		if (planeToAvoid == null) {
			avoidTime = 0;
			return;
		}
		Vector3 pp = planeToAvoid.position - transform.position;
		float pd = pp.magnitude;
		pp /= pd;
		SetJoystick(new Vector2(Vector3.Dot(pp, transform.right)*5, -plane.GetPitch()/25));
	}

	int evasiveDir = 1;

	public int perfectShot = 0;
	public float bombDist = 0;

	public void Evasive() {
		SetJoystick(new Vector2(evasiveDir, -plane.GetPitch()/25));
	}

	public void FlyUp() {
		SetJoystick(new Vector2(0, -1));
		plane.SetTrottle(0.4f);
	}

	public void Shoot(Vector3 aimPos) {
		plane.Shoot(aimPos);
		plane.SetTrottle(0.8f);
	}

	/// <summary>
	/// Pilots above level 1 use Aim while in state 0. The guns fire within about 16° (dot 0.96) and
	/// 450 units. A target behind (dot &lt; -0.7) triggers a full-roll turn.
	/// </summary>
	public void AttackTarget() {
		if (state == 0 && pilotLevel > 1) {
			Aim();
			return;
		}

		Vector3 targetPos = target.transform.position - transform.position;
		float tdist = targetPos.magnitude;
		targetPos /= tdist;

		float d = Vector3.Dot(targetPos, transform.forward);
		if (d > 0.96f && tdist < 450) {
			Shoot(new Vector3(0,-150,0));
		}

		if (state == 0 && d < -0.7f) {
			SetJoystick(new Vector2(-Mathf.Sign(Vector3.Dot(targetPos, transform.right)), -plane.GetPitch()/45));
			return;
		}
		Vector2 j = Vector2.zero;
		j.x = -Vector3.Dot(targetPos, transform.right);
		j.y = -Vector3.Dot(targetPos, transform.up);

		if (state == 0) { // move in
			// The close range is 200 minus the target's height, clamped to 50–200: a target at y
			// 120 gives 80. Planes flying the same way (dot ≥ 0.8) are still chased.
			if (tdist < Mathf.Clamp(200 - target.transform.position.y, 50, 200)) { // is in mashingun range
				if (target.type != eHull.plane || Vector3.Dot(target.transform.forward, transform.forward) < 0.8f) {
					state = 1;
					return;
				}
			}
		} else if (state == 1) { // reposition
			// The reposition flips the roll and damps the pitch until the target is more than 800
			// units away, then a new attack starts.
			j.x *= -1;
			j.y *= -0.1f;
			if (tdist > 800) {
				state = 0;
			}
		}

		SetJoystick(j * 0.8f);
	}

	/// <summary>
	/// Every 5 s, a target plane within 600 units is told to dodge this plane.
	/// </summary>
	public IEnumerator PilotMagic() {
		yield return new WaitForSeconds(5);
		while (true) {
			if (target != null && target.type == eHull.plane && Vector3.SqrMagnitude(target.transform.position - transform.position) < 600*600) {
				target.gameObject.SendMessage("AvoidThisPlane", transform, SendMessageOptions.DontRequireReceiver);
			}

			yield return new WaitForSeconds(5);
		}
	}

	public void Aim() {
		Vector3 targetPos = target.transform.position - transform.position;
		float tdist = targetPos.magnitude;
		float startD = tdist;

		float restrictX = 200;
		if (startD < Mathf.Clamp(restrictX - target.transform.position.y, 50, 200)) { // is in mashingun range
			state = 1;
			return;
		}

		Vector3 predicted = target.transform.position;
		if (targetPlane != null) {
			// Leads the target by its forward × (distance/1300) × speed: 650 units away at speed
			// 100 gives 50 units ahead.
			predicted += target.transform.forward*(tdist/1300)*targetPlane.speed;
			Vector3 pp = predicted - transform.position;
			targetPos = pp.normalized;

			// The sideways scatter is ±(5 - pilotLevel) × 10; level 5 gives 0. It moves only the
			// shot point, because targetPos was taken before it.
			int rr = (5-pilotLevel)*10;
			predicted += target.transform.right*Random.Range(-rr,rr);
		} else {
			targetPos /= tdist;
		}

		float d = Vector3.Dot(targetPos, transform.forward);
		// Fires within dot 0.92 and 600 units, adding rockets against buildings and ships.
		// Throttle drops to 0.7 when far off the heading and boosts to 1.6 when roughly aligned
		// beyond 400 units.
		if (d > 0.92f && tdist < 600) {
			if (target.IsBuilding() || target.IsShip()) {
				if (rocketBay != null) {
					rocketBay.LaunchRocketAI(predicted);
				}
			}
			if (c20mm != null && c20mm.HasAmmo()) {
				c20mm.Shoot(predicted);
			}
			Shoot(predicted);
		} else if (d < 0.7f) {
			plane.SetTrottle(0.7f);
		} else if (d > 0.8f && tdist > 400) {
			plane.SetTrottle(1.6f); // boost
		}


		Vector2 j = Vector2.zero;
		j.x = -Vector3.Dot(targetPos, transform.right);
		j.y = -Vector3.Dot(targetPos, transform.up);
	
		SetJoystick(j);
	}

	/// <summary>
	/// Static, so every AIPilot shares them: each radio call plays at most once per 30 s.
	/// </summary>
	static float radioTime1 = 0f;
	static float radioTime2 = 0f;
	static float radioTime3 = 0f;

	public void BombTarget() {
		disableCheckBack = true;
		// Uses horizontal distance only.
		Vector3 targetPos = target.transform.position - transform.position;
		targetPos.y = 0;

		float tdist = targetPos.magnitude;
		targetPos /= tdist;

		float d = Vector3.Dot(targetPos, transform.forward);
		if (d < 0.7f) {
			plane.SetTrottle(0.6f);
		}

		if (state == 0 && d < -0.7f) {
			SetJoystick(new Vector2(-Mathf.Sign(Vector3.Dot(targetPos, transform.right)), -plane.GetPitch()/45));
			return;
		}
		Vector2 j = Vector2.zero;
		j.x = -Vector3.Dot(targetPos, transform.right);
		j.y = -plane.GetPitch()/15;
		
		if (state == 0) { // move in
			if (tdist < 500) {
				float dy = plane.transform.position.y - target.transform.position.y;
				// Fall time under a gravity of 98. With dy 200 and speed 70, sqrt(400/98) ≈ 2.02
				// gives about 141, so bombs drop each frame while tdist is between 21 and 161.
				bombDist = plane.speed * Mathf.Sqrt(2*dy/98);
				if (tdist < bombDist + 20 && tdist > bombDist - 120) {
					if (radioTime1 < Time.time && hull.party == eParty.friend) {
						Radio.Message(eRadio.bombsAway);
						radioTime1 = Time.time + 30;
					}

					bombBay.DropBomb();
					plane.SetTrottle(0.7f);

					if (bombardierLevel > 0) {
						StartCoroutine(BombardierMagic());
					}
				}
				// Below half the drop distance, the plane flies away at throttle 1.5 until it is
				// 3000 units out, then begins a new run.
				if (tdist < bombDist/2) {
					if (radioTime2 < Time.time && hull.party == eParty.friend) {
						Radio.Message(eRadio.bomberMoveAway);
						radioTime2 = Time.time + 30;
					}
					state = 1; // maneuver around 
					return;
				}
			}
		} else if (state == 1) { // reposition
			j.x *= -1;
			plane.SetTrottle(1.5f);
			if (tdist > 3000) {
				state = 0;
				if (radioTime3 < Time.time && hull.party == eParty.friend) {
					Radio.Message(eRadio.startBombingRun);
					radioTime3 = Time.time + 30;
				}
			}
		}

		SetJoystick(j);
	}

	public float bombardierTime = 0;
	/// <summary>
	/// The cooldown is 30 - 5 × level seconds (level 2 gives 20 s). After 0.6 s it launches an
	/// invisible bomb at the target's xz position at this plane's height.
	/// </summary>
	public IEnumerator BombardierMagic() {
		if (bombardierTime > Time.time) {
			yield break;
		}
		bombardierTime = Time.time + 30f - bombardierLevel*5;
		yield return new WaitForSeconds(0.6f);

		if (target != null) {
			Missile m = MissileManager.Get(eMissile.invisibleBomb);
			if (m != null) {
				Vector3 tp = target.transform.position;
				tp.y = transform.position.y;
				m.SetupBomb(tp, transform.rotation, Vector3.zero, hull.party, gameObject, false);
			}
		}
	}
}
