/*
 * Keeps the saved state of one player plane (prefab id, upgrade levels, color, state, pilot seats,
 * HP, loadout and flags) and derives names, fuel, damage and repair cost from the plane prefab
 * under the Resources "PLANES/" path. Instance methods load that prefab once and keep it, while
 * the static helpers share a one-entry cache keyed by the last requested id. Pilot seats hold
 * pilot ids, with -1 meaning an empty seat, and a null upgrades array reads as all levels zero.
 * GetSaveString and LoadFromString use the same pipe-separated field order, so both must change
 * together.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayerPlane {
	public string prefabID;
	private GameObject prefab;
	private string name = string.Empty;
	private string nameShort = string.Empty;
	private int[] upgrades;
	public int colorID = -1;
	public PlaneColorSetup colorSetup;
	public int state = 1;
	public int[] pilotsI;
	public int HP;
	public int loadoutID;
	public bool fromIAP;
	public bool isDefaultPlane;
	/// <summary>
	/// Only the most recently requested prefab is kept, so asking for two ids in turn reloads on
	/// every call.
	/// </summary>
	private static GameObject cachedPrefab;
	private static string cachedPrefabID = string.Empty;

	public PlayerPlane() {
	}

	private static GameObject GetCachedPrefab(string prefabID) {
		if (cachedPrefabID != prefabID) {
			cachedPrefab = Resources.Load("PLANES/" + prefabID) as GameObject;
			cachedPrefabID = prefabID;
		}
		return cachedPrefab;
	}

	public static string GetName(string prefabID) {
		return GetCachedPrefab(prefabID).GetComponent<PlaneBody>().GetPlaneName();
	}

	public static string GetNameShort(string prefabID) {
		return GetCachedPrefab(prefabID).GetComponent<PlaneBody>().GetPlaneNameShort();
	}

	public static int GetPilotsCount(string prefabID) {
		return GetCachedPrefab(prefabID).GetComponent<PlaneBody>().pilotType.Length;
	}

	/// <summary>
	/// The prefab is kept after the first load, so changing prefabID afterwards does not reload it.
	/// </summary>
	public GameObject GetPrefab() {
		if (prefab == null) {
			prefab = Resources.Load("PLANES/" + prefabID) as GameObject;
		}
		return prefab;
	}

	/// <summary>
	/// An empty string means the name has not been read yet, so a prefab whose name is empty is
	/// read again on each call.
	/// </summary>
	public string GetName() {
		if (name == string.Empty) {
			name = GetPrefab().GetComponent<PlaneBody>().GetPlaneName();
		}
		return name;
	}

	public string GetNameShort() {
		if (nameShort == string.Empty) {
			nameShort = GetPrefab().GetComponent<PlaneBody>().GetPlaneNameShort();
		}
		return nameShort;
	}

	public ePilotSkill[] GetPilotTypes() {
		return GetPrefab().GetComponent<PlaneBody>().pilotType;
	}

	public void HaveUpgrades(out bool cannon20mm, out bool cannonCooling) {
		cannon20mm = false;
		cannonCooling = false;
		if (GetPrefab().GetComponent<Cannon20mm>() != null) {
			cannon20mm = true;
		}
		// Cooling counts as available whenever PlaneBody has a cannon reference, whatever kind of
		// cannon it is.
		if (GetPrefab().GetComponent<PlaneBody>().cannon != null) {
			cannonCooling = true;
		}
	}

	public int GetPilotID(int i) {
		if (pilotsI == null) {
			return -1;
		}
		if (i < 0 || i >= pilotsI.Length) {
			return -1;
		}
		return pilotsI[i];
	}

	public void InitPilots() {
		// The seat count is capped at 5, so a prefab with 6 pilot types gets 5 seats, and every
		// seat starts empty.
		pilotsI = new int[Mathf.Min(GetPrefab().GetComponent<PlaneBody>().pilotType.Length, 5)];
		for (int i = 0; i < pilotsI.Length; i++) {
			pilotsI[i] = -1;
		}
	}

	/// <summary>
	/// Returns false if any seat is empty, and true for an array with zero seats.
	/// </summary>
	public bool HasPilots() {
		if (pilotsI == null) {
			return false;
		}
		foreach (int pilot in pilotsI) {
			if (pilot < 0) {
				return false;
			}
		}
		return true;
	}

	public void InitHP() {
		HP = GetPrefab().GetComponent<Hull>().maxHP;
	}

	public void InitUpgrades() {
		upgrades = new int[(int)eUpgrade.num];
		for (int i = 0; i < upgrades.Length; i++) {
			upgrades[i] = 0;
		}
	}

	public int GetUpgrade(int i) {
		if (upgrades == null) {
			return 0;
		}
		// Once the array exists there is no range check, so an index outside eUpgrade.num throws.
		return upgrades[i];
	}

	public bool HasAnyUpgrade() {
		if (upgrades == null) {
			return false;
		}
		for (int i = 0; i < (int)eUpgrade.num; i++) {
			if (upgrades[i] > 0) {
				return true;
			}
		}
		return false;
	}

	public void AddUpgrade(int i) {
		if (upgrades == null) {
			// The array is created before the check, so the first AddUpgrade raises that level
			// from 0 to 1.
			InitUpgrades();
		}
		if (CanUpgrade(i)) {
			upgrades[i]++;
		}
	}

	public bool CanUpgrade(int i) {
		if (upgrades == null) {
			return true;
		}
		// Levels stop at 5.
		return upgrades[i] < 5;
	}

	public void SetPilot(int i, int p) {
		if (pilotsI == null) {
			InitPilots();
		}
		// An index outside the seats is ignored without error.
		if (i >= 0 && i < pilotsI.Length) {
			pilotsI[i] = p;
		}
	}

	public int GetPilotAtIndex(int i) {
		if (pilotsI == null) {
			return -1;
		}
		if (i < 0 || i >= pilotsI.Length) {
			return -1;
		}
		return pilotsI[i];
	}

	public string GetPlaneName() {
		return GetPrefab().GetComponent<PlaneBody>().GetPlaneName();
	}

	public bool HasPilot(int p) {
		if (pilotsI == null) {
			return false;
		}
		foreach (int pilot in pilotsI) {
			if (pilot == p) {
				return true;
			}
		}
		return false;
	}

	public int GetPilotIndex(int p) {
		if (pilotsI == null) {
			return -1;
		}
		for (int i = 0; i < pilotsI.Length; i++) {
			if (pilotsI[i] == p) {
				return i;
			}
		}
		return -1;
	}

	public void RemovePilot(int p) {
		if (pilotsI == null) {
			return;
		}
		// Only the first seat holding p is cleared.
		for (int i = 0; i < pilotsI.Length; i++) {
			if (pilotsI[i] == p) {
				pilotsI[i] = -1;
				break;
			}
		}
	}

	/// <summary>
	/// Example: with maxHP 200 and hp 150, percent is 75 and the state becomes damaged. At 90 or
	/// above the state is left unchanged.
	/// </summary>
	public void SetMissionHP(int hp) {
		HP = hp;
		int percent = HP * 100 / GetPrefab().GetComponent<Hull>().maxHP;
		if (percent < 90) {
			state = (int)ePlaneState.damaged;
		}
		// Range(0, 9) gives 0 to 8, so armor level 5 passes on 4 rolls in 9. The second roll, 0 to
		// 99, must exceed 75, which is 24 in 100. Default planes never lose a pilot.
		if (UnityEngine.Random.Range(0, 9) >= GetUpgrade((int)eUpgrade.armor) && UnityEngine.Random.Range(0, 100) > percent && !isDefaultPlane) {
			int seat = UnityEngine.Random.Range(0, pilotsI.Length);
			Pilot pilot = Player.GetPilot(pilotsI[seat]);
			if (pilot != null) {
				pilot.Hurt();
			}
			// The chosen seat is cleared even when it was already empty or no pilot was found.
			pilotsI[seat] = -1;
		}
	}

	public void FinishRepair() {
		HP = GetPrefab().GetComponent<Hull>().maxHP;
		state = (int)ePlaneState.stayInBase;
	}

	public int RepairCost() {
		int maxHP = GetPrefab().GetComponent<Hull>().maxHP;
		int cost = (maxHP - HP) * 3;
		// Example: a 50 HP deficit costs 150, skill level 4 leaves 80% for 120, and booster 2 cuts
		// that to 24.
		cost = (int)(cost * ((100 - Player.skills[(int)eSkills.repairCosts] * 5) / 100f));
		if (Premium.HasBooster(2)) {
			cost = (int)(cost * 0.2f);
		}
		return cost;
	}

	public float Damage() {
		int maxHP = GetPrefab().GetComponent<Hull>().maxHP;
		// Returns 0 at full HP and 1 at zero HP.
		return (maxHP - HP) * 1f / maxHP;
	}

	public int GetFuel() {
		return GetFuel(GetPrefab().GetComponent<PlaneBody>());
	}

	private int GetFuel(PlaneBody pb) {
		// Each enginePower level removes 5%, so level 5 leaves 75% of the loadout fuel, truncated
		// to an int.
		return (int)(pb.GetFuel(loadoutID) * (1f - GetUpgrade((int)eUpgrade.enginePower) * 0.05f));
	}

	public string GetSaveString() {
		string save = prefabID + "|";
		if (upgrades == null) {
			save += "0|";
		} else {
			save += "1|";
			for (int i = 0; i < (int)eUpgrade.num; i++) {
				save += upgrades[i] + "|";
			}
		}
		save += colorID + "|";
		if (colorSetup != null) {
			// The color save string must not contain '|' or equal "0", or loading misreads it.
			save += colorSetup.GetSaveString() + "|";
		} else {
			save += "0|";
		}
		save += state + "|";
		if (pilotsI == null) {
			// A null seat array is written as count 0, as is an empty one.
			save += "0|";
		} else {
			save += pilotsI.Length + "|";
			for (int j = 0; j < pilotsI.Length; j++) {
				save += pilotsI[j] + "|";
			}
		}
		save += HP + "|";
		save += loadoutID + "|";
		save += (fromIAP ? 1 : 0) + "|";
		return save + (isDefaultPlane ? 1 : 0) + "|";
	}

	public void LoadFromString(string s) {
		string[] parts = s.Split('|');
		prefabID = parts[0];
		int value = int.Parse(parts[1]);
		int index = 2;
		// The number of upgrade fields comes from eUpgrade.num, so changing that enum shifts every
		// later field in older saves.
		if (value > 0) {
			upgrades = new int[(int)eUpgrade.num];
			for (int i = 0; i < (int)eUpgrade.num; i++) {
				upgrades[i] = int.Parse(parts[index++]);
			}
		}
		colorID = int.Parse(parts[index++]);
		string colorSave = parts[index++];
		if (colorSave != "0") {
			colorSetup = new PlaneColorSetup();
			colorSetup.LoadFromString(colorSave);
		} else {
			colorSetup = null;
		}
		state = int.Parse(parts[index++]);
		value = int.Parse(parts[index++]);
		// A count of 0 leaves pilotsI as it was before loading.
		if (value > 0) {
			pilotsI = new int[value];
			for (int j = 0; j < value; j++) {
				pilotsI[j] = int.Parse(parts[index++]);
			}
		}
		HP = int.Parse(parts[index++]);
		loadoutID = int.Parse(parts[index++]);
		value = int.Parse(parts[index++]);
		fromIAP = value > 0;
		value = int.Parse(parts[index++]);
		isDefaultPlane = value > 0;
		// HP below max forces the damaged state whatever state was saved.
		if (IsDamaged()) {
			state = (int)ePlaneState.damaged;
		}
	}

	public bool IsDamaged() {
		return HP < GetPrefab().GetComponent<Hull>().maxHP;
	}
}
