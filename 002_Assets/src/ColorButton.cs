/*
 * One swatch in the paint menu, showing either a color or a decal texture. SetDecal with a
 * negative value shows the texture on the plane renderer with its background and stores the
 * absolute value. Click, unless the padlock is shown, sends the decal or color to the parent and
 * to ColorTypePick.
 */
using UnityEngine;

public class ColorButton : MonoBehaviour
{
	public Renderer colorR;
	public Renderer textureR;
	public Renderer decalR;
	public Renderer planeR;
	public GameObject planeBkg;
	public GameObject padlock;
	
	private Renderer color;
	private Color currColor;
	/// <summary>
	/// -10 marks a color swatch; Click treats any larger value as a decal.
	/// </summary>
	private int decal = -10;
	private string textureName = "";
	
	public void SetPaintColor(Color c)
	{
		color = colorR;
		color.enabled = true;

		currColor = c;
		color.material.color = c;
	}

	public void SetTextureName(string tn)
	{
		textureName = tn;
	}
	
	public void SetDecal(int d)
	{
		if(d<0)
		{
			color = planeR;
			d*=-1;
			
			planeBkg.GetComponent<Renderer>().enabled = true;
		}
		else
		{
			color = decalR;	
		}
		color.enabled = true;
		
		decal = d;
		// SetTextureName must run before this, since the loaded resource path is built from
		// textureName and the decal number.
		color.material.mainTexture = Resources.Load("PLANE_TEXTURES/"+textureName+decal) as Texture2D;
	}
	
	public void Locked(bool b)
	{
		padlock.SetActive(b);
	}
	
	public void Click()
	{
		if(padlock.activeSelf)return;
		
		if(decal>-10)
		{
			transform.parent.gameObject.SendMessage("SetDecal", decal);
			ColorTypePick.SetDecal(decal);
		}else
		{
			transform.parent.gameObject.SendMessage("PaintColor", currColor);
			ColorTypePick.SetColor(currColor);
		}
	}
}
