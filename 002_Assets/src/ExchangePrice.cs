using UnityEngine;

/// <summary>
/// Shows the exchange rate for one currency when enabled; fuel uses a 5: ratio.
/// </summary>
public class ExchangePrice : MonoBehaviour {
	
	public eCash type = eCash.gold;
	
	public void OnEnable()
	{
		TextMesh t = GetComponent<TextMesh>();
		if(type==eCash.gold)
		{
			t.text = "1:"+Player.GoldFuelPrice();
		}
		if(type==eCash.silver)
		{
			t.text = "1:"+Player.SilverPrice();
		}
		if(type==eCash.fuel)
		{
			t.text = "5:"+Player.FuelPrice();
		}
	}
}
