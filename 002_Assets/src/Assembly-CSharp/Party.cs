using UnityEngine;

/// <summary>
/// Empty behaviour: Start and Update do nothing.
/// </summary>
public class Party : MonoBehaviour {

	// Use this for initialization
	public void Start () {
		
	
	}
	
	// Update is called once per frame
	public void Update () 
    {
        
	}
}
