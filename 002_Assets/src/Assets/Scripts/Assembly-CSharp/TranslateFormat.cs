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
		TextMesh component = GetComponent<TextMesh>();
		if (component == null)
		{
			return;
		}
		if (oryginalText == string.Empty)
		{
			oryginalText = component.text;
		}
		component.text = Trl.GetFormat(oryginalText, param);
		component.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}

	public void TranslateFromStart()
	{
		TextMesh component = GetComponent<TextMesh>();
		oryginalText = component.text;
		Translate();
	}
}
