/*
 * Replaces a TextMesh's text with its Trl.Get translation on Start. The first text seen is
 * remembered as the source, so later calls translate that source again rather than the translated
 * output, and "TextChanged" is sent to the object afterwards.
 */
using UnityEngine;

public class Translate : MonoBehaviour
{
	private string oryginalText = string.Empty;

    // ********************************************************
    public void Start()
    {
    	TranslateText();
    }

    // ********************************************************
    public void TranslateText()
    {
		TextMesh guiText = GetComponent<TextMesh>();
		if (!guiText)
			return;
			
    	// only first time
    	if (oryginalText == string.Empty)
    		oryginalText = guiText.text;

    	guiText.text = Trl.Get( oryginalText );

    	gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
    }

    // ********************************************************
    public void TranslateFromStart()
    {		
    	TextMesh guiText = GetComponent<TextMesh>();
    	oryginalText = guiText.text;
    	TranslateText();
    }
}
