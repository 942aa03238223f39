using UnityEngine;

/// <summary>
/// Destroys its object when the check's state differs from notChecked.
/// </summary>
public class DeleteWhenCheck : MonoBehaviour {
	
	public eCheck check;
	public bool notChecked;
	
	// Use this for initialization
	public void Start ()
	{
		if(MUI_data.Get(check)!=notChecked)Destroy(gameObject);
	}
}
