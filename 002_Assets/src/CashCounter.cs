/*
 * Keeps a TextMesh showing one currency, rebuilding the text only when the player's amount differs
 * from the cached value.
 */
using UnityEngine;

public class CashCounter : MonoBehaviour {

	public eCash type;
	
	int cash = 0;
	
	// Use this for initialization
	public void Start () {
	
		Print();
	}
	
	public void Update()
	{
		if(cash==Player.GetCash(type))return;
		Print();
	}
	
	public void Print()
	{
		cash = Player.GetCash(type);
		
		GetComponent<TextMesh>().text = GetFormattedValue(cash);
		if(gameObject.activeInHierarchy) gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}
	
	public static string GetFormattedValue(int val)
	{
		// Example: 12345 becomes "12.3" plus the localized kilo suffix; 9999 and below show as
		// plain integers.
		if(val>9999)
		{
			return ""+(((float)val)/1000.0f).ToString("0.0")+
				Trl.Get("tResourceValueSuffix_kilo")
				;
		}
		
		return ""+val;
	}
}
