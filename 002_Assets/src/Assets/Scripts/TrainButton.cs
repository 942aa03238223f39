/*
 * Drives one pilot-skill training button for the static pilot that all such buttons share. Print
 * shows the skill's level as the button's opacity, its translated name and description, a
 * level-based percentage and the silver price from Price. Click checks the cap and the player's
 * silver, then spends the silver, raises the skill, redraws and saves. While the button is
 * enabled, a rewarded-video icon is shown, and its callback raises all four skills at once.
 */
using UnityEngine;

public class TrainButton : MonoBehaviour 
{
	public ePilotSkill	skill;
	public TextMesh		tn;
	public TextMesh		tm;
	public TextMesh		tmD;
	public TextMesh		tmP;
	public static Pilot	pilot;
	public void OnEnable ()
	{
		Debug.Log("+++ TrainButton.OnEnable()");
		Print();
		AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.Train);
		// When the ad reward fires, AddSkill is called for skill indices 0 to 3, then this button
		// is redrawn and the player is saved.
		AdVedioCallBack.Instance.SetCallback(delegate()
		{
			string title = "All level up!";
			Adunion4Unity.Instance.Toast(title);
			pilot.AddSkill(0);
			pilot.AddSkill(1);
			pilot.AddSkill(2);
			pilot.AddSkill(3);
			Print();
			Radio.Message(eRadio.pilotTrained);
			Player.Save();
		});
	}
	public void Print()
	{
		if( tn != null )
			tn.text = pilot.GetName();
		int skillIndex = (int)skill;
		Renderer r = GetComponent<Renderer>();
		Color c = r.material.GetColor("_Color");
		int value = pilot.skills[(int)skill];
		// Each level adds 0.2 alpha, so level 5 is fully opaque.
		c.a = value * 0.2f;
		r.material.SetColor("_Color", c );
		tm.text = Trl.Get("tSkill_" + skillIndex  );
		tmD.text = Trl.Get("tSkill_" + skillIndex  + "_D") + " ";
		int price = Price();
		tmP.transform.parent.gameObject.SetActive( price > 0 );
		tmP.text = "" + price;
		switch( skill )
		{
		case ePilotSkill.fighterPilot:
			// For example, fighterPilot at level 3 shows 10 + 3*15 = 55%, and level 0 shows 0%.
			int percent =  value <= 0 ? 0 : 10 +  value * 15;
			tmD.text += percent + "%";
			break;
		case ePilotSkill.bomberPilot:
			percent = value * 14;
			tmD.text += percent + "%";
			break;
		case ePilotSkill.gunner:
			percent =  value <= 0 ? 0 : 20 +  value * 13;
			tmD.text += percent + "%";
			break;
		case ePilotSkill.bombardier:
			percent =  value <= 0 ? 0 : 7 +  value * 12;
			tmD.text += percent + "%";
			break;
		}
		tm.gameObject.SendMessage("TextChanged");		
		tmD.gameObject.SendMessage("TextChanged");		
	}
	
	public void Click()
	{
		if( pilot.skills[(int)skill] > 4 )
		{
			return ;
		}
		int price = Price();
		// On the pilotSkills2 tutorial step, a missing price is granted first, so the purchase
		// goes through and silver ends unchanged.
		if( Player.GetSilver() < price  && Tutorial.GetStep() == (int)eTutorial.pilotSkills2 )
		{
			Player.AddSilver(price);
		}		
		if( Player.GetSilver() < price )
		{
			Radio.MessageBase( "NoSilver" );
			MessageBox.Show( Trl.Get("t_NoSilver") );
			return;
		}
		Player.AddSilver( -price );
		pilot.skills[(int)skill] ++;
		Print();
		Radio.Message( eRadio.pilotTrained );
		Player.Save();
	}
	public int Price()
	{
		if( pilot.skills[(int)skill] > 4 )
			return 0;
		int value;
		if( pilot.skills[(int)skill] < 1 )
			value = 200;
		else
			value = 20 +  pilot.skills[(int)skill] * 20 ;
		
		// Base price is 200 at level 0, otherwise 20 + level*20, and trainingCosts removes 5% per
		// level. For example, level 2 gives 60, trainingCosts 2 gives 54, and the booster gives
		// 27.
		value = (int)(value * ( (100 - ( Player.skills[(int)eSkills.trainingCosts] * 5 ) ) /100f ));
		
		if(Premium.HasBooster(4))
		{
			value = (int)(value * 0.5f);
		}
		return value;
	}
	
	public void OnDisable()
	{
		Debug.Log("+++ TrainButton.OnDisable()");
		Adunion4Unity.Instance.HiddenVideoIcon();
	}
}
