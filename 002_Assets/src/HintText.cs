using UnityEngine;

/// <summary>
/// Shows the current fade hint, picking a new one on enable when changeOnEnable is set.
/// </summary>
public class HintText : MonoBehaviour {

	public bool changeOnEnable = false;
	
	public void Awake()
	{
		GetComponent<TextMesh>().text = Fade.text;
	}
	
	public void OnEnable()
	{
		if(!changeOnEnable)return;
		
		Fade.ChangeHint();
		GetComponent<TextMesh>().text = Fade.text;
		gameObject.SendMessage("TextChanged");
	}
}
