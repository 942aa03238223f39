/*
 * Shows a skill's level, name, description and reputation price. The skill can be raised three
 * ways: by paying experience in Click, by spending a learn-skill token in LearnByToken, or through
 * the ad callback registered in SetSkill. Each way adds the skill, reprints, regenerates and
 * reprints mission rewards, notifies Premium and saves the player. A level above 4 counts as
 * maxed: the price is 0 and every upgrade path stops early.
 */
using UnityEngine;

public class SkillBuyWindow : MonoBehaviour
{
	public eSkills skill;
	public Renderer icon;
	public Renderer progress;
	public TextMesh tm;
	public TextMesh tmD;
	public TextMesh tmP;
	public GameObject tokenButton;

	public void OnEnable()
    {
        AdVedioCallBack.Instance.ShowDelayFullScreen("14");
		Print();
        Debug.Log("+++ SkillBuyWindow.OnEnable");
    }

	public void Print()
    {
		// The token button shows only while a learn-skill token is held, which is what makes
		// LearnByToken reachable from it.
		tokenButton.SetActive(Premium.HasToken(eToken.learnSkill));
		int i = (int)skill;
		Color c = progress.material.GetColor("_Color");
		int skillLevel = Player.skills[(int)skill];
		c.a = skillLevel * 0.2f;
		progress.material.SetColor("_Color", c);

		tm.text = Trl.Get("tSkillB_" + i);

		string trlString = "tSkillB_" + i + "_D";
		// Paid builds use a _paid description only when that key exists.
		if (Platform.paidGame && Trl.Has(trlString + "_paid"))
            trlString += "_paid";            

        tmD.text = Trl.Get(trlString) + " ";

		int price = Price();
		// The price panel is hidden when the price is 0, which happens only at max level.
		tmP.transform.parent.gameObject.SetActive(price > 0);
		tmP.text = "" + price;
		tmD.gameObject.SendMessage("TextChanged");
	}

	public void SetSkill (eSkills s, Material m)
    {
		skill = s;
		icon.material = m;
		gameObject.SetActive(true);
		Print();

        
        Debug.Log("+++ SkillBuyWindow.SetSkill : ");
		AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.bothAdds);
        // The callback reads the skill field when it runs, so it upgrades whatever skill the
        // window shows at that moment.
        AdVedioCallBack.Instance.SetCallback(() =>
        {
            string msg;
            if (Player.skills[(int)skill] > 4)
            {
                msg = "Level Max!";
                Adunion4Unity.Instance.Toast(msg);
                return;
            }
            msg = "Level up!";
            Adunion4Unity.Instance.Toast(msg);

            Player.AddSkill(skill);
            Print();
            MissionGenerator.ReGenerateReward();
            MissionGenerator.PrintS();
            
            Premium.LearnSkill();

            Player.Save();
        });
	}

	public void Click ()
    {
        if (Player.skills[(int)skill] > 4)
            return;

		int price = Price();
        // If experience is below the price, a radio message and a not-enough-reputation box appear
        // and nothing changes.
        if (Player.GetExp() < price)
        {
            Radio.MessageBase("NotEnoughReputation");
            MessageBox.Show(Trl.Get("t_NotEnoughReputation"));
            return;
        }
        Player.AddExp(-price);
		Player.AddSkill(skill);
		Print();
		MissionGenerator.ReGenerateReward();
		MissionGenerator.PrintS();

		Premium.LearnSkill();

		Player.Save();
	}

	public void LearnByToken ()
    {
        if (Player.skills[(int)skill] > 4)
            return;
		Premium.RemoveToken(eToken.learnSkill);
		Player.AddSkill(skill);
		Print();
		MissionGenerator.ReGenerateReward();
		MissionGenerator.PrintS();

		Premium.LearnSkill();

		Player.Save();
	}

	public int Price ()
    {
        if (Player.skills[(int)skill] > 4)
            return 0;

		float premiumDiscount = 1.0f;
		if (Premium.HasBooster(eBooster.skillDiscount))
			premiumDiscount = 0.5f;

		// The price is 10 plus 10 per current level, with the per-level part halved by the
		// discount booster. Level 2 costs 30, or 20 with the booster, and the int cast truncates.
		return (int)(10 + Player.skills[(int)skill] * 10 * premiumDiscount);
	}

	public void OnDisable ()
    {
		Debug.Log("+++ SkillBuyWindow.OnDisable");
		Adunion4Unity.Instance.HiddenVideoIcon();
	}
}
