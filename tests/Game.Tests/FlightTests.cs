/*
 * Flies planes in a scene built from registered prefabs: steering by keyboard, mouse, touch and
 * tilt, the touch joystick, guns and cannon heat, bombs in level and dive mode, rockets,
 * torpedoes, the AI pilot, flak, a plane's destruction, radar, the mission area, the plane camera,
 * loadouts and a damaged wingman. The constructor registers the FX, missile, input, crosshair,
 * radio and radar symbol prefabs under the paths the flight code loads, and sets a Windows
 * platform, a neutral mouse and Mission.on. PlanePrefab builds and registers a plane, Spawn
 * instantiates it for a party, Scene makes a component with its referenced objects filled, and Fly
 * puts the player's camera and UI around a spawned plane. Tests then hold keys through Host and
 * check positions, ammo, HP and UI state after a set number of frames.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class FlightTests : GameTest
{
	/// <summary>
	/// Layer numbers are looked up once by name: planes go on Hull and the AI test's ground box
	/// goes on Ground.
	/// </summary>
	static readonly int hullLayer = LayerMask.NameToLayer("Hull"), groundLayer = LayerMask.NameToLayer("Ground");
	/// <summary>
	/// The in-game UI that Fly creates; tests read its counters and buttons.
	/// </summary>
	PlaneSteering steering;

	public FlightTests()
	{
		Restart(typeof(PlaneSteering), typeof(PlaneManager), typeof(HullManager), typeof(MUI_data), typeof(CannonAI), typeof(Radar), typeof(RadarSymbol), typeof(VirtualJoystick), typeof(AIPilot), typeof(Radio), typeof(Rewired.ReInput));
		Player.finishedMissions = 5;
		Application.platform = RuntimePlatform.WindowsPlayer;
		// (960, 540) is the neutral mouse position that the steering test moves away from.
		Host.SetMouse(new Vector3(960, 540, 0));
		Mission.on = true;
		Add<InitiateLayerMasks>("layers");
		// FX_1 to FX_42, each with an empty particle list.
		for (int i = 1; i < 43; i++)
		{
			GameObject fx = Host.NewPrefab("FX_" + i);
			fx.AddComponent<FX_Effect>().particle = new ParticleSystem[0];
			Host.RegisterAsset("FX/FX_" + i, fx);
		}
		// Missile_1 to Missile_22 take the name n + 1: n 2 and 12 to 15 (Missile_3, Missile_13 to
		// 16) are bombs, n 4 (Missile_5) is the torpedo, and Missile_4 also gets a dummy child;
		// every one does 10 damage at speed 1300 and has a smoke child.
		for (int n = 0; n < 22; n++)
		{
			GameObject m = Host.NewPrefab("Missile_" + (n + 1));
			Missile missile = m.AddComponent<Missile>();
			missile.bomb = n == 2 || n >= 12 && n <= 15;
			missile.torpedo = n == 4;
			missile.smoke = Host.NewPrefabChild(m, "smoke");
			missile.damage = 10;
			missile.speed = 1300;
			if (n == 3) missile.dummy = Host.NewPrefabChild(m, "dummy");
			Host.RegisterAsset("MISSILES/Missile_" + (n + 1), m);
		}
		Prefab("INPUT/ControllerInput", typeof(ControllerInput));
		Prefab("Crosshair", typeof(MeshRenderer), typeof(Crosshair)).GetComponent<Crosshair>().mat = new Material[3];
		Prefab("_PARAMETERS/RadioMission", typeof(AudioSource), typeof(Radio)).GetComponent<Radio>().subtitles = new TextMesh[0];
		Prefab("RadarSymbol", typeof(MeshRenderer), typeof(MeshFilter), typeof(RadarSymbol));
	}

	/// <summary>
	/// Registers a prefab at the given path with the given components and returns it for further
	/// setup.
	/// </summary>
	static GameObject Prefab(string path, params Type[] components)
	{
		GameObject go = Host.NewPrefab(path);
		foreach (Type t in components) go.AddComponent(t);
		Host.RegisterAsset(path, go);
		return go;
	}

	// A scene object as the scene holds it: its GameObject, TextMesh and Renderer fields filled, each on an object of its own
	static T Scene<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		// The object stays inactive while the fields are filled, so Unity runs the component's
		// Awake and OnEnable only after activation, with the fields set.
		go.SetActive(false);
		T c = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Null public arrays become empty arrays; each GameObject, TextMesh or Renderer field
			// gets an object named after the field under a "Holder" parent, and a Renderer field
			// gets a MeshRenderer.
			if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			if (f.FieldType != typeof(GameObject) && f.FieldType != typeof(TextMesh) && f.FieldType != typeof(Renderer)) continue;
			GameObject holder = new GameObject(f.Name + "Holder");
			holder.transform.SetParent(go.transform, false);
			GameObject item = new GameObject(f.Name);
			item.transform.SetParent(holder.transform, false);
			f.SetValue(c, f.FieldType == typeof(GameObject) ? (object)item : f.FieldType == typeof(TextMesh) ? item.AddComponent<TextMesh>() : item.AddComponent<MeshRenderer>());
		}
		go.SetActive(true);
		return c;
	}

	// The plane prefab under PLANES/<id>: hull and collider, body, guns, bays and its AI pilot
	static GameObject PlanePrefab(string id)
	{
		// The hull gets a 10×3×8 box on the Hull layer; maxHP is left at the hull's default, which
		// the wingman test treats as 100.
		GameObject go = Host.NewPrefab(id);
		go.layer = hullLayer;
		go.AddComponent<BoxCollider>().size = new Vector3(10, 3, 8);
		Hull hull = go.AddComponent<Hull>();
		hull.type = eHull.plane;
		hull.radarType = eRadarType.triangle;
		PlaneBody body = go.AddComponent<PlaneBody>();
		body.rotorFast = new Transform[0];
		body.wheels = body.flyWare = new GameObject[0];
		body.cannon = go.AddComponent<Cannon>();
		body.cannon.barrel = new Transform[0];
		body.cannon.missileType = eMissile.gun_single;
		Cannon20mm c20 = go.AddComponent<Cannon20mm>();
		c20.barrel = Host.NewPrefabChild(go, "barrel20mm").transform;
		c20.missileType = eMissile.cannon20mm_single;
		go.AddComponent<BombBay>().slots = new Transform[0];
		go.AddComponent<RocketBay>().slots = new Transform[0];
		// Only the torpedo bay gets slots here (two); the bomb and rocket bays start empty until a
		// test fills them.
		go.AddComponent<TorpedoBay>().slots = new Transform[] { Host.NewPrefabChild(go, "torpedo1").transform, Host.NewPrefabChild(go, "torpedo2").transform };
		go.AddComponent<AIPilot>();
		go.AddComponent<L_O_D>().warningOnMissingLOD = false;
		Host.RegisterAsset("PLANES/" + id, go);
		return go;
	}

	static PlaneBody Spawn(string id, Vector3 pos, eParty party)
	{
		// The party is set on the spawned copy, so one prefab can serve both friend and enemy.
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("PLANES/" + id), pos, Quaternion.identity);
		go.GetComponent<Hull>().party = party;
		return go.GetComponent<PlaneBody>();
	}

	// The mission's player side: the plane camera, the in-game UI with PlaneSteering, the player's plane spawned and taken
	PlaneBody Fly(GameObject prefab, Vector3 pos)
	{
		Scene<PlaneCamera>("camera").gameObject.AddComponent<Camera>();
		steering = Scene<PlaneSteering>("ingame ui");
		PlaneBody plane = Spawn(prefab.name, pos, eParty.friend);
		PlaneSteering.AddPlane(plane);
		// After three frames, NextPlane(false) selects the added plane as the one the player
		// steers.
		Frames(3);
		steering.NextPlane(false);
		return plane;
	}

	/// <summary>
	/// Holds the key for the given number of frames and then releases it; a one-frame press is a
	/// single tap.
	/// </summary>
	static void Press(KeyCode key, int frames)
	{
		Host.SetKey(key, true);
		Frames(frames);
		Host.SetKey(key, false);
	}

	[Theory]
	[InlineData("keyboard")]
	[InlineData("mouse")]
	[InlineData("touch")]
	[InlineData("tilt")]
	public void PlaneTurnsAndSpeedsUpFromSteeringInput(string input)
	{
		// Touch and tilt are tried on Android; high sensitivity mode is on only for the touch run.
		if (input == "touch" || input == "tilt") Application.platform = RuntimePlatform.Android;
		MUI_data.Set(eCheck.highSensitivityModeOnPC, input == "touch");
		VirtualJoystick stick = Scene<VirtualJoystick>("joystick");
		stick.pivot = new GameObject("pivot").transform;
		stick.bkg = stick.stick = stick.pivot;
		PlaneBody plane = Fly(PlanePrefab("spitfire"), new Vector3(0, 300, 0));
		Frames(70);
		// Only the chosen input moves off neutral: D only for the keyboard run, and the mouse at
		// 1400 (right of 960) only for the mouse run; a touch and a rightward tilt of 0.4 are fed
		// in every run.
		Host.SetKey(KeyCode.D, input == "keyboard");
		Host.SetMouse(new Vector3(input == "mouse" ? 1400 : 960, 540, 0));
		Host.SetTouches(new Touch { phase = TouchPhase.Began, position = new Vector2(960, 540) });
		Host.SetAcceleration(new Vector3(0.4f, -0.7f, 0));
		float speed = plane.speed;
		// For 30 frames the plane speeds up, by Shift for keyboard and mouse and by Accelerate()
		// for touch and tilt, while the touch drags from 960 to 1200.
		for (int i = 0; i < 30; i++)
		{
			if (input == "keyboard" || input == "mouse") Host.SetKey(KeyCode.LeftShift, true);
			else steering.Accelerate();
			Frames(1);
			Host.SetTouches(new Touch { phase = TouchPhase.Moved, position = new Vector2(1200, 540) });
		}
		Assert.True(PlaneSteering.steeringEnabled);
		// Every input must turn the plane right by 5 to 90 degrees, move it past x = 1 and raise
		// its speed by more than 10.
		Assert.InRange(plane.heading, 5f, 90f);
		Assert.True(plane.transform.position.x > 1f);
		Assert.True(plane.speed > speed + 10);
	}

	[Fact]
	public void VirtualJoystickFollowsItsFingerAfterAnEarlierFingerLifts()
	{
		Application.platform = RuntimePlatform.Android;
		VirtualJoystick stick = Scene<VirtualJoystick>("joystick");
		stick.pivot = new GameObject("pivot").transform;
		stick.bkg = stick.stick = stick.pivot;
		Host.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began, position = new Vector2(100, 540) }, // at the edge: not the joystick's
			new Touch { fingerId = 1, phase = TouchPhase.Began, position = new Vector2(960, 540) });
		// Next frame only finger 1 remains, so finger 0 has lifted; finger 1 dragged 240 to the
		// right must still drive the stick, with axis.x above 0.9.
		Frames(1);
		Host.SetTouches(new Touch { fingerId = 1, phase = TouchPhase.Moved, position = new Vector2(1200, 540) });
		Frames(1);
		Assert.True(stick.pivot.gameObject.activeSelf);
		Assert.True(VirtualJoystick.axis.x > 0.9f);
	}

	[Fact]
	public void GunsHitAnEnemyHullAndTheCannonOverheats()
	{
		PlaneBody plane = Fly(PlanePrefab("spitfire"), new Vector3(0, 300, 0));
		// The enemy flies 200 ahead at the same height.
		Hull enemy = Spawn("spitfire", new Vector3(0, 300, 200), eParty.enemy).GetComponent<Hull>();
		Frames(1);
		// With Space and E held for 20 frames, the enemy becomes aimTarget and the gun reaches
		// full heat, 1, with its gauge shown; 50 more frames leave the enemy damaged but alive.
		Host.SetKey(KeyCode.Space, true);
		Host.SetKey(KeyCode.E, true);
		Frames(20);
		Assert.Same(enemy, PlaneSteering.aimTarget);
		Assert.Equal(1f, plane.cannon.GetTemperature());
		Assert.True(steering.gunTemp.gameObject.activeSelf);
		Frames(50);
		Assert.InRange(enemy.GetHP(), 1, 99);
		Cannon20mm c20 = plane.GetComponent<Cannon20mm>();
		// Holding F for 10 frames fires the 20mm: its ammo must fall to between 490 and 499, and
		// the counter must show the same number.
		Host.SetKey(KeyCode.F, true);
		Frames(10);
		Assert.InRange(c20.ammo, 490, 499);
		Assert.Equal(c20.ammo.ToString(), steering.cannon20mmText.text);
	}

	[Fact]
	public void DiveBomberDropsInADiveThenBombsUntilTheyRunOut()
	{
		GameObject prefab = PlanePrefab("stuka");
		prefab.GetComponent<BombBay>().diveBomber = true;
		// A dive bomber with 3 bombs, started 600 high.
		prefab.GetComponent<BombBay>().bombs = 3;
		PlaneBody plane = Fly(prefab, new Vector3(0, 600, 0));
		BombBay bay = plane.GetComponent<BombBay>();
		Frames(40);
		// Holding S for 80 frames enters dive mode; a single Space tap drops one bomb (3 to 2),
		// which is ahead of the plane along its forward 5 frames later.
		Host.SetKey(KeyCode.S, true);
		Frames(80);
		Assert.True(PlaneSteering.diveMode);
		Press(KeyCode.Space, 1);
		Host.SetKey(KeyCode.S, false);
		Assert.Equal(2, bay.bombs);
		Missile bomb = PlaneCamera.missile;
		Frames(5);
		Assert.True(Vector3.Dot(bomb.transform.position - plane.transform.position, plane.transform.forward) > 0);
		// 40 frames of W end the dive; Tab switches to bomb mode, where Space held for 20 frames
		// drops the last two and hides the counter; Tab again leaves bomb mode and hides its
		// button with no bombs left.
		Press(KeyCode.W, 40);
		Assert.False(PlaneSteering.diveMode);
		Press(KeyCode.Tab, 1);
		Assert.True(PlaneSteering.bomb);
		Press(KeyCode.Space, 20);
		Assert.Equal(0, bay.bombs);
		Assert.False(steering.bombText.gameObject.activeSelf);
		Press(KeyCode.Tab, 1);
		Assert.False(PlaneSteering.bomb);
		Assert.False(steering.bombModeButton.activeSelf);
	}

	[Fact]
	public void BombBlastHitsEveryHullInItsRange()
	{
		((GameObject)Resources.Load("MISSILES/Missile_3")).GetComponent<Missile>().hitRange = 30;
		// Missile_3 gets a hit range of 30; the tanks stand at x 0, 4 and 8 at y -5, and the bomb
		// starts 20 above the first one, so all three are in range: the 5 HP tank dies and the
		// others lose 1 to 10.
		Hull[] tanks = new Hull[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject go = new GameObject("tank" + i);
			go.SetActive(false);
			tanks[i] = go.AddComponent<Hull>();
			tanks[i].maxHP = i == 0 ? 5 : 100;
			go.transform.position = new Vector3(i * 4, -5, 0);
			go.SetActive(true);
		}
		MissileManager.Get(eMissile.bombMed).SetupBomb(new Vector3(0, 20, 0), Quaternion.identity, Vector3.zero, eParty.friend, null, false);
		Frames(30);
		Assert.False(tanks[0].IsAlive());
		Assert.InRange(tanks[1].GetHP(), 90, 99);
		Assert.InRange(tanks[2].GetHP(), 90, 99); // it took the destroyed tank's place in HullManager
	}

	[Fact]
	public void RocketsLaunchFromTheirSlots()
	{
		GameObject prefab = PlanePrefab("typhoon");
		// Two rails; 40 frames after spawning, the second rail holds a rocket, and the first R tap
		// fires from it, leaving 1 rocket shown as "1".
		prefab.GetComponent<RocketBay>().slots = new Transform[] { Host.NewPrefabChild(prefab, "rail1").transform, Host.NewPrefabChild(prefab, "rail2").transform };
		prefab.GetComponent<RocketBay>().rockets = 2;
		PlaneBody plane = Fly(prefab, new Vector3(0, 300, 0));
		RocketBay bay = plane.GetComponent<RocketBay>();
		Frames(40);
		Assert.Equal(1, bay.slots[1].childCount);
		Press(KeyCode.R, 1);
		Assert.Equal(1, bay.rockets);
		Assert.Equal("1", steering.rocketText.text);
		Assert.Equal(0, bay.slots[1].childCount);
		Frames(10);
		// The second tap, 10 frames later, empties the bay and hides the counter.
		Press(KeyCode.R, 1);
		Assert.Equal(0, bay.rockets);
		Assert.False(steering.rocketText.gameObject.activeSelf);
	}

	[Fact]
	public void TorpedoCounterIsTintedAboveItsHeightAndDropsOnlyBelowIt()
	{
		GameObject prefab = PlanePrefab("swordfish");
		prefab.GetComponent<TorpedoBay>().torpedos = 2;
		PlaneBody plane = Fly(prefab, new Vector3(0, 150, 0));
		TorpedoBay bay = plane.GetComponent<TorpedoBay>();
		Frames(1);
		// At 150 high the torpedo counter is tinted and T drops nothing; at 30 high it turns white
		// and T drops one, whose smoke is on after 40 frames.
		Assert.Equal(new Color(1, 0.6f, 0.5f, 0.6f), steering.torpedoText.color);
		Press(KeyCode.T, 1);
		Assert.Equal(2, bay.torpedos);
		plane.transform.position = new Vector3(0, 30, 0);
		Frames(1);
		Assert.Equal(new Color(1, 1, 1, 0.6f), steering.torpedoText.color);
		Press(KeyCode.T, 1);
		Assert.Equal(1, bay.torpedos);
		Missile torpedo = PlaneCamera.missile;
		Frames(40);
		Assert.True(torpedo.smoke.activeSelf);

		((GameObject)Resources.Load("MISSILES/Missile_5")).GetComponent<Missile>().smoke = null; // a torpedo prefab without smoke
		// With its prefab's smoke removed, the next torpedo must still run: after 40 frames it is
		// active at y = 0.
		Press(KeyCode.T, 1);
		Assert.Equal(0, bay.torpedos);
		Missile bare = PlaneCamera.missile;
		Frames(40);
		Assert.True(bare.gameObject.activeSelf && bare.transform.position.y == 0f); // it runs in the water
	}

	[Fact]
	public void AiPilotAttacksAnEnemyAvoidsTheGroundAndFliesHomeToReload()
	{
		Fly(PlanePrefab("spitfire"), new Vector3(400, 300, 0));
		GameObject ground = new GameObject("ground");
		ground.layer = groundLayer;
		ground.AddComponent<BoxCollider>().size = new Vector3(20000, 2, 20000);
		// The ammo is set on the prefab's component, so the AI plane spawned afterwards carries 3
		// rounds.
		Cannon20mm c20 = Resources.Load<Cannon20mm>("PLANES/spitfire");
		c20.ammo = 3;
		// The AI ace starts 25 above the ground box; the enemy is 1500 ahead and 150 high, heading
		// 180, and flies straight because its AIPilot is removed.
		PlaneBody ai = Spawn("spitfire", new Vector3(0, 25, 0), eParty.friend);
		ai.SendMessage("SetAce");
		Hull enemy = Spawn("spitfire", new Vector3(0, 150, 1500), eParty.enemy).GetComponent<Hull>();
		enemy.SendMessage("SetHeading", 180f);
		UnityEngine.Object.Destroy(enemy.GetComponent<AIPilot>());
		// After 150 frames the ace has picked the enemy, is its only attacker and has climbed
		// above 50; 60 more frames leave the enemy damaged but alive.
		Frames(150);
		Assert.Same(enemy, ai.aiPilot.target);
		Assert.Equal(1, enemy.GetAttackersCnt());
		Assert.True(ai.transform.position.y > 50);
		Frames(60);
		Assert.InRange(enemy.GetHP(), 1, 99);
		Assert.True(ai.aiPilot.CanReload());
		// Once sent home to reload, the plane can't be taken over by the player; after 2700 frames
		// it has its 3 rounds again and can be taken over.
		ai.aiPilot.FlyReload();
		Assert.False(ai.aiPilot.CanBePlayedByPlayer(false));
		Frames(2700);
		Assert.Equal(3, ai.GetComponent<Cannon20mm>().ammo);
		Assert.True(ai.aiPilot.CanBePlayedByPlayer(false));
	}

	[Fact]
	public void AaGunFiresFlakAtAnEnemyPlane()
	{
		GameObject gun = new GameObject("aa gun");
		// Set up while inactive: a friendly flak gun with ground targets off and a barrel child.
		gun.SetActive(false);
		gun.AddComponent<Hull>().party = eParty.friend;
		gun.AddComponent<Cannon>().barrel = new Transform[0];
		CannonAI ai = gun.AddComponent<CannonAI>();
		ai.flak = true;
		ai.groundTargets = false;
		ai.barrel = new GameObject("barrel").transform;
		ai.barrel.SetParent(gun.transform, false);
		gun.SetActive(true);
		PlanePrefab("heinkel");
		// The heinkel flies 400 high and 600 back along z with no AI; within 120 frames it becomes
		// the flak target, and 300 more frames cost it 1 to 10 HP.
		Hull enemy = Spawn("heinkel", new Vector3(0, 400, -600), eParty.enemy).GetComponent<Hull>();
		UnityEngine.Object.Destroy(enemy.GetComponent<AIPilot>());
		Frames(120);
		Assert.Same(enemy, ai.targetFlak);
		Frames(300);
		Assert.InRange(enemy.GetHP(), 90, 99);
	}

	[Fact]
	public void DestroyedPlaneFallsApartAndLeavesHullManager()
	{
		GameObject prefab = PlanePrefab("bf109");
		// The bf109 gets a smoke child and an inactive wreck holding six parts.
		Host.NewPrefabChild(prefab, "smoke").AddComponent<PlaneSmoke>();
		GameObject wreck = Host.NewPrefabChild(prefab, "wreck");
		wreck.AddComponent<PlaneDestroyed>();
		wreck.SetActive(false);
		for (int i = 0; i < 6; i++) Host.NewPrefabChild(wreck, "part" + i);
		PlaneBody plane = Spawn("bf109", new Vector3(0, 300, 0), eParty.enemy);
		Frames(3);
		Assert.Equal(1, HullManager.CountEnemy());
		// A 1000 hit removes the plane from the enemy count in the same call; by the next frame
		// the plane is destroyed and its wreck is active, with smoke and parts.
		plane.SendMessage("Hit", 1000);
		Assert.Equal(0, HullManager.CountEnemy());
		Frames(1);
		Assert.True(plane == null);
		PlaneDestroyed falling = UnityEngine.Object.FindObjectOfType<PlaneDestroyed>();
		Assert.True(falling.gameObject.activeInHierarchy);
		PlaneSmoke smoke = falling.GetComponentInChildren<PlaneSmoke>();
		Assert.NotNull(smoke);
		Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<PlanePart>());
		// The falling wreck has up to 300 frames to disappear; the smoke is detached and stays,
		// and within 61 more frames it and every part are gone.
		for (int i = 0; i < 300 && falling != null; i++) Frames(1);
		Assert.True(falling == null);
		Assert.True(smoke != null && smoke.transform.parent == null); // the smoke stays behind the crash
		Frames(61);
		Assert.True(smoke == null);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<PlanePart>());
	}

	[Fact]
	public void RadarSymbolsAndArrowFollowTheHulls()
	{
		PlaneBody plane = Fly(PlanePrefab("spitfire"), new Vector3(0, 300, 0));
		Hull enemy = Spawn("spitfire", new Vector3(0, 300, -400), eParty.enemy).GetComponent<Hull>();
		Frames(2);
		// The radar arrows are made after the planes have had two frames.
		RadarArrows arrows = Scene<RadarArrows>("radar arrows");
		Frames(1);
		// The player's symbol uses Radar.c[0], ignoring alpha.
		Color mine = plane.GetComponentInChildren<RadarSymbol>().GetComponent<Renderer>().material.GetColor("_Color");
		Assert.Equal(Radar.c[0], new Color(mine.r, mine.g, mine.b, 0));
		RadarSymbol symbol = enemy.GetComponentInChildren<RadarSymbol>();
		// The enemy 400 behind is the nearest symbol and shows the arrow; moved 400 ahead, it
		// hides the arrow, its symbol sits on it and its scale is 0.06 to 0.08 of the distance to
		// the camera.
		Assert.Same(symbol, RadarArrows.nearest);
		Assert.True(arrows.arrow.activeSelf);
		enemy.transform.position = plane.transform.position + new Vector3(0, 0, 400);
		Frames(1);
		Assert.False(arrows.arrow.activeSelf);
		Assert.Equal(enemy.transform.position, symbol.transform.position);
		float d = (symbol.transform.position - PlaneCamera.t.position).magnitude;
		Assert.InRange(symbol.transform.localScale.x, 0.06f * d, 0.08f * d);
		enemy.SendMessage("Hit", 1000);
		Frames(1);
		// A killed enemy's symbol is destroyed by the next frame.
		Assert.True(symbol == null);
	}

	[Fact]
	public void LeavingTheMissionAreaCountsDownAndDestroysThePlane()
	{
		Scene<Mission>("mission");
		// The plane starts at z 2400; after 180 frames the right arrow shows and the plane lives,
		// and 330 frames later it is destroyed.
		PlaneBody plane = Fly(PlanePrefab("spitfire"), new Vector3(0, 300, 2400));
		ReturnToMissionArea area = Scene<ReturnToMissionArea>("return to mission area");
		Frames(180);
		Assert.True(area.arrowRight.activeSelf);
		Assert.True(plane.IsAlive());
		Frames(330);
		Assert.False(plane.IsAlive());
	}

	[Fact]
	public void PlaneCameraFollowsThePlaneLooksBackAndFollowsABomb()
	{
		PlaneBody plane = Fly(PlanePrefab("spitfire"), new Vector3(0, 300, 0));
		Transform cam = PlaneCamera.t;
		Frames(60);
		// After 60 frames the camera is 10 to 15 behind the plane along its forward; holding B
		// turns it to look back, and 30 frames after release it faces forward again.
		Assert.InRange(Vector3.Dot(cam.position - plane.transform.position, plane.transform.forward), -15f, -10f);
		Host.SetKey(KeyCode.B, true);
		Frames(10);
		Assert.True(Vector3.Dot(cam.forward, plane.transform.forward) < -0.5f);
		Host.SetKey(KeyCode.B, false);
		Frames(30);
		Assert.True(Vector3.Dot(cam.forward, plane.transform.forward) > 0.9f);
		// Tab and Space drop a bomb and show the missile view button; 10 frames after it is
		// switched on, the camera sits 60 behind and 35 above the bomb, within 0.01.
		Press(KeyCode.Tab, 1);
		Press(KeyCode.Space, 1);
		Missile bomb = PlaneCamera.missile;
		Assert.True(PlaneCamera.instance.missileViewButton.activeSelf);
		PlaneCamera.instance.MissileViewOnOff();
		Frames(10);
		Assert.True(PlaneCamera.IsMissileView());
		Assert.InRange((bomb.transform.position - bomb.transform.forward * 60 + Vector3.up * 35 - cam.position).magnitude, 0f, 0.01f);
	}

	[Fact]
	public void LoadoutSetsBombsRocketsAndTheMissionFuel()
	{
		BombBay prefab = PlanePrefab("ju87").GetComponent<BombBay>();
		// Loadout 1 carries two bombBig and four rockets; a PlayerPlane with that loadout has 92
		// fuel, and loading it gives 1000 kg in all.
		prefab.loadout = new BombBay.Loadout[] { new BombBay.Loadout(), new BombBay.Loadout { bombs = 2, rockets = 4, bombType = eMissile.bombBig } };
		Assert.Equal(92, new PlayerPlane { prefabID = "ju87", loadoutID = 1 }.GetFuel());
		PlaneBody plane = Spawn("ju87", Vector3.zero, eParty.friend);
		plane.SendMessage("LoadBombs", 1);
		BombBay bay = plane.GetComponent<BombBay>();
		Assert.Equal(1000, bay.kg);
		Assert.Equal(4, plane.GetComponent<RocketBay>().rockets);
		// An unknown loadout index logs "no loadout 5" and keeps the 2 bombs already loaded.
		plane.SendMessage("LoadBombs", 5);
		Assert.True(Logged("no loadout 5"));
		Assert.Equal(2, bay.bombs);
	}

	[Fact]
	public void BadlyHitWingmanFliesHomeImmune()
	{
		Fly(PlanePrefab("spitfire"), new Vector3(0, 300, 0));
		PlaneBody wingman = Spawn("spitfire", new Vector3(100, 300, 0), eParty.friend);
		Hull hull = wingman.GetComponent<Hull>();
		// A 60 hit keeps the wingman fighting; 15 more (75 in all) sends it home, and the next 15
		// is ignored, leaving 25 = 100 − 60 − 15.
		wingman.SendMessage("Hit", 60);
		Assert.False(wingman.aiPilot.flyHome);
		wingman.SendMessage("Hit", 15);
		Assert.True(wingman.aiPilot.flyHome);
		wingman.SendMessage("Hit", 15);
		Assert.Equal(25, hull.GetHP());
	}
}
