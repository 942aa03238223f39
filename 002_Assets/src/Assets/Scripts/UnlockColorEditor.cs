/*
 * Gold purchase of a color editor level. Click needs enough gold, then skips levels already owned.
 * Otherwise it charges, stores the level, shows a message and destroys this object and the
 * optional linked one.
 */
using UnityEngine;

public class UnlockColorEditor : MonoBehaviour 
{
	public GameObject deleteIfPurchased;
	public int level = 1;
	public int price = 50;
	
	void  Click() 
	{
		if(Player.GetGold() < price)
		{
			Radio.MessageBase( "NotEnoughGold" );
			MessageBox.ShowGoldInApp( Trl.Get("t_NotEnoughGold") );
			return;
		}
		// The gold check comes first, so an owned level can still show the not-enough-gold prompt.
		if( Premium.GetColorEditorLevel() >= level)
		{
			return;
		}
		Player.AddGold(-price);
		Premium.SetColorEditorLevel(level);
		MessageBox.Show( Trl.Get("t_ColorEditorUnlockedMSG") );
		if( deleteIfPurchased ) 
		{
			Destroy(deleteIfPurchased);
		}
		Destroy(gameObject);
	}
	void  Update()
	{
	}
}
