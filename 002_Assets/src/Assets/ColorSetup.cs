using UnityEngine;

// The colour setup of a mission's area (MissionGenerator.GetColorSetup: 0 none, 1 England, 2 Europe,
// 3 Pacific, 4 Winter, 5 Africa), given to the shaders as "_ColorSetup". Testers can switch it off.
public static class ColorSetup
{
	static int current;

	public static void Set(int id)
	{
		if (TestingHelper.instance != null && TestingHelper.instance.dontUseColorSetup)
			id = 0;
		current = id;
		Shader.SetGlobalFloat("_ColorSetup", id);
		Debug.Log("ColorSetup.Set " + id);
	}

	public static string GetResolutionText()
	{
		return Screen.width + "x" + Screen.height + " " + (current > 0 ? "color setup " + current : "no color setup");
	}
}
