using UnityEngine;

// Builds plane liveries: a copy of the plane material with the colours, camouflage shapes and decals of a
// PlaneColorSetup. Predefined setups (ChangeMaterial's colour ids) are PLANE_TEXTURES/ColorSetup_<id> prefabs
// holding a PlaneColorSetupGO; shapes and decals are PLANE_TEXTURES/Shape<id> and PLANE_TEXTURES/Decal<id>.
public static class AirplaneMaterialManager
{
	static string[] colorNames = new string[] { "_ColorA1", "_ColorA2", "_ColorA3", "_ColorB1", "_ColorB2", "_ColorB3" };
	static string[] decalNames = new string[] { "_Decal1", "_Decal2", "_Decal3", "_Decal4", "_Decal5", "_Decal6" };

	/// <summary>
	/// With no predefined setup, a warning is logged and the bare base copy is returned, still
	/// named Airplane_&lt;id&gt;.
	/// </summary>
	public static Material Generate(int colorId)
	{
		PlaneColorSetup s = GetSetupByID(colorId);
		if (s == null) Debug.LogWarning("AirplaneMaterialManager: no color setup " + colorId);
		Material m = GenerateS(s);
		m.name = "Airplane_" + colorId;
		return m;
	}

	public static Material GenerateS(PlaneColorSetup s)
	{
		Material baseMaterial = Resources.Load<Material>("PLANE_TEXTURES/Airplane");
		Material m;
		// A copy is made so per-plane colours never change the shared loaded asset. Without the
		// asset, a plain Diffuse material is used.
		if (baseMaterial != null) m = new Material(baseMaterial);
		else
		{
			Debug.LogError("AirplaneMaterialManager: missing PLANE_TEXTURES/Airplane");
			m = new Material(Shader.Find("Diffuse"));
		}
		m.name = "Airplane_custom";
		if (s == null) return m;

		int i = 0;
		// Colours and decals fill the slots in order. Entries past the sixth are ignored, and
		// missing ones keep the base material's value.
		if (s.colors != null)
			for (i = 0; i < s.colors.Length && i < colorNames.Length; i++)
				m.SetColor(colorNames[i], s.colors[i]);

		// Both shapes are always set; a missing Shape<id> resource sets the slot to null.
		m.SetTexture("_ShapeA", Resources.Load<Texture2D>("PLANE_TEXTURES/Shape" + s.texAid));
		m.SetTexture("_ShapeB", Resources.Load<Texture2D>("PLANE_TEXTURES/Shape" + s.texBid));

		if (s.decals != null)
			for (i = 0; i < s.decals.Length && i < decalNames.Length; i++)
				if (s.decals[i] != null)
					m.SetTexture(decalNames[i], Resources.Load<Texture2D>("PLANE_TEXTURES/Decal" + s.decals[i].id));
		return m;
	}

	// the predefined setup of a colour id, or null
	public static PlaneColorSetup GetSetupByID(int id)
	{
		GameObject go = Resources.Load("PLANE_TEXTURES/ColorSetup_" + id) as GameObject;
		if (go == null) return null;
		PlaneColorSetupGO sgo = go.GetComponent<PlaneColorSetupGO>();
		if (sgo == null) return null;
		return sgo.cSetup;
	}
}
