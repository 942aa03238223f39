using UnityEngine;

/// <summary>
/// Combines colors and colorsB into one list in Awake and serves it through static getters.
/// </summary>
public class ColorsList : MonoBehaviour {

	public Color[] colors;
	public Color[] colorsB;
	
	public static int res = 512;

	public static ColorsList instance;
	Color[] fullList;
	
	// Use this for initialization
	public void Awake () {
		instance = this;
		// fullList holds colors first, then colorsB, in order.
		fullList = new Color[colors.Length + colorsB.Length];
		int i=0;
		for(i=0;i<colors.Length;i++)fullList[i] = colors[i];
		for(i=0;i<colorsB.Length;i++)fullList[i+colors.Length] = colorsB[i];
	}
	
	public void OnEnable()
	{
		res = 512;
	}
	public void OnDisable()
	{
		res = 512;
	}
	
	/// <summary>
	/// GetListA and GetListB both return this same combined array, and Awake must have run.
	/// </summary>
	public static Color[] GetListA()
	{
		return instance.fullList;
	}
	
	public static Color[] GetListB()
	{
		return instance.fullList;
	}
}
