/*
 * Upgrade button for the current player plane. Its opacity follows the upgrade level, and a click
 * hands the upgrade to the buy window. Update polls PlayerPlanes.playerPlane and refetches the
 * plane's body and 20mm cannon when it changes.
 */
using UnityEngine;

public class UpgradeButton : MonoBehaviour 
{
	public eUpgrade				upgrade;
	public Renderer				icon;
	public UpgradeBuyWindow		buyWindow;
	PlayerPlane playerPlane;
	PlaneBody 	planeBody;
	Cannon20mm 	canon20mm;
	public void OnEnable()
	{
		UpdatePlane();
	}
	public void UpdatePlane()
	{
		playerPlane = PlayerPlanes.playerPlane;
		if( playerPlane == null )
			return ;
		planeBody = PlayerPlanes.currentPlane.GetComponent<PlaneBody>();
		canon20mm = PlayerPlanes.currentPlane.GetComponent<Cannon20mm>();
		Print();
	}
	public void Print()
	{
		Renderer r = GetComponent<Renderer>();
		Color c = r.material.GetColor("_Color");
		// Each upgrade level adds 0.2 alpha, so level 5 is opaque.
		c.a = playerPlane.GetUpgrade( (int)upgrade ) * 0.2f;
		r.material.SetColor("_Color", c );
	}
	
	public void Click()
	{
		// Cannon upgrades are ignored when the plane lacks the matching cannon.
		if(  upgrade == eUpgrade.cannonAmmp20mm &&  canon20mm == null )
		{
			return;
		}
		if(  upgrade == eUpgrade.cannonCooling &&  planeBody.cannon == null )
		{
			return;
		}
		buyWindow.SetUpgrade( upgrade, icon.material );
	}
	public void Update()
	{
		// Only a change of player plane triggers a refresh; a null plane leaves the old components
		// in place.
		if( playerPlane == PlayerPlanes.playerPlane )
			return ;
		playerPlane = PlayerPlanes.playerPlane;
		if( playerPlane == null )
			return ;
		UpdatePlane();
	}
}
