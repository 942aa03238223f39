/*
 * Texts are refreshed on enable and on SetSku, and each refresh ends in
 * UpdatePurchasedNonConsumable, which sets the price text and the purchaseDisabled flag that Click
 * checks before it calls IAPManager. After payment, OnPurchased refreshes the price again and
 * sends OnPurchasedItem up the hierarchy. It sends an extra message for the bank withdraw sku, and
 * another for a boosters-and-tokens pack when this button is not itself a preview row.
 */
using UnityEngine;

// A shop item's buy button: shows the sku's name, description, info, icon and price, buys it through IAPManager
// on click and tells its window (IAPShopWindow, BankWindow) once it was paid.
public class IAP_click_Purchase : MonoBehaviour
{
	public string sku = string.Empty;
	public string priceTextFormat = string.Empty;
	public bool boostersTokensPreview;
	public bool setPurchasedTextOnPrice;
	public bool haveInfoButton;
	public bool disablePurchaseConsumable;
	public string disableConsumablePriceText = string.Empty;
	public IAP_click_Purchase[] otherMultiPurchase = new IAP_click_Purchase[0];

	public TextMesh textName;
	public TextMesh textDescription;
	public TextMesh textInfo;
	public TextMesh textPrice;
	public Renderer icon;
	public GameObject infoButton;

	/// <summary>
	/// UpdatePurchasedNonConsumable sets this flag for a consumable when disablePurchaseConsumable
	/// is on, or for a non-consumable that is already bought; while it is set, Click does nothing.
	/// </summary>
	bool purchaseDisabled;

	void OnEnable()
	{
		UpdateTexts();
	}

	public void SetSku(string newSku)
	{
		sku = newSku;
		UpdateTexts();
	}

	public void UpdatePurchasedNonConsumable()
	{
		IAPSkuItem item = IAPSku.FindItem(sku);
		if (item == null)
			return;
		purchaseDisabled = false;
		string price = FormatPrice(item.price);
		if (item.consumable)
		{
			if (disablePurchaseConsumable)
			{
				purchaseDisabled = true;
				price = disableConsumablePriceText;
			}
		}
		else if (IAPSku.IsNonConsumablePurchased(item.sku))
		{
			purchaseDisabled = true;
			if (setPurchasedTextOnPrice)
				price = Trl.Get("tIAPPurchasedLabel");
		}
		SetText(textPrice, price);
	}

	void UpdateTexts()
	{
		if (string.IsNullOrEmpty(sku))
			return;
		SetText(textName, IAPSku.GetName(sku));
		SetText(textDescription, IAPSku.GetDescription(sku, boostersTokensPreview));
		SetText(textInfo, IAPSku.GetInfo(sku, boostersTokensPreview));
		if (icon != null)
		{
			string path = IAPSku.GetMaterial(sku);
			if (path.Length > 0)
			{
				Material m = (Material)Resources.Load(path, typeof(Material));
				if (m != null)
					icon.material = m;
			}
		}
		if (infoButton != null)
			infoButton.SetActive(haveInfoButton);
		UpdatePurchasedNonConsumable();
	}

	/// <summary>
	/// An empty format keeps the store price, and a format containing {0} goes through
	/// string.Format, so "Buy {0}" with "$0.99" gives "Buy $0.99"; any other format is passed to
	/// Trl.GetFormat with the price.
	/// </summary>
	string FormatPrice(string price)
	{
		if (priceTextFormat.Length == 0)
			return price;
		if (priceTextFormat.Contains("{0}"))
			return string.Format(priceTextFormat, price);
		return Trl.GetFormat(priceTextFormat, price);
	}

	static void SetText(TextMesh tm, string text)
	{
		if (tm == null)
			return;
		tm.text = text;
		// Components such as MUI_setup_LineBreak on the same object receive TextChanged and
		// reformat the new text.
		tm.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}

	public void Click()
	{
		if (purchaseDisabled || string.IsNullOrEmpty(sku))
			return;
		IAPManager.Instance().BuySku(sku, OnPurchased, IAPSku.IsConsumable(sku));
	}

	void OnPurchased(string purchasedSku)
	{
		// Unity's equality makes a destroyed component compare equal to null, so a purchase that
		// completes after this button is gone is ignored.
		if (this == null)
			return;
		UpdatePurchasedNonConsumable();
		SendMessageUpwards("OnPurchasedItem", this, SendMessageOptions.DontRequireReceiver);
		if (purchasedSku == IAPSku.sku_warplanes_bank_withdraw)
			SendMessageUpwards("OnPurchasedBankWithdraw", this, SendMessageOptions.DontRequireReceiver);
		IAPSkuItem item = IAPSku.FindItem(purchasedSku);
		if (!boostersTokensPreview && item != null && item.customValObj is IAPBoostersTokensPack)
			SendMessageUpwards("OnViewBoosterTokenPackPreview", purchasedSku, SendMessageOptions.DontRequireReceiver);
	}
}
