using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
	public MissionTests()
	{
		Plane("PLANES/Ef__Spitfire_IX", eAI.fighter);
		Plane("PLANES/Eb__Wellington", eAI.bomber);
		Restart(typeof(MissionGenerator), typeof(Player), typeof(ArmyManager), typeof(Trl), typeof(MUI_data), typeof(Radio),
			typeof(Mission), typeof(PlaneSteering), typeof(PlaneCamera), typeof(PlaneManager), typeof(Crosshair), typeof(ControllerInput),
			typeof(Tutorial), typeof(TrainSetup), typeof(Bridge), typeof(HullManager), typeof(Message), typeof(Adunion4Unity));
	}

	// a prefab under its Resources path with one component
	static T Prefab<T>(string path) where T : Component
	{
		GameObject go = Host.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
		Host.RegisterAsset(path, go);
		return go.AddComponent<T>();
	}

	static T Child<T>(Component parent, string name) where T : Component
	{
		return Host.NewPrefabChild(parent.gameObject, name).AddComponent<T>();
	}

	// a scene object as its scene has it: fields set before Awake, a child object for each UI field (8 for arrays)
	static T Scene<T>(string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		T c = go.AddComponent<T>();
		foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			Type add = t == typeof(Renderer) ? typeof(MeshRenderer) : t == typeof(Collider) ? typeof(BoxCollider) : t;
			if (t != typeof(GameObject) && t != typeof(Transform) && add != typeof(MeshRenderer) && add != typeof(BoxCollider) && t != typeof(TextMesh))
				continue;
			Array a = Array.CreateInstance(t, 8);
			for (int i = 0; i < a.Length; i++)
			{
				GameObject ui = new GameObject(f.Name + i);
				ui.transform.parent = new GameObject(f.Name).transform;
				ui.transform.parent.parent = go.transform;
				if (t == typeof(TextMesh)) ui.AddComponent<MeshRenderer>();
				a.SetValue(t == typeof(GameObject) ? ui : t == typeof(Transform) ? ui.transform : (object)ui.AddComponent(add), i);
			}
			f.SetValue(c, f.FieldType.IsArray ? a : a.GetValue(0));
		}
		return c;
	}

	class Button : MonoBehaviour
	{
		public int clicks;
		void Click() { clicks++; }
	}

	// a plane as its prefab under PLANES/ has it
	static PlaneBody Plane(string path, eAI ai)
	{
		PlaneBody p = Prefab<PlaneBody>(path);
		p.rotorFast = new Transform[0];
		p.wheels = new GameObject[0];
		p.flyWare = new GameObject[0];
		p.pilotType = new ePilotSkill[] { ai == eAI.fighter ? ePilotSkill.fighterPilot : ePilotSkill.bomberPilot };
		p.gameObject.AddComponent<Hull>().type = eHull.plane;
		p.gameObject.AddComponent<AIPilot>().type = ai;
		return p;
	}

	static Radio RadioPrefab(string path)
	{
		Radio r = Prefab<Radio>(path);
		r.gameObject.AddComponent<AudioSource>();
		r.subtitles = new TextMesh[] { Child<TextMesh>(r, "subtitle"), Child<TextMesh>(r, "shadow") };
		return r;
	}

	// the army (ArmyManager prefab) of the enemy: one unit prefab for each type
	static GameObject Army(eNation nation, params eqType[] types)
	{
		ArmyManager army = Prefab<ArmyManager>("_PARAMETERS/ArmyManager");
		GameObject unit = Host.NewPrefab("unit");
		unit.AddComponent<Hull>().type = eHull.vehicle;
		foreach (eqType t in types)
		{
			EquipmentList list = Child<EquipmentList>(army, "list" + t);
			list.nation = nation;
			list.type = t;
			list.prefabs = new GameObject[] { unit };
		}
		return unit;
	}

	// the tutorial campaign, one mission of the given tasks; one location with tanks; the base scene's generator
	static MissionGenerator Generate(params (eTask type, eqType eType, int num, int waves)[] tasks)
	{
		MissionTemplate mission = Child<MissionTemplate>(Prefab<CampaignTemplate>("MISSIONS/CAMPAIGNS/Campaign_Tutorial"), "mission");
		foreach (var task in tasks)
		{
			TaskTemplate t = Child<TaskTemplate>(mission, "task");
			t.type = task.type;
			t.eType = task.eType;
			t.num = task.num;
			t.waves = task.waves;
		}
		Prefab<Location>("MISSIONS/LOCATION_3").tanks = true;
		MissionGenerator g = Scene<MissionGenerator>("MissionGenerator");
		g.gameObject.AddComponent<CampaignTemplate>();
		Country c = Add<Country>("England");
		c.countryName = "England";
		c.nations = new eNation[] { eNation.en, eNation.ger };
		g.regions = new NationCampaign[] { null, new NationCampaign(), null, null, null };
		g.regions[1].ourCountry = c;
		g.gameObject.SetActive(true);
		Frames(2);
		return g;
	}

	// the mission scene: camera, steering, mission screen, on-screen message; the menu scene made the ad bridge
	static Mission MissionScene()
	{
		Adunion4Unity.Instance.CloseBanner();
		Prefab<ControllerInput>("INPUT/ControllerInput");
		RadioPrefab("_PARAMETERS/RadioMission");
		Component[] scene = { Scene<PlaneCamera>("Camera"), Scene<Crosshair>("Crosshair"), Scene<PlaneSteering>("PlaneSteering"), Scene<Message>("Message"), Scene<Mission>("Mission") };
		scene[0].gameObject.AddComponent<Camera>();
		scene[1].gameObject.AddComponent<MeshRenderer>();
		((Crosshair)scene[1]).mat = new Material[3];
		foreach (Component c in scene) c.gameObject.SetActive(true);
		return (Mission)scene[4];
	}

	static void HitAll(eParty party, eHull type)
	{
		foreach (Hull h in UnityEngine.Object.FindObjectsOfType<Hull>())
			if (h.party == party && h.type == type) h.Hit(100000);
	}

	[Fact]
	public void GeneratorMakesTheTutorialMissionForThePlayersNation()
	{
		GameObject unit = Army(eNation.ger, eqType.tank);
		MissionGenerator g = Generate((eTask.destroyEnemy, eqType.tank, 2, 3));
		Assert.Equal(0, MissionGenerator.campaignID);
		Assert.Equal("England", MissionGenerator.country.countryName);
		Assert.Equal(eNation.ger, MissionGenerator.enemyNation);
		Assert.Equal(3, MissionGenerator.locationID);
		Squadron s = MissionGenerator.tasks[0].squadron;
		Assert.Same(unit, s.prefab);
		Assert.Equal(eParty.enemy, s.party);
		Assert.True(s.isObjective);
		Assert.Equal(new[] { 2, 3, 6 }, new[] { s.numInWaveStart, s.wavesStart, MissionGenerator.tasks[0].num });
		Assert.Equal(new[] { 0, 200, 250, 10 }, MissionGenerator.reward);
		Assert.Equal("250", g.textReward[2].text);
		Assert.Equal("Location:\ntRegion_England\nMission objectives:\n- tTaskDestroy_tank x6\n", g.text.text);
	}

	[Fact]
	public void MissionSpawnsThePlayersPlaneAndIsWonWhenItsTargetsAreDestroyed()
	{
		Army(eNation.ger, eqType.tank);
		Generate((eTask.destroyEnemy, eqType.tank, 2, 1));
		Mission mission = MissionScene();
		Button complete = mission.completeButton.AddComponent<Button>();
		Frames(30 * 8);
		Assert.Equal("Ef__Spitfire_IX(Clone)", PlaneSteering.GetPlane().name);
		Assert.Equal(eParty.friend, PlaneSteering.GetHull().party);
		Assert.Equal(2, Mission.GetTargetsCount());
		HitAll(eParty.enemy, eHull.vehicle);
		Frames(30 * 8);
		Assert.Equal(1, complete.clicks);
		mission.ClaimMissionReward();
		Assert.Equal(1, PlayerPrefs.GetInt("Nation1_FinishedMissions"));
		Assert.Equal(300 + 200 + 50, PlayerPrefs.GetInt("Nation1_Silver"));
		Assert.Equal(1, MissionGenerator.missionID[0]);
	}
}
