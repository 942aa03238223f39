/*
 * Builds the next mission from campaign templates and keeps it in static state that other scene
 * code reads. Start picks a campaign from the player's finished-mission count. InitCurrentMission
 * then loads the campaign's current mission template, chooses a country, an enemy nation, a
 * location prefab, a forest prefab and the rewards, and prints the briefing. GenerateSquadrons
 * turns each task template into a Task and, for unit types, an inactive Squadron under the
 * persistent "Mission Data" object. SpawnObjects later activates those squadrons. If a squadron
 * reports missing equipment, or no location fits, generation moves on to the campaign's next
 * mission.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissionGenerator : MonoBehaviour 
{
/// <summary>
/// Set in Start; the static methods SetCampaign and PrintS reach instance members through it, so
/// they need Start to have run first.
/// </summary>
static public MissionGenerator instance;


public NationCampaign[] regions;

public bool initOnStart = true;
public TextMesh text;
public TextMesh[] textReward;

static public float townAADeleteMul = -1f;

public int maxLocation = 7;
public eTerrainH forceHType = eTerrainH.num;

/// <summary>
/// Four reward amounts, filled by ReGenerateReward. Indices 1, 2 and 3 grow with the missionSilver,
/// missionFuel and missionExp skills. Index 0 takes the premium bonus.
/// </summary>
static public int[] reward;
/// <summary>
/// Index into campName and missionID: 0 Tutorial, 1 Base, 2 Defense, 3 Attack, 4 Naval, 5 Premium.
/// </summary>
static public int campaignID = -1;
static public int locationID = 1;
/// <summary>
/// One next-mission index per campaign, allocated with six entries by Init. It must exist before
/// InitCurrentMission or InitFirstMission runs.
/// </summary>
static public int[] missionID;
/// <summary>
/// Kept across generations so RestoreCountry can return to the same country until InitCountry picks
/// a new one.
/// </summary>
static public int countryID;
static public eTerrainH hType = eTerrainH.mountains;
static public eCondition areaType;
static public eNation enemyNation;
static public bool train = false;
static public bool townBridge = false; // true once the town/bridge is built: TownVehicle waits for it
static public Country country;
static public GameObject missionData;
static public eWeather weather = eWeather.morning;

static public CampaignTemplate campaignT;
static public MissionTemplate missionT;
static public Location location;
static public GameObject locationPrefab;
static public GameObject forestPrefab;
static public GameObject missionMaterials;
static public CampaignTemplate campaignTemplate;
static public Task[] tasks;
/// <summary>
/// Fixed pool of 32 slots, filled in order by AddSquadron at index sNum. SpawnObjects and Clear
/// walk the whole pool and skip nulls.
/// </summary>
static Squadron[] squadrons;
/// <summary>
/// Next free slot in squadrons; GenerateSquadrons resets it to 0.
/// </summary>
static int sNum = 0;

static NationCampaign nationCampaign;

static public bool bombersAssist;
static public bool fightersAssist;

static public bool usePlane1;
static public bool usePlane2;
static public bool usePlane3;
static public bool usePlane4;
TaskTemplate taskT;

/// <summary>
/// Test overrides. When set, testCountry wins over every other country choice in InitCountry. A
/// testLocationID of 0 or more is used instead of a random pick, even if it is not in the available
/// list.
/// </summary>
static Country testCountry = null;
static int testLocationID = -1;

static string[] campName = new string[] {
		"Tutorial", "Base", "Defense", "Attack", "Naval", "Premium"
		};
/// <summary>
/// missionMat, forestP and townHue are all indexed by (int)areaType, so each needs an entry for
/// every eCondition value in use.
/// </summary>
static public string[] missionMat = new string[] {
		"MATERIALS_ENGLAND", "MATERIALS_EUROPE", "MATERIALS_PACIFIC", 
		"MATERIALS_WINTER", "MATERIALS_AFRICA" };
static public string[] forestP = new string[] {
		"FOREST_SUMMER", "FOREST_SUMMER", "FOREST_PALMS", 
		"FOREST_WINTER", "FOREST_PALMS" };
static public Color[] townHue = new Color[] {
		new Color(1f, 1f, 1f, 0f),
		new Color(1f, 1f, 1f, 0f),
		new Color(1f, 1f, 1f, 0f),
		new Color(0.95f, 0.98f, 1f, 166f/255f),
		new Color(1f, 220f/255f, 175f/255f, 0.9f)
	};

/// <summary>
/// Cleared at the start of GenerateSquadrons and set only through MissingObjectForMission.
/// InitCurrentMission checks it after generation to drop the mission.
/// </summary>
static bool missingEquipment = false;

	//*** INIT
	public IEnumerator Start () 
	{
		// Registers this generator and forgets the last location prefab. It then wipes the
		// children of the load-persistent Mission Data object, so squadrons from an earlier
		// mission don't survive a scene reload.
		instance = this;
		locationPrefab = null;

		campaignTemplate = GetComponent<CampaignTemplate>();
		if (missionData==null) 
		{
			missionData = new GameObject();
			missionData.name = "Mission Data";
			DontDestroyOnLoad(missionData);
		}

		// GetComponentsInChildren includes the root's own Transform, hence the check that keeps
		// Mission Data itself.
		Transform[] tt = missionData.GetComponentsInChildren<Transform>();
		foreach(Transform t in tt)
					if (t.gameObject!=missionData) Destroy(t.gameObject);

		// Waits one frame before generating, so other objects' Start or Awake code can run first.
		yield return null;
		if (initOnStart)
		{
			InitCampaignID();
			InitCurrentMission();
		}
	}

	void InitCampaignID()
	{		
		// Example: 0–2 finished missions give Tutorial (0). 7 or 14 give Base (1). 8 gives Defense
		// (2).
		if (Player.finishedMissions<3)
		{
			campaignID = 0;
			return;		
		}

		if (Player.finishedMissions % 7==0)
		{
			campaignID = 1;		
			return;		
		}
		
		campaignID = 2;
	}

	/// <summary>
	/// tried counts how many missions of this campaign were rejected. Each rejection advances
	/// missionID and recurses, so every mission is tried at most once. Example with 4 missions
	/// starting at 2: it tries 2, then 3. At 4, the index wraps to 0 and it tries 0, then 1. On the
	/// fifth call tried is 4, so it logs an error and stops.
	/// </summary>
	void InitCurrentMission(int tried = 0)
	{
		// load campaign
		GameObject campaign = (GameObject)Resources.Load("MISSIONS/CAMPAIGNS/Campaign_" 
												+ campName[campaignID]);
		if (campaign!=null) campaignT = campaign.GetComponent<CampaignTemplate>();

		// Wraps the stored index back to 0 once it passes the campaign's last mission.
		if (campaignT == null || missionID[campaignID] > campaignT.MissionsNum()-1)
			missionID[campaignID] = 0;

		if (tried >= campaignT.MissionsNum())
		{
			Debug.LogError("No mission of the campaign fits the country: no mission generated");
			return;
		}

		// missionT must be set before InitCountry, because InitCountry reads its first task and
		// IsOurBaseMission.
		missionT = campaignT.GetMission(missionID[campaignID]);
		nationCampaign = regions[Player.GetNation()];

		// The country from the previous generation is restored first. InitCountry keeps it unless
		// a change is due.
		RestoreCountry();
		InitCountry();

		enemyNation = GetRandomEnemyNation(country);
		// Squadrons are built before the location is chosen. A later retry calls GenerateSquadrons
		// again, which clears these.
		GenerateSquadrons();

		if (missingEquipment)
		{
			Debug.Log("Missing equipment for mission! Generating other mission");
			missionID[campaignID]+=1;
			InitCurrentMission(tried + 1);
			return;
		}

		weather = (eWeather)Random.Range(0, (int)eWeather.num);
		areaType = country.condition;

		if (IsOurBaseMission()) // МИССИЯ НА НАШЕЙ ТЕРРИТОРИИ
		{
		locationPrefab = BaseLocation.GetBaseLocationPrefab();
		location = locationPrefab.GetComponent<Location>();
		}
		else
		{
		areaType = country.condition;
		LoadRandomLocationPrefab();
		}

		if (location==null) 
		{
			Debug.Log("Location for mission not found! Generating other mission");
			missionID[campaignID]+=1;	
			InitCurrentMission(tried + 1);
			return;
		}

		// A desert sea location is treated as tropical, so materials, forest and town hue use the
		// tropical entries.
		if (areaType == eCondition.desert && location.terrainType == eTerrainType.sea)
			areaType = eCondition.tropical;

		forestPrefab = Resources.Load("MISSIONS/"+forestP[(int)areaType]) 
						as GameObject;
		
		GenerateReward();
		Print();
	}

	/// <summary>
	/// Advances the current campaign's index; the next InitCurrentMission wraps it if it runs past
	/// the end.
	/// </summary>
	static public void MissionFinished()
	{
		missionID[campaignID]++;
	}

	static public void Init()
	{
		campaignID = 0;
		missionID = new int[6];
		for (int i = 0; i < 6; i++) missionID[i] = 0;
	}

	/// <summary>
	/// Fixed setup for mission 0 of the Tutorial campaign in the player's own country at the base
	/// location, with no random location or country step. Squadrons are generated last, after the
	/// briefing is printed, and missingEquipment is not checked here.
	/// </summary>
	public void InitFirstMission()
	{
		Debug.Log("InitFirstMission");

		// load campaign
		campaignID = 0;
		missionID[0] = 0;

		GameObject campaign = (GameObject)Resources.Load("MISSIONS/CAMPAIGNS/Campaign_" 
												+ campName[campaignID]);
		if (campaign!=null) campaignT = campaign.GetComponent<CampaignTemplate>();

		country = regions[Player.GetNation()].GetOurCountry();
		areaType = country.condition;

		locationPrefab = BaseLocation.GetBaseLocationPrefab();
		location = locationPrefab.GetComponent<Location>();

		enemyNation = GetRandomEnemyNation(country);
		missionT = campaignT.GetMission(missionID[campaignID]);

		forestPrefab = Resources.Load("MISSIONS/"+forestP[(int)areaType]) 
						as GameObject;
		GenerateReward();
		Print();

		GenerateSquadrons();
	}

	/// <summary>
	/// Picks a random height type, then a random location that fits both the campaign and the
	/// country. If none fits, location is set to null so InitCurrentMission rejects the mission. If
	/// the chosen prefab fails to load, it makes one more random pick.
	/// </summary>
	void LoadRandomLocationPrefab()
	{
		hType = (eTerrainH)Random.Range(0, (int)eTerrainH.num);
		int[] availableLocations = FillCurrentMissionLocationsIDs();

		if (availableLocations.Length==0)
		{
			locationID = -1;
			location = null;
			return;
		}

		if (testLocationID>=0)
			locationID = testLocationID;
		else
			locationID = availableLocations[Random.Range(0, availableLocations.Length)];
		
		locationPrefab = (GameObject)Resources.Load("MISSIONS/LOCATION_"+locationID);

		if (locationPrefab==null) 
		{
			Debug.LogError("Not Found: MISSIONS/LOCATION_" + locationID);
			
			locationID = availableLocations[Random.Range(0, availableLocations.Length)];	
			locationPrefab = (GameObject)Resources.Load("MISSIONS/LOCATION_"+locationID);
			
			if (locationPrefab == null) 
				return;
		}

		location = locationPrefab.GetComponent<Location>();
	}
		
	/// <summary>
	/// Checks prefabs LOCATION_0 through LOCATION_maxLocation inclusive, so the default of 7 gives
	/// 8 candidates. It uses this object's CampaignTemplate for the fit test, and country must
	/// already be set.
	/// </summary>
	public int[] FillCurrentMissionLocationsIDs()
	{
		List<int> availableLocations = new List<int>();

		for (int i = 0; i <= maxLocation; i++)
		{
			GameObject lgo = (GameObject)Resources.Load("MISSIONS/LOCATION_"+i);
			Location loc;
			if (lgo!=null) loc = lgo.GetComponent<Location>();
			else loc = null;

			if (loc != null 
				&& campaignTemplate.IsLocationOK(loc) 
				&& country.HasTerrain(loc.terrainType))
				availableLocations.Add(i);
		}

		return availableLocations.ToArray();
	}

	/// <summary>
	/// The enemy follows from the player's nation, with us as the default for any other value. For
	/// ger, a coin flip chooses ita or ger. If the given country lacks that nation, the pick
	/// becomes en.
	/// </summary>
	public eNation GetRandomEnemyNation(Country c)
	{
		eNation nation = eNation.us;

		switch(Player.GetNation())
		{
			case (int)eNation.en:
				nation = eNation.ger;
				break;
			case (int)eNation.rus:
				nation = eNation.ger;
				break;
			case (int)eNation.ger:
				nation = (Random.Range(0, 2)<1?eNation.ita:eNation.ger);

				if (c!=null && !c.HasNation(nation))
				{
					if (nation == eNation.en) 
						nation = eNation.rus;
					else
						nation = eNation.en;
				}
				break;
			case (int)eNation.jap:
				nation = eNation.us;
				break;
			case (int)eNation.us:
				nation = eNation.jap;
				break;
		
		}

		return nation;
	}

	static public int GetColorSetup()
	{
		/*0=>England, 
		1=>Europe, 
		2=>Pacific, 
		3=>Winter, 
		4=>Africa */
		return GetColorSetup((int)areaType);
	}

	/// <summary>
	/// Shifts area index 0–4 to color table 1–5; any other value gives 0. Example: Winter (3) gives
	/// 4.
	/// </summary>
	static public int GetColorSetup(int i)
	{
		int colorTab = 0;

		switch(i)
		{
			case 0: colorTab = 1; break;
			case 1: colorTab = 2; break;
			case 2: colorTab = 3; break;
			case 3: colorTab = 4; break;
			case 4: colorTab = 5; break;
		}

		return colorTab;
	}

	public eCondition GetBaseAreaType()
	{
		Country baseCountry = regions[Player.GetNation()].GetOurCountry();

		return baseCountry.condition;
	}

	static public void SetCampaign(int i)
	{
		campaignID = i;

		Debug.Log("SetCampaignID =" + campaignID);

		instance.InitCurrentMission();
	}

	/// <summary>
	/// Adds 2 so that button 0 selects Defense, 1 Attack, 2 Naval and 3 Premium. Both test
	/// overrides are cleared here.
	/// </summary>
	public void SetMissionType(int i)
	{
		testCountry = null;
		testLocationID = -1;
		SetCampaign(i+2);
	}

	public void SetMissionTypeWithTestCountry(int i, Country _testCountry)
	{
		testCountry = _testCountry;
		testLocationID = -1;
		
		SetCampaign(i+2);
	}

	public void SetMissionTypeWithTestCountryAndLocation(int i, Country _testCountry, int _testLocationID)
	{
		testCountry = _testCountry;
		testLocationID = _testLocationID;

		SetCampaign(i+2);
	}

	static public void RestoreCountry()
	{
		// nationCampaign is set in InitCurrentMission, so this needs a generation to have started.
		country = nationCampaign.GetCountryByID(countryID);
	}

	/// <summary>
	/// The restored country is kept unless a test country is set, no country exists yet, or
	/// finishedMissions % 7 is 1. So the country normally changes at 1, 8, 15 and so on. Priority
	/// after that: test country, then home country for base missions or the first three missions,
	/// then an attack country when the first task is offensive, otherwise a protect country.
	/// </summary>
	void InitCountry()
	{
		if (testCountry==null && country!=null && Player.finishedMissions % 7!=1)
			return;

		if (testCountry != null)
			country = testCountry;
		else if (IsOurBaseMission() || Player.finishedMissions<3) 
			country = nationCampaign.GetOurCountry();
		else if (missionT.GetTaskTemplate(0).IsOffensive()) 
			country = nationCampaign.GetAttackCountry();
		else 
			country = nationCampaign.GetProtectCountry();

		countryID = country.countryID;

		Debug.Log("Country = " + country.countryID + " " + country.gameObject.name);
	}

	/// <summary>
	/// Uses the same rule as InitCountry but returns every candidate country instead of one.
	/// </summary>
	public Country[] TestGetCurrentTargetCountries()
	{
		if (IsOurBaseMission() || Player.finishedMissions<3) 
			return new Country[]{nationCampaign.GetOurCountry()};
		else if (missionT.GetTaskTemplate(0).IsOffensive()) 
			return nationCampaign.GetAttackCountries();
		else 
			return nationCampaign.GetProtectCountries();
	}

	//*** PRINT
	public void Print()
	{
		Debug.Log("+++ MissionGenerator.Print");
		if (text == null) return;

		text.text = GetBriefing();

		if (text.gameObject.activeInHierarchy) 
			text.gameObject.SendMessage("TextChanged");

		// Counts down 3, 2, 1, 0, so textReward needs at least four entries and reward must
		// already be generated.
		int i = 4;
		while (i-->0)
			textReward[i].text = string.Empty + reward[i];
		
	}

	static public bool IsPremiumMission()
	{
		return campaignID==5;
	}

	/// <summary>
	/// Returns an empty string until both country and location exist. For missions away from the
	/// base, it adds the region and then only the first matching feature name: town, river or
	/// delta, island, archipelago, canal, then sea.
	/// </summary>
	static public string GetBriefing()
	{
		if (country==null || location==null) return string.Empty;

		string text = string.Empty;

		if (!IsOurBaseMission())
		{
			text += Trl.Get("tLocation") + "\n" + Trl.Get("tRegion_"+country.countryName);
		if (IsTown()) text += ", " + Trl.GetFormat("tTown", country.GetTownName()) + ".";		
		else if ((location.terrainType==eTerrainType.river || 
				 location.terrainType==eTerrainType.delta) && 
				 country.GetRiverName()!=string.Empty) 
					text += ", " + Trl.GetFormat("tRiver", country.GetRiverName()) 
						+ ".";
		else if (location.terrainType==eTerrainType.island && country.GetIslandName()!=null) 
					text += ", " + Trl.GetFormat("tIsland", country.GetIslandName()) + ".";
		else if (location.terrainType==eTerrainType.islands && country.GetArchipelagoName()!=null) 
					text += ", " + 
							Trl.GetFormat("tIslands", country.GetArchipelagoName()) + ".";
		else if (location.terrainType==eTerrainType.canal && country.GetCanalName()!=null)
					text += ", " + Trl.GetFormat("tCanal", country.GetCanalName())	+ ".";
		else if (location.terrainType==eTerrainType.sea && country.GetSeaName()!=null) 
					text += ", " + Trl.Get(country.GetSeaName()) + ".";
		}

		return text + "\n" + GetTasksText();
	}

	static public string GetTasksText()
	{
		string text = Trl.Get("tMissionObjectives") + "\n";

		// Tasks whose text is empty are left out of the objectives list.
		for (int i = 0; i < missionT.GetTasksNum(); i++)
		{
		string subtext = missionT.GetTaskTemplate(i).GetText();
		if (subtext == string.Empty) continue;
			text += "- " + subtext + "\n";
		}
  
		return text;
	}

	public void UpdateRewards()
	{
		GenerateReward();
		Print();
	}

	public void GenerateReward()
	{
		ReGenerateReward();
	}

	/// <summary>
	/// Extra amount by campaign: Defense 70, Attack 100, Naval 5, Premium the gold bonus,
	/// everything else 0.
	/// </summary>
	static public int GetCampaignTypeExtraReward(int campID)
	{
		if (campID==2) return 70;
		if (campID==3) return 100;
		if (campID==4) return 5; // naval
		if (campID==5) return GetPremiumMissionOrModeGoldReward();
		return 0;
	}

	/// <summary>
	/// Example: a free game, campaign 3 (Attack), silver skill 2, fuel skill 1, exp skill 0 and the
	/// citizens check off. That gives 0, 200+60=260, 250+100+50=400 and 10.
	/// </summary>
	static public void ReGenerateReward()
	{
		if (reward == null) reward = new int[4];

		reward[0] =  Platform.paidGame ? 10 : 0;		
		reward[1] = 200;
		reward[2] = 250;
		reward[3] = 10;
		// extra reward

		int extraReward = GetCampaignTypeExtraReward(campaignID);

		if (campaignID==2) reward[1] += extraReward;
		if (campaignID==3) reward[2] += extraReward;
		if (campaignID==4) reward[3] += extraReward;
		if (campaignID==5) reward[0] += extraReward; // premium		

		if (MUI_data.Get(eCheck.citizensMutePCDead)) reward[3] += 10;

		reward[1] += Player.skills[(int)eSkills.missionSilver]*30;
		reward[2] += Player.skills[(int)eSkills.missionFuel]*50;
		reward[3] += Player.skills[(int)eSkills.missionExp]*2;
	}

	/// <summary>
	/// Base of 10 in a paid game and 20 otherwise, plus 3 per level of skill 4. Example: a free
	/// game with skill level 2 gives 26. The skill part is skipped while Player.skills is null.
	/// </summary>
	static public int GetPremiumMissionOrModeGoldReward()
	{
		//extra reward -  premium mission and mode assault
		int reward = Platform.paidGame ? 10 : 20;
		if (Player.skills != null) 
			reward += Player.skills[4]*3; // skillNum*3
		return reward;
	}

	static public void PrintS()
	{
		Debug.Log("+++ MissionGenerator.PrintS");
		instance.Print();
	}

	static public Color GetTownHue()
	{
		return townHue[(int)areaType];
	}

	static public Material[] GetMissionMaterials()
	{
		// Instantiates the area's material prefab only to read its renderer's materials, then
		// destroys the instance. The returned array needs at least five entries for
		// GetRoadMaterial.
		GameObject go = Instantiate(Resources.Load("MISSIONS/" 
										+ missionMat[(int)areaType]) 
										as GameObject) 
										as GameObject;
		Material[] materials = go.GetComponent<Renderer>().materials;
		Destroy(go);
		return materials;
	}

	static public Material GetRoadMaterial()
	{
		Material[] ms = GetMissionMaterials();
		// Train missions use material 3 and road missions material 4. train is set during
		// GenerateSquadrons, so that must run first.
		if (train) return ms[3];
		return ms[4];
	}

	static public GameObject GetBridgePrefab()
	{
		if (train) return Resources.Load("BRIDGES/Bridge_steel_train") as GameObject;
		return Resources.Load("BRIDGES/Bridge_stone_road") as GameObject;
	}	

	//*** GENERATE
	Squadron AddBaloons(GameObject prefab, eParty party)
	{
		Vector3 pos = new Vector3(0, 900, 0);

		Squadron r = AddSquadron(pos, 
						prefab, 
						party, 
						new Vector3(333f, 100f, 333f),
						true);
		r.randomR = true;
		r.formation = eFormation.square;
		r.spawnInArea = eSpawnArea.ground;

		return r;
	}

	Squadron AddBoats(GameObject prefab, eParty party)
	{
		Vector3 pos = new Vector3(0f, 0f, 0f);

		Squadron r = AddSquadron(pos, 
						prefab, 
						party,  
						new Vector3(90f, 0f, 90f),
						false);
		r.randomR = false;
		r.formation = eFormation.square;
		// Enemy boats and friendly boats use different water spawn areas.
		r.spawnInArea = party==eParty.enemy ? eSpawnArea.waterEnemy : eSpawnArea.water;

		return r;
	}

	Squadron AddTrain(GameObject prefab, eParty party)
	{
		Vector3 pos = new Vector3(0f, 0f, 0f);

		Squadron r = AddSquadron(pos, 
						prefab, 
						party,  
						new Vector3(120f, 0f, 120),
						false);

		// Trains and convoys override the task's counts to one unit in one wave and spawn on the
		// road.
		r.numInWaveStart = 1;
		r.wavesStart = 1;

		r.randomR = false;
		r.spawnInArea = eSpawnArea.road;
		r.onRoad = true;

		return r;
	}

	Squadron AddConvoy(GameObject prefab, eParty party)
	{
		Vector3 pos = new Vector3(0f, 0f, 0f);

		Squadron r = AddSquadron(pos, 
						prefab, 
						party,  
						new Vector3(120f, 0f, 120),
						false);

		r.numInWaveStart = 1;
		r.wavesStart = 1;

		r.randomR = false;
		r.spawnInArea = eSpawnArea.road;
		r.onRoad = true;

		return r;
	}

	Squadron AddGroundObjects(GameObject prefab, eParty party)
	{
		Vector3 pos = new Vector3(0f, 0f, 0f);

		Squadron r = AddSquadron(pos, 
						prefab, 
						party,  
						new Vector3(80f, 0f, 60f),
						true);

		// The LookAt in AddSquadron does nothing useful at the origin. Facing is set here instead:
		// enemies yaw 0 and friends yaw 180.
		Vector3 curR = r.transform.localEulerAngles;
		
		// face squadron to center

		if (party == eParty.enemy) curR.y = 0f;
		else curR.y = 180f;

		r.transform.localEulerAngles = curR;

		r.randomR = false;
		r.formation = eFormation.square;
		r.spawnInArea = eSpawnArea.ground;

		return r;
	}

	Squadron AddPlanes(GameObject prefab, eParty party)
	{
		// Enemies appear at z=3000 and friends are mirrored to z=-3000. Random.Range with ints
		// excludes the maximum, so x is -3000..2999 and y is 400..699.
		Vector3 pos = new Vector3(Random.Range(-3000,3000), Random.Range(400,700), 3000);
		
		if (party==eParty.friend) pos.z = pos.z*-1; 

		Squadron r = AddSquadron(pos, 
						prefab, 
						party, 
						new Vector3(80f, 10f, 80f),
						false);
		r.formation = eFormation.v;

		return r;
	}

	/// <summary>
	/// Creates the squadron object inactive, so it does nothing until SpawnObjects activates it. It
	/// stores the squadron in the pool and parents it to Mission Data, so it persists and gets
	/// cleared with the mission. Wave counts come from the instance field taskT, which
	/// GenerateSquadrons sets for each task before calling here.
	/// </summary>
	Squadron AddSquadron(Vector3 pos, 
						GameObject prefab, eParty party, 
						Vector3 spread, bool random)
	{
		// Create Squadron Object

		GameObject squadronGO = new GameObject();

		squadronGO.SetActive(false);
		

		Squadron squadron = squadronGO.AddComponent<Squadron>();

		squadronGO.name = "Sqaudron_" + sNum;

		squadron.ID = sNum;

		squadrons[sNum] = squadron;

		sNum = sNum + 1;

		squadronGO.transform.position = pos;

		// Looks at the point above the origin at its own height, so the squadron turns level
		// toward the mission centre.
		pos.x = 0f;
		pos.z = 0f;

		squadronGO.transform.LookAt(pos);

		squadronGO.transform.parent = missionData.transform;

		squadron.prefab = prefab;

		squadron.party = party;

		squadron.spread = spread;

		squadron.randomXY = random;

		squadron.numInWaveStart = taskT.num;

		squadron.wavesStart = taskT.waves;
		// Only destroyEnemy and protectFriend squadrons count as mission objectives.
		if (taskT.type == eTask.protectFriend || taskT.type == eTask.destroyEnemy)
			squadron.isObjective = true;
		else
			squadron.isObjective = false;
		
		return squadron;
	}

	static public bool IsOurBaseMission()
	{
		if (missionT==null) return false;

		for (int i = 0; i < missionT.GetTasksNum(); i++)
			if (missionT.GetTaskTemplate(i).eType == eqType.ourBase) return true;
		return false;
	}

	static public void MissingObjectForMission()
	{
		missingEquipment = true;
	}

	/// <summary>
	/// Returns the type of the last building-type task in the mission, or the value 0 cast to
	/// eqType if there is none.
	/// </summary>
	static public eqType GetTownType()
	{
		// Any task with the ourBase equipment type makes this a base mission.
		if (missionT==null) return eqType._____PLANES__;

		int townID = 0;

		for (int i = 0; i < missionT.GetTasksNum(); i++)
		{
			TaskTemplate t = missionT.GetTaskTemplate(i);
			if (t.eType == eqType.refinery ||
				t.eType == eqType.storage  ||
				t.eType == eqType.fuelTank ||
				t.eType == eqType.factory  ||
				t.eType == eqType.airfield ||
				t.eType == eqType.townAA   || 
				t.eType == eqType.headquaters     || 
				t.eType == eqType.coalMine  || 
				t.eType == eqType.ourBase)
			townID = (int)t.eType;
		}
		
		return (eqType)townID;		
	}

	/// <summary>
	/// Uses a smaller set of building types than GetTownType: airfield, headquarters, coal mine and
	/// base tasks don't make a town.
	/// </summary>
	static public bool IsTown()
	{
		if (missionT==null) return false;

		bool res = false;

		for (int i = 0; i < missionT.GetTasksNum(); i++)
		{
			TaskTemplate t = missionT.GetTaskTemplate(i);
			if (t.eType == eqType.refinery ||
				t.eType == eqType.storage  ||
				t.eType == eqType.fuelTank ||
				t.eType == eqType.factory  ||				
				t.eType == eqType.townAA )
			res = true;
		}

		return res;
	}

	//*** FACTORY
	static public eParty GetTownParty()
	{
		eParty party = eParty.none;

		if (missionT==null) return party;
		for (int i = 0; i < missionT.GetTasksNum(); i++)
		{
			TaskTemplate t = missionT.GetTaskTemplate(i);
			if (t.eType == eqType.refinery ||
				t.eType == eqType.storage  ||
				t.eType == eqType.fuelTank ||
				t.eType == eqType.factory  ||
				t.eType == eqType.airfield ||
				t.eType == eqType.townAA   ||				
				t.eType == eqType.headquaters     ||
				t.eType == eqType.coalMine   || 
				t.eType == eqType.ourBase)
			{
				if (t.type == eTask.destroyEnemy) party = eParty.enemy;
				if (t.type == eTask.protectFriend) party = eParty.friend;
			}
		}

		return party;
	}

	/// <summary>
	/// Falls back to train, convoy and bridge tasks only when no building task gave a party.
	/// </summary>
	static public eParty GetTownBridgeParty()
	{
		eParty party = GetTownParty();

		if (party != eParty.none) return party;

		if (missionT==null) return party;
		for (int i = 0; i < missionT.GetTasksNum(); i++)
		{
			TaskTemplate t = missionT.GetTaskTemplate(i);
			switch(t.eType)
			{
				case eqType.train:
				case eqType.trainFuel:
				case eqType.trainAmmo:
				case eqType.trainTanks:

				case eqType.convoyAmmo:
				case eqType.convoyFuel:
				case eqType.bridge:
							if (t.type == eTask.destroyEnemy) party = eParty.enemy;
							if (t.type == eTask.protectFriend) party = eParty.friend;
				break;
			}
		}

		return party;
	}

	/// <summary>
	/// Called at the start of every generation, so assist and plane tokens from the last mission
	/// don't carry over.
	/// </summary>
	static public void ResetTokens()
	{
		bombersAssist = false;
		fightersAssist = false;
		// INIT TOKENS
   		usePlane1 = false;
   		usePlane2 = false;	
   		usePlane3 = false;
   		usePlane4 = false;
	}

	void GenerateSquadrons()
	{
		ResetTokens();

		missingEquipment = false;

		campaignTemplate.ourBase = false;

		// Uses integer division before the float assignment. Example: 45 finished missions give
		// 44/20 = 2, then 2f. Values 0 through 20 give 0.
		townAADeleteMul = (Player.finishedMissions-1)/20;

		// The pool is created once. On later runs the previous mission's squadron objects are
		// destroyed, but the array is reused.
		if (squadrons == null) squadrons = new Squadron[32];
		else Clear();

		campaignTemplate.Clear();
		train = false;

		tasks = new Task[missionT.GetTasksNum()];

		sNum = 0; //squadron num

		for (int i = 0; i < missionT.GetTasksNum(); i++)
		{
		taskT = missionT.GetTaskTemplate(i);

		tasks[i] = new Task();
		tasks[i].type = taskT.type;
		tasks[i].eType = taskT.eType;
		// Total units for the task. Example: 3 per wave times 2 waves gives 6.
		tasks[i].num = taskT.num * taskT.waves;

		eParty party = eParty.enemy;

		// Tasks that protect or ignore friends spawn on the friendly side with the player's
		// nation. All other tasks use the enemy nation.
		eNation spawnNation = enemyNation;
		if (taskT.type == eTask.protectFriend || taskT.type == eTask.ignoreFriend) 
		{
			party = eParty.friend;
			spawnNation = (eNation)Player.GetNation();
		}

		// Building, bridge and base tasks only set flags on the Task and the CampaignTemplate,
		// which the location setup reads. Unit types create a squadron from ArmyManager's prefab
		// for the spawn nation.
		switch(taskT.eType)
		{
			case eqType.refinery:
			case eqType.storage:
			case eqType.fuelTank:
			case eqType.factory:
			case eqType.coalMine:
					tasks[i].factory = true;
					campaignTemplate.town = true;
			break;
			case eqType.ourBase:
				tasks[i].factory = true;
				campaignTemplate.ourBase = true;
			break;
			case eqType.headquaters:
					tasks[i].factory = true;
					campaignTemplate.town = true;
			break;
			case eqType.airfield:
					tasks[i].airfield = true;
					campaignTemplate.town = true;
			break;
			case eqType.townAA:
					tasks[i].aa = true;
					campaignTemplate.town = true;
			break;
			case eqType.tank:
			case eqType.static_aa:
			case eqType.vehicle_aa:
			case eqType.truck:
					tasks[i].squadron = 
					AddGroundObjects(ArmyManager.Get(spawnNation, 
													taskT.eType),party);
					campaignTemplate.tanks = true;
			break;
			case eqType.convoyAmmo:
			case eqType.convoyFuel:
			case eqType.convoyTanks:
					tasks[i].squadron = 
					AddConvoy(ArmyManager.Get(spawnNation, 
													taskT.eType),party);
					tasks[i].convoy = true;
					campaignTemplate.road = true;
			break;
			case eqType.boat:
					tasks[i].squadron = 
					AddBoats(ArmyManager.Get(spawnNation, 
													taskT.eType),party);
					campaignTemplate.boats = true;
			break;
			case eqType.cutter:
			case eqType.destroyer:
			case eqType.cruiser:
			case eqType.carrier:
			case eqType.ship:
					tasks[i].squadron = 
					AddBoats(ArmyManager.Get(spawnNation, 
													taskT.eType),party);
					campaignTemplate.ships = true;
			break;
			case eqType.baloon:
					tasks[i].squadron = 
					AddBaloons(ArmyManager.Get(spawnNation, 
													taskT.eType),party);
					campaignTemplate.tanks = true;
			break;
			case eqType.bridge:
					tasks[i].bridge = true;
					campaignTemplate.bridge = true;
			break;
			case eqType.train:
			case eqType.trainFuel:
			case eqType.trainAmmo:
			case eqType.trainTanks:
				tasks[i].squadron = 
				AddTrain(ArmyManager.Get(spawnNation, 
												taskT.eType),party);
				
				tasks[i].train = true;
				train = true;
				campaignTemplate.road = true;
			break;
			case eqType.fighter:
					tasks[i].squadron = 
					AddPlanes(ArmyManager.Get(spawnNation, 
													taskT.eType),party);
					tasks[i].squadron.radioMsg = eRadio.enemyFightersApproaching;
			break;
			case eqType.tBomber:	
					tasks[i].squadron = 
					AddPlanes(ArmyManager.Get(spawnNation, 
													taskT.eType),party);
					tasks[i].squadron.radioMsg = eRadio.enemyBombersApproaching;
			break;
			case eqType.hBomber:	
					tasks[i].squadron = 
					AddPlanes(ArmyManager.Get(spawnNation, 
													taskT.eType),party);
					// high bombers
					Vector3 pos = tasks[i].squadron.transform.position;
					pos.y = 700f;
					tasks[i].squadron.transform.position = pos;
					tasks[i].squadron.radioMsg = eRadio.enemyBombersApproaching;
			break;
		}
		}

	}
		
	/// <summary>
	/// Resets every task, then activates and starts each generated squadron. It then spawns the
	/// requested assist squadrons behind the player's side: bombers at z=-8000 and fighters at
	/// z=-4000.
	/// </summary>
	static public void SpawnObjects()
	{
		foreach(Task t in tasks)
			if (t!=null) t.Reset();
		
		foreach(Squadron squadron in squadrons)
		{
		if (squadron == null) continue;
		squadron.gameObject.SetActive(true);
		squadron.gameObject.SendMessage("StartSquadron");
		}

		Vector3 pos = Vector3.zero;

		GameObject go = null;

		if (bombersAssist)
		{
		pos = new Vector3(-3000f, 700f, -8000f);
		go = Instantiate(Resources.Load("PLANES/BombersSquadron"+Player.GetNationID()) as GameObject,
						pos, Quaternion.identity); 
			go.SendMessage("StartSquadron");
    	}

		if (fightersAssist)
		{
		pos = new Vector3(3000f, 400f, -4000f);
			go = Instantiate(
				Resources.Load("PLANES/FightersSquadron"+Player.GetNationID()) as GameObject,
						pos, Quaternion.identity); 
			go.SendMessage("StartSquadron");
    	}
	}

	/// <summary>
	/// Spawns an extra enemy fighter group at z=3000 with two waves of num planes each, using the
	/// enemy nation's fighter prefab. x ranges from -1000 to 999.
	/// </summary>
	static public void SpawnSecondaryFighters(int num)
	{
		Vector3 pos = new Vector3(Random.Range(-1000,1000), Random.Range(400,700), 3000);
		
		GameObject squadronGO = Instantiate(Resources.Load("PLANES/SecondaryObjectiveSquadron") 
				as GameObject, pos, Quaternion.identity) as GameObject;

		Squadron squadron = squadronGO.GetComponent<Squadron>();

		squadron.waves = 2;
		squadron.numInWaveStart = num;
		squadron.numInWave = num;

		squadron.prefab = ArmyManager.Get(enemyNation, eqType.fighter);
		squadron.party = eParty.enemy;

		squadron.StartSquadron();

	}
	//*** CLEAR
	void Clear()
	{
		Debug.Log("+++ MissionGenerator.Clear");

		if (squadrons == null) return;
		foreach(Squadron squadron in squadrons)
		{
		if (squadron!=null) Destroy(squadron.gameObject);
		}
	}
}
