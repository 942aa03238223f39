using UnityEngine;

// Gives a TextMesh a shadow: a child TextMesh with the same text, font and layout, in the shadow colour, a bit
// offset and behind. "TextChanged" (sent after every change of the text) copies the text again.
public class MUI_CreateTextShadow : MonoBehaviour
{
	const string shadowName = "TextShadow";

	public Color shadowColor = new Color(0f, 0f, 0f, 0.5f);
	public Vector3 shadowOffset = new Vector3(0.04f, -0.04f, 0.01f);

	TextMesh shadow;

	void Start()
	{
		TextChanged();
	}

	public void TextChanged()
	{
		TextMesh tm = GetComponent<TextMesh>();
		if (tm == null)
			return;
		if (shadow == null)
			shadow = FindOrCreateShadow();
		shadow.text = tm.text;
		shadow.font = tm.font;
		shadow.fontSize = tm.fontSize;
		shadow.fontStyle = tm.fontStyle;
		shadow.characterSize = tm.characterSize;
		shadow.lineSpacing = tm.lineSpacing;
		shadow.anchor = tm.anchor;
		shadow.alignment = tm.alignment;
		shadow.tabSize = tm.tabSize;
		shadow.richText = tm.richText;
		Color c = shadowColor;
		c.a *= tm.color.a;
		shadow.color = c;
		shadow.transform.localPosition = shadowOffset;
		shadow.gameObject.layer = gameObject.layer;
		Renderer r = GetComponent<Renderer>();
		if (r != null)
		{
			Renderer sr = shadow.GetComponent<Renderer>();
			if (sr == null)
				sr = shadow.gameObject.AddComponent<MeshRenderer>();
			sr.sharedMaterial = r.sharedMaterial;
			sr.enabled = r.enabled;
		}
	}

	TextMesh FindOrCreateShadow()
	{
		Transform t = transform.Find(shadowName);
		if (t != null && t.GetComponent<TextMesh>() != null)
			return t.GetComponent<TextMesh>();
		GameObject go = new GameObject(shadowName);
		go.transform.SetParent(transform, false);
		go.transform.localPosition = shadowOffset;
		go.transform.localRotation = Quaternion.identity;
		go.transform.localScale = Vector3.one;
		return go.AddComponent<TextMesh>();
	}
}
