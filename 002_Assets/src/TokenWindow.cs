using UnityEngine;

/// <summary>
/// Detail window for the token in Tokens.token. On enable, for a token marked used outside
/// video-reward info mode, it sends Click to the first button instead of printing. Click applies
/// the selected token, then saves the player.
/// </summary>
public class TokenWindow : MonoBehaviour {
	public Renderer icon;
	public TextMesh tm;
	public TextMesh tmD;
	public GameObject[] buttons;

	/// <summary>
	/// Cleared on disable, so the next opening shows the normal buttons.
	/// </summary>
	public static bool videoRewardInfo;

	public void OnEnable () {
		if(!videoRewardInfo && Premium.IsUsed((int)Tokens.token))
			buttons[0].SendMessage("Click");
		else Print();
	}
	
	public void OnDisable () {
		videoRewardInfo = false;
	}
	
	public void Print() {
		tm.text = Premium.GetTokenName((int)Tokens.token);
		tm.gameObject.SendMessage("TextChanged");
		tmD.text = Premium.GetTokenDescription((int)Tokens.token);
		tmD.gameObject.SendMessage("TextChanged");
		icon.material = Premium.GetTokenMaterial((int)Tokens.token);

		// The first button shows for tokens after _missionTokens in the mission window, and for
		// tokens before _currencyTokens in the base window.
		buttons[0].SetActive(!videoRewardInfo && (
			(Tokens.mission && Tokens.token > eToken._missionTokens) || 
			(!Tokens.mission && Tokens.token < eToken._currencyTokens)	));

		// MISSION
		buttons[1].SetActive(!videoRewardInfo && Tokens.mission);
		// BASE
		buttons[2].SetActive(!videoRewardInfo && !Tokens.mission);

		// Only the fourth button shows in video reward info mode.
		buttons[3].SetActive(videoRewardInfo);
	}
	
	public void Click () {
		switch (Tokens.token)
        {
            case eToken.healAll:
                // Heal and fix consume the token only when something was actually healed or
                // repaired.
                if(Player.HealAll())
				{
					Premium.RemoveToken(Tokens.token); 
                    MessageBox.ShowNurse(Trl.Get("t_NursePilotsHealed"));
                }
                else MessageBox.ShowNurse(Trl.Get("t_NurseNoWoundedPilots"));
                break;
			case eToken.fixAll:
                if (Player.FixAll())
                {
					Premium.RemoveToken(Tokens.token);
                    MessageBox.ShowMechanic(Trl.Get("t_MechanicAllPlanesRepaired"));
                }
                else MessageBox.ShowMechanic(Trl.Get("t_MechanicNoDamagedPlanesToRepair"));
                break;
			case eToken.doubleSilver:
				// Adding the current amount doubles it, so 120 silver becomes 240.
				Player.AddSilver(Player.GetSilver());
				Premium.RemoveToken(Tokens.token);
                break;
			case eToken.doubleFuel:
                // Fuel goes through AddFuelIfPossible, and the token is removed after that call
                // either way.
                Player.AddFuelIfPossible(Player.GetFuel());
				Premium.RemoveToken(Tokens.token);
                break;
			case eToken.doubleGold:
				Player.AddGold(Player.GetGold());
				Premium.RemoveToken(Tokens.token);
                break;
			case eToken.callBombers:
				// These tokens are not removed here. The flag becomes true when Premium.IsUsed
				// reports false, and false when it reports true.
				MissionGenerator.bombersAssist = !Premium.IsUsed((int)Tokens.token);
                break;
			case eToken.callFighters:
				MissionGenerator.fightersAssist = !Premium.IsUsed((int)Tokens.token);
                break;
            case eToken.usePlane1:
				MissionGenerator.usePlane1 = !Premium.IsUsed((int)Tokens.token);
                break;
            case eToken.usePlane2:
				MissionGenerator.usePlane2 = !Premium.IsUsed((int)Tokens.token);
                break;
            case eToken.usePlane3:
				MissionGenerator.usePlane3 = !Premium.IsUsed((int)Tokens.token);
                break;
            case eToken.usePlane4:
				MissionGenerator.usePlane4 = !Premium.IsUsed((int)Tokens.token);
                break;
        }				
		Player.Save();
	}
}
