/// <summary>
/// Spawns a radar symbol as a child of a tracked transform and sets its color, type and objective
/// flag through SendMessage. Colors are picked by party index, shifted by 4 for objectives, and the
/// player's own plane is recolored with entry 0. A static switch, set by the last Awake, disables
/// all additions.
/// </summary>
public class Radar : UnityEngine.MonoBehaviour
{
	public static UnityEngine.GameObject prefab;
	public bool on;

	public static UnityEngine.Color[] c = new UnityEngine.Color[] { new UnityEngine.Color(0.2f, 0.4f, 1f, 0f), new UnityEngine.Color(0.1f, 0.6f, 0.1f, 0f), new UnityEngine.Color(0.6f, 0.15f, 0.15f, 0f), new UnityEngine.Color(0.1f, 0.1f, 0.1f, 0f), UnityEngine.Color.white, new UnityEngine.Color(0.2f, 0.6f, 1f, 0f), new UnityEngine.Color(1f, 0.6f, 0f, 0f), new UnityEngine.Color(0.1f, 0.1f, 0.1f, 0f) };
	private static bool radarOff = false;

	public void Awake()
	{
		radarOff = !on;
	}

	public static void Add(UnityEngine.Transform t, eParty party, eRadarType type, bool isObjective)
	{
		// Parties below 1 get no symbol; party 2 as an objective uses color 6.
		if (radarOff || (int)party < 1) {
			return;
		}
		if (prefab == null) {
			prefab = (UnityEngine.GameObject)UnityEngine.Resources.Load("RadarSymbol");
		}
		UnityEngine.GameObject symbol = UnityEngine.Object.Instantiate<UnityEngine.GameObject>(prefab, t.position, UnityEngine.Quaternion.identity);
		symbol.transform.parent = t;
		int colorIndex = (int)party;
		if (isObjective) {
			colorIndex += 4;
		}
		symbol.SendMessage("SetColor", c[colorIndex]);
		if (PlaneSteering.IsPlayer(t.GetComponent<Hull>())) {
			symbol.SendMessage("SetColor", c[0]);
		}
		symbol.SendMessage("SetType", type);
		symbol.SendMessage("SetObjective", isObjective);
	}
}
