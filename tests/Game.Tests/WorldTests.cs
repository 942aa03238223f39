using UnityEngine;
using Xunit;

// World generation: terrain meshes from height maps, forests, the lightmap, towns and their houses.
public class WorldTests : GameTest
{
	static readonly Color red = new Color(1f, 0f, 0f, 1f);

	public WorldTests()
	{
		Restart(typeof(MissionGenerator), typeof(TownGenerator), typeof(ForestGenerator), typeof(TreeCollision), typeof(Lightmap), typeof(Weather), typeof(ArmyManager), typeof(Factory), typeof(Player));
		// The scale is the one the height map colours are read with in these tests.
		MissionGenerator.hType = eTerrainH.plain; // height scale r 40, g 10, b 0
	}

	// a height (or forest) map of one row: the colours from west (u 0) to east (u 1)
	static Texture2D Map(params Color[] columns)
	{
		// The texture is one pixel per column and one row high.
		Texture2D t = new Texture2D(columns.Length, 1);
		for (int i = 0; i < columns.Length; i++) t.SetPixel(i, 0, columns[i]);
		return t;
	}

	static T Terrain<T>() where T : Component
	{
		GameObject go = new GameObject("terrain");
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshCollider>();
		return go.AddComponent<T>();
	}

	[Fact]
	public void TerrainGenGridFollowsTheHeightMap()
	{
		TerrainGen t = Terrain<TerrainGen>();
		t.squares = 4;
		t.size = 100f;
		// Both tangents are 1, so the spread curve maps each value to itself.
		t.spread = new AnimationCurve(new Keyframe(0f, 0f, 1f, 1f), new Keyframe(1f, 1f, 1f, 1f));
		t.hmap = Map(Color.black, red);
		t.forestMap = Map(Color.black, Color.black);
		Frames(1);
		Vector3[] v = t.mesh.vertices;
		// 4 squares per side give 5 x 5 vertices and two triangles (6 indices) per square.
		Assert.Equal(25, v.Length);
		Assert.Equal(4 * 4 * 6, t.mesh.triangles.Length);
		// Black in the west, red (40) in the east. u 0.5 lies halfway between the two pixel
		// centres and gives 20, while outside the centres the value is clamped to 0 or 40.
		float[] heights = { 0f, 0f, 20f, 40f, 40f };
		for (int x = 0; x < 5; x++)
			for (int z = 0; z < 5; z++)
			{
				// Vertices are laid out row by row along z, with index x + z * 5 and the grid
				// centred on the origin.
				Assert.Equal(new Vector3(x * 100f - 200f, heights[x], z * 100f - 200f), v[x + z * 5]);
			}
		// The collider shares the generated mesh instead of holding its own copy.
		Assert.Same(t.mesh, t.GetComponent<MeshCollider>().sharedMesh);
	}

	// TerrainGen2 and 3 refine a 16 km square where the map changes: west of -4 km the map is black (water, flat at 0),
	// east of 4 km red (plain at 20 + 0.8 * 40 = 52 for TerrainGen2, 40 - 4 = 36 for TerrainGen3).
	static void AssertWestWaterEastPlain(Mesh mesh, float plain)
	{
		Vector3[] v = mesh.vertices;
		Assert.True(v.Length > 25);
		int west = 0, east = 0;
		foreach (Vector3 p in v)
		{
			Assert.InRange(p.y, 0f, plain + 0.01f);
			if (p.x <= -4000f) { west++; Assert.Equal(0f, p.y); }
			if (p.x >= 4000f) { east++; Assert.Equal(plain, p.y, 3); }
		}
		Assert.True(west > 0 && east > 0);
	}

	[Fact]
	public void TerrainGen2SplitsGroundShoreAndWater()
	{
		TerrainGen2 t = Terrain<TerrainGen2>();
		t.hmap = Map(Color.black, red);
		t.forestMap = Map(Color.black, Color.black);
		Frames(1);
		AssertWestWaterEastPlain(t.mesh, 52f);
		Vector3[] v = t.mesh.vertices;
		Assert.Equal(3, t.mesh.subMeshCount);
		// ground: map above 10 (east of -2.9 km); water: map below 0.1 (west of -3.4 km), laid flat
		foreach (int i in t.mesh.GetTriangles(0)) Assert.True(v[i].x > -2934f);
		foreach (int i in t.mesh.GetTriangles(2)) Assert.True(v[i].x < -3460f && v[i].y == 0f);
		Assert.NotEmpty(t.mesh.GetTriangles(1));
	}

	[Fact]
	public void TerrainGen3RefinesWhereTheMapChanges()
	{
		TerrainGen3 t = Terrain<TerrainGen3>();
		t.hmap = Map(Color.black, red);
		t.forestMap = Map(Color.black, Color.black);
		Frames(1);
		AssertWestWaterEastPlain(t.mesh, 36f);
		// tIndex ends equal to the number of triangle indices written.
		Assert.Equal(t.tIndex, t.mesh.triangles.Length);
		Assert.Same(t.mesh, t.GetComponent<MeshCollider>().sharedMesh);
	}

	// the mission's terrain as the location prefab holds it: TerrainGen4 on the ground layer, the mission's forest prefab
	// and materials, a town of 900 m square
	static TerrainGen4 MissionTerrain(Texture2D hmap, Vector3 townPos)
	{
		Add<InitiateLayerMasks>("layers");
		MissionGenerator.forestPrefab = Host.NewPrefab("forest");
		MissionGenerator.forestPrefab.AddComponent<MeshRenderer>();
		MissionGenerator.forestPrefab.AddComponent<ForestGenerator>();
		GameObject materials = Host.NewPrefab("materials");
		// The first three mission materials fill the terrain's three empty slots in the order
		// ground, shore, water.
		materials.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { new Material { name = "ground" }, new Material { name = "shore" }, new Material { name = "water" }, new Material(), new Material() };
		Host.RegisterAsset("MISSIONS/MATERIALS_ENGLAND", materials);
		TownGenerator town = Add<TownGenerator>("town");
		town.transform.position = townPos;
		// 3 x 3 blocks make a 900 m square, 450 m to each side of the town's position.
		town.SetSize(new Vector2(3f, 3f)); // as TownLoader does
		TerrainGen4 t = Terrain<TerrainGen4>();
		t.gameObject.layer = LayerMask.NameToLayer("Ground");
		t.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new Material[3];
		t.hmap = hmap;
		return t;
	}

	[Fact]
	public void TerrainGen4TakesTheMissionsLookAndFlattensTheTown()
	{
		// The town stands on the slope. Every vertex inside it is flattened to 19 m, while the
		// map's ends keep 0 and 52.
		TerrainGen4 t = MissionTerrain(Map(Color.black, red), new Vector3(1500f, 20.3f, 0f));
		Frames(2);
		Assert.NotNull(GameObject.Find("forest(Clone)"));
		Material[] mats = t.GetComponent<Renderer>().sharedMaterials;
		Assert.Equal(new[] { "ground", "shore", "water" }, new[] { mats[0].name, mats[1].name, mats[2].name });

		Vector3[] v = t.mesh.vertices;
		int inTown = 0;
		foreach (Vector3 p in v)
		{
			if (TownGenerator.InsideTown(p, 0f)) { inTown++; Assert.Equal(19f, p.y); }
			else if (p.x >= 4000f) Assert.Equal(52f, p.y);
			else if (p.x <= -4000f) Assert.Equal(0f, p.y);
		}
		Assert.True(inTown > 0);
		// Ground triangles lie only above 10 m. Water triangles lie only in the far west and flat
		// at 0.
		foreach (int i in t.mesh.GetTriangles(0)) Assert.True(v[i].y > 10f);
		foreach (int i in t.mesh.GetTriangles(2)) Assert.True(v[i].x < -3460f && v[i].y == 0f);
		Assert.NotEmpty(t.mesh.GetTriangles(1));
	}

	[Fact]
	public void ForestStandsOnTheMissionsGroundButNotInWaterTownOrOnTheRoad()
	{
		// forest (alpha) on a plain at 36 m in the west and at 52 m in the east, sloping down to water without forest at x = 0
		Color low = new Color(0.6f, 0f, 0f, 1f), high = new Color(1f, 0f, 0f, 1f), water = new Color(0f, 0f, 0f, 0f);
		// Seven columns: the forest on the low and high plains, and a water column without forest
		// at the centre.
		MissionTerrain(Map(low, low, low, water, high, high, high), new Vector3(3000f, 52f, 0f));
		MissionGenerator.forestPrefab.GetComponent<ForestGenerator>().denseForest = false;
		GameObject road = new GameObject("road");
		road.tag = "Road";
		road.layer = LayerMask.NameToLayer("Ground");
		road.transform.position = new Vector3(-3000f, 40f, 0f);
		// The road is 40 m wide along x around x = -3000, so trees keep at least 20 m from that
		// line.
		road.AddComponent<BoxCollider>().size = new Vector3(40f, 10f, 16000f);
		// Twelve frames give the forest chunks time to be generated.
		Frames(12);

		int west = 0, east = 0;
		foreach (ForestChunk chunk in ForestGenerator.instance.chunk)
		{
			// Each tree is one quad of 4 vertices.
			Assert.Equal(chunk.treesCount * 4, chunk.meshes[0].vertexCount);
			foreach (Vector3 local in chunk.palmPos)
			{
				Vector3 p = local + chunk.transform.position;
				Assert.True(p.y > 10f, "tree in the water at " + p);
				Assert.False(TownGenerator.InsideTown(p, 0f), "tree in the town at " + p);
				Assert.True(Mathf.Abs(p.x + 3000f) >= 20f, "tree on the road at " + p);
				if (p.x < -4100f) { west++; Assert.Equal(36f, p.y, 3); }
				if (p.x > 4100f) { east++; Assert.Equal(52f, p.y, 3); }
			}
		}
		Assert.True(west > 0 && east > 0);
	}

	[Fact]
	public void ForestKeepsOutOfTheTownButTownTreesStand()
	{
		GameObject forest = new GameObject("forest");
		forest.AddComponent<MeshRenderer>();
		forest.AddComponent<ForestGenerator>();
		Add<TownGenerator>("town").SetSize(new Vector2(3f, 3f)); // 900 m square at the origin
		ForestGenerator.AddTreesAroundPos(new Vector3(0f, 20f, 0f), true);
		ForestGenerator.AddTreesAroundPos(new Vector3(0f, 20f, 1000f), true);
		// A line only 25 m long is under the 30 m needed for any trees.
		ForestGenerator.AddTreesOnLine(new Vector3(0f, 20f, 2000f), new Vector3(25f, 20f, 2000f)); // under 30 m: none
		Add<TownTree>("tree").transform.position = new Vector3(200f, 20f, 200f);
		Frames(1);
		bool inTown = false, outside = false, line = false;
		// A 4 m grid within 60 m of each spot is checked for tree collisions.
		for (int x = -60; x <= 60; x += 4)
			for (int z = -60; z <= 60; z += 4)
			{
				inTown |= TreeCollision.Check(new Vector3(x, 25f, z));
				outside |= TreeCollision.Check(new Vector3(x, 25f, 1000f + z));
				line |= TreeCollision.Check(new Vector3(x, 25f, 2000f + z));
			}
		Assert.False(inTown);
		Assert.True(outside);
		Assert.False(line);
		// A TownTree inside the town still stands and still collides.
		Assert.True(TreeCollision.Check(new Vector3(200f, 25f, 200f)));
	}

	[Fact]
	public void LightmapPaintsATreesShadowAwayFromTheSun()
	{
		GameObject sun = new GameObject("sun");
		sun.transform.rotation = Quaternion.Euler(30f, 90f, 0f); // low in the west: shadows 1.73 pixels a step east
		sun.AddComponent<Weather>();
		GameObject forest = new GameObject("forest");
		forest.AddComponent<MeshRenderer>();
		forest.AddComponent<ForestGenerator>();
		// The map is 1024 pixels over 6 km, about 5.86 m per pixel, with x 0 at pixel 512.
		Add<TownTree>("tree").transform.position = new Vector3(0f, 20f, 0f); // pixel 512 of 1024 over 6 km
		// 2960 / 5.86 is about 505, which puts this tree at pixel 1017. That pixel must stay
		// unshaded.
		Add<TownTree>("tree beyond the map").transform.position = new Vector3(2960f, 20f, 0f);
		Frames(9);
		Texture2D map = Lightmap.rt;
		// Row 512 from pixel 511 eastward: only the pixels east of the tree are shaded, and the
		// pixel above stays at 1.
		float[] shade = { 1f, 0.4f, 0.3f, 1f, 0.5f, 1f, 0.7f, 1f };
		for (int i = 0; i < shade.Length; i++)
			Assert.Equal(shade[i], map.GetPixel(511 + i, 512).r, 3);
		Assert.Equal(1f, map.GetPixel(512, 513).r);
		Assert.Equal(1f, map.GetPixel(1017, 512).r);
		// The TownTree's object is gone after the bake, but its collision remains.
		Assert.Null(GameObject.Find("tree"));
		Assert.True(TreeCollision.Check(new Vector3(3f, 25f, 0f)));
	}

	// the mission's one task, as MissionGenerator holds it
	public static void MissionTask(eTask type, eqType eType)
	{
		MissionTemplate mission = Add<MissionTemplate>("mission");
		TaskTemplate task = Add<TaskTemplate>("task");
		// LoadTasks reads the child tasks, so the parent must be set first.
		task.transform.parent = mission.transform;
		task.type = type;
		task.eType = eType;
		mission.LoadTasks();
		MissionGenerator.missionT = mission;
	}

	// _PARAMETERS/ArmyManager: the unit of one type for each nation given
	public static void Army(eqType type, GameObject unit, params eNation[] nations)
	{
		GameObject army = Host.NewPrefab("ArmyManager");
		army.AddComponent<ArmyManager>();
		foreach (eNation nation in nations)
		{
			// One EquipmentList for each nation, each holding the single unit.
			EquipmentList list = Host.NewPrefabChild(army, "list").AddComponent<EquipmentList>();
			list.nation = nation;
			list.type = type;
			list.prefabs = new GameObject[] { unit };
		}
		Host.RegisterAsset("_PARAMETERS/ArmyManager", army);
	}

	// a town spot at (1000, 0, 500) as the location holds it: the town prefab builds houses (HouseGen, 3 points each, with
	// an AA gun of the enemy's that stays out of the merged mesh), a factory block with a factory to spawn, or an airfield
	static void TownSpot()
	{
		GameObject factory = Host.NewPrefab("factory");
		factory.AddComponent<Hull>().type = eHull.building;
		Army(eqType.factory, factory, eNation.ger, eNation.en);
		GameObject house = Host.NewPrefab("house");
		house.AddComponent<MeshFilter>();
		house.AddComponent<MeshRenderer>();
		HouseGen gen = house.AddComponent<HouseGen>();
		gen.points = new Transform[3];
		for (int i = 0; i < 3; i++)
			(gen.points[i] = Host.NewPrefabChild(house, "point" + i).transform).localPosition = new Vector3(i * 20f, 0f, i == 2 ? 20f : 0f);
		GameObject gun = Host.NewPrefabChild(house, "aa gun");
		gun.AddComponent<Hull>().party = eParty.enemy;
		gun.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[3], triangles = new int[] { 0, 1, 2 } };
		gun.AddComponent<MeshRenderer>();
		GameObject block = Host.NewPrefab("factory block");
		TownVehicle spawn = Host.NewPrefabChild(block, "spawn").AddComponent<TownVehicle>();
		spawn.type = eqType.factory;
		spawn.addFactory = true;
		GameObject town = Host.NewPrefab("town");
		TownGenerator generator = town.AddComponent<TownGenerator>();
		// The same house prefab fills the side, low and high places.
		generator.prefabSide = generator.prefabLo = generator.prefabHi = new GameObject[] { house };
		generator.prefabFactory = new GameObject[] { block };
		generator.prefabAirfield = new GameObject[] { Host.NewPrefab("airfield") };
		town.AddComponent<MergeMesh>();
		TownLoader loader = Add<TownLoader>("town spot");
		loader.prefab = town;
		loader.transform.position = new Vector3(1000f, 0f, 500f);
	}

	[Fact]
	public void TownLoaderBuildsHousesMergesThemAndSpawnsTheFactory()
	{
		MissionTask(eTask.destroyEnemy, eqType.factory);
		MissionGenerator.enemyNation = eNation.ger;
		TownSpot();
		Frames(20);

		// 3 x 3 blocks less the corners: 3 sides and the centre are houses (3 points: 14 + 2 * 16 vertices), 1 side the factory
		HouseGen[] houses = Object.FindObjectsOfType<HouseGen>();
		Assert.Equal(4, houses.Length);
		foreach (HouseGen h in houses)
		{
			// 14 + 2 * 16 = 46 vertices for a house of 3 points.
			Assert.Equal(46, h.GetComponent<MeshFilter>().sharedMesh.vertexCount);
			// The house's own renderer is off once its mesh has been merged into the town.
			Assert.False(h.GetComponent<Renderer>().enabled);
		}
		GameObject built = GameObject.Find("town(Clone)");
		// 4 houses x 46 = 184 vertices. The AA gun's triangle is not part of the merged mesh.
		Assert.Equal(4 * 46, built.GetComponent<MeshFilter>().sharedMesh.vertexCount);
		Assert.True(MissionGenerator.townBridge);
		Assert.True(TownGenerator.InsideTown(new Vector3(1000f, 0f, 500f)));
		Assert.Null(GameObject.Find("town spot"));
		// 1000 / 5.86 ≈ 171 and 500 / 5.86 ≈ 85 give pixel (683, 597). The shaded colour is (0.3,
		// 0.35, 0.4, 0.5).
		int shaded = 0; // the houses' shadows on the lightmap, around pixel (683, 597)
		for (int x = 620; x < 750; x++)
			for (int y = 530; y < 660; y++)
				if (Lightmap.rt.GetPixel(x, y) == new Color(0.6f, 0.7f, 0.8f, 1f) * 0.5f) shaded++;
		Assert.InRange(shaded, 4, 4 * 20);

		Factory target = Object.FindObjectOfType<Factory>();
		// The one factory taken from ArmyManager is the enemy's and the mission's objective.
		Assert.Equal(1, Factory.count);
		Assert.Equal(eParty.enemy, target.GetComponent<Hull>().party);
		Assert.True(target.GetComponent<Hull>().isObjective);
		// The spawn point is gone once its factory has been placed.
		Assert.Null(GameObject.Find("spawn(Clone)"));

		// Destroying an unrelated bridge does not clear townBridge.
		Object.Destroy(Add<Bridge>("bridge").gameObject);
		Frames(1);
		Assert.True(MissionGenerator.townBridge); // the town still stands
	}

	[Fact]
	public void TangentsLeaveOutATriangleWhoseTextureCollapses()
	{
		Mesh wall = new Mesh();
		wall.vertices = new[] { new Vector3(0f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(0f, 2f, 0f), new Vector3(2f, 2f, 0f) };
		wall.uv = new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(0f, 1f) };
		// The uv of vertices 2 and 3 are equal, so the second triangle has zero texture area.
		wall.triangles = new[] { 0, 2, 1, 1, 2, 3 }; // the second one has no texture area
		wall.RecalculateNormals();
		Add<Tangent>("house").SendMessage("CreateTangent", wall); // as HouseGen sends it
		// The tangents of vertices 1 and 2 come only from the first triangle.
		Assert.Equal(new Vector4(1f, 0f, 0f, -1f), wall.tangents[1]);
		Assert.Equal(new Vector4(1f, 0f, 0f, -1f), wall.tangents[2]);
	}

	[Theory]
	[InlineData(eTask.destroyEnemy, eqType.fighter)] // no town in the mission: nothing is built
	[InlineData(eTask.protectFriend, eqType.factory)] // our town: its units turn friendly
	[InlineData(eTask.destroyEnemy, eqType.airfield)] // an airfield on 2 x 2 blocks instead of houses
	public void TownLoaderBuildsTheTownTheMissionAsksFor(eTask task, eqType type)
	{
		MissionTask(task, type);
		TownSpot();
		Frames(20);
		Assert.Null(GameObject.Find("town spot"));
		GameObject built = GameObject.Find("town(Clone)");
		Assert.Equal(type != eqType.fighter, built != null);
		Assert.Equal(type != eqType.fighter, MissionGenerator.townBridge);
		Assert.Equal(type == eqType.airfield, GameObject.Find("airfield(Clone)") != null);
		// x 1549 is 99 m past the 450 m half side. Only the factory town reports that point as
		// inside.
		Assert.Equal(type == eqType.factory, TownGenerator.InsideTown(new Vector3(1000f + 450f + 99f, 0f, 500f)));
		Hull[] guns = Object.FindObjectsOfType<Hull>();
		// The listed hulls are all checked to be friendly and visible. None are left outside the
		// factory case.
		Assert.Equal(type == eqType.factory ? 5 : 0, guns.Length); // 3 + 1 guns, 1 factory
		foreach (Hull h in guns)
		{
			Assert.Equal(eParty.friend, h.party);
			Assert.True(h.GetComponent<Renderer>() == null || h.GetComponent<Renderer>().enabled);
		}
		if (built != null)
		{
			// Destroying the built town clears townBridge.
			Object.Destroy(built);
			Frames(1);
			Assert.False(MissionGenerator.townBridge);
		}
	}
}
