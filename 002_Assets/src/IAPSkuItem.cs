/*
 * Holds plain data for in-app purchase offers and their rewards. Each IAPSkuItem stores the sku,
 * the display price, a shop category and a purchase callback, plus one optional custom value. Four
 * constructors differ only in which custom value they fill, and each one derives the shown price
 * from the raw price string. The small classes below describe what a purchase grants: token
 * counts, a plane with extra silver, or boosters, experience and tokens.
 */
using System;
using UnityEngine;

public class IAPSkuItem
{
	/// <summary>
	/// The constructor arguments are copied into these public fields as given, and the callback
	/// receives this item back when invoked.
	/// </summary>
	public bool consumable;
	public IAPShopWindow.eCategory uiCategory;
	public Action<IAPSkuItem> purchaseItemCallback;
	public int customValInt;
	public object customValObj;
	public string sku = string.Empty;
	public string price = string.Empty;
	/// <summary>
	/// The price string exactly as passed in; price holds only the part before any '/'.
	/// </summary>
	public string priceOrg = string.Empty;
	public string materialPath = string.Empty;
	public string customValStr = string.Empty;

	public IAPSkuItem (string _sku, bool _consumable, string _price, string _materialPath, IAPShopWindow.eCategory _uiCategory, Action<IAPSkuItem> _purchaseItemCallback)
	{
		sku = _sku;
		consumable = _consumable;
		priceOrg = _price;
		price = GetPlatformPrice (_price);
		materialPath = _materialPath;
		uiCategory = _uiCategory;
		purchaseItemCallback = _purchaseItemCallback;
		customValInt = 0;
		customValStr = string.Empty;
		customValObj = null;
	}
	public IAPSkuItem (string _sku, bool _consumable, string _price, string _materialPath, IAPShopWindow.eCategory _uiCategory, Action<IAPSkuItem> _purchaseItemCallback, int _customValInt)
	{
		sku = _sku;
		consumable = _consumable;
		priceOrg = _price;
		price = GetPlatformPrice (_price);
		materialPath = _materialPath;
		uiCategory = _uiCategory;
		purchaseItemCallback = _purchaseItemCallback;
		customValInt = _customValInt;
		customValStr = string.Empty;
		customValObj = null;
	}

	public IAPSkuItem (string _sku, bool _consumable, string _price, string _materialPath, IAPShopWindow.eCategory _uiCategory, Action<IAPSkuItem> _purchaseItemCallback, string _customValStr)
	{
		sku = _sku;
		consumable = _consumable;
		priceOrg = _price;
		price = GetPlatformPrice (_price);
		materialPath = _materialPath;
		uiCategory = _uiCategory;
		purchaseItemCallback = _purchaseItemCallback;
		customValInt = 0;
		customValStr = _customValStr;
		customValObj = null;
	}

	public IAPSkuItem (string _sku, bool _consumable, string _price, string _materialPath, IAPShopWindow.eCategory _uiCategory, Action<IAPSkuItem> _purchaseItemCallback, object _customValObj)
	{
		sku = _sku;
		consumable = _consumable;
		priceOrg = _price;
		price = GetPlatformPrice (_price);
		materialPath = _materialPath;
		uiCategory = _uiCategory;
		purchaseItemCallback = _purchaseItemCallback;
		customValInt = 0;
		customValStr = string.Empty;
		customValObj = _customValObj;
	}

	/// <summary>
	/// Keeps the text before the first '/'. For example, "0.99/1.99" gives "0.99", a string without
	/// '/' is returned unchanged, and a leading '/' gives an empty string.
	/// </summary>
	static string GetPlatformPrice (string _price)
	{
		int charPos = _price.IndexOf ("/");
		if (charPos < 0) {
			return _price;
		} else {
			return _price.Substring (0, charPos);
		}
	}
}

class TokenCount
{
	public eToken token;
	public int count;
	/// <summary>
	/// A single-argument construction means one token.
	/// </summary>
	public TokenCount (eToken _token)
	{
		token = _token;
		count = 1;
	}
	public TokenCount (eToken _token, int _count)
	{
		token = _token;
		count = _count;
	}
}

class IAPPlaneInfo
{
	public string prefabID = string.Empty;
	public eNation nation;
	public int addSilver;

	public IAPPlaneInfo ()
	{}

	public IAPPlaneInfo (string _prefabID, eNation _nation, int _addSilver)
	{
		nation = _nation;
		prefabID = _prefabID;
		addSilver = _addSilver;
	}
}

class IAPBoostersTokensPack
{
	public int boostersTimeMinutes;
	public int addExperiencePoints;
	public eBooster[] boosters;
	public TokenCount[] tokens;

	public IAPBoostersTokensPack ()
	{}

	/// <summary>
	/// The arrays are stored by reference, so later changes to the caller's arrays show up in this
	/// pack.
	/// </summary>
	public IAPBoostersTokensPack (int _boostersTimeMinutes, int _addExperiencePoints, eBooster[] _boosters, TokenCount[] _tokens)
	{
		boostersTimeMinutes = _boostersTimeMinutes;
		addExperiencePoints = _addExperiencePoints;
		boosters = _boosters;
		tokens = _tokens;
	}
}
