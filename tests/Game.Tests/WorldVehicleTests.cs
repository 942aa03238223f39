using UnityEngine;
using Xunit;

// What moves in the generated world: convoys and trains on the road, ships in formation, town vehicles, sinking ships.
public class WorldVehicleTests : GameTest
{
	public WorldVehicleTests()
	{
		Restart(typeof(MissionGenerator), typeof(RoadManager), typeof(ConvoySetup), typeof(TrainSetup), typeof(ShipFormation), typeof(ArmyManager), typeof(Factory), typeof(Bridge), typeof(Player));
	}

	// a road along z: a cross-section every 10 m of 4 vertices (verge, edge, edge, verge); its centre is x = 0
	static Road NewRoad(int sections)
	{
		// Sixty sections give 240 vertices from z 0 to z 590; the convoy test counts vertex
		// indices into this array.
		Vector3[] v = new Vector3[sections * 4];
		for (int k = 0; k < sections; k++)
		{
			v[4 * k] = new Vector3(-6f, 0f, k * 10f);
			v[4 * k + 1] = new Vector3(-4f, 0f, k * 10f);
			v[4 * k + 2] = new Vector3(4f, 0f, k * 10f);
			v[4 * k + 3] = new Vector3(6f, 0f, k * 10f);
		}
		GameObject go = new GameObject("road");
		go.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = v };
		return go.AddComponent<Road>();
	}

	// a road vehicle (truck, tank, locomotive or wagon): a Hull and a Train that follows the road
	static GameObject RoadVehicle(string name, bool locomotive)
	{
		GameObject go = Host.NewPrefab(name);
		go.AddComponent<Hull>().type = eHull.vehicle;
		go.AddComponent<Train>().locomotive = locomotive;
		return go;
	}

	[Fact]
	public void ConvoySpawnsOnTheRoadAndDrivesAlongIt()
	{
		NewRoad(60);
		GameObject truck = RoadVehicle("truck", true);
		GameObject prefab = Host.NewPrefab("convoy");
		prefab.AddComponent<ConvoySetup>().cars = new GameObject[] { truck, truck, truck };
		GameObject convoy = Object.Instantiate(prefab); // as Squadron spawns it
		convoy.SendMessage("SetParty", eParty.enemy);
		convoy.SendMessage("SetObjective", true);
		Frames(1);

		Hull[] cars = Object.FindObjectsOfType<Hull>();
		Assert.Equal(3, cars.Length);
		Assert.Equal(3, ConvoySetup.maxCars);
		float[] start = new float[3];
		for (int i = 0; i < 3; i++)
		{
			Assert.Equal(eParty.enemy, cars[i].party);
			Assert.True(cars[i].isObjective);
			start[i] = cars[i].transform.position.z;
		}
		// from vertex 89 (z 220) on, 4 vertices apart, towards the far end; or from vertex 153 (z 380) back
		float dir = start[0] < 300f ? 1f : -1f;
		Assert.Equal(dir > 0 ? new float[] { 220f, 230f, 240f } : new float[] { 380f, 370f, 360f }, start);
		Frames(17 + 90); // the road is found after 16 frames, then 3 s at 10 m/s
		for (int i = 0; i < 3; i++)
		{
			Vector3 p = cars[i].transform.position;
			Assert.InRange(p.x, -0.01f, 0.01f);
			// 3 s at 10 m/s is 30 m from each start; the range allows for the first frames of
			// movement.
			Assert.InRange((p.z - start[i]) * dir, 25f, 35f);
		}

		cars[1].Hit(1000);
		Frames(1);
		Assert.Equal(2, ConvoySetup.currentCars);
	}

	[Fact]
	public void TrainFollowsTheRoadWithItsWagonBehind()
	{
		NewRoad(60);
		GameObject engine = RoadVehicle("locomotive", true);
		engine.GetComponent<Train>().showOnRadar = true;
		GameObject wagon = RoadVehicle("wagon", false);
		GameObject prefab = Host.NewPrefab("train");
		prefab.AddComponent<TrainSetup>().wagons = new GameObject[] { engine, wagon };
		GameObject train = Object.Instantiate(prefab, new Vector3(0f, 0f, 100f), Quaternion.identity);
		train.SendMessage("SetParty", eParty.enemy);
		train.SendMessage("SetObjective", true);
		Frames(2);
		// Unity names instantiated objects with the "(Clone)" suffix, so these names find the
		// spawned cars, not the prefabs.
		Hull front = GameObject.Find("locomotive(Clone)").GetComponent<Hull>();
		Hull back = GameObject.Find("wagon(Clone)").GetComponent<Hull>();
		Assert.Equal(eParty.enemy, front.party);
		Assert.Equal(eParty.none, back.party); // off the radar while the locomotive pulls it
		Assert.True(front.isObjective && back.isObjective);
		Assert.Equal(2, TrainSetup.maxCars);

		Frames(17 + 90); // on the road after 16 frames, then 3 s at 10 m/s
		Vector3 f = front.transform.position, b = back.transform.position;
		// Placed at z 100, the locomotive should be near z 130 after 3 s at 10 m/s.
		Assert.InRange(f.z, 125f, 135f);
		Assert.InRange(f.z - b.z, 13.5f, 14.5f); // half of each one's 14 m length
		// Both vehicles must sit on the road centre at x = 0.
		Assert.InRange(Mathf.Abs(f.x) + Mathf.Abs(b.x), 0f, 0.01f);

		// Losing the locomotive gives the wagon its party back, which the last assert checks.
		front.Hit(1000);
		Frames(2);
		Assert.Equal(1, TrainSetup.currentCars);
		Assert.Equal(eParty.enemy, back.party);
	}

	static Transform[] Points(params Vector3[] positions)
	{
		Transform[] points = new Transform[positions.Length];
		for (int i = 0; i < positions.Length; i++)
			(points[i] = new GameObject("point" + i).transform).position = positions[i];
		return points;
	}

	// a ship as Squadron spawns it: its party is set before it starts
	static Ship NewShip(string name, Vector3 position, bool boat)
	{
		GameObject go = new GameObject(name);
		go.transform.position = position;
		Hull hull = go.AddComponent<Hull>();
		hull.type = eHull.ship;
		hull.SetParty(eParty.enemy);
		Ship ship = go.AddComponent<Ship>();
		ship.boat = boat;
		return ship;
	}

	[Fact]
	public void ShipsKeepTheirFormationAlongTheTrack()
	{
		Add<TrackBoat>("our track").ourShip = true;
		TrackBoat track = Add<TrackBoat>("enemy track");
		track.enemyShip = true;
		track.point = Points(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 4000f), new Vector3(4000f, 0f, 4000f), new Vector3(4000f, 0f, 0f));
		GameObject formation = Host.NewPrefab("Formation");
		ShipFormation slots = formation.AddComponent<ShipFormation>();
		slots.pos = new Transform[] { Host.NewPrefabChild(formation, "lead").transform, Host.NewPrefabChild(formation, "second").transform };
		// The second slot is 150 m to the side of the lead and 150 m behind it. The assert below
		// expects the same offset on the water.
		slots.pos[1].localPosition = new Vector3(150f, 0f, -150f);
		Host.RegisterAsset("SHIPS/Formation", formation);
		// Both ships start off the track; the first frame must move them into their formation
		// slots.
		Ship lead = NewShip("lead", new Vector3(300f, 0f, 200f), false);
		Ship second = NewShip("second", new Vector3(500f, 0f, 100f), false);
		Frames(1);
		// the formation sits on the track node nearest the first ship, heading for the next node
		Assert.InRange(lead.transform.position.magnitude, 0f, 1f);
		Assert.InRange((second.transform.position - new Vector3(150f, 0f, -150f)).magnitude, 0f, 1f);

		Frames(300); // 10 s at 20 m/s; the inner ship is a little slower, its track being shorter
		Assert.InRange(lead.transform.position.z, 195f, 205f);
		Vector3 gap = second.transform.position - lead.transform.position;
		Assert.InRange(gap.x, 140f, 155f);
		Assert.InRange(gap.z, -170f, -150f);
	}

	[Fact]
	public void DestroyedShipSinksAndIsRemoved()
	{
		Ship ship = NewShip("boat", Vector3.zero, true);
		Hull hull = ship.GetComponent<Hull>();
		Frames(1);
		hull.Hit(1000);
		Frames(300); // 10 s: 0.05 m/s^2 down, rolling 5 deg/s
		Assert.Null(ship.GetComponent<Ship>());
		Assert.InRange(hull.transform.position.y, -5.5f, -4.5f);
		// 10 s of rolling at 5 deg/s gives 50 degrees.
		Assert.InRange(hull.transform.eulerAngles.z, 45f, 55f);
		Frames(700);
		Assert.Null(GameObject.Find("boat"));
	}

	[Fact]
	public void TownVehicleDrivesItsTrackOnceTheBridgeStands()
	{
		WorldTests.MissionTask(eTask.destroyEnemy, eqType.bridge);
		MissionGenerator.enemyNation = eNation.ger;
		WorldTests.Army(eqType.tank, RoadVehicle("tank", true), eNation.ger);
		Track track = Add<Track>("track");
		track.point = Points(new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 200f), new Vector3(200f, 0f, 200f));
		TownVehicle spawn = Add<TownVehicle>("spawn");
		spawn.type = eqType.tank;
		spawn.track = track;
		Frames(5);
		Assert.NotNull(GameObject.Find("spawn")); // waits for the town or the bridge
		Bridge[] bridges = { Add<Bridge>("bridge"), Add<Bridge>("bridge") };
		Frames(3);

		GameObject tank = GameObject.Find("tank(Clone)");
		Assert.Null(GameObject.Find("spawn"));
		Assert.Equal(eParty.enemy, tank.GetComponent<Hull>().party);
		Assert.False(tank.GetComponent<Hull>().isObjective);
		Assert.Null(tank.GetComponent<Train>()); // off the road
		Assert.Same(track.point[1], tank.GetComponent<TrackVehicle>().node);
		// 21 s at the 30 frames per second used by the other waits, long enough to reach the
		// second leg.
		Frames(30 * 21);
		Assert.Same(track.point[2], tank.GetComponent<TrackVehicle>().node);

		Object.Destroy(bridges[0].gameObject);
		Frames(1);
		Assert.True(MissionGenerator.townBridge); // the other bridge stands
		Object.Destroy(bridges[1].gameObject);
		Frames(1);
		Assert.False(MissionGenerator.townBridge);
	}

	[Theory]
	[InlineData(eTask.protectFriend, eqType.bridge, eNation.ger, eParty.friend)] // our bridge: a unit of the player's nation
	[InlineData(eTask.destroyEnemy, eqType.fighter, eNation.ger, eParty.none)] // no town or bridge to guard: none
	[InlineData(eTask.destroyEnemy, eqType.bridge, eNation.jap, eParty.none)] // the enemy has no such unit: none
	public void TownVehicleSpawnsOnlyWhatTheMissionAndArmyHave(eTask task, eqType type, eNation enemy, eParty party)
	{
		WorldTests.MissionTask(task, type);
		MissionGenerator.enemyNation = enemy;
		// Only ger and en have tanks, so a jap enemy makes the lookup fail and log.
		WorldTests.Army(eqType.tank, RoadVehicle("tank", true), eNation.ger, eNation.en);
		Add<TownVehicle>("spawn").type = eqType.tank;
		// This is set directly so the spawn does not wait for a town or bridge.
		MissionGenerator.townBridge = true; // the town is built
		Frames(2);
		Assert.Null(GameObject.Find("spawn"));
		GameObject tank = GameObject.Find("tank(Clone)");
		Assert.Equal(party, tank == null ? eParty.none : tank.GetComponent<Hull>().party);
		Assert.Equal(enemy == eNation.jap, Logged("ArmyManager.NotFound jap tank"));
	}

	[Fact]
	public void RoadVehiclesNeedARoadAndStopAtItsEnd()
	{
		GameObject truck = RoadVehicle("truck", true);
		ConvoySetup convoy = Add<ConvoySetup>("convoy");
		convoy.cars = new GameObject[] { truck };
		// This truck has no ConvoySetup; it checks that a Train alone also gives up without a
		// road.
		Train lone = Object.Instantiate(truck).GetComponent<Train>();
		// After the 16-frame road search, the convoy removes its setup without spawning a car. The
		// lone truck loses its Train but keeps its Hull, which the Single assert counts.
		Frames(18);
		Assert.Null(convoy.GetComponent<ConvoySetup>());
		Assert.Null(lone.GetComponent<Train>());
		Assert.Single(Object.FindObjectsOfType<Hull>());

		NewRoad(5); // 40 m
		Train car = Object.Instantiate(truck, new Vector3(0f, 0f, 5f), Quaternion.identity).GetComponent<Train>();
		// 5 s at 10 m/s would carry the truck from z 5 to z 55. The assert expects it to stop near
		// the road's end at z 40.
		Frames(17 + 150);
		Assert.InRange(car.transform.position.z, 30f, 45f);
	}
}
