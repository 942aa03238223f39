/*
 * Shows one plane upgrade in a purchase window and buys it with silver, gold or a premium token.
 * SetUpgrade picks the upgrade and opens the window, OnEnable caches the current plane's
 * components, and Print redraws level, price, buttons and next-step text from them. Click and
 * UpgradeByToken share the same guards, add one level, redraw and save.
 */
using UnityEngine;
using Rewired;

public class UpgradeBuyWindow : MonoBehaviour
{
	public eUpgrade upgrade;
	public Renderer icon;
	public Renderer progress;
	public TextMesh tm;
	public TextMesh tmD;
	public TextMesh tmP;
	public TextMesh tmPs;

	public GameObject hangarWindow;
	public GameObject buyForTokenButton;
	public GameObject buyButton;

	/// <summary>
	/// Filled by OnEnable from PlayerPlanes and read by every other method, so a current plane must
	/// exist when the window is enabled.
	/// </summary>
	PlayerPlane playerPlane;
	PlaneBody planeBody;
	#region Plane Weapons
	Hull hull;
	Cannon20mm canon20mm;
	#endregion

	public void OnEnable()
	{
		playerPlane = PlayerPlanes.playerPlane;
		if (playerPlane == null) {
			return;
		}
		planeBody = PlayerPlanes.currentPlane.GetComponent<PlaneBody> ();
		hull = PlayerPlanes.currentPlane.GetComponent<Hull> ();
		canon20mm = PlayerPlanes.currentPlane.GetComponent<Cannon20mm> ();
		Print();
	}

	public void Print()
	{
        bool isUpgradeAvailable = playerPlane.CanUpgrade ((int)upgrade); 
        buyForTokenButton.SetActive (Premium.HasToken (eToken.upgrade) && isUpgradeAvailable);
        buyButton.SetActive (isUpgradeAvailable);
        Debug.Log (isUpgradeAvailable + "->" + buyButton.activeSelf);
		int id = (int)upgrade;
        Color cp = progress.material.GetColor("_Color");
        // Opacity is level times 0.2, so level 5 is fully opaque and level 0 is invisible.
        cp.a = playerPlane.GetUpgrade((int)upgrade) * 0.2f;
        progress.material.SetColor("_Color", cp);
		if(tm == null) {
			return;
		}
        int u = playerPlane.GetUpgrade((int)upgrade);
		tm.text = Trl.Get ("tUpgrade_" + id);
        tmD.text = Trl.Get ("tUpgradeD_" + id) + "\n";

        // Both labels get the same price, but only one is shown: the gold one from level 3 on, the
        // silver one below it.
        int p = UseGold() ? PriceGold() : PriceSilver();
        tmP.text = string.Empty + p;
        tmPs.text = string.Empty + p;
        tmP.gameObject.SetActive(UseGold());
        tmPs.gameObject.SetActive(!tmP.gameObject.activeSelf);
		#region Show Upgrade Improvements
        int newAdditionalValue = 0;
		int added = 0;
		// Each case prints the value at the current level u, then the step that one more level
		// adds.
		if (playerPlane.CanUpgrade ((int)upgrade)) {
			switch(upgrade) {
			case eUpgrade.enginePower:
                added = 3;
                newAdditionalValue = (int)(planeBody.climbAngle + (u * added));
                tmD.text += newAdditionalValue + "° + " + added + "°";
				break;
			case eUpgrade.engineCooling:
                added = 1;
                newAdditionalValue = (int)(planeBody.overdrive + (u * added));
                tmD.text += newAdditionalValue + "s + " + added + "s";
				break;
			case eUpgrade.armor:
                // Armor goes into the title as 10 percent per point of hull armor plus level.
                newAdditionalValue = (hull.armor + u) * 10;
                added = 10;
                tm.text += " " + newAdditionalValue + "%";
                tmD.text +=  Trl.Get("tNextUpgrade") + " +" + added + "%";
				break;
			case eUpgrade.handling:
                // Half of turnSpeed, truncated: turnSpeed 10 at level 1 gives 50 + 5 = 55°/s +
                // 5°/s.
                added = (int)(0.5f * planeBody.turnSpeed);
                newAdditionalValue = (planeBody.turnSpeed * 5) + (u * added);
                tmD.text += newAdditionalValue + "°/s + " + added + "°/s";
				break;
			case eUpgrade.cannonAmmp20mm:
                // 30% of base ammo: 100 rounds at level 2 give 160 + 30.
                added = (int)(canon20mm.ammo * 0.3f);
                newAdditionalValue = canon20mm.ammo + added * u;
                tmD.text += newAdditionalValue + " + " + added + string.Empty;
				break;
			case eUpgrade.cannonCooling:
                newAdditionalValue = (int)(planeBody.cannon.shotsInSeries * planeBody.cannon.shootDelay + (u));
                added = 1;
                tmD.text += newAdditionalValue + "s + " + added + "s";
				break;
			}
		}
		tmD.gameObject.SendMessage("TextChanged");
		#endregion
	}

	public void SetUpgrade(eUpgrade u, Material m)
	{
		// Set before activation, so the Print that OnEnable runs already shows this upgrade.
		upgrade = u;
		icon.material = m;
		gameObject.SetActive(true);
		hangarWindow.SetActive(false);
		Print();
	}

	public void Click()
	{
		if (!playerPlane.CanUpgrade((int)upgrade)) {
			return;
		}
		if (upgrade == eUpgrade.cannonAmmp20mm && canon20mm == null) {
			return;
		}
		if (upgrade == eUpgrade.cannonCooling && planeBody.cannon == null) {
			return;
		}
		int price = 0;
		if (UseGold ()) {
			price = PriceGold ();
			if (Player.GetGold () < price) {
				Radio.MessageBase ("NotEnoughGold");
				MessageBox.ShowGoldInApp (Trl.Get ("t_NotEnoughGold"));
				return;
			}
			Player.AddGold (-price);
		} else {
			price = PriceSilver ();
			if (Player.GetSilver () < price) {
				// During the upgradePlanes tutorial step, the full price is granted first, so the
				// purchase below nets zero silver.
				if(Tutorial.GetStep() == (int)eTutorial.upgradePlanes) {
					Player.AddSilver(price);
				}
				if (Player.GetSilver () < price) {
					Radio.MessageBase ("NoSilver");
					MessageBox.Show (Trl.Get ("t_NoSilver"));
					return;
				}
			}
			Player.AddSilver (-price);
		}
		// The level rises only after payment, Print then shows the next level's price, and the
		// save runs last so it stores both.
		playerPlane.AddUpgrade ((int)upgrade);
		Radio.Message (eRadio.planeUpgraded);
		Print ();
        Premium.MakeUpgrade();
		Player.Save ();
	}

    public void UpgradeByToken()
    {
        if (!playerPlane.CanUpgrade((int)upgrade))
        {
            return;
        }
        if (upgrade == eUpgrade.cannonAmmp20mm && canon20mm == null)
        {
            return;
        }
        if (upgrade == eUpgrade.cannonCooling && planeBody.cannon == null)
        {
            return;
        }

        // Spends one upgrade token instead of currency. Print shows this button only while a token
        // exists.
        Premium.RemoveToken(eToken.upgrade);
        playerPlane.AddUpgrade((int)upgrade);
        Radio.Message(eRadio.planeUpgraded);
        Print();
        Premium.MakeUpgrade();
        Player.Save();
    }

    public bool UseGold()
    {
        return playerPlane.GetUpgrade((int)upgrade) > 2;
    }

    public int PriceGold()
    {
        if (playerPlane.GetUpgrade((int)upgrade) < 3) {
            return 0;
        }
        float k = 1f;
        if (Premium.HasBooster(2)) {
            k = 0.5f;
        }
        // Five per current level, halved when Premium.HasBooster(2) holds, then truncated: level 3
        // costs 15, or 7 with it.
        return (int)(playerPlane.GetUpgrade((int)upgrade) * 5 * k);
    }

    public int PriceSilver()
    {
        if (playerPlane.GetUpgrade((int)upgrade) > 2) {
            return 0;
        }
        float k = 1f;
        if (Premium.HasBooster(2)) {
            k = 0.5f;
        }
        // 50 plus 20 per level gives 50, 70 and 90 for levels 0 to 2, and the booster halves 70 to
        // 35.
        return (int)((50 + playerPlane.GetUpgrade((int)upgrade) * 20) * k);
    }
}
