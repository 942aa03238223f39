/*
 * Skill list button. On enable it hides the video icon, closes the buy window, shows the skill's
 * translated name and sets its alpha to 0.2 per level (level 3 gives 0.6). A click opens the buy
 * window for this skill with this icon.
 */
using UnityEngine;

public class SkillButton : MonoBehaviour
{
	public eSkills skill;
	public TextMesh tm;
	public SkillBuyWindow skillBuyWindow;
	public Renderer icon;

	public void OnEnable ()
    {
        Adunion4Unity.Instance.HiddenVideoIcon();
		Print();
		skillBuyWindow.gameObject.SetActive(false);
	}

	public void Print () 
    {
		Renderer r = GetComponent<Renderer>();
		Color c = r.material.GetColor("_Color");
		int skillLevel = Player.skills[(int)skill];
		c.a = skillLevel * 0.2f;
		r.material.SetColor("_Color", c);

		tm.text = Trl.Get("tSkillB_" + (int)skill);
		// Lets the text component react to the new string.
		tm.gameObject.SendMessage("TextChanged");
	}

	public void Click () 
    {
		skillBuyWindow.SetSkill(skill, icon.material);
	}
}
