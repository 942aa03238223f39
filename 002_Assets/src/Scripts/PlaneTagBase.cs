using UnityEngine;

// A row of the base's planes grid (PlanesListBase): a shop plane with its name, icon, and either the owned
// plane's state or the price to buy it. A click shows the plane: the owned one in the hangar, else in the shop.
public class PlaneTagBase : MonoBehaviour
{
	public TextMesh tName;
	public TextMesh tPrice;
	public TextMesh tState;
	public Renderer icon;

	private PlayerPlane playerPlane;
	private GameObject shopPrefab;

	/// <summary>
	/// pp is null for a plane not owned. The prefab must hold a PlaneBody, else pb is null and the
	/// next line throws.
	/// </summary>
	public void SetPlane(PlayerPlane pp, GameObject prefab)
	{
		playerPlane = pp;
		shopPrefab = prefab;
		PlaneBody pb = prefab.GetComponent<PlaneBody>();

		SetText(tName, pb.GetPlaneName());
		if (icon != null) icon.material.SetTexture("_MainTex", pb.icon);

		if (pp != null)
		{
			SetText(tPrice, string.Empty);
			// Planes below damaged with no pilots show the no-pilots text. Other states pick their
			// text by number, e.g. state 2 reads tPlaneState_2 with the repair cost filled in.
			if (pp.state < (int)ePlaneState.damaged && pp.HasPilots() == false)
				SetText(tState, Trl.Get("tPlaneState_noPilots"));
			else
				SetText(tState, Trl.GetFormat("tPlaneState_" + pp.state, string.Empty + pp.RepairCost()));
			return;
		}

		SetText(tState, string.Empty);
		if (pb.premiumOnly && Platform.useIAP)
		{
			SetText(tPrice, string.Empty); // bought in the store: its price shows in the shop view
			return;
		}
		float discount = 1f;
		if (Premium.HasBooster(eBooster.SpecialOffer)) discount = 0.5f; // as PlayerPlanes.Price()
		// The cast truncates, so a price of 1999 on offer gives 999.5, shown as 999.
		int price = (int)(pb.price * discount);
		if (PlayerPlanes.IsFreePlanePurchaseNow(price))
			SetText(tPrice, Trl.Get("tPlanePriceFree"));
		else
			SetText(tPrice, string.Empty + price);
	}

	public void Click()
	{
		// Does nothing until SetPlane has run.
		if (shopPrefab == null) return;
		if (playerPlane != null)
			PlayerPlanes.LoadPlane(shopPrefab);
		else if (PlayerPlanes.instance != null)
			PlayerPlanes.instance.StartPlaneShop(shopPrefab);
	}

	void SetText(TextMesh tm, string s)
	{
		if (tm == null) return;
		tm.text = s;
		// Only active objects get TextChanged; inactive ones just take the new text.
		if (tm.gameObject.activeInHierarchy) tm.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}
}
