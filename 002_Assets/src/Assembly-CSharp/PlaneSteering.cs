/*
 * Turns player input into flight commands and weapon actions for the currently selected player
 * plane, and drives the in-game HUD counters and gauges. A single instance registers itself in
 * `instance` and shares state through statics: the current bomb bay, aim point, dive and bomb
 * flags, and a list of all player planes. Start runs coroutines that count planes and watch for
 * the plane's death, then enables steering either at once or after the first accelerate press or
 * centred mouse. LateUpdate runs every frame: it polls ControllerInput, fires weapons, then builds
 * a joystick vector from controller, touch, tilt or aim assist and hands it to the plane. SetPlane
 * and NextPlane swap which plane the component controls.
 */
using System;
using UnityEngine;
using System.Collections;

public class PlaneSteering : MonoBehaviour {
	public GameObject ingameUI;
	public TextMesh cannon20mmText, rocketText, bombText, planesText, torpedoText;
	public GameObject bombModeButton, gunButton, aimButton, accelerateButton1, accelerateButton2, lookBackButton, missileViewButton, missileViewOffButton, planesListButton, menuButton;
	public Collider[] inGameButtonsColliders;
	public Renderer gunTemp, accTemp, planeHP;
	public PlaneBody plane;
	Hull hull;
	Cannon20mm cannon20mm;
	/// <summary>
	/// Static so other components can reach the selected plane's bomb bay; SetPlane replaces it
	/// each time the controlled plane changes.
	/// </summary>
	public static BombBay bombBay;
	TorpedoBay torpedoBay;
	RocketBay rocketBay;
	public GameObject[] hideInBombMode, showInBombMode;
	public static PlaneSteering instance;
	
	[NonSerialized]
	public static bool diveMode = false, 	bomb = false; public static Vector3 aimPos = new Vector3 (0, -100, 0);
	public static bool hideRadar = false;
	public static bool steeringEnabled = false;
	public static float bombViewY = 0;
	/// <summary>
	/// Stays 0 until the first LateUpdate after the fade-in ends; the mouse-centre activation and
	/// the 30 second high-sensitivity window are both measured from it.
	/// </summary>
	protected float startTime;
	protected bool inputFromController;
	protected bool waitForAccelerateToActivateSteering;
	protected bool waitForMouseInScreenCenterToActivateSteering;
	/// <summary>
	/// Lets a menu press click the menu button only when the button was already active on the
	/// previous frame, so a press on the frame it appears is ignored.
	/// </summary>
	protected bool menuButtonVisibleInPrevUpdate;
	
	/// <summary>
	/// Resets the shared statics, because they outlive the scene: the plane list is cleared, and
	/// steering stays off until Start or input turns it on.
	/// </summary>
	public void Awake () {
		instance = this;
		planes = null;
		steeringEnabled = false;
		// On a mobile device the controller path is enabled only in high-sensitivity mode; tilt or
		// touch steering is used otherwise.
		if (Platform.mobile && !Platform.editor) {
			if (MUI_data.Get (eCheck.highSensitivityModeOnPC)) {
				ControllerInput.SetEnabled (true);
			} else {
				ControllerInput.SetEnabled (false);
			}
		} else {
			ControllerInput.SetEnabled (true);
		}
		// The back-button behaviour is only wanted on mobile, so it is removed elsewhere.
		if (!Platform.mobile) {
			MUI_backButton mui = menuButton.GetComponent<MUI_backButton> ();
			if (mui != null) {
				Destroy (mui);
			}
		}
	}

	void OnDestroy () {
		if (!Platform.mobile && !Platform.console && !Platform.editor) {
			if (Cursor.lockState != CursorLockMode.None) {
				Cursor.lockState = CursorLockMode.None;
			}
		}
	}

	/// <summary>
	/// Start runs as a coroutine. The 1 s wait lets the scene settle before the cursor is locked
	/// and steering is enabled. The further 1.1 s gives the planes time to attach their weapons
	/// before the ammo counters are read.
	/// </summary>
	public IEnumerator Start () {
		StartCoroutine (CountPlanes ());

		PauseManager.SetTimeScale (1);
		ClearAimTarget ();
		StartCoroutine (CheckDeadPlane ());
		UpdateEnabledInGameColliders ();
		yield return new WaitForSeconds (1.0f);
		UpdateLockedMouse ();
		// Picks how steering becomes active. Mobile high-sensitivity mode enables it at once;
		// other mobile input waits for Accelerate; a desktop mouse mapped to flight waits until
		// LateUpdate sees the pointer near the screen centre; anything else enables it at once.
		if (Platform.mobile && !Platform.editor) {
			if (MUI_data.Get (eCheck.highSensitivityModeOnPC)) {
				steeringEnabled = true;
			} else {
				Message.Show (Trl.Get ("tPressAccelerateToEnableSteering"));
				waitForAccelerateToActivateSteering = true;
			}
		} else {
			if (!Platform.console && ControllerInput.HaveAttachedMouseWithMappedFlySteering ()) {
				Message.Show (Trl.Get ("tMoveMouseToCenterToEnableSteering"));
				waitForMouseInScreenCenterToActivateSteering = true;
			} else {
				steeringEnabled = true;
			}
		}
		yield return new WaitForSeconds (1.1f);
		UpdateAmmoTexts ();
	}

	/// <summary>
	/// Only Windows and Linux standalone builds confine the cursor. It is confined while the mouse
	/// steers and the game is not paused (time scale 0), and released otherwise.
	/// </summary>
	public void UpdateLockedMouse () {
		if (!Platform.winStandalone && !Platform.linuxStandalone) {
			return;
		}
		if (Platform.editor) {
			return;
		}
		if (ControllerInput.HaveAttachedMouseWithMappedFlySteering () && Time.timeScale != 0) {
			Cursor.lockState = CursorLockMode.Confined;
		} else {
			Cursor.lockState = CursorLockMode.None;
		}
	}

	public void AfterControlsSetupClosed () {
		UpdateLockedMouse ();
		UpdateEnabledInGameColliders ();
	}

	/// <summary>
	/// -1 means no time scale is saved. On focus loss the current scale is saved and the game
	/// paused; on regain the saved scale is restored once and the slot is cleared, so a second
	/// regain does nothing.
	/// </summary>
	float timeScaleBeforeLostFocus = -1;
	float lastTimeScale = 1;
	void OnApplicationFocus (bool hasFocus) {
		if (hasFocus) {
			if (timeScaleBeforeLostFocus >= 0) {
				PauseManager.SetTimeScale (timeScaleBeforeLostFocus);
				timeScaleBeforeLostFocus = -1;
			}
		} else {
			timeScaleBeforeLostFocus = Time.timeScale;
			PauseManager.SetTimeScale (0);
		}
		if (hasFocus) {
			UpdateLockedMouse ();
		}
	}

	void OnApplicationPause (bool pauseStatus) {
		if (!pauseStatus) {
			UpdateLockedMouse ();
		}
	}

	public static PlaneBody GetPlane () {
		if (instance == null) {
			return null;
		}
		return instance.plane;
	}

	public static Hull GetHull () {
		if (instance == null) {
			return null;
		}
		return instance.hull;
	}

	public static Vector3 Pos() {
		if (instance == null || instance.plane == null) { 
			return Vector3.zero;
		}
		return instance.plane.transform.position;
	}

	/// <summary>
	/// Makes p the controlled plane. It caches p's hull and weapon bays, moves the camera onto it,
	/// leaves bomb and dive mode, resets the boost gauge and refreshes the counters. Nothing
	/// happens if p is null or no instance exists.
	/// </summary>
	public static void SetPlane (PlaneBody p) {
		PlaneSteering me = instance;
		if (p == null || me == null) {
			return;
		}
		me.plane = p;
		me.hull = Hull.Get (p.transform);
		bombBay = p.GetComponent<BombBay> ();
		me.rocketBay = p.GetComponent<RocketBay> ();
		me.torpedoBay = p.GetComponent<TorpedoBay> ();
		me.cannon20mm = p.GetComponent<Cannon20mm> ();

		PlaneCamera.SetTarget (p.rollNode.transform, p.zoom);

		me.SetBombMode (false);
		me.accTime = 0;
		me.gunTemp.gameObject.SetActive (false);
		PlaneSteering.UpdateAmmoTexts ();
		me.DiveModeOff ();

		p.gameObject.SendMessage ("SetCloseLOD");
	}

	void DiveModeOn () {
		diveMode = true;
		Crosshair.Setup (plane, bomb, diveMode);
	}

	void DiveModeOff () {
		diveMode = false;
		Crosshair.Setup (plane, bomb, diveMode);
	}
	
	/// <summary>
	/// Dive mode uses hysteresis: it turns on above 40 degrees of pitch and off below 35. This
	/// keeps it from flickering near a single threshold. It only turns on for a dive bomber with
	/// bombs left, and never while aiming or in bomb mode.
	/// </summary>
	void CheckDiveMode () {
		if (bombBay == null) {
			if (diveMode) {
				DiveModeOff ();
			}
			return;
		}
		if (diveMode && plane.pitch < 35) {
			DiveModeOff ();
		}
		
		if (aimMode > 0) {
			return;
		}
		 
		if (bomb) {
			return;
		}
		
		if (!diveMode && bombBay != null && bombBay.bombs > 0 && bombBay.diveBomber && plane.pitch > 40) {
			DiveModeOn ();
		}
	}

	/// <summary>
	/// Shows each weapon counter only when the plane carries that weapon with ammo left. The
	/// bomb-mode button follows the bomb counter, and the gun button shows only when the plane has
	/// a cannon.
	/// </summary>
	public static void UpdateAmmoTexts () {
		PlaneSteering me = instance;
		if (me == null || me.plane == null) {
			return;
		}
		if (me.cannon20mm == null || !me.cannon20mm.HasAmmo ()) {
			me.cannon20mmText.gameObject.SetActive (false);
		} else {
			me.cannon20mmText.gameObject.SetActive (true);
			me.cannon20mmText.text = string.Empty + me.cannon20mm.ammo;
		}
		if (me.rocketBay == null || !me.rocketBay.HasRocket ()) {
			me.rocketText.gameObject.SetActive (false);
		} else {
			me.rocketText.gameObject.SetActive (true);
			me.rocketText.text = string.Empty + me.rocketBay.rockets;
		}
		
		me.tooHigh = (me.plane.transform.position.y < 50);
		
		if (me.torpedoBay == null || !me.torpedoBay.HasTorpedo ()) {
			me.torpedoText.gameObject.SetActive (false);
		} else {
			me.torpedoText.gameObject.SetActive (true);
			me.torpedoText.text = string.Empty + me.torpedoBay.torpedos;
		}

		if (bombBay == null || !bombBay.HasBombs ()) {
			me.bombText.gameObject.SetActive (false);
			me.bombModeButton.SetActive (false);
		} else {
			me.bombText.gameObject.SetActive (true);
			me.bombText.text = string.Empty + bombBay.bombs;
			me.bombModeButton.SetActive (true);
		}

		me.gunButton.SetActive (me.plane.HasCannon ());
	}

	/// <summary>
	/// Horizontal steering multiplier. LookBack sets it to -1 for one frame, so the stick's
	/// left/right is mirrored while looking back; LateUpdate resets it to 1 after use.
	/// </summary>
	int jMul = 1;

	public void LookBack () {
		if (bomb) {
			return;
		}
		PlaneCamera.LookBack ();
		jMul = -1;
	}

	/// <summary>
	/// instance must exist here, because there is no null check.
	/// </summary>
	static public bool IsAiming () {
		return instance.aimMode>0 && aimTarget != null;
	}
	
	static public Hull aimTarget;
	PlaneBody aimTargetPlane;
	/// <summary>
	/// Frame counter for the aim input. Aim sets it to 2 and LateUpdate subtracts 1 at its end. It
	/// is therefore still 1 at the start of the next frame while the input is held, and reaches 0
	/// after one frame without aim input.
	/// </summary>
	int aimMode = 0;
	public float aimMul;
	Hull lastAimTarget;

	Vector2 aimJoystick;
	Vector2 joystick;

	/// <summary>
	/// Called every frame while aim is held. A new target is picked only when aimMode is 0, which
	/// is the first frame of a press, so holding keeps the same target. It then computes an aim
	/// point and a steering vector, aimJoystick, that LateUpdate blends in by aimMul.
	/// </summary>
	public void Aim () {
		if (plane == null) {
			return;
		}
		if (MUI_data.Get (eCheck.aircraftSimulatorMode)) {
			return;
		}
		if (bomb) {
			PlaneCamera.SetFOVMin (20);
			return;
		}

		hideRadar = true;
		
		// aimMul drops to 0 on a target change, so the assisted steering fades in again instead of
		// snapping to the new target.
		if (aimMode == 0) {
			aimTarget = HullManager.GetEnemyNearScreenCenter (660);
			if (aimTarget != null) {
				aimTargetPlane = aimTarget.GetComponent<PlaneBody> ();
			} else {
				aimTargetPlane = null;
			}
			if (aimTarget != lastAimTarget) {
				aimMul = 0;
				if (aimTargetPlane != null) {
					Radio.MessageIfFree (eRadio.enemyPlaneAcquired);
				} else if (aimTarget != null) {
					Radio.MessageIfFree (eRadio.targetAcquired);
				}
			}
			lastAimTarget = aimTarget;
		}
		aimMode = 2;
		if (aimTarget == null) {
			aimJoystick = Vector2.zero;
			aimPos.y = -100;
			return;
		}
		
		Vector3 dir = aimTarget.transform.position - plane.transform.position;
		float dist = dir.magnitude;

		aimPos = aimTarget.transform.position;
		// Lead the target-----------------
		
		if (aimTargetPlane != null) {
			// Enemy planes are led. For example, at a distance of 650, t = 0.5; with a target
			// speed of 100 the aim point moves 57 units (0.5*100 + 7) along the target's forward
			// direction.
			float t = dist/1300;
			aimPos += aimTarget.transform.forward*(t*aimTargetPlane.speed + 7);
			
			dir = aimPos - plane.transform.position;
			dir = dir.normalized;
			
			// Zooms in with distance: at 400 the minimum FOV is 22 - 5 = 17, and from 560 onward
			// it is clamped at 15.
			PlaneCamera.SetFOVMin (Mathf.Max (15, 22 - dist/80));
		} else {
			dir = dir/dist;
			aimPos.y += 2.5f;
			PlaneCamera.SetFOVMin (20);
		}
		
		// f0 is the cosine of the angle between the aim direction and the plane's nose. Ground
		// targets are dropped below 0.8 (about 37 degrees); planes are kept, so the assist can
		// turn toward them.
		float f0 = Vector3.Dot (dir, plane.transform.forward);
		if (f0<0.8f && aimTargetPlane == null) {
			aimTarget = null;
			aimPos.y = -100;
			return;
		}

		// Outside aimArea (0.96, about 16 degrees) the target is still steered to, but weapons get
		// no aim point.
		if (f0 < aimArea) {
			aimPos.y = -100;
		}

		if (f0 > 0.8 && MUI_data.Get (eCheck.autoShootWhenAiming)) {
			ShootGun ();
		}
		
		// Stick deflection comes from the target's sideways and vertical offset in the plane's
		// frame. A target behind the plane (f0 < 0) gets a full turn in the matching direction.
		aimJoystick.x =-Vector3.Dot (dir, plane.transform.right);
		if (f0<0) {
			aimJoystick.x = Mathf.Sign(aimJoystick.x);
		}
		aimJoystick.y =-Vector3.Dot (dir, plane.transform.up) * 1f;
		
		if (Mathf.Abs (aimJoystick.x)>0.7f) {
			Brake ();
		}
		// Multiplying by 5 saturates the stick once the sideways component reaches 0.2.
		aimJoystick.x = Mathf.Clamp (aimJoystick.x * 5, -1, 1);

		// Adds 3*dt per frame while LateUpdate removes 1*dt, so holding aim raises aimMul by a net
		// 2*dt per frame: it reaches 1 in about half a second.
		aimMul = Mathf.Min (1, aimMul+Time.deltaTime*3);
	}
	
	public float aimArea = 0.96f;

	public void ClearAimTarget () {
	}

	public float accTime;
	float lastAccTime = 0;
	public float gunTime;
	bool accelerateFlag = false;
	bool autoStopAccelerate = false;
	public float accSensitivity = 3f;
	/// <summary>
	/// accTime is a boost heat gauge from 0 to 1. Holding accelerate adds dt/overdrive per frame
	/// and LateUpdate removes 0.3*dt/overdrive, a net 0.7 per second at overdrive 1. Full throttle
	/// (1.6) applies only below 0.95.
	/// </summary>
	public void Accelerate () {
		// Guards against a second call in the same frame counting the boost twice.
		if (Time.time == lastAccTime) {
			return;
		}
		float lastTime = lastAccTime;
		lastAccTime = Time.time;
		// After the gauge maxes out, boost stays locked. A continuous hold unlocks only when
		// accTime falls to 0.4, about 2 s from 1 at overdrive 1. A fresh press, more than 0.1 s
		// after the last call, unlocks below 0.75.
		if (autoStopAccelerate) {
			if (Time.time-lastTime > 0.1f && accTime < 0.75f) {
				autoStopAccelerate = false;
			} else if (accTime>0.4f) {
				return;
			}
			autoStopAccelerate = false;
		}
		if (!steeringEnabled && waitForAccelerateToActivateSteering) {
			steeringEnabled = true;
			waitForAccelerateToActivateSteering = false;
			Message.Hide ();
		}
		if (accTime < 0.95f) {
			plane.SetTrottle (1.6f);
			accelerateFlag = true;
			if (!bomb && aimMode < 1) {
				PlaneCamera.SetFOV (80);
			}
		}
		// overdrive divides the heat rate, so a higher overdrive lets the boost last longer.
		accTime += Time.deltaTime * 1 / plane.overdrive;
		if (accTime>1) {
			accTime = 1;
		}
		if (accTime == 1 && plane.GetTrottle() < 1.1f) {
			autoStopAccelerate = true;
		}
	}

	void Brake () {
		plane.SetTrottle (0.55f);
	}

	void BrakeBomb () {
		plane.SetTrottle (0.7f);
		plane.SlowTurn (0.7f);
	}

	/// <summary>
	/// Polls every 1.13 s, after a first 3.771 s delay, for a missing or dead plane. It then leaves
	/// bomb mode, reports failure, and ends the mission 1.5 s after preparing the game over.
	/// </summary>
	public IEnumerator CheckDeadPlane () {
		yield return new WaitForSeconds (3.771f);

		while (true) {
			if (plane == null || !plane.IsAlive ()) {
				if (bomb) {
					SetBombMode (false);
				}
				Radio.Stop ();
				Radio.Message (eRadio.missionFailedDestroyed);

				Mission.PrepareGameOver ();

				yield return new WaitForSeconds (1.5f);

				Mission.GameOver ();
			}
			yield return new WaitForSeconds (1.13f);
		}
	}

	/// <summary>
	/// Bomb mode can only be toggled on while bombs remain. Without bombs it is forced off and the
	/// mode button is hidden.
	/// </summary>
	public void SwitchGunBomb () {
		if (bombBay == null) {
			return;
		}
		if (!bombBay.HasBombs()) {
			bomb = false;
		} else {
			bomb = ! bomb;
		}
		if (!bomb && !bombBay.HasBombs ()) {
			bombModeButton.SetActive(false);
		}
		SetBombMode (bomb);
	}

	public void BombModeOff () {
		SetBombMode (false);
	}

	/// <summary>
	/// Entering bomb mode first ends dive mode, so the crosshair is never set up for both. The two
	/// object lists are swapped on or off to match, with null entries skipped.
	/// </summary>
	void SetBombMode (bool b) {
		if (b) {
			DiveModeOff(); 
		}
		bomb = b;
		Crosshair.Setup (plane, bomb, diveMode);
		PlaneCamera.SetBomb (bomb);
		foreach (GameObject g in hideInBombMode) {
			if (g) {
				g.SetActive (!bomb);
			}
		}
		foreach (GameObject g in showInBombMode) {
			if (g) {
				g.SetActive (bomb);
			}
		}
		if (!bomb) {
			UpdateAmmoTexts ();
		}
	}

	public void ShootGun () {
		if (plane != null && plane.cannon != null) {
			PlaneCamera.Shake (3);
		}
		hideRadar = true;
		if (plane != null && plane.Shoot (aimPos)) {
			ControllerInput.OnPlaneShoot ();
		}
	}
	/// <summary>
	/// Dive mode is passed along so the bay can release the bomb differently in a dive. The counter
	/// and mode button are hidden once the bay is empty.
	/// </summary>
	public void DropBomb () {
		if (bombBay == null) {
			return;
		}
		if (bombBay.DropBomb (diveMode)) {
			ControllerInput.OnPlaneDropBomb ();
		}
		if (!bombBay.HasBombs ()) {
			bombText.gameObject.SetActive (false);
		}
		if (!bomb && !bombBay.HasBombs ()) {
			bombModeButton.SetActive (false);
		}
		bombText.text = string.Empty + bombBay.bombs;
	}

	public void LaunchRocket () {
		if (rocketBay != null) {
			if (rocketBay.LaunchRocket (aimPos)) {
				ControllerInput.OnPlaneLaunchRocket ();
			}
			rocketText.text = string.Empty + rocketBay.rockets;
			if (!rocketBay.HasRocket ()) {
				rocketText.gameObject.SetActive (false);
			}
		}
	}

	public void Shoot20mm () {
		if (cannon20mm != null) {
			if (cannon20mm.Shoot (aimPos)) {
				ControllerInput.OnPlaneShoot20mm ();
			}
			cannon20mmText.text = string.Empty + cannon20mm.ammo;
			if (!cannon20mm.HasAmmo()) {
				cannon20mmText.gameObject.SetActive (false);
			}
		}
	}

	bool tooHigh;

	/// <summary>
	/// Torpedoes are refused while tooHigh is set; CheckTorpedoes keeps that flag in step with the
	/// plane's altitude.
	/// </summary>
	public void DropTorpedo () {
		if (tooHigh) {
			Message.Show (Trl.Get ("tTooHighToDropTorpedo"), 2);
			return;
		}
		
		if (torpedoBay != null) {
			if (torpedoBay.DropTorpedo ()) {
				ControllerInput.OnPlaneDropTorpedo ();
			}
			torpedoText.text = string.Empty + torpedoBay.torpedos;
			if (!torpedoBay.HasTorpedo ()) {
				torpedoText.gameObject.SetActive (false);
			}
		}
	}
	
	/// <summary>
	/// Uses altitude 50 as the threshold. Below it the torpedo counter is shown in neutral white;
	/// above it, in a reddish tint, and drops are blocked. At exactly 50 the flag keeps its
	/// previous value.
	/// </summary>
	void CheckTorpedoes () {
		if (torpedoBay == null || !torpedoBay.HasTorpedo ()) {
			return;
		}
		
		if (tooHigh) {
			Vector3 pos1 = plane.transform.position;
			if (pos1.y < 50) {
				tooHigh = false;
				torpedoText.text = string.Empty + torpedoBay.torpedos;
				torpedoText.color = new Color (1, 1, 1, 0.6f);
			}
		}
		if (!tooHigh) {
			if (plane.transform.position.y > 50) {
				tooHigh = true;	
				torpedoText.color = new Color (1, 0.6f, 0.5f, 0.6f);
			}
		}		
	}

	/// <summary>
	/// Runs after the plane's own updates each frame. It first handles button-mapped input, then
	/// HUD gauges, then builds the steering vector. The second half runs only for a live plane at
	/// normal time scale.
	/// </summary>
	public void LateUpdate () {
		if (startTime == 0 && !Fade.IsFadingIn ()) {
			startTime = Time.time;
		}
		bool isThisTestingRoutineBeingRun = TestingHelper.instance != null ? TestingHelper.instance.IsUIHidden() : false;
		if (ingameUI.activeInHierarchy || isThisTestingRoutineBeingRun) {
			if (ControllerInput.GetPause ()) {
				PauseManager.SetTimeScale (Time.timeScale>0 ? 0 : 1);
			}
		}
		if (ingameUI.activeInHierarchy || isThisTestingRoutineBeingRun) {
			if (ControllerInput.GetNextPlane ()) {
				NextPlane (true);
			}
		}

		if (missileViewButton.activeInHierarchy && ControllerInput.GetMissileView ()) {
			missileViewButton.SendMessage ("Click");
		}
		else if (missileViewOffButton.activeInHierarchy && ControllerInput.GetMissileView ()) {
			missileViewOffButton.SendMessage ("Click");
		}
		if (planesListButton.activeInHierarchy && ControllerInput.GetPlanesList ()) {
			planesListButton.SendMessage ("Click");
		}
		if (menuButton.activeInHierarchy && menuButtonVisibleInPrevUpdate && ControllerInput.GetMenu ()) {
			menuButton.SendMessage ("Click");
		}
		menuButtonVisibleInPrevUpdate = menuButton.activeInHierarchy;
		
		// Primary fire means drop a bomb in bomb mode or dive mode, and fire the gun otherwise.
		if (ControllerInput.GetShootPrimary ()) {
			if (bomb) {
				if (bombText.gameObject.activeInHierarchy || isThisTestingRoutineBeingRun) {
					DropBomb ();
				}
			} else if (diveMode) {
				DropBomb ();
			} else if (gunButton.activeInHierarchy || isThisTestingRoutineBeingRun) {
				ShootGun ();
			}
		}

		if (aimButton != null) {
			if (aimButton.activeInHierarchy || isThisTestingRoutineBeingRun) {
				if (ControllerInput.GetAim ()) {
					Aim ();
				}
			}
		}
		// Each action below runs only while its on-screen button or counter is active, so
		// controller input can't use a weapon the HUD hides. The testing flag bypasses this check.
		if (accelerateButton1 != null && (accelerateButton1.activeInHierarchy || isThisTestingRoutineBeingRun) || accelerateButton2 != null && accelerateButton2.activeInHierarchy) {
			if (ControllerInput.GetAccelerate ()) {
				Accelerate ();
			}
		}
		if (rocketText.gameObject.activeInHierarchy || isThisTestingRoutineBeingRun) {
			if (ControllerInput.GetLaunchRocket ()) {
				LaunchRocket ();
			}
		}
		if (cannon20mmText.gameObject.activeInHierarchy || isThisTestingRoutineBeingRun) {
			if (ControllerInput.GetShoot20mm ()) {
				Shoot20mm ();
			}
		}
		if (bombModeButton.activeInHierarchy || isThisTestingRoutineBeingRun) {
			if (ControllerInput.GetSwitchGunBomb ()) {
				SwitchGunBomb ();
			}			
		}
		if (torpedoText.gameObject.activeInHierarchy || isThisTestingRoutineBeingRun) {
			if (ControllerInput.GetDropTorpedo ()) {
				DropTorpedo ();
			}
		}
		if (lookBackButton.activeInHierarchy || isThisTestingRoutineBeingRun) {
			if (ControllerInput.GetLookBack ()) {
				LookBack ();
			}
		}
		// Re-evaluates the cursor lock whenever the time scale changes, so pausing releases the
		// mouse.
		if (lastTimeScale != Time.timeScale) {
			lastTimeScale = Time.timeScale;
			UpdateLockedMouse ();
		}

		CheckTorpedoes ();
		
		CheckOutOfBombsMsg ();

		hideRadar = false;

		// While paused with the in-game UI hidden, a positive pitch is reset to 0.
		if (Time.timeScale < 0.1 && plane && plane.pitch > 0 && !HiddenUIWindow.IsVisible() && !ingameUI.activeInHierarchy && !isThisTestingRoutineBeingRun) {
			plane.pitch = 0;
		}

		// Everything below needs a live plane at full time scale; slow motion and pause skip
		// steering entirely.
		if (plane == null || Time.timeScale < 1) {
			return;
		}
		if (!plane.IsAlive ()) {
			return;
		}
		if (hull != null) {
			planeHP.material.SetFloat ("_progress", hull.GetDamage ());
		}
		
		// The boost gauge cools down here, at 0.3 per second divided by overdrive, and is hidden
		// at 0.
		if (accTime > 0) {
			accTemp.material.SetFloat ("_progress", accTime);
			accTime -= Time.deltaTime * (0.3f/plane.overdrive);
			accTemp.gameObject.SetActive (true);
		} else {
			accTemp.gameObject.SetActive (false);
		}
		
		float gunTemperature;
		if (plane.cannon != null) {
			gunTemperature = plane.cannon.GetTemperature ();
			gunTemp.material.SetFloat ("_progress", gunTemperature);
			gunTemp.gameObject.SetActive (gunTemperature > 0);
		}
		
		Vector3 pos = Vector3.zero;
		
		if (bomb) {
			PlaneCamera.BombView ();

			if (!accelerateFlag) {
				BrakeBomb ();
			}
			// In bomb mode the plane is lifted 25 units per second while it is below 150, keeping
			// it high enough to bomb.
			if (plane.GetH () < 150) {
				pos = plane.transform.position;
				pos.y += Time.deltaTime * 25;
				plane.transform.position = pos;
			}
		}

		// Throttles down when another plane is within 150 ahead, so the player doesn't ram it.
		PlaneBody planeInFront = PlaneManager.GetPlaneInFront (plane, 150);
		if (planeInFront != null) {
			Brake ();
		}

		joystick = Vector2.zero;

		// In missile view the plane flies itself, with a fixed right bank and the nose pulled
		// toward level. The early return skips player steering, the aim decay and the dive check.
		if (PlaneCamera.IsMissileView ()) {
			if (plane.GetH () < 200) {
				joystick.y = -0.3f;
			} else {
				joystick.y = -plane.GetPitch () / 25;
			}
			joystick.x = 0.4f;
			plane.SetJoystickPlayer (joystick);
			return;
		}

		// Steering turns on once the pointer lies within a tenth of the screen size of the centre,
		// and at least 1 s after startTime. On a 1920-wide screen that means |x - 960| < 192.
		if (!steeringEnabled && waitForMouseInScreenCenterToActivateSteering) {
			if (startTime > 0 && Time.time-startTime > 1) {
				if (Mathf.Abs (Input.mousePosition.x-Screen.width/2) < Screen.width/10) {
					if (Mathf.Abs (Input.mousePosition.y-Screen.height/2) < Screen.height/10) {
						steeringEnabled = true;
						waitForMouseInScreenCenterToActivateSteering = false;
						Message.Hide ();
					}
				}
			}
		}

		// Without steering the stick only levels the nose. For example, a pitch of 10 gives a y of
		// -0.4.
		if (!steeringEnabled) {
			joystick.y = -plane.GetPitch () / 25;
			plane.SetJoystickPlayer (joystick);
		}

		if (steeringEnabled) {
			// The controller vector is read on desktop and editor, after any controller input has
			// been seen, and in mobile high-sensitivity mode during the first 30 s after
			// startTime.
			if (!Platform.mobile || Platform.editor || inputFromController || (MUI_data.Get (eCheck.highSensitivityModeOnPC) && (startTime <= 0 || Time.time-startTime < 30))) {
				Vector2 cv = ControllerInput.GetFlyVector ();
				joystick.x = -Mathf.Clamp (cv.x, -1, 1);
				joystick.y = -Mathf.Clamp (cv.y, -1, 1);
				// The first non-zero controller input switches this session to the controller and
				// turns the on-screen virtual joystick off.
				if (!inputFromController) {
					if (joystick.x != 0 || joystick.y != 0) {
						inputFromController = true;
						VirtualJoystick.DisableByController ();
					}
				}
			}
			
			if (!inputFromController && Platform.mobile) {
				if (MUI_data.Get (eCheck.highSensitivityModeOnPC)) {
					joystick = VirtualJoystick.axis * -1f;
				} else {
					// Tilt steering. With a touch sensitivity of 0.5, f2 = 3; a y acceleration of
					// -0.5 gives (0.2)*3 = 0.6. The 0.7 offset treats a phone held tilted back as
					// neutral pitch.
					float f2 = 2+2*MUI_data.GetFloat (eSlider.touchSensitivity);
					joystick.x = Mathf.Clamp (-Input.acceleration.x * f2, -1, 1);
					joystick.y = Mathf.Clamp ((Input.acceleration.y + 0.7f) * f2, -1, 1);
				}
			}
	
			if (MUI_data.Get (eCheck.invertPitch)) {
				joystick.y *= -1;
			}
		}
		
		if (bomb) {
			// Smooths the vertical stick into the value the bomb view reads, at about 5 per
			// second.
			bombViewY = Mathf.Lerp (bombViewY, joystick.y, Time.deltaTime*5f);
		}

		// Without a boost this frame, the throttle floor drops when the plane climbs (a pitch of
		// 30 gives 0.5) or flies low (a height of 60 gives 0.35 + 0.3 = 0.65). The height rule
		// runs second, so it wins below 120.
		if (!accelerateFlag) {
			if (plane.GetPitch () > 15) {
				plane.SetMinTrottle (1 - plane.GetPitch () / 60);
			}
			float h = plane.GetH ();
			if (h < 120) {
				plane.SetMinTrottle (0.35f + h / 200);
			}
		} else {
			accelerateFlag = false;
		}

		// Blends player input toward the aim assist by aimMul: at 1 the assist steers completely.
		// aimMul then decays by dt, so it fades out about 1 s after aiming stops.
		joystick = Vector3.Lerp (joystick, aimJoystick, aimMul);
		aimMul = Mathf.Max (0, aimMul - Time.deltaTime);
		
		// Bomb mode ignores the player's pitch input and just levels the plane.
		joystick.x *= jMul;
		if (bomb) {
			joystick.y = -plane.GetPitch () / 25;
		}

		if (!MUI_data.Get (eCheck.aircraftSimulatorMode)) {
			// Near the ground, with no aim point, the stick can't pitch the nose further down.
			// Below 10 the plane and camera are both lifted by the shortfall, so the plane can't
			// go lower.
			if (plane.GetH () < 45 && aimPos.y < 0) {
				joystick.y = Mathf.Min (joystick.y, -plane.GetPitch () * 0.01f);
			}
			if (plane.GetH () < 10) {
				float dh = 10 - plane.GetH ();
				pos = plane.transform.position;
				pos.y += dh;
				plane.transform.position = pos;
				pos = PlaneCamera.t.position; 
				pos.y += dh;
				PlaneCamera.t.position = pos;
				plane.ResetGetH ();
			}
		}
		plane.SetJoystickPlayer (joystick);
		jMul = 1;
		// When aim was not held during the last frame, any aim point and target are dropped.
		if (aimMode < 1 && aimPos.y > 0) {
			aimPos.y = -100;
			aimTarget = null;
		}
		if (aimMode > 0) {
			aimMode -= 1;
		}
		CheckDiveMode ();
	}
	
	static public bool AreInGameButtonsCollidersEnabled () {
		if (instance == null) {
			return false;
		}
		return instance.inGameButtonsCollidersEnabled;
	}
	
	/// <summary>
	/// In-game button colliders are turned off on consoles, and on desktop or editor when the mouse
	/// steers. This stops clicks on screen buttons while the mouse flies the plane.
	/// </summary>
	public void UpdateEnabledInGameColliders () {
		if ((!Platform.mobile || Platform.editor) && ControllerInput.HaveAttachedMouseWithMappedFlySteering () || Platform.console) {
			inGameButtonsCollidersEnabled = false;
		} else {
			inGameButtonsCollidersEnabled = true;
		}
		for (int i = 0; i < inGameButtonsColliders.Length; i++) {
			if (inGameButtonsColliders[i] != null) {
				inGameButtonsColliders[i].enabled = inGameButtonsCollidersEnabled;	
			}
		}
	}
	
	protected bool inGameButtonsCollidersEnabled = false;

	/// <summary>
	/// A shared list of player planes, sized in AddPlane. Slots are never cleared here. A destroyed
	/// Unity object compares equal to null, so the loops below skip it.
	/// </summary>
	static PlaneBody[] planes;

	public static PlaneBody[] GetPlanes () {
		return planes;
	}

	/// <summary>
	/// Puts p in the first free slot. The array holds the player's plane count plus 4; once it is
	/// full, further planes are not added.
	/// </summary>
	public static void AddPlane (PlaneBody p) {
		if (planes == null) {
			planes = new PlaneBody[Player.GetPlanesCount () + 4];
		}
		for (int i = 0; i < planes.Length; i++) {
			if (planes[i] == null) {
				planes[i] = p;
				break;
			}
		}
	}

	/// <summary>
	/// Returns true when h belongs to a plane in the player list, by a linear search.
	/// </summary>
	public static bool IsPlayer (Hull h) {
		if (planes == null) {
			return false;
		}
		PlaneBody p = h.gameObject.GetComponent<PlaneBody> ();
		if (p == null) {
			return false;
		}
		foreach (PlaneBody pb in planes) {
			if (pb == p) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Stores HP back only for planes damaged over 25%. The bonus experience is granted only if no
	/// plane passed that mark. planes must already be filled.
	/// </summary>
	public static void ApplyPlanesHP () {
		bool allPlanesRepaired = true;
		for (int i = 0; i < planes.Length; i++) {
			if (planes[i] != null) {
				Hull h = planes[i].GetComponent<Hull> ();
				if (h != null && h.GetDamage () > 0.25f && planes[i].GetPlayerPlane () != null) {
					planes[i].GetPlayerPlane ().SetMissionHP (h.GetHP ());
					allPlanesRepaired = false;
				}
			}
		}
		if (allPlanesRepaired) {
			Player.AddExp (Player.expForNotDamagedPlanes);
		}
	}

	/// <summary>
	/// Updates every 0.33 s. It shows "playable/alive" when some live planes can't be taken over,
	/// or just the count otherwise. Once fewer than two remain, it hides the panel and stops.
	/// </summary>
	public IEnumerator CountPlanes () {
		planesText.text = string.Empty;
		yield return new WaitForSeconds (1.11f);
		while (true) {
			int alive = 0; int playable = 0;
			for (int k = 0; k < planes.Length; k ++) {
				if (planes[k] != null) {
					alive++;
					if (planes[k].aiPilot && planes[k].aiPilot.CanBePlayedByPlayer (true)) {
						playable++;
					}
				}
			}
			if (alive < 2) {
				planesText.transform.parent.gameObject.SetActive (false);
			} else {
				if (playable < alive) {
					planesText.text = "" + playable + "/" + alive;
				} else {
					planesText.text = string.Empty + alive;
				}
				yield return new WaitForSeconds (0.33f);
				continue;
			}
			break;
		}
	}

	/// <summary>
	/// Cycles to the next playable plane after the current one, wrapping to the start; the current
	/// plane itself can be chosen again if it is the only playable one. checkDist is passed on to
	/// CanBePlayedByPlayer.
	/// </summary>
	public void NextPlane (bool checkDist) {
		if (planes == null) {
			return;
		}
		int j = 0;
		// With no current plane, the default plane is preferred; otherwise the first playable one
		// is taken.
		if (plane == null) {
			PlaneBody p = null;
			j = 0;
			for (; j < planes.Length; j ++) {
				if (planes[j] != null && planes[j].aiPilot.CanBePlayedByPlayer (checkDist)) {
					if (planes[j].GetPlayerPlane () != null && planes[j].GetPlayerPlane ().isDefaultPlane) {
						p = planes[j]; break;
					}
					if (p == null) {
						p = planes[j];
					}
				}
			}
			if (p != null) {
				SetPlane (p);
				return;
			}
		}
		j = 0;
		for (; j < planes.Length; j ++) {
			if (planes[j] == plane) {
				break;
			}
		}
		// For example, with 6 slots and the current plane at 5, the search restarts at 0. If the
		// current plane isn't in the list, j ends past the end, so only the second loop, from 0,
		// runs.
		if (j == planes.Length-1) {
			j = 0;
		} else {
			j ++;
		}
		
		int i = j;
		for (; i < planes.Length; i ++) {
			if (planes[i] != null && planes[i].aiPilot.CanBePlayedByPlayer (checkDist)) {
				SetPlane (planes[i]);
				return;
			}
		}
		i = 0;
		for (; i < planes.Length; i ++) {
			if (planes[i] != null && planes[i].aiPilot.CanBePlayedByPlayer (checkDist)) {
				SetPlane (planes[i]);
				return;
			}
		}		
	}
	
	protected float lastOutOfAmmoCheckTime;
	protected float lastOutOfAmmoMsgTime;
	protected bool displayedOutOfAmmoMsg;
	/// <summary>
	/// Checked at most once per second. It shows the hint only when some playable plane other than
	/// the selected one can reload while another playable plane can't. The hint appears only if no
	/// other message is showing, and at least 30 s after the previous hint.
	/// </summary>
	void CheckOutOfBombsMsg () {
		if (Time.time-lastOutOfAmmoCheckTime < 1) {
			return;
		}
		lastOutOfAmmoCheckTime = Time.time;
		
		if (displayedOutOfAmmoMsg) {
			return;
		}

		if (Time.time-lastOutOfAmmoMsgTime < 30) {
			return;
		}

		bool anyoneCanReload = false, player = false, notSelected = false;
		for (int i = 0; i < planes.Length; i ++) {
			if (planes[i] != null) {
				if (planes[i].aiPilot.CanReload () && planes[i].aiPilot.CanBePlayedByPlayer (true)) {
					anyoneCanReload = true;
					if (planes[i] != GetPlane ()) {
						notSelected = true;
					}
				} else if (planes[i].aiPilot.CanBePlayedByPlayer (true)) {
					player = true;
				}
			}
		}
		if (!anyoneCanReload || !player || !notSelected) {
			return;
		}
		if (Message.IsVisible ()) {
			return;
		}
		if (Trl.Has ("tMsgPlaneOutOfAmmo")) {
			Message.Show (Trl.Get ("tMsgPlaneOutOfAmmo"), 5);
		}
		// Set even when the text is missing, so the check stays quiet until OnFlyReload clears the
		// flag.
		lastOutOfAmmoMsgTime = Time.time;
		displayedOutOfAmmoMsg = true;
	}

	/// <summary>
	/// A reload re-arms the out-of-ammo hint; the pilot argument is not used.
	/// </summary>
	public void OnFlyReload (AIPilot aip) {
		displayedOutOfAmmoMsg = false;
	}
}
