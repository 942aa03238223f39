using UnityEngine;
using System;

// The store: buys an sku through the pay bridge (Adunion4Unity.Pay, answered through AdPayCallback) and grants
// it through IAPSku only when the bridge answers that it was paid.
public class IAPManager : MonoBehaviour
{
	static IAPManager instance;

	string pendingSku = string.Empty;
	Action<string> pendingCallback;

	public static IAPManager Instance()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<IAPManager>();
			if (instance == null)
			{
				GameObject go = new GameObject("IAPManager");
				instance = go.AddComponent<IAPManager>();
			}
		}
		return instance;
	}

	void Awake()
	{
		// The first instance stays; a later component on another object removes itself.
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

	public static void Log(string msg)
	{
		Debug.Log("IAPManager: " + msg);
	}

	// The pay bridge offers no store promotions, so none is ever active.
	public bool GetActiveIAPPromotion(out int id, out string sku, out string forSku, out int gold, out DateTime end)
	{
		id = 0;
		sku = string.Empty;
		forSku = string.Empty;
		gold = 0;
		end = DateTime.MinValue;
		return false;
	}

	// onPurchased is called with the sku once the pay bridge answers that it was paid. A non-consumable already
	// owned is not charged again.
	public void BuySku(string sku, Action<string> onPurchased, bool consumable)
	{
		IAPSkuItem item = IAPSku.FindItem(sku);
		if (item == null)
		{
			Log("BuySku: unknown sku " + sku);
			return;
		}
		// Ownership is checked only when both the caller and the catalogue treat the sku as
		// non-consumable.
		if (!consumable && !item.consumable && IAPSku.IsNonConsumablePurchased(item.sku))
		{
			Log("BuySku: already purchased " + item.sku);
			return;
		}
		Adunion4Unity pay = Adunion4Unity.Instance;
		if (AdPayCallback.Instance == null)
		{
			Log("BuySku: no pay callback object, not buying " + item.sku);
			return;
		}
		// Only one purchase is pending at a time; a new BuySku replaces the sku and callback that
		// were waiting.
		pendingSku = item.sku;
		pendingCallback = onPurchased;
		AdPayCallback.Instance.SetCallback(OnPaid);
		Log("BuySku " + item.sku);
		pay.Pay(item.sku);
	}

	void OnPaid(string paidSku)
	{
		IAPSkuItem item = IAPSku.FindItem(paidSku);
		if (item == null)
		{
			Log("OnPaid: unknown sku " + paidSku);
			return;
		}
		Log("OnPaid " + item.sku);
		// Any paid sku is granted, even one not pending; only a matching sku (case ignored) fires
		// the callback.
		IAPSku.OnPurchasedItem(item);
		if (!string.Equals(item.sku, pendingSku, StringComparison.OrdinalIgnoreCase))
			return;
		Action<string> callback = pendingCallback;
		// Pending state is cleared before the callback runs, so a callback that starts another
		// purchase keeps its own.
		pendingSku = string.Empty;
		pendingCallback = null;
		if (callback != null)
			callback(item.sku);
	}

	// The pay bridge records a paid "remove ads" (PlayerPrefs NoAds); restoring gives it to a profile without it.
	public bool CanShowManualRestoreButton()
	{
		return PlayerPrefs.GetInt("NoAds", 0) == 1 && !Player.HasRemovedAds();
	}

	public void OnManualRestore()
	{
		if (!CanShowManualRestoreButton())
		{
			Log("OnManualRestore: nothing to restore");
			return;
		}
		IAPSkuItem item = IAPSku.FindItem(IAPSku.sku_warplanes_remove_ads);
		if (item == null)
			return;
		Log("OnManualRestore " + item.sku);
		IAPSku.OnPurchasedItem(item);
	}
}
