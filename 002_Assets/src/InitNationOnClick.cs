using UnityEngine;

/// <summary>
/// Sets the player's nation on click, then runs the achievement setup.
/// </summary>
public class InitNationOnClick : MonoBehaviour {

	public eNation nation;
	
	public void Click()
	{
		Player.SetNation((int)nation);
		Achievements.Init_FromInitNationOnClick();
	}
}
