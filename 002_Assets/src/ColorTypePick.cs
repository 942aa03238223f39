using UnityEngine;

/// <summary>
/// Shows the current color of one color slot of the player's plane and tracks the last clicked
/// slot.
/// </summary>
public class ColorTypePick : MonoBehaviour {

	public eColorSetup type;
	public Renderer color;
	
	/// <summary>
	/// Set by Click; the static SetColor needs a Click to have run first.
	/// </summary>
	public static ColorTypePick instance;
	
	public void OnEnable()
	{
		SetColor();
	}
	
	public void Click()
	{
		PaintDecalList.SetID((int)type);
		instance = this;
	}
	
	public void SetColor()
	{
		// Slots from shapeA on have no color swatch to show.
		if(type>=eColorSetup.shapeA)return;
		
		// A custom setup wins; otherwise the colors come from the setup matching colorID, and
		// nothing changes if there is none.
		if(PlayerPlanes.playerPlane.colorSetup!=null)
		{
			Color c = PlayerPlanes.playerPlane.colorSetup.colors[(int)type];
			color.material.color = c;
		}
		else
		{
			PlaneColorSetup p = AirplaneMaterialManager.GetSetupByID(PlayerPlanes.playerPlane.colorID);
			if(p!=null)
			{
				Color c = p.colors[(int)type];
				color.material.color = c;
			}
		}
	}
	
	public static void SetDecal(int decal)
	{
	}
	
	public static void SetColor(Color c)
	{
		instance.color.material.color = c;
	}
}
