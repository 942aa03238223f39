/*
 * Keeps one nation's profile in static fields, loaded by the static constructor from the nation
 * played last and written back only when Save runs; the Add, Upgrade and EndMission methods change
 * memory alone. Every per-nation value lives under a key built by Key, so nations never share
 * planes, pilots or money. Load first resets MissionGenerator and the shared premium state, then
 * either reads the fields, pilots and planes (a count plus one indexed key each) or, when the
 * nation's Saved flag is missing, builds a fresh profile. Int arrays are stored as '|'-joined
 * strings and read back at a fixed length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// The current nation's profile (money, planes, pilots, skills, structures, progress) and its save.
// Each nation has its own profile in PlayerPrefs under the keys "Nation<n>_..."; the profile of the
// nation played last is loaded at the first use, SetNation switches to another nation's profile.
public static class Player {
	public static int finishedMissions;
	public static int repairsDone;
	public static List<PlayerPlane> planes = new List<PlayerPlane>();
	/// <summary>
	/// Planes refer to pilots by their index in this array (SetPilot takes the index AddPilot
	/// returns), so a pilot must keep its position for those references to stay right.
	/// </summary>
	public static Pilot[] pilots = new Pilot[0];
	public static int[] skills = new int[(int)eSkills.num];
	public static int[] structures = new int[(int)eBuilding.num];

	// capacity of one structure
	public static int planesInHangar = 2;
	public static int pilotsInBarrack = 6;
	/// <summary>
	/// Fuel capacity is fuel tanks times this value: one tank holds 2000, two hold 4000.
	/// </summary>
	public static int fuelInTank = 2000;

	public static int expForNotDamagedPlanes = 5;

	static int nation = (int)eNation.en;
	static int gold;
	static int silver;
	static int fuel;
	static int exp;

	// a new profile: money, structures and the first two planes (a fighter, then a bomber) with their pilots
	const int startGold = 20;
	const int startSilver = 300;
	const int startFuel = 1000;
	/// <summary>
	/// Rows are read by the nation number, so their order must follow eNation; in each row the
	/// first id is the plane NewProfile sets to fly.
	/// </summary>
	static readonly string[][] startPlanes = new string[][] {
		new string[] { "Uf__P40", "Ub__B25" },
		new string[] { "Ef__Spitfire_IX", "Eb__Wellington" },
		new string[] { "Rs__Lagg3", "Rb__PE2" },
		new string[] { "Gf__BF109_G6", "Gb__He111" },
		new string[] { "Jf__A6M_Zero", "Jb__B5N" }
	};
	// livery of new planes, as PlayerPlanes.newPlaneColorID
	static readonly int[] newPlaneColorID = new int[] { 0, 100, 230, 300, 400 };

	const string lastNationKey = "Player_Nation";
	const string commonPremiumKey = "Player_PremiumCommon";
	/// <summary>
	/// This key has no nation prefix, so removed ads hold for every nation and no DeleteAllSaves
	/// call clears it.
	/// </summary>
	const string removedAdsKey = "NoAds";	// also set by AdPayCallback

	/// <summary>
	/// Runs at the first use of Player; with no nation stored yet, the English profile is loaded.
	/// </summary>
	static Player() {
		Load(PlayerPrefs.GetInt(lastNationKey, (int)eNation.en));
	}

	// ---------- nation

	public static int GetNation() {
		return nation;
	}

	/// <summary>
	/// Load overwrites every in-memory field, so changes to the old nation not yet written by Save
	/// are lost; call Save before switching.
	/// </summary>
	public static void SetNation(int n) {
		if (n < 0 || n >= (int)eNation.num) {
			Debug.LogError("Player.SetNation: no playable nation " + n);
			return;
		}
		PlayerPrefs.SetInt(lastNationKey, n);
		PlayerPrefs.Save();
		Load(n);
	}

	public static string GetNationID() {
		switch (nation) {
			case (int)eNation.us: return "US";
			case (int)eNation.en: return "EN";
			case (int)eNation.rus: return "RUS";
			case (int)eNation.ger: return "GER";
			case (int)eNation.jap: return "JAP";
		}
		// Any nation value not listed above is reported as EN.
		return "EN";
	}

	// ---------- money

	public static int GetGold() {
		return gold;
	}

	public static void AddGold(int n) {
		// Clamped at zero: with 5 gold, AddGold(-8) leaves 0, not -3.
		gold = Mathf.Max(gold + n, 0);
	}

	public static int GetSilver() {
		return silver;
	}

	public static void AddSilver(int n) {
		silver = Mathf.Max(silver + n, 0);
	}

	public static int GetFuel() {
		return fuel;
	}

	public static void AddFuel(int n) {
		fuel = Mathf.Max(fuel + n, 0);
	}

	// adds no more than the fuel tanks hold
	public static void AddFuelIfPossible(int n) {
		int capacity = GetFuelCapacity();
		// Fuel already above capacity (AddFuel has no cap) is left as it is, not cut down: with
		// one tank, 2500 stays 2500, while 1900 plus 500 becomes 2000.
		if (fuel >= capacity) {
			return;
		}
		fuel = Mathf.Min(fuel + n, capacity);
	}

	static int GetFuelCapacity() {
		return structures[(int)eBuilding.fuelTank] * fuelInTank;
	}

	public static int GetExp() {
		return exp;
	}

	public static void AddExp(int n) {
		exp = Mathf.Max(exp + n, 0);
	}

	public static int GetCash(eCash type) {
		switch (type) {
			case eCash.gold: return gold;
			case eCash.silver: return silver;
			case eCash.fuel: return fuel;
			case eCash.exp: return exp;
		}
		return 0;
	}

	// exchange rates of the resources menu, 5% better for each level of the matching skill:
	// fuel for 1 gold
	public static int GoldFuelPrice() {
		// Integer arithmetic: skill level 3 gives 100 * 115 / 100 = 115 fuel; SilverPrice at level
		// 1 gives 50 * 105 / 100 = 52, the half dropped.
		return 100 * (100 + skills[(int)eSkills.goldPrice] * 5) / 100;
	}

	// silver for 1 gold
	public static int SilverPrice() {
		return 50 * (100 + skills[(int)eSkills.silverPrice] * 5) / 100;
	}

	// fuel for 5 silver
	public static int FuelPrice() {
		return 10 * (100 + skills[(int)eSkills.fuelPrice] * 5) / 100;
	}

	// ---------- progress

	public static int GetFinishedMessionsInAllNations() {
		int sum = 0;
		for (int n = 0; n < (int)eNation.num; n++) {
			// The current nation's count comes from memory, since it may be newer than what was
			// last saved.
			if (n == nation) {
				sum += finishedMissions;
			} else {
				sum += PlayerPrefs.GetInt(Key(n, "FinishedMissions"), 0);
			}
		}
		return sum;
	}

	// the mission was won: its reward is paid, the planes that flew used their fuel, the workshops are free again
	public static void EndMission() {
		// Fuel is paid before the reward is added, and each step clamps at zero: with 300 fuel,
		// 500 needed and 200 rewarded, fuel ends at 200; adding the reward first would end at 0.
		AddFuel(-GetFuelAmountForPlanes());
		if (MissionGenerator.reward != null) {
			AddGold(MissionGenerator.reward[(int)eCash.gold]);
			AddSilver(MissionGenerator.reward[(int)eCash.silver]);
			AddFuel(MissionGenerator.reward[(int)eCash.fuel]);
			AddExp(MissionGenerator.reward[(int)eCash.exp]);
		}
		finishedMissions++;
		MissionGenerator.MissionFinished();
		// Resetting the counter frees every workshop again for HasFreeWorkshops.
		repairsDone = 0;
		Debug.Log("Player.EndMission finishedMissions: " + finishedMissions);
	}

	// ---------- planes

	public static PlayerPlane[] GetPlanesArray() {
		return planes.ToArray();
	}

	public static int GetPlanesCount() {
		return planes.Count;
	}

	public static int GetNonPremiumPlanesCount() {
		int count = 0;
		foreach (PlayerPlane pp in planes) {
			if (pp != null && !pp.fromIAP) {
				count++;
			}
		}
		return count;
	}

	public static PlayerPlane GetPlayerPlane(int i) {
		if (i < 0 || i >= planes.Count) {
			return null;
		}
		return planes[i];
	}

	public static PlayerPlane GetPlayerPlane(string prefabID) {
		foreach (PlayerPlane pp in planes) {
			if (pp != null && pp.prefabID == prefabID) {
				return pp;
			}
		}
		return null;
	}

	public static PlayerPlane GetPlayerPlane(GameObject shopPrefab) {
		if (shopPrefab == null) {
			return null;
		}
		// A shop prefab matches a plane whose prefabID equals the prefab's name.
		return GetPlayerPlane(shopPrefab.name);
	}

	public static int GetPlaneIndex(PlayerPlane pp) {
		return planes.IndexOf(pp);
	}

	public static PlayerPlane GetPlayerPlaneWithPilot(Pilot p) {
		// The pilot is first turned into its index, since planes store pilot indices; a pilot not
		// in the array gives null.
		int pilotIndex = GetPilotIndex(p);
		if (pilotIndex < 0) {
			return null;
		}
		foreach (PlayerPlane pp in planes) {
			if (pp != null && pp.HasPilot(pilotIndex)) {
				return pp;
			}
		}
		return null;
	}

	public static void AddPlayerPlane(PlayerPlane pp) {
		if (pp == null) {
			return;
		}
		planes.Add(pp);
	}

	public static void AddInAppPlayerPlane(string prefabID) {
		PlayerPlane pp = NewPlane(prefabID);
		if (pp == null) {
			return;
		}
		pp.fromIAP = true;
		AddPlayerPlane(pp);
	}

	// fuel the ready planes need for a mission
	public static int GetFuelAmountForPlanes() {
		int sum = 0;
		foreach (PlayerPlane pp in planes) {
			// Only planes set to fly and with pilots aboard count; planes left in base use no
			// fuel.
			if (pp != null && pp.state == (int)ePlaneState.fly && pp.pilotsI != null && pp.HasPilots()) {
				sum += pp.GetFuel();
			}
		}
		return sum;
	}

	public static bool FixAll() {
		bool fixedAny = false;
		foreach (PlayerPlane pp in planes) {
			// Repairs every damaged plane at once, without checking or raising repairsDone.
			if (pp != null && (pp.state == (int)ePlaneState.damaged || pp.IsDamaged())) {
				pp.FinishRepair();
				fixedAny = true;
			}
		}
		return fixedAny;
	}

	// a workshop does one repair between two missions
	public static bool HasFreeWorkshops() {
		// With 2 workshops and 2 repairs done this is false until EndMission sets repairsDone back
		// to 0.
		return repairsDone < structures[(int)eBuilding.workshop];
	}

	// upgrade levels still to buy on all planes (only the upgrades a plane can take)
	public static int GetPossibleToDoPlanesUpgradesCount() {
		int count = 0;
		foreach (PlayerPlane pp in planes) {
			if (pp == null || pp.GetPrefab() == null) {
				continue;
			}
			bool cannon20mm;
			bool cannonCooling;
			pp.HaveUpgrades(out cannon20mm, out cannonCooling);
			for (int i = 0; i < (int)eUpgrade.num; i++) {
				if (i == (int)eUpgrade.cannonAmmp20mm && !cannon20mm) {
					continue;
				}
				if (i == (int)eUpgrade.cannonCooling && !cannonCooling) {
					continue;
				}
				// Levels left up to 5 for each upgrade: a plane at level 2 in three counted
				// upgrades adds 9.
				count += 5 - pp.GetUpgrade(i);
			}
		}
		return count;
	}

	// ---------- pilots

	public static int GetPilotsCount() {
		return pilots.Length;
	}

	public static Pilot GetPilot(int i) {
		if (i < 0 || i >= pilots.Length) {
			return null;
		}
		return pilots[i];
	}

	public static int GetPilotIndex(Pilot p) {
		for (int i = 0; i < pilots.Length; i++) {
			if (pilots[i] == p) {
				return i;
			}
		}
		return -1;
	}

	public static bool HealAll() {
		bool healedAny = false;
		foreach (Pilot p in pilots) {
			if (p != null && p.IsWounded()) {
				p.Heal();
				healedAny = true;
			}
		}
		return healedAny;
	}

	public static int AddPilot(Pilot p) {
		// The array grows by one on each call, with the old pilots copied in order, so existing
		// indices stay valid and the returned index is the new last one.
		Pilot[] a = new Pilot[pilots.Length + 1];
		for (int i = 0; i < pilots.Length; i++) {
			a[i] = pilots[i];
		}
		a[pilots.Length] = p;
		pilots = a;
		return pilots.Length - 1;
	}

	// ---------- skills and structures

	public static void AddSkill(eSkills s) {
		// Skill levels stop at 5, which also bounds the price formulas above.
		if (skills[(int)s] < 5) {
			skills[(int)s]++;
		}
	}

	// skills learned (level above 0)
	public static int GetSkillsNum() {
		int count = 0;
		for (int i = 0; i < skills.Length; i++) {
			if (skills[i] > 0) {
				count++;
			}
		}
		return count;
	}

	// skill levels learned in all
	public static int GetAllSkillsCount() {
		int count = 0;
		for (int i = 0; i < skills.Length; i++) {
			count += skills[i];
		}
		return count;
	}

	public static int GetAllStructuresCount() {
		int count = 0;
		for (int i = 0; i < structures.Length; i++) {
			count += structures[i];
		}
		return count;
	}

	public static void UpgradeStructure(eBuilding b) {
		structures[(int)b]++;
	}

	// ---------- ads

	public static bool HasRemovedAds() {
		return PlayerPrefs.GetInt(removedAdsKey, 0) == 1;
	}

	public static void SetPurchasedRemovedAds() {
		PlayerPrefs.SetInt(removedAdsKey, 1);
		PlayerPrefs.Save();
	}

	// ---------- save

	static string Key(int n, string name) {
		return "Nation" + n + "_" + name;
	}

	public static void Save() {
		int n = nation;
		// Load reads the profile only when this flag is 1; otherwise it builds a new one.
		PlayerPrefs.SetInt(Key(n, "Saved"), 1);
		PlayerPrefs.SetInt(Key(n, "Gold"), gold);
		PlayerPrefs.SetInt(Key(n, "Silver"), silver);
		PlayerPrefs.SetInt(Key(n, "Fuel"), fuel);
		PlayerPrefs.SetInt(Key(n, "Exp"), exp);
		PlayerPrefs.SetInt(Key(n, "FinishedMissions"), finishedMissions);
		PlayerPrefs.SetInt(Key(n, "RepairsDone"), repairsDone);
		PlayerPrefs.SetInt(Key(n, "TutorialStep"), Tutorial.GetStep());
		PlayerPrefs.SetString(Key(n, "Skills"), JoinInts(skills));
		PlayerPrefs.SetString(Key(n, "Structures"), JoinInts(structures));
		// Without mission ids in memory the saved ones are left untouched.
		if (MissionGenerator.missionID != null) {
			PlayerPrefs.SetString(Key(n, "MissionIDs"), JoinInts(MissionGenerator.missionID));
		}

		// The old count is read before it is overwritten so that keys past the new count get
		// deleted: 4 saved planes and 3 now delete Plane3.
		int oldCount = PlayerPrefs.GetInt(Key(n, "PlanesCount"), 0);
		PlayerPrefs.SetInt(Key(n, "PlanesCount"), planes.Count);
		for (int i = 0; i < planes.Count; i++) {
			PlayerPrefs.SetString(Key(n, "Plane" + i), planes[i].GetSaveString());
		}
		for (int i = planes.Count; i < oldCount; i++) {
			PlayerPrefs.DeleteKey(Key(n, "Plane" + i));
		}

		oldCount = PlayerPrefs.GetInt(Key(n, "PilotsCount"), 0);
		PlayerPrefs.SetInt(Key(n, "PilotsCount"), pilots.Length);
		for (int i = 0; i < pilots.Length; i++) {
			PlayerPrefs.SetString(Key(n, "Pilot" + i), pilots[i].GetSaveString());
		}
		for (int i = pilots.Length; i < oldCount; i++) {
			PlayerPrefs.DeleteKey(Key(n, "Pilot" + i));
		}

		PlayerPrefs.SetString(Key(n, "Premium"), Premium.GetSaveString());
		PlayerPrefs.SetString(commonPremiumKey, Premium.GetCommonSaveString());
		PlayerPrefs.Save();
	}

	// after a purchase: written at once, so a crash cannot lose it
	public static void SaveImmediatelyAfterImportantChange() {
		Debug.Log("Player.SaveImmediatelyAfterImportantChange");
		Save();
	}

	static void Load(int n) {
		nation = n;
		// Init must run before the mission ids are read, because SplitInts takes its length from
		// MissionGenerator.missionID.
		MissionGenerator.Init();
		// The shared premium state is read before the Saved check, so a new profile gets it too.
		Premium.LoadFromCommonString(PlayerPrefs.GetString(commonPremiumKey, string.Empty));
		if (PlayerPrefs.GetInt(Key(n, "Saved"), 0) != 1) {
			NewProfile();
			return;
		}
		gold = PlayerPrefs.GetInt(Key(n, "Gold"), 0);
		silver = PlayerPrefs.GetInt(Key(n, "Silver"), 0);
		fuel = PlayerPrefs.GetInt(Key(n, "Fuel"), 0);
		exp = PlayerPrefs.GetInt(Key(n, "Exp"), 0);
		finishedMissions = PlayerPrefs.GetInt(Key(n, "FinishedMissions"), 0);
		repairsDone = PlayerPrefs.GetInt(Key(n, "RepairsDone"), 0);
		Tutorial.SetStep(PlayerPrefs.GetInt(Key(n, "TutorialStep"), 0));
		// A missing or shorter string pads with zeros, so a save from a smaller enum still loads.
		skills = SplitInts(PlayerPrefs.GetString(Key(n, "Skills"), string.Empty), (int)eSkills.num);
		structures = SplitInts(PlayerPrefs.GetString(Key(n, "Structures"), string.Empty), (int)eBuilding.num);
		MissionGenerator.missionID = SplitInts(PlayerPrefs.GetString(Key(n, "MissionIDs"), string.Empty), MissionGenerator.missionID.Length);

		pilots = new Pilot[0];
		int count = PlayerPrefs.GetInt(Key(n, "PilotsCount"), 0);
		for (int i = 0; i < count; i++) {
			Pilot p = new Pilot();
			try {
				p.LoadFromString(PlayerPrefs.GetString(Key(n, "Pilot" + i), string.Empty));
			} catch (Exception e) {
				Debug.LogError("Player.Load: broken pilot " + i + ": " + e.Message);
				// A broken pilot is replaced rather than skipped, so the pilots after it keep the
				// indices the planes refer to.
				p.Init(ePilotSkill.fighterPilot);
			}
			AddPilot(p);
		}

		planes = new List<PlayerPlane>();
		count = PlayerPrefs.GetInt(Key(n, "PlanesCount"), 0);
		for (int i = 0; i < count; i++) {
			PlayerPlane pp = new PlayerPlane();
			try {
				pp.LoadFromString(PlayerPrefs.GetString(Key(n, "Plane" + i), string.Empty));
			} catch (Exception e) {
				// With no prefabID read, or a prefab that does exist, the failure is elsewhere and
				// the plane is left out of the list.
				if (string.IsNullOrEmpty(pp.prefabID) || pp.GetPrefab() != null) {
					Debug.LogError("Player.Load: broken plane " + i + ": " + e.Message);
					continue;
				}
				// the save is whole (LoadFromString stopped at its last step, the damage check): only the
				// plane's prefab is missing; the plane is kept so that the next Save does not lose it
				Debug.LogError("Player.Load: no plane PLANES/" + pp.prefabID);
			}
			planes.Add(pp);
		}

		string premium = PlayerPrefs.GetString(Key(n, "Premium"), string.Empty);
		bool premiumLoaded = false;
		// An empty or unreadable premium string falls through to ResetValues.
		if (premium != string.Empty) {
			try {
				Premium.LoadFromString(premium);
				premiumLoaded = true;
			} catch (Exception e) {
				Debug.LogError("Player.Load: broken premium save: " + e.Message);
			}
		}
		if (!premiumLoaded) {
			Premium.ResetValues();
		}
		Debug.Log("Player.Load nation " + GetNationID() + ": " + planes.Count + " planes, " + pilots.Length + " pilots, " + finishedMissions + " missions");
	}

	static void NewProfile() {
		gold = startGold;
		silver = startSilver;
		fuel = startFuel;
		exp = 0;
		finishedMissions = 0;
		repairsDone = 0;
		skills = new int[(int)eSkills.num];
		structures = new int[(int)eBuilding.num];
		structures[(int)eBuilding.hangar] = 1;
		structures[(int)eBuilding.workshop] = 1;
		structures[(int)eBuilding.barracks] = 1;
		structures[(int)eBuilding.fuelTank] = 1;
		pilots = new Pilot[0];
		planes = new List<PlayerPlane>();
		Tutorial.SetStep(0);

		string[] ids = startPlanes[nation];
		for (int i = 0; i < ids.Length; i++) {
			PlayerPlane pp = NewPlane(ids[i]);
			if (pp == null) {
				continue;
			}
			ePilotSkill[] seats = pp.GetPilotTypes();
			// One new pilot per seat, of the kind GetPilotTypes gives for it; each is added to the
			// pilot array and its index put on the seat.
			for (int s = 0; s < pp.pilotsI.Length; s++) {
				Pilot p = new Pilot();
				p.Init(seats[s]);
				pp.SetPilot(s, AddPilot(p));
			}
			// the fighter flies the first mission, the bomber waits in the hangar
			pp.state = (i == 0) ? (int)ePlaneState.fly : (int)ePlaneState.stayInBase;
			planes.Add(pp);
		}
		Premium.ResetValues();
		Debug.Log("Player.NewProfile nation " + GetNationID() + ": " + planes.Count + " planes, " + pilots.Length + " pilots");
	}

	// a plane as bought: no pilots yet, no upgrades, full HP, in the nation's livery
	static PlayerPlane NewPlane(string prefabID) {
		PlayerPlane pp = new PlayerPlane();
		pp.prefabID = prefabID;
		// No plane is made for an id with no prefab; callers get null and add nothing.
		if (pp.GetPrefab() == null) {
			Debug.LogError("Player: no plane PLANES/" + prefabID);
			return null;
		}
		// The livery comes from newPlaneColorID for the current nation, so nation must be set
		// before this runs.
		pp.colorID = newPlaneColorID[nation];
		pp.InitPilots();
		pp.InitUpgrades();
		pp.InitHP();
		return pp;
	}

	// true: every nation's profile (and the premium mode days) is deleted, false: the current nation's only
	public static void DeleteAllSaves(bool allNations) {
		// The current nation's profile is rebuilt in memory by NewProfile but not written until
		// the next Save; the last-nation key stays.
		for (int n = 0; n < (int)eNation.num; n++) {
			if (allNations || n == nation) {
				DeleteNationSave(n);
			}
		}
		if (allNations) {
			PlayerPrefs.DeleteKey(commonPremiumKey);
			Premium.ResetCommonValues();
		}
		PlayerPrefs.Save();
		NewProfile();
		Debug.Log("Player.DeleteAllSaves allNations: " + allNations);
	}

	static void DeleteNationSave(int n) {
		// The plane and pilot counts are read first, since the names loop below deletes them and
		// the indexed keys could no longer be found.
		int count = PlayerPrefs.GetInt(Key(n, "PlanesCount"), 0);
		for (int i = 0; i < count; i++) {
			PlayerPrefs.DeleteKey(Key(n, "Plane" + i));
		}
		count = PlayerPrefs.GetInt(Key(n, "PilotsCount"), 0);
		for (int i = 0; i < count; i++) {
			PlayerPrefs.DeleteKey(Key(n, "Pilot" + i));
		}
		// This list must hold every per-nation key Save writes, or a deleted profile leaves stale
		// values that a later Load would read.
		string[] names = { "Saved", "Gold", "Silver", "Fuel", "Exp", "FinishedMissions", "RepairsDone", "TutorialStep",
			"Skills", "Structures", "MissionIDs", "PlanesCount", "PilotsCount", "Premium" };
		foreach (string name in names) {
			PlayerPrefs.DeleteKey(Key(n, name));
		}
	}

	static string JoinInts(int[] a) {
		string s = string.Empty;
		for (int i = 0; i < a.Length; i++) {
			// Each value is followed by a separator, so {1,0,3} gives "1|0|3|".
			s += a[i] + "|";
		}
		return s;
	}

	static int[] SplitInts(string s, int length) {
		int[] a = new int[length];
		// "1|0|3|" splits into four parts, the last empty; with length 5 the result is
		// {1,0,3,0,0}, and any part TryParse cannot read becomes 0.
		string[] parts = s.Split('|');
		for (int i = 0; i < length && i < parts.Length; i++) {
			int.TryParse(parts[i], out a[i]);
		}
		return a;
	}
}
