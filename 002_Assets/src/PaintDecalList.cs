using UnityEngine;

// Parent of the colour editor's ColorButtons: a click paints the selected slot (eColorSetup, chosen with
// ColorTypePick) of the current plane's own PlaneColorSetup, shows it on the hangar plane and saves.
public class PaintDecalList : MonoBehaviour
{
	/// <summary>
	/// The selected slot as an eColorSetup value, shared by every list; SetID rebuilds the list now
	/// shown.
	/// </summary>
	static int id = 0;
	static PaintDecalList shown;

	public GameObject colorButton;
	public int shapesCount;
	public int decalsCount;
	private GameObject[] buttons;

	public static void SetID(int i)
	{
		id = i;
		if (shown != null) shown.OnEnable();
	}

	// the palette is built afresh from its button template: the slot's colours (ColorsList A or B),
	// or its shapes or decals by number
	void OnEnable()
	{
		shown = this;
		if (buttons != null)
		{
			foreach (GameObject button in buttons)
			{
				if (button != null) Destroy(button);
			}
		}
		Color[] list = id < (int)eColorSetup.colorB1 ? ColorsList.GetListA() : ColorsList.GetListB();
		// Colour slots (before shapeA) get one button per palette colour, shape slots get
		// shapesCount, decal slots get decalsCount.
		buttons = new GameObject[id < (int)eColorSetup.shapeA ? list.Length : id < (int)eColorSetup.decal1 ? shapesCount : decalsCount];

		// The template is active only while cloning, so the copies start active and it stays
		// hidden.
		colorButton.SetActive(true);
		for (int i = 0; i < buttons.Length; i++)
		{
			// Six buttons per row, 1.2 scaled units apart; e.g. i = 7 is column 1 of the second
			// row.
			buttons[i] = Instantiate(colorButton, colorButton.transform.position + new Vector3(i % 6, -(i / 6), 0)*1.2f*MUI_data.scale,
			                         colorButton.transform.rotation);
			// Reparenting keeps the world scale, so the clone's local scale is put back
			// afterwards.
			Vector3 scale = buttons[i].transform.localScale;
			buttons[i].transform.parent = colorButton.transform.parent;
			buttons[i].transform.localScale = scale;
			ColorButton b = buttons[i].GetComponent<ColorButton>();
			if (id < (int)eColorSetup.shapeA)
			{
				b.SetPaintColor(list[i]);
			}
			else
			{
				b.SetTextureName(id < (int)eColorSetup.decal1 ? "Shape" : "Decal");
				// Shape ids are passed negated, decal ids as they are.
				b.SetDecal(id < (int)eColorSetup.decal1 ? -i : i);
			}
		}
		colorButton.SetActive(false);
	}

	public void SetDecal(int decal)
	{
		PlaneColorSetup s = GetPlaneSetup();
		if (s == null) return;

		if (id == (int)eColorSetup.shapeA) s.texAid = decal;
		else if (id == (int)eColorSetup.shapeB) s.texBid = decal;
		else if (id >= (int)eColorSetup.decal1)
		{
			int d = id - (int)eColorSetup.decal1;
			if (s.decals == null || d >= s.decals.Length) return;
			if (s.decals[d] == null) s.decals[d] = new Decal();
			s.decals[d].id = decal;
		}
		else return;

		Apply(s);
	}

	public void PaintColor(Color c)
	{
		if (id >= (int)eColorSetup.shapeA) return;
		PlaneColorSetup s = GetPlaneSetup();
		if (s == null || s.colors == null || id >= s.colors.Length) return;

		s.colors[id] = c;
		Apply(s);
	}

	// the plane's own setup; the first time, a copy of its colour scheme
	PlaneColorSetup GetPlaneSetup()
	{
		PlayerPlane pp = PlayerPlanes.playerPlane;
		if (pp == null) return null;
		if (pp.colorSetup != null) return pp.colorSetup;

		PlaneColorSetup s = new PlaneColorSetup();
		PlaneColorSetup scheme = AirplaneMaterialManager.GetSetupByID(pp.colorID);
		if (scheme != null && scheme.decals != null && scheme.colors != null)
		{
			s.CopyFrom(scheme);
		}
		else
		{
			// Fallback when the scheme is missing or incomplete: six blank decals and six white
			// colours.
			int i = 6;
			s.decals = new Decal[i];
			while (i-- > 0) s.decals[i] = new Decal();
			i = 6;
			s.colors = new Color[i];
			while (i-- > 0) s.colors[i] = Color.white;
		}
		pp.colorSetup = s;
		return s;
	}

	void Apply(PlaneColorSetup s)
	{
		// playerPlane is set here, because GetPlaneSetup returns a setup only when it is.
		PlayerPlanes.playerPlane.colorID = -1;
		if (PlayerPlanes.currentPlane != null)
			PlayerPlanes.currentPlane.SendMessage("SetColorSetup", s);
		Player.Save();
	}
}
