using UnityEngine;
using System.Collections.Generic;

// Testers' switches (settings window test buttons): FPS counter, immortality, colour setup off, hidden UI and
// object icons, and killing enemies in a mission. Tester accounts are the cloud-save e-mails listed here.
public class TestingHelper : MonoBehaviour
{
	public static TestingHelper instance;

	public bool showFPS;
	public bool immortal;
	public bool dontUseColorSetup;
	public bool hideUI;
	public bool hideObjectsIcons;
	public string[] testerAccounts = new string[0];

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public bool IsUIHidden()
	{
		return hideUI;
	}

	public bool AreObjectsIconsHidden()
	{
		return hideObjectsIcons;
	}

	public static bool IsTesterAccountLoggedIn()
	{
		if (instance == null || !CloudSave_UserSession.IsLoggedIn())
			return false;
		string email = CloudSave_UserSession.logged_email;
		if (string.IsNullOrEmpty(email))
			return false;
		for (int i = 0; i < instance.testerAccounts.Length; i++)
		{
			if (string.Equals(instance.testerAccounts[i], email, System.StringComparison.OrdinalIgnoreCase))
				return true;
		}
		return false;
	}

	// Destroys the living enemy hulls of the mission: those on the ground/sea and/or in the air; mission task
	// objectives always, the other enemies only with nonObjectives.
	public static void KillEnemies(bool ground, bool nonObjectives, bool air)
	{
		if (HullManager.data == null)
			return;
		List<Hull> targets = new List<Hull>();
		for (int i = 0; i < HullManager.num; i++)
		{
			Hull h = HullManager.data[i];
			if (h == null || h.party != eParty.enemy || !h.IsAlive())
				continue;
			if (!h.isObjective && !nonObjectives)
				continue;
			if (h.IsOnGround() ? !ground : !air)
				continue;
			targets.Add(h);
		}
		Debug.Log("TestingHelper.KillEnemies: " + targets.Count);
		for (int i = 0; i < targets.Count; i++)
		{
			if (targets[i] != null)
				targets[i].gameObject.SendMessage("Hit", 1000000);
		}
	}
}
