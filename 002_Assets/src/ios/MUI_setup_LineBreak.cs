using UnityEngine;

// Joins the lines of its TextMesh into one, except for languages that break lines themselves (zh, ko)
public class MUI_setup_LineBreak : MonoBehaviour
{
	public static bool dontRemoveLineBreaks;

	public void Start()
	{
		TextChanged();
	}

	public void TextChanged()
	{
		TextMesh tm = GetComponent<TextMesh>();
		if (tm != null && !dontRemoveLineBreaks)
			tm.text = tm.text.Replace('\n', ' ');
	}
}
