/*
 * Covers the premium shop and the bank window end to end, from the tab lists down to the player's
 * stored gold, planes, tokens and flags. The constructor restarts the shop and player types and
 * registers two plane prefabs, which give the planes tab its items. Shop and Item build windows
 * from templates, Offered selects a tab and finds the item cloned for a sku, and Profile gives the
 * player's state as one string to compare before and after. Each purchase test clicks once unpaid,
 * then sets UnityPayAbsorb.answerPaid and clicks again, and Dispose clears that flag.
 */
using System;
using System.Collections.Generic;
using AndroidSdk;
using UnityEngine;
using Xunit;

// The premium shop and the bank window, buying through the pay bridge (Adunion4Unity, AdPayCallback) and the pay SDK
// stand-in, which answers "not paid" unless the test sets it to answer paid.
public class ShopTests : GameTest
{
	public ShopTests()
	{
		Restart(typeof(Premium), typeof(Player), typeof(PlayerPlane), typeof(IAPShopWindow), typeof(IAPManager),
			typeof(Adunion4Unity), typeof(UnityPayAbsorb), typeof(UnityApiAbsorb), typeof(MissionGenerator));
		Adunion4Unity bridge = Adunion4Unity.Instance;	// started with the game, as MainMenu does
		foreach (string id in new[] { "Ef__Meteor", "Eb__Mosquito" })
		{
			GameObject plane = Host.NewPrefab(id);
			PlaneBody body = plane.AddComponent<PlaneBody>();
			// For example, "Ef__Meteor" gives "tMeteor", which the planes tab shows as "Premium
			// plane: Meteor".
			body.myName = "t" + id.Substring(4);
			body.pilotType = new[] { ePilotSkill.fighterPilot };
			plane.AddComponent<Hull>();
			// The prefab is registered under "PLANES/" + id, so a load by that path finds it.
			Host.RegisterAsset("PLANES/" + id, plane);
		}
		Add<MissionGenerator>("MissionGenerator").initOnStart = false;	// the base scene's, it prints the reward
		Frames(1);
	}

	// the pay stand-in answers "not paid" again for the next test
	public override void Dispose()
	{
		UnityPayAbsorb.answerPaid = false;
		base.Dispose();
	}

	// The premium shop as its prefab holds it: item templates (one with two more purchases for x12/x20) and a
	// template of the pack preview rows
	static IAPShopWindow Shop()
	{
		GameObject go = new GameObject("IAPShopWindow");
		go.SetActive(false);
		IAPShopWindow shop = go.AddComponent<IAPShopWindow>();
		// The shop fills its tabs from these templates. Offered finds an item by its sku name, so
		// the clones are named after their sku.
		shop.itemTemplate = Item(go, "item").gameObject;
		IAP_click_Purchase multi = Item(go, "itemMulti");
		multi.otherMultiPurchase = new[] { Item(multi.gameObject, "x12"), Item(multi.gameObject, "x20") };
		shop.itemTemplateMulti = multi.gameObject;
		shop.boosterTokenTemplate = new GameObject("boosterToken");
		shop.boosterTokenTemplate.AddComponent<IAPBoosterTokenItem>();
		shop.noMorePlanesInfo = new GameObject("noMorePlanes");
		shop.categoryButtons = new GameObject[5];
		go.SetActive(true);
		return shop;
	}

	static IAP_click_Purchase Item(GameObject parent, string name)
	{
		IAP_click_Purchase item = new GameObject(name).AddComponent<IAP_click_Purchase>();
		item.transform.SetParent(parent.transform, false);
		item.textName = Text(item.gameObject, "name");
		item.textPrice = Text(item.gameObject, "price");
		return item;
	}

	static TextMesh Text(GameObject parent, string name)
	{
		TextMesh text = new GameObject(name).AddComponent<TextMesh>();
		text.transform.SetParent(parent.transform, false);
		return text;
	}

	// the shown items: "name price" (a multi item: its three prices)
	static List<string> Shown(IAPShopWindow shop)
	{
		Frames(1);
		List<string> shown = new List<string>();
		foreach (IAP_click_Purchase p in shop.GetComponentsInChildren<IAP_click_Purchase>())
			if (p.transform.parent == shop.transform && p.gameObject.activeSelf)
			{
				string text = p.textName.text + " " + p.textPrice.text;
				foreach (IAP_click_Purchase other in p.otherMultiPurchase)
					text += " " + other.textPrice.text;
				shown.Add(text);
			}
		return shown;
	}

	static IAP_click_Purchase Offered(IAPShopWindow shop, IAPShopWindow.eCategory tab, string sku)
	{
		shop.SendMessage("OnSelectCategory", (int)tab);
		Frames(1);
		// GameObject.Find works only because the item clone carries its sku as its name.
		return GameObject.Find(sku).GetComponent<IAP_click_Purchase>();
	}

	static string Profile()
	{
		return "gold " + Player.GetGold() + ", silver " + Player.GetSilver() + ", planes " + Player.GetPlanesCount()
			+ ", tokens " + Premium.GetAllTokensCount() + ", boosters " + Premium.GetBoostersCount()
			+ ", premium " + Premium.IsPremiumMode() + ", no ads " + Player.HasRemovedAds();
	}

	[Fact]
	public void ShopTabsListTheirItemsWithPrices()
	{
		IAPShopWindow shop = Shop();
		// The tab shown on opening; the remove-ads test selects it as bestsellers.
		Assert.Equal(new[] { "2800 Gold 8.99$", "Premium Mode: 2 weeks 3.99$", "Remove Ads 0.99$", "Medium Supply Crate 4.99$" }, Shown(shop));
		shop.SendMessage("OnSelectCategory", (int)IAPShopWindow.eCategory.goldAndPremium);
		Assert.Equal(new[] { "200 Gold 1.99$", "500 Gold 2.99$", "1200 Gold 4.99$", "2800 Gold 8.99$", "Premium Mode: 3 days 2.99$",
			"Premium Mode: 2 weeks 3.99$", "Premium Mode: 1 year 9.99$" }, Shown(shop));
		shop.SendMessage("OnSelectCategory", (int)IAPShopWindow.eCategory.planes);
		Assert.Equal(new[] { "Premium plane: Meteor 3.99$", "Premium plane: Mosquito 3.99$" }, Shown(shop));
		shop.SendMessage("OnSelectCategory", (int)IAPShopWindow.eCategory.boostersAndTokens);
		Assert.Equal(new[] { "Small Supply Crate 2.99$", "Medium Supply Crate 4.99$", "Large Supply Crate 5.99$", "Huge Supply Crate 7.99$" },
			Shown(shop).GetRange(0, 4));
		// The boosters tab has six items. The fifth is the call-bombers token, with three prices
		// for x5, x12 and x20.
		Assert.Equal(6, Shown(shop).Count);
		Assert.StartsWith(Premium.GetTokenName((int)eToken.callBombers) + " x5 x5 - 1.99$ x12 - 2.99$ x20 - 3.99$", Shown(shop)[4]);
	}

	[Theory]
	[InlineData(IAPShopWindow.eCategory.goldAndPremium, "sku_warplanes_gold_200", "gold 220, silver 300, planes 0, tokens 0, boosters 0, premium False, no ads False")]
	[InlineData(IAPShopWindow.eCategory.goldAndPremium, "sku_warplanes_premium_3d", "gold 20, silver 300, planes 0, tokens 0, boosters 0, premium True, no ads False")]
	[InlineData(IAPShopWindow.eCategory.planes, "sku_warplanes_plane_en_07", "gold 20, silver 2300, planes 1, tokens 0, boosters 0, premium False, no ads False")]
	[InlineData(IAPShopWindow.eCategory.boostersAndTokens, "sku_warplanes_pack_1", "gold 20, silver 300, planes 0, tokens 7, boosters 3, premium False, no ads False")]
	public void AnUnpaidPurchaseGrantsNothingAPaidOneItsItemOnce(IAPShopWindow.eCategory tab, string sku, string granted)
	{
		IAP_click_Purchase item = Offered(Shop(), tab, sku);
		string before = Profile();
		item.SendMessage("Click");
		// The unpaid answer arrives with result 0 and leaves the profile unchanged.
		Assert.True(Logged("AdPayCallback handleResult: 0,"));
		Assert.Equal(before, Profile());

		UnityPayAbsorb.answerPaid = true;
		item.SendMessage("Click");
		Assert.Equal(granted, Profile());
		// Sending the paid answer "1,0,<sku>" a second time grants nothing more, so each purchase
		// is granted once.
		UnityPlayerBridge.UnitySendMessage("PayCallback", "handleResult", "1,0," + sku);	// the answer again
		Assert.Equal(granted, Profile());
	}

	[Fact]
	public void PaidPremiumDaysRunFromTodayAndTheShopSellsNoMoreOfThem()
	{
		IAP_click_Purchase item = Offered(Shop(), IAPShopWindow.eCategory.goldAndPremium, IAPSku.sku_warplanes_premium_3d);
		UnityPayAbsorb.answerPaid = true;
		item.SendMessage("Click");
		// Three days counted from today's date.
		Assert.Equal(DateTime.Today.AddDays(3), Premium.GetPremiumModeEndDate());
		// While premium is active the 1-year item shows "Active", and clicking it starts no
		// charge; only the first purchase logged doCharge.
		Assert.Equal("Active", GameObject.Find(IAPSku.sku_warplanes_premium_1y).GetComponent<IAP_click_Purchase>().textPrice.text);
		GameObject.Find(IAPSku.sku_warplanes_premium_1y).SendMessage("Click");
		Assert.Equal(1, Host.log.FindAll(l => l.Contains("doCharge")).Count);
	}

	[Fact]
	public void RemoveAdsSetsTheNoAdsFlagOnlyWhenPaid()
	{
		IAPShopWindow shop = Shop();
		IAP_click_Purchase item = Offered(shop, IAPShopWindow.eCategory.bestsellers, IAPSku.sku_warplanes_remove_ads);
		item.SendMessage("Click");
		Assert.False(Player.HasRemovedAds());
		UnityPayAbsorb.answerPaid = true;
		item.SendMessage("Click");
		Assert.True(Player.HasRemovedAds());
		// After a paid purchase the item reads "Purchased", and the bestsellers tab, once rebuilt,
		// no longer lists it.
		Assert.Equal("Purchased", item.textPrice.text);
		shop.SendMessage("OnSelectCategory", (int)IAPShopWindow.eCategory.bestsellers);
		Assert.DoesNotContain("Remove Ads 0.99$", Shown(shop));
	}

	[Fact]
	public void BankWindowSellsTheWithdrawalOfItsGoldOnlyFromAMinimum()
	{
		// 300 in the bank is below the minimum, so the withdraw item is hidden and the not-enough
		// notice shows.
		Premium.AddGoldToBank(300);
		GameObject go = new GameObject("BankWindow");
		go.SetActive(false);
		BankWindow bank = go.AddComponent<BankWindow>();
		bank.withdrawPurchase = Item(go, "withdraw");
		bank.withdrawPurchase.sku = IAPSku.sku_warplanes_bank_withdraw;
		bank.premiumBankDescription = Text(go, "description");
		bank.infoNotEnoughGold = new GameObject("notEnoughGold");
		go.SetActive(true);
		Assert.False(bank.withdrawPurchase.gameObject.activeSelf);
		Assert.True(bank.infoNotEnoughGold.activeSelf);

		// The window is reopened so it reads the bank again, which now holds 500.
		go.SetActive(false);
		Premium.AddGoldToBank(200);
		go.SetActive(true);
		Assert.True(bank.withdrawPurchase.gameObject.activeSelf);
		Assert.Equal("Withdraw for 2.99$", bank.withdrawPurchase.textPrice.text);
		Assert.EndsWith("Gold in the bank: 500", bank.premiumBankDescription.text);
		// Unpaid, the bank stays at 500. Paid, the 500 moves to the player: 20 + 500 = 520, and
		// the item hides.
		bank.withdrawPurchase.SendMessage("Click");
		Assert.Equal(500, Premium.GetBankValue());
		UnityPayAbsorb.answerPaid = true;
		bank.withdrawPurchase.SendMessage("Click");
		Assert.Equal(0, Premium.GetBankValue());
		Assert.Equal(520, Player.GetGold());
		Assert.Equal(Trl.Get("tBank_withdraw"), bank.premiumBankDescription.text);
		Assert.False(bank.withdrawPurchase.gameObject.activeSelf);
	}
}
