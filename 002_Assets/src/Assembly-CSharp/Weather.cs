using UnityEngine;

// Sits on the scene's sun (directional light): the sun's direction and colour, cloud cover and the ground shadow smear
public class Weather : MonoBehaviour
{
	public static Transform sun;
	public static Color sunColor = Color.white;
	public static Vector2 lightmapSunDir = new Vector2(1f, 1f);
	public static int clouds;
	public static bool changeQuality;

	public void Awake()
	{
		sun = transform;
		Light l = GetComponent<Light>();
		if (l != null)
			sunColor = l.color * l.intensity;
		// shadows fall away from the sun, longer when it is low
		Vector3 f = transform.forward;
		float len = 1f / Mathf.Max(0.2f, -f.y);
		lightmapSunDir = new Vector2(f.x, f.z) * len;
		bool cloudy = MissionGenerator.weather == eWeather.morningCloudy || MissionGenerator.weather == eWeather.noonCloudy || MissionGenerator.weather == eWeather.sunSetCloudy;
		clouds = cloudy ? 60 : 10;
	}

	public static void SetDesert()
	{
		clouds = 0;
		sunColor = new Color(1f, 0.9f, 0.7f, 1f);
	}
}
