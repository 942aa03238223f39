/*
 * Builds mission scenes from registered prefabs and reflection-filled scene objects, then checks
 * mission generation, spawning, winning and failing, the tutorial, the radio queue, orders to the
 * player's planes, squadron waves, task counting and trains. The constructor registers an English
 * fighter and bomber and resets the static types, so each test starts from a clean mission state.
 * Prefab and Asset register components under Resources paths, Army and Campaign fill the
 * ArmyManager and campaign prefabs, and Generator and MissionScene then activate the base or
 * mission scene over them. Tests step time with Frames, mostly in multiples of 30, and read
 * results from statics, scene objects, PlayerPrefs and the log.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionTests : GameTest
{
	public MissionTests()
	{
		Plane("PLANES/Ef__Spitfire_IX", eAI.fighter);
		Plane("PLANES/Eb__Wellington", eAI.bomber);
		Restart(typeof(MissionGenerator), typeof(Player), typeof(ArmyManager), typeof(Trl), typeof(MUI_data), typeof(Radio),
			typeof(Mission), typeof(PlaneSteering), typeof(PlaneCamera), typeof(PlaneManager), typeof(Crosshair), typeof(ControllerInput),
			typeof(Tutorial), typeof(TrainSetup), typeof(Bridge), typeof(Factory), typeof(SpawnArea), typeof(HullManager), typeof(Message), typeof(Adunion4Unity));
	}

	// a prefab under its Resources path with one component
	static T Prefab<T>(string path) where T : Component
	{
		// The prefab is named after the last path segment, so PLANES/Ef__Spitfire_IX becomes
		// Ef__Spitfire_IX, which is why the spawned plane is named Ef__Spitfire_IX(Clone).
		GameObject go = Host.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
		Host.RegisterAsset(path, go);
		return go.AddComponent<T>();
	}

	// the prefab registered under that path, or a new one
	static T Asset<T>(string path) where T : Component
	{
		// Reusing a registered prefab lets repeated Army or Campaign calls add to the same
		// ArmyManager or campaign: calling Campaign twice with Tutorial gives one campaign with
		// two missions, the second being mission 1.
		T c = Resources.Load<T>(path);
		return c != null ? c : Prefab<T>(path);
	}

	static T Child<T>(Component parent, string name) where T : Component
	{
		// The child is created on the prefab through Host, so it stays part of that prefab rather
		// than becoming a separate scene object.
		return Host.NewPrefabChild(parent.gameObject, name).AddComponent<T>();
	}

	// a scene object as its scene has it: fields set before Awake, a child object for each UI field (8 for arrays)
	static T Scene<T>(string name) where T : Component
	{
		// The object stays inactive, and the caller activates it, so Awake runs only after these
		// fields and any the caller sets are filled.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// Array fields are handled through their element type; Renderer becomes a MeshRenderer
			// and Collider a BoxCollider, since the abstract types cannot be added.
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			Type add = t == typeof(Renderer) ? typeof(MeshRenderer) : t == typeof(Collider) ? typeof(BoxCollider) : t;
			// Fields of other types, such as numbers, materials or other components, are left for
			// the test to set.
			if (t != typeof(GameObject) && t != typeof(Transform) && add != typeof(MeshRenderer) && add != typeof(BoxCollider) && t != typeof(TextMesh))
				continue;
			Array a = Array.CreateInstance(t, 8);
			for (int i = 0; i < a.Length; i++)
			{
				GameObject ui = new GameObject(f.Name + i);
				// Each of the eight elements gets its own parent object named after the field, and
				// every parent hangs under the scene object.
				ui.transform.parent = new GameObject(f.Name).transform;
				ui.transform.parent.parent = go.transform;
				// A TextMesh needs a MeshRenderer on its object, so that is added first.
				if (t == typeof(TextMesh)) ui.AddComponent<MeshRenderer>();
				a.SetValue(t == typeof(GameObject) ? ui : t == typeof(Transform) ? ui.transform : (object)ui.AddComponent(add), i);
			}
			// A single field gets element 0; the other seven objects stay in the hierarchy unused.
			f.SetValue(c, f.FieldType.IsArray ? a : a.GetValue(0));
		}
		return c;
	}

	/// <summary>
	/// Counts Click messages, letting a test see that the mission pressed one of its screen
	/// buttons.
	/// </summary>
	class Button : MonoBehaviour
	{
		public int clicks;
		void Click() { clicks++; }
	}

	// a plane as its prefab under PLANES/ has it
	static PlaneBody Plane(string path, eAI ai)
	{
		PlaneBody p = Prefab<PlaneBody>(path);
		p.myName = p.name;
		// Empty arrays rather than null, so the plane has no rotors, wheels or extra parts to look
		// after.
		p.rotorFast = new Transform[0];
		p.wheels = new GameObject[0];
		p.flyWare = new GameObject[0];
		// The pilot skill follows the AI type: fighter pilot for fighters, bomber pilot otherwise.
		p.pilotType = new ePilotSkill[] { ai == eAI.fighter ? ePilotSkill.fighterPilot : ePilotSkill.bomberPilot };
		p.gameObject.AddComponent<Hull>().type = eHull.plane;
		p.gameObject.AddComponent<AIPilot>().type = ai;
		return p;
	}

	static Radio RadioPrefab(string path)
	{
		Radio r = Prefab<Radio>(path);
		r.gameObject.AddComponent<AudioSource>();
		// Two subtitle meshes, named subtitle and shadow; the radio test reads index 0 and index
		// 1.
		r.subtitles = new TextMesh[] { Child<TextMesh>(r, "subtitle"), Child<TextMesh>(r, "shadow") };
		return r;
	}

	// the army (ArmyManager prefab) of the enemy: one unit prefab for each type
	static GameObject Army(GameObject unit, eNation nation, params eqType[] types)
	{
		ArmyManager army = Asset<ArmyManager>("_PARAMETERS/ArmyManager");
		// Without a given unit a vehicle hull named unit is made, and it is returned so a test can
		// compare it with the squadron's prefab.
		if (unit == null)
		{
			unit = Host.NewPrefab("unit");
			unit.AddComponent<Hull>().type = eHull.vehicle;
		}
		foreach (eqType t in types)
		{
			// One EquipmentList per type, each holding only this unit, so the enemy nation has
			// equipment for exactly these types.
			EquipmentList list = Child<EquipmentList>(army, "list" + t);
			list.nation = nation;
			list.type = t;
			list.prefabs = new GameObject[] { unit };
		}
		return unit;
	}

	// a mission of the given tasks, added to the campaign prefab of that name
	static CampaignTemplate Campaign(string name, params (eTask type, eqType eType, int num, int waves)[] tasks)
	{
		CampaignTemplate campaign = Asset<CampaignTemplate>("MISSIONS/CAMPAIGNS/Campaign_" + name);
		MissionTemplate mission = Child<MissionTemplate>(campaign, "mission");
		mission.tasks = new GameObject[tasks.Length]; // collected in the editor (LoadTasks)
		for (int i = 0; i < tasks.Length; i++)
		{
			TaskTemplate t = Child<TaskTemplate>(mission, "task");
			t.type = tasks[i].type;
			t.eType = tasks[i].eType;
			t.num = tasks[i].num;
			t.waves = tasks[i].waves;
			mission.tasks[i] = t.gameObject;
		}
		return campaign;
	}

	// the base scene's generator; England for the English, one location with tanks
	static MissionGenerator Generator()
	{
		Prefab<Location>("MISSIONS/LOCATION_3").tanks = true;
		MissionGenerator g = Scene<MissionGenerator>("MissionGenerator");
		g.gameObject.AddComponent<CampaignTemplate>();
		Country c = Add<Country>("England");
		c.countryName = "England";
		c.nations = new eNation[] { eNation.en, eNation.ger };
		g.regions = new NationCampaign[] { null, new NationCampaign(), null, null, null };
		g.regions[1].ourCountry = c;
		g.gameObject.SetActive(true);
		// Two frames let the generator's Awake and Start build the mission into its static fields.
		Frames(2);
		return g;
	}

	static MissionGenerator Generate(params (eTask type, eqType eType, int num, int waves)[] tasks)
	{
		Campaign("Tutorial", tasks);
		return Generator();
	}

	// the mission scene: camera, steering, mission screen, on-screen message; the menu scene made the ad bridge
	static Mission MissionScene()
	{
		// The banner is closed and the mission scene loaded first; objects are created one frame
		// later so that they belong to the loaded scene and are not removed by the load.
		Adunion4Unity.Instance.CloseBanner();
		SceneManager.LoadScene("mission");
		Frames(1);
		Prefab<ControllerInput>("INPUT/ControllerInput");
		RadioPrefab("_PARAMETERS/RadioMission");
		// All five are built inactive with their fields filled, then activated in this order once
		// the camera and crosshair have their extra components.
		Component[] scene = { Scene<PlaneCamera>("Camera"), Scene<Crosshair>("Crosshair"), Scene<PlaneSteering>("PlaneSteering"), Scene<Message>("Message"), Scene<Mission>("Mission") };
		scene[0].gameObject.AddComponent<Camera>();
		scene[1].gameObject.AddComponent<MeshRenderer>();
		((Crosshair)scene[1]).mat = new Material[3];
		foreach (Component c in scene) c.gameObject.SetActive(true);
		return (Mission)scene[4];
	}

	static void HitAll(Predicate<Hull> which)
	{
		// The hulls are collected into an array before any is hit, so hulls destroyed during the
		// loop do not disturb it; 100000 damage is meant to destroy any of them.
		foreach (Hull h in UnityEngine.Object.FindObjectsOfType<Hull>())
			if (which(h)) h.Hit(100000);
	}

	[Fact]
	public void GeneratorMakesTheTutorialMissionForThePlayersNation()
	{
		GameObject unit = Army(null, eNation.ger, eqType.tank);
		MissionGenerator g = Generate((eTask.destroyEnemy, eqType.tank, 2, 3));
		// A task of 2 per wave over 3 waves gives numInWaveStart 2, wavesStart 3 and a count of 6,
		// which is the x6 in the objectives text.
		Assert.Equal(0, MissionGenerator.campaignID);
		Assert.Equal("England", MissionGenerator.country.countryName);
		Assert.Equal(eNation.ger, MissionGenerator.enemyNation);
		Assert.Equal(3, MissionGenerator.locationID);
		Squadron s = MissionGenerator.tasks[0].squadron;
		Assert.Same(unit, s.prefab);
		Assert.Equal(eParty.enemy, s.party);
		Assert.True(s.isObjective);
		Assert.Equal(new[] { 2, 3, 6 }, new[] { s.numInWaveStart, s.wavesStart, MissionGenerator.tasks[0].num });
		// The reward entry 250 must also appear in textReward[2].
		Assert.Equal(new[] { 0, 200, 250, 10 }, MissionGenerator.reward);
		Assert.Equal("250", g.textReward[2].text);
		Assert.Equal("Location:\ntRegion_England\nMission objectives:\n- Destroy the tanks x6\n", g.text.text);
	}

	[Fact]
	public void MissionSpawnsThePlayersPlaneAndIsWonWhenItsTargetsAreDestroyed()
	{
		Army(null, eNation.ger, eqType.tank);
		Generate((eTask.destroyEnemy, eqType.tank, 2, 1));
		Mission mission = MissionScene();
		Button complete = mission.completeButton.AddComponent<Button>();
		// Eight seconds of frames, counted as 30 per second as elsewhere, lets the player's plane
		// and the two tanks of a single wave spawn.
		Frames(30 * 8);
		Assert.Equal("Ef__Spitfire_IX(Clone)", PlaneSteering.GetPlane().name);
		Assert.Equal(eParty.friend, PlaneSteering.GetHull().party);
		Assert.Equal(2, Mission.GetTargetsCount());
		Assert.StartsWith("     Destroy the tanks 0/2\n", mission.goalText.text);
		HitAll(h => h.party == eParty.enemy);
		Frames(30 * 8);
		// Destroying every enemy is expected to press the complete button once; claiming the
		// reward saves one finished mission and 550 silver, written as 300 + 200 + 50.
		Assert.Equal(1, complete.clicks);
		mission.ClaimMissionReward();
		Assert.Equal(1, PlayerPrefs.GetInt("Nation1_FinishedMissions"));
		Assert.Equal(300 + 200 + 50, PlayerPrefs.GetInt("Nation1_Silver"));
		// Restarting reloads the generator and player from saved data, so missionID[0] of 1 shows
		// the progress was kept.
		Restart(typeof(MissionGenerator), typeof(Player));
		Assert.Equal(1, MissionGenerator.missionID[0]);
	}

	[Fact]
	public void TutorialMovesOnThePlayersActionsAndCanBeSkipped()
	{
		// The enemy gets a fighter plane prefab, so the tutorial has a plane to attack.
		Army(Plane("PLANES/Gf__BF109_G6", eAI.fighter).gameObject, eNation.ger, eqType.fighter);
		Generate((eTask.destroyEnemy, eqType.fighter, 1, 1));
		Mission mission = MissionScene();
		Scene<Tutorial>("Tutorial").gameObject.SetActive(true);
		Frames(30 * 16);
		Assert.Equal((int)eTutorial.activateSteering, Tutorial.GetStep());
		// Accelerating must move the tutorial from activateSteering to tiltMe and show tTutorial_1
		// in the Message.
		PlaneSteering.instance.Accelerate(); // the accelerate button
		Frames(10);
		Assert.Equal((int)eTutorial.tiltMe, Tutorial.GetStep());
		Assert.Equal(Trl.Get("tTutorial_1"), UnityEngine.Object.FindObjectOfType<Message>().text.text);
		// The tilt is held for six seconds, then the sideways part is removed.
		Host.SetAcceleration(new Vector3(0.5f, -0.7f, 0));
		Frames(30 * 6);
		Host.SetAcceleration(new Vector3(0, -0.7f, 0));
		Assert.Equal((int)eTutorial.attackFirst, Tutorial.GetStep());
		Hull enemy = null;
		foreach (Hull h in UnityEngine.Object.FindObjectsOfType<Hull>()) if (h.party == eParty.enemy) enemy = h;
		// Placing the enemy 500 ahead of the player's plane is expected to advance to
		// attackSecond, and destroying it to attackThird.
		enemy.transform.position = PlaneSteering.GetPlane().transform.position + PlaneSteering.GetPlane().transform.forward * 500;
		Frames(10);
		Assert.Equal((int)eTutorial.attackSecond, Tutorial.GetStep());
		enemy.Hit(100000);
		Frames(10);
		Assert.Equal((int)eTutorial.attackThird, Tutorial.GetStep());
		// Skipping finishes the tutorial and is expected to save 3 finished missions and 120 gold.
		mission.SendMessage("OnSkipTutorial");
		Assert.True(Tutorial.IsFinished());
		Assert.Equal(3, PlayerPrefs.GetInt("Nation1_FinishedMissions"));
		Assert.Equal(20 + 100, PlayerPrefs.GetInt("Nation1_Gold"));
	}

	static void Clip(string path)
	{
		// Only the clip name and its registered path matter here.
		AudioClip clip = new AudioClip();
		clip.name = path.Substring(path.LastIndexOf('/') + 1);
		Host.RegisterAsset(path, clip);
	}

	[Fact]
	public void RadioQueuesVoiceLinesInThePlayersLanguageWithSubtitles()
	{
		RadioPrefab("_PARAMETERS/RadioBase");
		// The roger clips are registered under DE and the destroyed and orders clips under EN.
		Clip("RADIO/DE/Misc/roger_01");
		Clip("RADIO/DE/Misc/roger_02");
		Clip("RADIO/EN/Destroyed/tankDestroyed_01");
		Clip("RADIO/EN/OrdersIntro/orders_intro_01");
		Trl.SetLanguage("DE");
		Radio.Message(eRadio.roger);
		// roger is queued twice, yet in the expected timeline tankDestroyed plays 32 frames after
		// the first roger, so the two give only one line.
		Radio.Message(eRadio.roger);
		Radio.MessageD(eRadio.tankDestroyed);
		Radio.MessageO(eRadio.orders_intro);
		Frames(2);
		AudioSource audio = Radio.audios;
		Assert.StartsWith("roger_0", audio.clip.name);
		Assert.Equal(Trl.Get("t_" + audio.clip.name), Radio.instance.subtitles[0].text);
		Assert.Equal("Verstanden!", Trl.Get("t_roger_01"));
		Frames(32);
		Assert.Equal("tankDestroyed_01", audio.clip.name);
		// The destroyed line is expected to clear subtitles[0].
		Assert.Equal(string.Empty, Radio.instance.subtitles[0].text);
		Frames(32);
		Assert.Equal("orders_intro_01", audio.clip.name);
		// The orders subtitle is read from subtitles[1], the mesh named shadow.
		Assert.Equal("Herhören, Staffel. Hier sind eure Befehle.", Radio.instance.subtitles[1].text); // after a destroyed line too
		Frames(32);
		// After the last line nothing is playing and subtitles[0] is empty again.
		Assert.False(audio.isPlaying);
		Assert.Equal(string.Empty, Radio.instance.subtitles[0].text);
	}

	[Fact]
	public void PlanesListGivesOrdersToThePlayersOtherPlanes()
	{
		Army(null, eNation.ger, eqType.tank);
		Generate((eTask.destroyEnemy, eqType.tank, 1, 1));
		// Marking plane 1 as flying gives the player a second plane, the Wellington, in the
		// mission.
		Player.GetPlayerPlane(1).state = (int)ePlaneState.fly;
		MissionScene();
		PlanesList list = Scene<PlanesList>("PlanesList");
		PlaneTag tag = Scene<PlaneTag>("PlaneTag");
		// The tag's buttons get renderers, and button 5 a click counter, before the tag is used as
		// the template for the list's tags.
		foreach (GameObject b in tag.buttons) b.AddComponent<MeshRenderer>();
		tag.buttons[5].AddComponent<Button>();
		tag.transform.parent = list.transform;
		tag.gameObject.SetActive(true);
		list.planeTag = tag.gameObject;
		// The list is activated two seconds in, after the planes have spawned.
		Frames(30 * 2);
		list.gameObject.SetActive(true);
		Frames(12);
		PlaneTag[] tags = list.GetComponentsInChildren<PlaneTag>();
		Assert.Equal(new[] { "Ef__Spitfire_IX (you)", "Eb__Wellington" }, new[] { tags[0].tn.text, tags[1].tn.text });
		AIPilot bomber = PlaneSteering.GetPlanes()[1].aiPilot;
		// Button 1 sends the bomber after vehicles, and button 4 hands the player's control to it,
		// which is also expected to click its button 5 once.
		tags[1].SendMessage("PressButton", 1);
		Assert.True(bomber.attackVehicles);
		tags[1].SendMessage("PressButton", 4);
		Assert.Same(bomber.GetComponent<PlaneBody>(), PlaneSteering.GetPlane());
		Assert.Equal(1, tags[1].buttons[5].GetComponent<Button>().clicks);
		// Button 5 on the player's own tag sends that plane home, makes it immune and shows
		// tHeadingBase.
		tags[0].SendMessage("PressButton", 5);
		Assert.True(PlaneSteering.GetPlanes()[0].aiPilot.flyHome);
		Assert.True(PlaneSteering.GetPlanes()[0].hull.immune);
		Assert.Equal(Trl.Get("tHeadingBase"), tags[0].ts.text);
	}

	[Fact]
	public void SquadronSendsItsWavesInFormation()
	{
		Squadron s = Add<Squadron>("squadron");
		s.prefab = Host.NewPrefab("fighter");
		s.prefab.AddComponent<Hull>().type = eHull.plane;
		s.isObjective = true;
		s.numInWaveStart = 3;
		s.wavesStart = 2;
		s.formation = eFormation.v;
		s.spread = new Vector3(80, 10, 80);
		s.transform.position = new Vector3(0, 500, 3000);
		// Looking at the origin from z 3000 makes forward point towards -z, so the V's wing planes
		// sit 80 to the sides and 80 behind the leader, at z 3080.
		s.transform.LookAt(new Vector3(0, 500, 0));
		s.StartSquadron();
		// Three seconds plus one frame lets the first wave spawn; GetCount is 6 for two waves of
		// three.
		Frames(30 * 3 + 1);
		Hull[] wave = UnityEngine.Object.FindObjectsOfType<Hull>();
		Assert.Equal(3, wave.Length);
		Assert.Equal(6, s.GetCount());
		Vector3[] expected = { new Vector3(0, 500, 3000), new Vector3(-80, 500, 3080), new Vector3(80, 500, 3080) };
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(eParty.enemy, wave[i].party);
			Assert.True(wave[i].isObjective);
			// Each plane may be just over 10 from its slot.
			Assert.InRange((wave[i].transform.position - expected[i]).magnitude, 0f, 10.01f);
		}
		HitAll(h => h.party == eParty.enemy);
		// Destroying the first wave brings the second, so three hulls remain and the count drops
		// to 3.
		Frames(30 * 3 + 1);
		Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<Hull>().Length);
		Assert.Equal(3, s.GetCount());
	}

	[Theory]
	[InlineData(2, "Tutorial")]
	[InlineData(7, "Base")]
	[InlineData(8, "Defense")]
	public void GeneratorTakesTheCampaignOfThePlayersProgress(int finishedMissions, string name)
	{
		Army(null, eNation.ger, eqType.tank);
		foreach (string c in new[] { "Tutorial", "Base", "Defense" })
			Campaign(c, (eTask.destroyEnemy, eqType.tank, 1, 1)).name = c;
		Player.finishedMissions = finishedMissions;
		Generator();
		Assert.Equal(name, MissionGenerator.campaignT.name);
	}

	[Fact]
	public void GeneratorSkipsAMissionTheEnemyHasNoEquipmentFor()
	{
		Army(null, eNation.ger, eqType.tank);
		// The enemy has no boat equipment, so the generator is expected to skip mission 0 and use
		// mission 1, the tank mission.
		Campaign("Tutorial", (eTask.destroyEnemy, eqType.boat, 1, 1));
		Campaign("Tutorial", (eTask.destroyEnemy, eqType.tank, 1, 1));
		Generator();
		Assert.Equal(1, MissionGenerator.missionID[0]);
		Assert.Equal(eqType.tank, MissionGenerator.tasks[0].eType);
	}

	[Fact]
	public void GeneratorGivesUpWhenNoMissionOfTheCampaignCanBeMade()
	{
		Army(null, eNation.ger, eqType.tank);
		Campaign("Tutorial", (eTask.destroyEnemy, eqType.boat, 1, 1));
		Campaign("Tutorial", (eTask.destroyEnemy, eqType.boat, 2, 1));
		Generator();
		// With no mission the enemy can fill, the generator is expected to log this message rather
		// than pick one.
		Assert.True(Logged("No mission of the campaign fits the country"));
	}

	[Fact]
	public void MissionFailsWhenWhatItProtectsIsDestroyed()
	{
		// The army is English here, so the tanks to protect are friendly vehicles.
		Army(null, eNation.en, eqType.tank);
		Generate((eTask.protectFriend, eqType.tank, 2, 1));
		Mission mission = MissionScene();
		Button fail = mission.failButton.AddComponent<Button>();
		Frames(30 * 8);
		// Destroying them must press the fail button with tFailReason and save no finished
		// mission.
		HitAll(h => h.party == eParty.friend && h.type == eHull.vehicle);
		Frames(30 * 5);
		Assert.Equal(1, fail.clicks);
		Assert.Equal(Trl.Get("tFailReason"), mission.failText.text);
		Assert.Equal(0, PlayerPrefs.GetInt("Nation1_FinishedMissions"));
	}

	[Fact]
	public void TaskCountsItsTargetsAndJudgesThem()
	{
		RadioPrefab("_PARAMETERS/RadioBase");
		Factory[] factories = { Add<Factory>("factory"), Add<Factory>("factory") };
		Bridge[] bridges = { Add<Bridge>("bridge"), Add<Bridge>("bridge") };
		// The tasks count factories and bridges themselves rather than using squadrons; with two
		// of each, the texts start as 0/2 and 2/1.
		Task destroy = new Task { type = eTask.destroyEnemy, eType = eqType.factory, factory = true };
		Task protect = new Task { type = eTask.protectFriend, eType = eqType.bridge, bridge = true };
		Assert.Equal("Destroy the factory 0/2", destroy.GetText());
		Assert.Equal("Protect the bridge 2/1", protect.GetText());
		UnityEngine.Object.Destroy(factories[0].gameObject);
		UnityEngine.Object.Destroy(bridges[0].gameObject);
		// Destroy only takes effect at the end of the frame, so a frame passes before counting
		// again.
		Frames(1);
		Assert.Equal("Destroy the factory 1/2", destroy.GetText());
		// With one target of each left, neither task is decided yet.
		Assert.Equal(eTaskResult.none, destroy.GetResult(true));
		Assert.Equal(eTaskResult.none, protect.GetResult(true));
		UnityEngine.Object.Destroy(factories[1].gameObject);
		UnityEngine.Object.Destroy(bridges[1].gameObject);
		Frames(1);
		Assert.Equal(eTaskResult.completed, destroy.GetResult(true));
		// A completed destroy task shows no text, while the protect task fails with tFailReason.
		Assert.Equal(string.Empty, destroy.GetText());
		Assert.Equal(eTaskResult.failed, protect.GetResult(true));
		Assert.Equal(Trl.Get("tFailReason"), protect.GetReason());
		// Each result queues one radio line: the fulfilled objective first, then the failed
		// protection.
		Assert.Equal("Misc/objectiveFulfilled", Radio.radioList.Get());
		Assert.Equal("Misc/missionFailedProtect", Radio.radioList.Get());
	}

	[Fact]
	public void TrainSetupSpawnsItsWagonsAndCountsSurvivors()
	{
		TrainSetup train = Host.NewPrefab("train").AddComponent<TrainSetup>();
		train.wagons = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			train.wagons[i] = Host.NewPrefab("wagon" + i);
			// The middle wagon is hidden from radar; it spawns with no party and becomes an enemy
			// once enough other wagons are gone.
			train.wagons[i].AddComponent<Train>().showOnRadar = i != 1;
			train.wagons[i].AddComponent<Hull>().type = eHull.vehicle;
		}
		SpawnArea road = Scene<SpawnArea>("road");
		road.type = eSpawnArea.road;
		road.transform.position = new Vector3(1000, 0, 500);
		road.gameObject.SetActive(true);
		Squadron s = Add<Squadron>("squadron");
		s.prefab = train.gameObject;
		s.numInWaveStart = 1;
		s.onRoad = true;
		s.spawnInArea = eSpawnArea.road;
		s.isObjective = true;
		s.StartSquadron();
		// Three seconds plus five frames lets the train spawn on the road area; the last wagon is
		// expected 200 back from the road point, at z 300.
		Frames(30 * 3 + 5);
		Hull[] wagons = UnityEngine.Object.FindObjectsOfType<Hull>();
		Assert.Equal(new[] { 3, 3 }, new[] { TrainSetup.maxCars, TrainSetup.currentCars });
		Assert.Equal(new Vector3(1000, 0, 300), wagons[2].transform.position);
		Assert.Equal(new[] { eParty.enemy, eParty.none, eParty.enemy }, new[] { wagons[0].party, wagons[1].party, wagons[2].party });
		Assert.True(wagons[1].isObjective);
		wagons[2].Hit(100000);
		// Losing a wagon lowers currentCars at once, without waiting for a frame.
		Assert.Equal(2, TrainSetup.currentCars);
		wagons[0].Hit(100000);
		// The second loss needs two frames before the middle wagon takes the enemy party.
		Frames(2);
		Assert.Equal(1, TrainSetup.currentCars);
		Assert.Equal(eParty.enemy, wagons[1].party);
	}

	[Fact]
	public void MissionAsksToFightOnWhileEnemiesRemainAndPaysTheSecondaryBonus()
	{
		Army(null, eNation.ger, eqType.tank, eqType.truck);
		Army(Plane("PLANES/Gf__BF109_G6", eAI.fighter).gameObject, eNation.ger, eqType.fighter);
		// The secondary squadron and the plane explosion effect are registered because continuing
		// the mission spawns enemy planes that can explode.
		Prefab<Squadron>("PLANES/SecondaryObjectiveSquadron");
		Prefab<FX_Effect>("FX/FX_" + (int)eFX.planeExplosion).particle = new ParticleSystem[0];
		Generate((eTask.destroyEnemy, eqType.tank, 1, 1), (eTask.ignoreEnemy, eqType.truck, 1, 1));
		Mission mission = MissionScene();
		Button question = mission.questionButton.AddComponent<Button>();
		Button complete = mission.completeButton.AddComponent<Button>();
		Frames(30 * 8);
		// Destroying all objectives while the truck remains is expected to ask, through the
		// question button, whether to fight on.
		HitAll(h => h.isObjective);
		Frames(30 * 8);
		Assert.Equal(1, question.clicks);
		// After continuing, the test expects 1 + 2 * 2 enemies; destroying them all must press
		// complete, mark the secondary objective done and show 50 in reward[4].
		mission.ContinueMission();
		Frames(30 * 4);
		Assert.Equal(1 + 2 * 2, HullManager.CountEnemy());
		HitAll(h => h.party == eParty.enemy);
		Frames(30 * 3);
		Assert.Equal(1, complete.clicks);
		Assert.True(Mission.secondaryCompleted);
		Assert.Equal("50", mission.reward[4].text);
	}
}
