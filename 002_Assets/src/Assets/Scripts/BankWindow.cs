/*
 * Rebuilds the bank text each time the window is enabled. The withdraw purchase shows only when
 * the bank value reaches the minimum; otherwise a not-enough-gold notice replaces it.
 */
using UnityEngine;


public class BankWindow : MonoBehaviour
{
	public IAP_click_Purchase withdrawPurchase;
	public TextMesh premiumBankDescription;
	public GameObject infoNotEnoughGold;

	void Awake()
	{
		withdrawPurchase.priceTextFormat = "tIAPPriceFormat";
	}

	void OnEnable()
	{
		UpdateItems();
	}

	void UpdateItems()
	{
		premiumBankDescription.text = Trl.Get("tBank_D");
		if(Premium.GetBankValue() > 0)
			premiumBankDescription.text += "\n" + Trl.GetFormat("tBank_DepositsValue", Premium.GetBankValue().ToString());

		if (Premium.GetBankValue() < Premium.minimumBankValueToPurchaseWithdraw)
		{
			withdrawPurchase.gameObject.SetActive(false);
			infoNotEnoughGold.SetActive(true);
		}
		else
		{
			withdrawPurchase.gameObject.SetActive(true);
			infoNotEnoughGold.SetActive(false);
		}

		// Tells any TextChanged handler on the text object that the text changed; no receiver is
		// required.
		premiumBankDescription.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}

	void OnPurchasedBankWithdraw(IAP_click_Purchase purchase)
	{
		// Runs UpdateItems first so the button matches the new bank value, then replaces the text
		// with the withdraw message and hides the notice.
		UpdateItems();
		premiumBankDescription.text = Trl.Get("tBank_withdraw");
		premiumBankDescription.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		infoNotEnoughGold.SetActive(false);
	}
}
