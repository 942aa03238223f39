using UnityEngine;
using System.Collections;

/// <summary>
/// Switches the scene between low and high graphics settings according to the resolution check.
/// Start waits sixteen frames before applying once, and Update then reapplies only when the check
/// changes.
/// </summary>
public class GraphicQuality : MonoBehaviour {

	bool lowRes;
	
	/// <summary>
	/// Static and assigned elsewhere; Change skips any that are null.
	/// </summary>
	public static GameObject forest;
	public static GameObject clouds;
	public static GameObject cirrus;
	
	bool ready;
	
	
	IEnumerator Start ()
	{
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		yield return null;
		Change();
		ready = true;
	}
	
	void Update () {
		if(!ready)return;
		if(lowRes != MUI_data.Get(eCheck.resolution))Change();
	}
	
	void Change()
	{
		lowRes = MUI_data.Get(eCheck.resolution);
		Weather.changeQuality = true;
		
		if(forest)forest.SetActive(!lowRes);
		if(clouds)clouds.SetActive(!lowRes);
		if(cirrus)cirrus.SetActive(!lowRes);
		
		if(lowRes)
		{
			// Low resolution caps shader LOD at 200 and scales L_O_D.mul to 0.8; otherwise 300 and
			// 1.0.
			Shader.globalMaximumLOD = 200;
			L_O_D.mul = 0.8f;
		}
		else
		{
			Shader.globalMaximumLOD = 300;
			L_O_D.mul = 1.0f;
		}
	}
}
