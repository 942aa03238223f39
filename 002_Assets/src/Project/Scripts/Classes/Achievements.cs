using UnityEngine;

// The player's achievement progress (all nations together), one counter per eAchievementType,
// kept in PlayerPrefs under "Achievement_<type>".
public static class Achievements {
	static int[] progress;

	// a nation was chosen: the progress is read and what the nation's profile already has is counted
	public static void Init_FromInitNationOnClick() {
		Load();
		CountProfile();
		Save();
	}

	public static void EndMission(bool solo) {
		if (progress == null) {
			Load();
		}
		progress[(int)eAchievementType.finishMissions]++;
		if (solo) {
			progress[(int)eAchievementType.finishSoloMissions]++;
		}
		CountProfile();
		Save();
	}

	// counters that follow the profile keep the best value any nation reached
	static void CountProfile() {
		SetAtLeast(eAchievementType.skills, Player.GetAllSkillsCount());
		SetAtLeast(eAchievementType.planes, Player.GetPlanesCount());
		SetAtLeast(eAchievementType.baloons, Player.structures[(int)eBuilding.baloon]);
		SetAtLeast(eAchievementType.AA, Player.structures[(int)eBuilding.aa]);
	}

	static void SetAtLeast(eAchievementType type, int value) {
		if (progress[(int)type] < value) {
			progress[(int)type] = value;
		}
	}

	static void Load() {
		progress = new int[(int)eAchievementType.num];
		for (int i = 1; i < progress.Length; i++) {
			progress[i] = PlayerPrefs.GetInt("Achievement_" + (eAchievementType)i, 0);
		}
	}

	static void Save() {
		for (int i = 1; i < progress.Length; i++) {
			PlayerPrefs.SetInt("Achievement_" + (eAchievementType)i, progress[i]);
		}
		PlayerPrefs.Save();
		Debug.Log("Achievements: " + progress[(int)eAchievementType.finishMissions] + " missions, " + progress[(int)eAchievementType.finishSoloMissions] + " solo");
	}
}
