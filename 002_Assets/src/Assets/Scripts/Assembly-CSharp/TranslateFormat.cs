/*
 * Formats this object's TextMesh text through Trl.GetFormat, using its first-seen text as the key
 * and param as the argument, then sends TextChanged; TranslateFromStart recaptures the key from
 * the current text.
 */
using UnityEngine;

public class TranslateFormat : MonoBehaviour
{
	public string param = string.Empty;

	private string oryginalText = string.Empty;

	public void Start()
	{
		Translate();
	}

	public void Translate()
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		if (textMesh == null)
		{
			return;
		}
		if (oryginalText == string.Empty)
		{
			oryginalText = textMesh.text;
		}
		textMesh.text = Trl.GetFormat(oryginalText, param);
		textMesh.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}

	public void TranslateFromStart()
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		oryginalText = textMesh.text;
		Translate();
	}
}
