using UnityEngine;

/// <summary>
/// Keeps its object only if the player's nation is in nations; otherwise destroys it.
/// </summary>
public class DeleteIfNotNations : MonoBehaviour {

	public eNation[] nations;
	
	// Use this for initialization
	public void Start () {
		foreach(eNation n in nations)
		if(Player.GetNation()==(int)n)
		{
			GameObject.Destroy(this);
			return;
		}
		GameObject.Destroy(gameObject);
	}
	

}
