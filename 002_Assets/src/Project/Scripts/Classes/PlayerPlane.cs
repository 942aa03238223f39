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

	public GameObject GetPrefab() {
		if (prefab == null) {
			prefab = Resources.Load("PLANES/" + prefabID) as GameObject;
		}
		return prefab;
	}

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
		pilotsI = new int[Mathf.Min(GetPrefab().GetComponent<PlaneBody>().pilotType.Length, 5)];
		for (int i = 0; i < pilotsI.Length; i++) {
			pilotsI[i] = -1;
		}
	}

	public bool HasPilots() {
		if (pilotsI == null) {
			return false;
		}
		int[] array = pilotsI;
		foreach (int num in array) {
			if (num < 0) {
				return false;
			}
		}
		return true;
	}

	public void InitHP() {
		HP = GetPrefab().GetComponent<Hull>().maxHP;
	}

	public void InitUpgrades() {
		upgrades = new int[6];
		for (int i = 0; i < upgrades.Length; i++) {
			upgrades[i] = 0;
		}
	}

	public int GetUpgrade(int i) {
		if (upgrades == null) {
			return 0;
		}
		return upgrades[i];
	}

	public bool HasAnyUpgrade() {
		if (upgrades == null) {
			return false;
		}
		for (int i = 0; i < 6; i++) {
			if (upgrades[i] > 0) {
				return true;
			}
		}
		return false;
	}

	public void AddUpgrade(int i) {
		if (upgrades == null) {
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
		return upgrades[i] < 5;
	}

	public void SetPilot(int i, int p) {
		if (pilotsI == null) {
			InitPilots();
		}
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
		int[] array = pilotsI;
		foreach (int num in array) {
			if (num == p) {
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
		for (int i = 0; i < pilotsI.Length; i++) {
			if (pilotsI[i] == p) {
				pilotsI[i] = -1;
				break;
			}
		}
	}

	public void SetMissionHP(int hp) {
		HP = hp;
		int num = HP * 100 / GetPrefab().GetComponent<Hull>().maxHP;
		if (num < 90) {
			state = 2;
		}
		if (UnityEngine.Random.Range(0, 9) >= GetUpgrade(3) && UnityEngine.Random.Range(0, 100) > num && !isDefaultPlane) {
			int num2 = UnityEngine.Random.Range(0, pilotsI.Length);
			Pilot pilot = Player.GetPilot(pilotsI[num2]);
			if (pilot != null) {
				pilot.Hurt();
			}
			pilotsI[num2] = -1;
		}
	}

	public void FinishRepair() {
		HP = GetPrefab().GetComponent<Hull>().maxHP;
		state = 0;
	}

	public int RepairCost() {
		int maxHP = GetPrefab().GetComponent<Hull>().maxHP;
		int num = (maxHP - HP) * 3;
		num = (int)((float)num * ((float)(100 - Player.skills[1] * 5) / 100f));
		if (Premium.HasBooster(2)) {
			num = (int)((float)num * 0.2f);
		}
		return num;
	}

	public float Damage() {
		int maxHP = GetPrefab().GetComponent<Hull>().maxHP;
		return (float)(maxHP - HP) * 1f / (float)maxHP;
	}

	public int GetFuel() {
		return GetFuel(GetPrefab().GetComponent<PlaneBody>());
	}

	private int GetFuel(PlaneBody pb) {
		return (int)((float)pb.GetFuel(loadoutID) * (1f - (float)GetUpgrade(0) * 0.05f));
	}

	public string GetSaveString() {
		string text = prefabID + "|";
		if (upgrades == null) {
			text += "0|";
		} else {
			text += "1|";
			for (int i = 0; i < 6; i++) {
				text = text + upgrades[i] + "|";
			}
		}
		text = text + colorID + "|";
		if (colorSetup != null) {
			text = text + colorSetup.GetSaveString() + "|";
		} else {
			text += "0|";
		}
		text = text + state + "|";
		if (pilotsI == null) {
			text += "0|";
		} else {
			text = text + pilotsI.Length + "|";
			for (int j = 0; j < pilotsI.Length; j++) {
				text = text + pilotsI[j] + "|";
			}
		}
		text = text + HP + "|";
		text = text + loadoutID + "|";
		text = text + ((!fromIAP) ? 0 : 1) + "|";
		return text + ((!isDefaultPlane) ? 0 : 1) + "|";
	}

	public void LoadFromString(string s) {
		string[] array = s.Split('|');
		prefabID = array[0];
		int num = int.Parse(array[1]);
		int num2 = 2;
		if (num > 0) {
			upgrades = new int[6];
			for (int i = 0; i < 6; i++) {
				upgrades[i] = int.Parse(array[num2++]);
			}
		}
		colorID = int.Parse(array[num2++]);
		string text = array[num2++];
		if (text != "0") {
			colorSetup = new PlaneColorSetup();
			colorSetup.LoadFromString(text);
		} else {
			colorSetup = null;
		}
		state = int.Parse(array[num2++]);
		num = int.Parse(array[num2++]);
		if (num > 0) {
			pilotsI = new int[num];
			for (int j = 0; j < num; j++) {
				pilotsI[j] = int.Parse(array[num2++]);
			}
		}
		HP = int.Parse(array[num2++]);
		loadoutID = int.Parse(array[num2++]);
		num = int.Parse(array[num2++]);
		fromIAP = num > 0;
		num = int.Parse(array[num2++]);
		isDefaultPlane = num > 0;
		if (IsDamaged()) {
			state = 2;
		}
	}

	public bool IsDamaged() {
		return HP < GetPrefab().GetComponent<Hull>().maxHP;
	}
}
