using UnityEngine;

// One task of a mission (a child of a MissionTemplate): what to destroy or protect, how many and in how many waves.
public class TaskTemplate : MonoBehaviour
{
	public eTask type = eTask.destroyEnemy;
	public eqType eType = eqType.fighter;
	public int num = 1;
	public int waves = 1;

	// received from MissionTemplate.LoadTasks: the first task's name also names the mission
	public void UpdateName()
	{
		gameObject.name = type + "_" + eType + "_" + num + "x" + waves;
	}

	public bool IsOffensive()
	{
		return type == eTask.destroyEnemy;
	}

	// the briefing line; units that come in waves show how many
	public string GetText()
	{
		string s = GetTaskText(type, eType);
		if (s == string.Empty) return string.Empty;

		bool units = (eType > eqType._____PLANES__ && eType < eqType._____VEHICLES__)
			|| (eType > eqType._____VEHICLES__ && eType < eqType.convoyAmmo)
			|| (eType > eqType._____SHIPS__ && eType < eqType._____STRUCTURES__);
		if (units && num * waves > 1)
			s += " x" + (num * waves);
		return s;
	}

	// column of the objective icon atlas (4 icons): 0 planes and baloons, 1 vehicles and trains, 2 ships, 3 structures
	public static float GetSymbol(eqType t)
	{
		if (t >= eqType._____STRUCTURES__) return 3f;
		if (t >= eqType._____SHIPS__) return 2f;
		if (t >= eqType._____VEHICLES__) return 1f;
		return 0f;
	}

	// objective text; tasks that only set the scene (ignoreEnemy, ignoreFriend) have none
	public static string GetTaskText(eTask task, eqType t)
	{
		switch (task)
		{
			case eTask.destroyEnemy:
				return Trl.Get("tTaskDestroy_" + t);
			case eTask.protectFriend:
				return Trl.Get("tTaskProtect_" + t);
		}
		return string.Empty;
	}
}
