/*
 * Builds the game's in-app purchase catalogue and exposes lookups, display text and grant logic
 * for each product id. Product ids are the shared prefix plus a suffix. The catalogue is built
 * once into a cached array of IAPSkuItem entries. Each entry holds a consumable flag, a price
 * label, a material path, a shop category, a grant callback, and an int or object payload. The
 * text and material helpers find an item through FindItem and pick translation keys by comparing
 * its stored callback with the grant methods below. OnPurchasedItem runs an item's callback,
 * skipping non-consumables already owned, and then forces a save.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static-only holder for product ids, the catalogue and purchase handlers.
/// </summary>
public class IAPSku
{
    /// <summary>
    /// Static field initializers run in text order, so this must stay above every id built from it.
    /// If it were moved below them, it would still be null when they are built, and concatenation
    /// would yield ids without the prefix.
    /// </summary>
    private static string prefix = "sku_warplanes_";

    /// <summary>
    /// The only id that IsNonConsumablePurchased answers from player state rather than from the
    /// catalogue payload.
    /// </summary>
    public static string sku_warplanes_remove_ads = prefix + "remove_ads";

    /// <summary>
    /// The amount in each gold id matches the int payload that PurchaseGold adds and GetName
    /// formats, so 200 through 2800.
    /// </summary>
    public static string sku_warplanes_gold_200 = prefix + "gold_200";
    public static string sku_warplanes_gold_500 = prefix + "gold_500";
    public static string sku_warplanes_gold_1200 = prefix + "gold_1200";
    public static string sku_warplanes_gold_2800 = prefix + "gold_2800";

    /// <summary>
    /// Booster duration used by every pack: 60 * 24 * 7 = 10080 minutes. GetInfo divides it back to
    /// 7 days.
    /// </summary>
    public static int inAppBoostersTimeMinutes = 60 * 24 * 7;
    /// <summary>
    /// Number of upgrade tokens in a pack. PurchasePack calls AddToken once per unit.
    /// </summary>
    public static int inAppTokenUpgradeCount = 5;
    /// <summary>
    /// Number of learnSkill tokens in the packs that include them.
    /// </summary>
    public static int inAppTokenLearnSkillCount = 3;
    public static string sku_warplanes_pack_1 = prefix + "pack_1";
    public static string sku_warplanes_pack_2 = prefix + "pack_2";
    public static string sku_warplanes_pack_3 = prefix + "pack_3";
    public static string sku_warplanes_pack_4 = prefix + "pack_4";

    /// <summary>
    /// Bomber call tokens sold in bundles. The number in the id is the int payload, so
    /// PurchaseBombers adds that many tokens.
    /// </summary>
    public static string sku_warplanes_bombers_5 = prefix + "bombers_5";
    public static string sku_warplanes_bombers_12 = prefix + "bombers_12";
    public static string sku_warplanes_bombers_20 = prefix + "bombers_20";

    /// <summary>
    /// Fighter call token bundles. These are handled like the bomber ones, but through
    /// PurchaseFighters.
    /// </summary>
    public static string sku_warplanes_fighters_5 = prefix + "fighters_5";
    public static string sku_warplanes_fighters_12 = prefix + "fighters_12";
    public static string sku_warplanes_fighters_20 = prefix + "fighters_20";

    /// <summary>
    /// The int payloads are 3, 14 and 365 days. These are the only values GetName and
    /// GetDescription map to a translated duration.
    /// </summary>
    public static string sku_warplanes_premium_3d = prefix + "premium_3d";
    public static string sku_warplanes_premium_14d = prefix + "premium_14d";
    public static string sku_warplanes_premium_1y = prefix + "premium_1y";

    /// <summary>
    /// This item has no payload. Its callback asks Premium to release the banked gold.
    /// </summary>
    public static string sku_warplanes_bank_withdraw = prefix + "bank_withdraw";

    /// <summary>
    /// Silver granted together with each purchased plane. It is also quoted in the plane
    /// description.
    /// </summary>
    public static int inAppPlanesAddSilver = 2000;
    /// <summary>
    /// Plane ids per nation. Their catalogue order differs from their numbering, and en_07 is
    /// listed first.
    /// </summary>
    public static string sku_warplanes_plane_en_01 = prefix + "plane_en_01";
    public static string sku_warplanes_plane_en_02 = prefix + "plane_en_02";
    public static string sku_warplanes_plane_en_03 = prefix + "plane_en_03";
    public static string sku_warplanes_plane_en_04 = prefix + "plane_en_04";
    public static string sku_warplanes_plane_en_05 = prefix + "plane_en_05";
    public static string sku_warplanes_plane_en_06 = prefix + "plane_en_06";
    public static string sku_warplanes_plane_en_07 = prefix + "plane_en_07";

    /// <summary>
    /// German plane ids. The prefab names they map to are in the IAPPlaneInfo payloads below.
    /// </summary>
    public static string sku_warplanes_plane_ger_01 = prefix + "plane_ger_01";
    public static string sku_warplanes_plane_ger_02 = prefix + "plane_ger_02";
    public static string sku_warplanes_plane_ger_03 = prefix + "plane_ger_03";
    public static string sku_warplanes_plane_ger_04 = prefix + "plane_ger_04";
    public static string sku_warplanes_plane_ger_05 = prefix + "plane_ger_05";
    public static string sku_warplanes_plane_ger_06 = prefix + "plane_ger_06";

    /// <summary>
    /// Russian plane ids, paired with prefab ids the same way as the others.
    /// </summary>
    public static string sku_warplanes_plane_rus_01 = prefix + "plane_rus_01";
    public static string sku_warplanes_plane_rus_02 = prefix + "plane_rus_02";
    public static string sku_warplanes_plane_rus_03 = prefix + "plane_rus_03";
    public static string sku_warplanes_plane_rus_04 = prefix + "plane_rus_04";
    public static string sku_warplanes_plane_rus_05 = prefix + "plane_rus_05";
    public static string sku_warplanes_plane_rus_06 = prefix + "plane_rus_06";

    /// <summary>
    /// Fills the list with every catalogue entry. The entry order becomes the order of GetAllItems,
    /// and FindItem and FindSkuOfPlane return the first match in that order. The trailing number or
    /// object on each entry is what the grant callbacks later read as customValInt or customValObj.
    /// The five- and one-token bomber and fighter bundles sit in different categories from the 12
    /// and 20 bundles.
    /// </summary>
    protected static void FillAllItems(List<IAPSkuItem> items)
    {
        // Clearing first means a repeated fill replaces the entries instead of appending
        // duplicates.
        items.Clear();
        // Packs carry an IAPBoostersTokensPack holding the one-week duration, a number, the
        // booster list and token counts. A TokenCount built without a count is read by
        // PurchasePack through its count field.
        items.AddRange(new IAPSkuItem[] {
            new IAPSkuItem( sku_warplanes_remove_ads, false, "0.99$", "PREMIUM_SHOP/Premium_Shop_No_Ads", IAPShopWindow.eCategory.premiumAds, PurchaseRemoveAds ),

            new IAPSkuItem( sku_warplanes_gold_200 , true, "1.99$", "PREMIUM_SHOP/Premium_Shop_Gold_1", IAPShopWindow.eCategory.gold, PurchaseGold, 200 ),
            new IAPSkuItem( sku_warplanes_gold_500 , true, "2.99$", "PREMIUM_SHOP/Premium_Shop_Gold_2", IAPShopWindow.eCategory.gold, PurchaseGold, 500 ),
            new IAPSkuItem( sku_warplanes_gold_1200, true, "4.99$", "PREMIUM_SHOP/Premium_Shop_Gold_3", IAPShopWindow.eCategory.gold, PurchaseGold, 1200 ),
            new IAPSkuItem( sku_warplanes_gold_2800, true, "8.99$", "PREMIUM_SHOP/Premium_Shop_Gold_4", IAPShopWindow.eCategory.gold, PurchaseGold, 2800 ),

            new IAPSkuItem( sku_warplanes_premium_3d, true, "2.99$", "PREMIUM_SHOP/Premium_Shop_Premium_1", IAPShopWindow.eCategory.gold, PurchasePremiumMode, 3 ),
            new IAPSkuItem( sku_warplanes_premium_14d, true, "3.99$", "PREMIUM_SHOP/Premium_Shop_Premium_2", IAPShopWindow.eCategory.gold, PurchasePremiumMode, 14 ),
            new IAPSkuItem( sku_warplanes_premium_1y, true, "9.99$", "PREMIUM_SHOP/Premium_Shop_Premium_3", IAPShopWindow.eCategory.gold, PurchasePremiumMode, 365 ),

            new IAPSkuItem( sku_warplanes_bank_withdraw, true, "2.99$", string.Empty, IAPShopWindow.eCategory.other, PurchaseWithdrawFromTheBank ),

            new IAPSkuItem( sku_warplanes_plane_en_07, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_Meteor", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Ef__Meteor", eNation.en, inAppPlanesAddSilver )  ),
            new IAPSkuItem( sku_warplanes_plane_en_01, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_Mosquito", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Eb__Mosquito", eNation.en, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_en_02, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_Beaufighter", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Eb__Beaufighter", eNation.en, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_en_03, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_BeaufighterT", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Eb__BeaufighterT", eNation.en, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_en_04, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_Wellington", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Eb__Wellington", eNation.en, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_en_05, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_Lancaster", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Eb__Lancaster", eNation.en, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_en_06, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_Halifax", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Eb__Halifax", eNation.en, inAppPlanesAddSilver ) ),

            new IAPSkuItem( sku_warplanes_plane_ger_01, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_Stuka_G", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Gb__Stuka_G", eNation.ger, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_ger_02, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_BF110", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Gs__BF110", eNation.ger, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_ger_03, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_DO335", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Gs__Do335", eNation.ger, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_ger_04, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_Dornier17z", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Gb__Dornier17z", eNation.ger, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_ger_05, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_He111", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Gb__He111", eNation.ger, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_ger_06, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_Fw_200", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Gb__Fw_200", eNation.ger, inAppPlanesAddSilver ) ),

            new IAPSkuItem( sku_warplanes_plane_rus_01, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_IL10", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Rb__IL10", eNation.rus, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_rus_02, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_La_5FN", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Rs__La_5FN", eNation.rus, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_rus_03, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_PE2", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Rb__PE2", eNation.rus, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_rus_04, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_SB2", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Rb__SB2", eNation.rus, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_rus_05, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_IL4", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Rb__IL4", eNation.rus, inAppPlanesAddSilver ) ),
            new IAPSkuItem( sku_warplanes_plane_rus_06, false, "3.99$", "PREMIUM_SHOP/Premium_Shop_Pe8", IAPShopWindow.eCategory.plane, PurchasePlane, new IAPPlaneInfo( "Rb__Pe_8", eNation.rus, inAppPlanesAddSilver ) ),

            new IAPSkuItem( sku_warplanes_pack_1, true, "2.99$", "PREMIUM_SHOP/Premium_Shop_Crate_1",
                IAPShopWindow.eCategory.boostersAndTokens, PurchasePack,
                new IAPBoostersTokensPack(
                    inAppBoostersTimeMinutes,
                    2,
                    new eBooster[] {
                        eBooster.merchant,
                        eBooster.surgeon,
                        eBooster.coach
                    },
                    new TokenCount[] {
                        new TokenCount( eToken.fixAll ),
                        new TokenCount( eToken.doubleSilver ),
                        new TokenCount( eToken.upgrade, inAppTokenUpgradeCount )
                    }
                )
            ),
            new IAPSkuItem( sku_warplanes_pack_2, true, "4.99$", "PREMIUM_SHOP/Premium_Shop_Crate_2",
                IAPShopWindow.eCategory.boostersAndTokens, PurchasePack,
                new IAPBoostersTokensPack(
                    inAppBoostersTimeMinutes,
                    4,
                    new eBooster[] {
                        eBooster.merchant,
                        eBooster.coach,
                        eBooster.officer,
                        eBooster.econom
                    },
                    new TokenCount[] {
                        new TokenCount( eToken.doubleSilver ),
                        new TokenCount( eToken.doubleFuel ),
                        new TokenCount( eToken.upgrade, inAppTokenUpgradeCount ),
                        new TokenCount( eToken.learnSkill, inAppTokenLearnSkillCount )
                    }
                )
            ),
            new IAPSkuItem( sku_warplanes_pack_3, true, "5.99$", "PREMIUM_SHOP/Premium_Shop_Crate_3",
                IAPShopWindow.eCategory.boostersAndTokens, PurchasePack,
                new IAPBoostersTokensPack(
                    inAppBoostersTimeMinutes,
                    6,
                    new eBooster[] {
                        eBooster.merchant,
                        eBooster.mechanic,
                        eBooster.surgeon,
                        eBooster.coach,
                        eBooster.builder
                    },
                    new TokenCount[] {
                        new TokenCount( eToken.healAll ),
                        new TokenCount( eToken.fixAll ),
                        new TokenCount( eToken.upgrade, inAppTokenUpgradeCount ),
                        new TokenCount( eToken.usePlane1 ),
                        new TokenCount( eToken.usePlane2 ),
                        new TokenCount( eToken.usePlane3 ),
                        new TokenCount( eToken.usePlane4 )
                    }
                )
            ),
            new IAPSkuItem( sku_warplanes_pack_4, true, "7.99$", "PREMIUM_SHOP/Premium_Shop_Crate_4",
                IAPShopWindow.eCategory.boostersAndTokens, PurchasePack,
                new IAPBoostersTokensPack(
                    inAppBoostersTimeMinutes,
                    10,
                    new eBooster[] {
                        eBooster.merchant,
                        eBooster.mechanic,
                        eBooster.surgeon,
                        eBooster.coach,
                        eBooster.builder,
                        eBooster.officer,
                        eBooster.econom
                    },
                    new TokenCount[] {
                        new TokenCount( eToken.healAll ),
                        new TokenCount( eToken.fixAll ),
                        new TokenCount( eToken.doubleSilver ),
                        new TokenCount( eToken.doubleFuel ),
                        new TokenCount( eToken.doubleGold ),
                        new TokenCount( eToken.upgrade, inAppTokenUpgradeCount ),
                        new TokenCount( eToken.learnSkill, inAppTokenLearnSkillCount ),
                        new TokenCount( eToken.callBombers ),
                        new TokenCount( eToken.callFighters )
                    }
                )
            ),

            new IAPSkuItem( sku_warplanes_bombers_5, true, "1.99$", string.Empty, IAPShopWindow.eCategory.boostersAndTokens, PurchaseBombers, 5 ),
            new IAPSkuItem( sku_warplanes_bombers_12, true, "2.99$", string.Empty, IAPShopWindow.eCategory.other, PurchaseBombers, 12 ),
            new IAPSkuItem( sku_warplanes_bombers_20, true, "3.99$", string.Empty, IAPShopWindow.eCategory.other, PurchaseBombers, 20 ),

            new IAPSkuItem( sku_warplanes_fighters_5, true, "1.99$", string.Empty, IAPShopWindow.eCategory.boostersAndTokens, PurchaseFighters, 5 ),
            new IAPSkuItem( sku_warplanes_fighters_12, true, "2.99$", string.Empty, IAPShopWindow.eCategory.other, PurchaseFighters, 12 ),
            new IAPSkuItem( sku_warplanes_fighters_20, true, "3.99$", string.Empty, IAPShopWindow.eCategory.other, PurchaseFighters, 20 )
        });
    }

    /// <summary>
    /// Tells whether a one-time product is already owned. Remove-ads is answered by the player's
    /// flag. A plane counts as owned only when it belongs to the player's nation and the player
    /// already has a plane with that prefab id, so a plane of another nation reports false. Any
    /// other id, consumables included, is logged as an error and reported as not purchased.
    /// </summary>
    public static bool IsNonConsumablePurchased(string sku)
    {
        // The lookup runs before the remove-ads check, so an id missing from the catalogue is
        // still logged by FindItem.
        IAPSkuItem item = FindItem(sku);
        
        if (sku == sku_warplanes_remove_ads)
        {
            return Player.HasRemovedAds();
        }

        if (item != null && item.customValObj != null && item.customValObj is IAPPlaneInfo)
        {
            IAPPlaneInfo pinfo = (IAPPlaneInfo)item.customValObj;
            // The nation enum is cast to int to compare it with the value Player.GetNation
            // returns.
            if ((int)pinfo.nation == Player.GetNation())
            {
                if (Player.GetPlayerPlane(pinfo.prefabID) != null)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        Debug.LogError("IAPSku.IsNonConsumablePurchased - unknown/or consumable sku " + sku);
        return false;
    }

    /// <summary>
    /// Returns eNation.num as a sentinel for ids that are unknown or are not planes, after logging
    /// an error.
    /// </summary>
    public static eNation GetInAppPlaneNation(string sku)
    {
        IAPSkuItem item = FindItem(sku);
        if (item != null && item.customValObj != null && item.customValObj is IAPPlaneInfo)
        {
            IAPPlaneInfo pinfo = (IAPPlaneInfo)item.customValObj;
            return pinfo.nation;
        }
        Debug.LogError("GetInAppPlaneNation - not found sku " + sku);
        return eNation.num;
    }

    /// <summary>
    /// Shorthand that includes bundle counts in bomber and fighter names.
    /// </summary>
    public static string GetName(string sku)
    {
        return GetName(sku, true);
    }

    /// <summary>
    /// A translation keyed "tIAPName_" plus the id overrides everything else. Otherwise the name is
    /// built from the item kind, found by comparing its callback. For example, gold_500 gives the
    /// gold format with "500". bombers_12 with inclCount gives the token name and "12", and without
    /// inclCount just the token name. Anything unmatched, including a plane entry lacking
    /// IAPPlaneInfo, logs an error and returns the raw id.
    /// </summary>
    public static string GetName(string sku, bool inclCount)
    {
        string trlId = "tIAPName_" + sku;
        if ( Trl.Has(trlId) )
        {
            return Trl.Get(trlId);
        }

        IAPSkuItem item = FindItem(sku);
        if (item == null)
        {
            Debug.LogError(sku + " not found");
            return string.Empty;
        }

        // Delegates to the same static method compare equal, so this equality check identifies the
        // kind of product.
        if (item.purchaseItemCallback == PurchaseGold)
        {
            return Trl.GetFormat("tIAPName_GoldFormat", item.customValInt.ToString());
        }

        if (item.purchaseItemCallback == PurchasePlane)
        {
            if (item.customValObj != null && item.customValObj is IAPPlaneInfo)
            {
                return Trl.GetFormat("tIAPName_PlaneFormat", PlayerPlane.GetNameShort( ((IAPPlaneInfo)item.customValObj).prefabID) );
            }
        }

        if (item.purchaseItemCallback == PurchasePremiumMode)
        {
            string timeFormat;
            // Only the three durations used in the catalogue get a translated label, and any other
            // day count shows "[UNKNOWN]". A new premium length needs a branch here and in
            // GetDescription.
            if (item.customValInt == 3)
                timeFormat = Trl.Get("tPM3days");
            else if (item.customValInt == 14)
                timeFormat = Trl.Get("tPM2weeks");
            else if (item.customValInt == 365)
                timeFormat = Trl.Get("tPM1year");
            else
                timeFormat = "[UNKNOWN]";
            return Trl.GetFormat("tIAPName_PremiumModeFormat", timeFormat);
        }

        // Bundles reuse the token's own display name from Premium instead of a per-product
        // translation.
        if (item.purchaseItemCallback == PurchaseBombers)
        {
            if (inclCount)
            {
                return Trl.GetFormat("tIAPTokenNameMultipleCountFormat", Premium.GetTokenName( (int)eToken.callBombers ), item.customValInt.ToString() );
            }
            return Trl.GetFormat("tIAPTokenNameFormat", Premium.GetTokenName( (int)eToken.callBombers ) );
        }

        if (item.purchaseItemCallback == PurchaseFighters)
        {
            if (inclCount)
            {
                return Trl.GetFormat("tIAPTokenNameMultipleCountFormat", Premium.GetTokenName( (int)eToken.callFighters ), item.customValInt.ToString() );
            }
            return Trl.GetFormat("tIAPTokenNameFormat", Premium.GetTokenName( (int)eToken.callFighters ) );
        }


        Debug.LogError("Unknown name for " + sku);
        return sku;
    }

    /// <summary>
    /// Builds the long description by item kind, in the same way GetName does. Packs use a
    /// per-product key, "tIAPDesc_" plus the id, formatted with the pack's addExperiencePoints.
    /// When boostersTokensPreview is false, the shared pack info sentence is appended after a
    /// space. An unknown id returns an empty string. An unmatched kind logs an error and returns
    /// the id.
    /// </summary>
    public static string GetDescription(string sku, bool boostersTokensPreview)
    {
        IAPSkuItem item = FindItem(sku);
        if (item == null)
        {
            Debug.LogError(sku + " not found");
            return string.Empty;
        }

        if (item.purchaseItemCallback == PurchaseGold)
        {
            return Trl.GetFormat("tIAPDesc_GoldFormat", item.customValInt.ToString());
        }

        if (item.purchaseItemCallback == PurchasePlane)
        {
            if (item.customValObj != null && item.customValObj is IAPPlaneInfo)
            {
                string crewText;
                // The crew count comes from the plane prefab. Exactly one uses the singular text,
                // and any other count, zero included, uses the plural format.
                int pilotsCount = PlayerPlane.GetPilotsCount(((IAPPlaneInfo)item.customValObj).prefabID);
                if ( pilotsCount == 1 )
                {
                    crewText = Trl.Get("tIAPPlane_OneCrew");
                }
                else
                {
                    crewText = Trl.GetFormat("tIAPPlane_MultipleCrewFormat", pilotsCount.ToString());
                }
                return Trl.GetFormat("tIAPDesc_PlaneFormat",
                                                PlayerPlane.GetName(((IAPPlaneInfo)item.customValObj).prefabID),
                                                crewText,
                                                ((IAPPlaneInfo)item.customValObj).addSilver.ToString()
                                    );
            }
        }

        if (item.purchaseItemCallback == PurchasePremiumMode)
        {
            string timeFormat;
            if (item.customValInt == 3)
                timeFormat = Trl.Get("tPM3days");
            else if (item.customValInt == 14)
                timeFormat = Trl.Get("tPM2weeks");
            else if (item.customValInt == 365)
                timeFormat = Trl.Get("tPM1year");
            else
                timeFormat = "[UNKNOWN]";

            // The premium description also quotes the gold reward that MissionGenerator reports
            // for premium missions or mode.
            int stars = MissionGenerator.GetPremiumMissionOrModeGoldReward();
            return Trl.GetFormat("tIAPDesc_PremiumModeFormat", timeFormat, stars.ToString());
        }

        if (item.purchaseItemCallback == PurchasePack)
        {
            int expPoints = 0;
            if (item.customValObj != null && item.customValObj is IAPBoostersTokensPack)
            {
                expPoints = ((IAPBoostersTokensPack)item.customValObj).addExperiencePoints;
            }
            // With preview on, only the formatted key is returned. Otherwise, for example, pack_3
            // gets its own text plus " " and the pack info sentence.
            return Trl.GetFormat("tIAPDesc_" + sku, expPoints.ToString()) + ( boostersTokensPreview ? string.Empty : " " + Trl.Get("tIAPDescr_pack_info"));
        }

        if (item.purchaseItemCallback == PurchaseBombers)
        {
            return Premium.GetTokenDescription((int)eToken.callBombers);
        }

        if (item.purchaseItemCallback == PurchaseFighters)
        {
            return Premium.GetTokenDescription((int)eToken.callFighters);
        }

        // These two kinds have one fixed translated text each and take no arguments.
        if (item.purchaseItemCallback == PurchaseWithdrawFromTheBank
            || item.purchaseItemCallback == PurchaseRemoveAds)
        {
            return Trl.Get("tIAPDesc_" + sku);
        }


        // Reached by plane entries without IAPPlaneInfo and by any callback not listed above.
        Debug.LogError("Unknown descr for " + sku);
        return sku;
    }

    /// <summary>
    /// Returns short extra text in one of two modes. Outside preview, it describes an active
    /// promotion from IAPManager, but only when that promotion targets this id; otherwise the
    /// result is empty. In preview, only packs get text, which is the booster duration in days.
    /// </summary>
    public static string GetInfo(string sku, bool boostersTokensPreview)
    {
        if (!boostersTokensPreview)
        {
            int time, promoGold;
            string promoSku, promoForSku;
            System.DateTime expireTime;
            // The promotion data comes back through out parameters. Only promoSku, promoForSku,
            // promoGold and expireTime are used below.
            bool promo = IAPManager.Instance().GetActiveIAPPromotion(out time, out promoSku, out promoForSku, out promoGold, out expireTime);
            if (promo && promoSku == sku)
            {
                // Time left until the promotion expires, clamped to zero once it has passed so the
                // text never shows negative values.
                System.TimeSpan diff = expireTime - System.DateTime.Now;
                if (diff.TotalSeconds < 0)
                    diff = new System.TimeSpan(0);

                // TimeSpan.Hours is the hour component, 0 to 23, so whole days left do not appear
                // in the text. For example, 1 day 2 h 5 min 9 s is shown as 02:05:09.
                string stime = ((diff.Hours % 24)).ToString("00") + ":" + (diff.Minutes).ToString("00") + ":" + (diff.Seconds).ToString("00");

                // A promotion for "*" applies to any product, so the second name is left empty.
                if (promoForSku == "*")
                {
                    return Trl.GetFormat("tIAPPromoAnyInAppForItem", GetName(sku), string.Empty, stime);
                }
                // A non-empty promoForSku names the product given away, and its own display name
                // is inserted.
                if (promoForSku.Length > 0)
                {
                    return Trl.GetFormat("tIAPPromoInAppForItem", GetName(sku), GetName(promoForSku), stime);
                }

                IAPSkuItem item = FindItem(sku);
                if (item != null)
                {

                    // Gold bonuses are shown as a percentage of the bundle, with integer division
                    // truncating. A bonus of 100 on gold_500 shows 20, and 150 on gold_1200 shows
                    // 12. This branch is taken only if the translation exists.
                    if (item.purchaseItemCallback == PurchaseGold && Trl.Has("tIAPPromoGoldForGold"))
                    {
                        //20% gold for 1200 gold
                        int modifier = (promoGold * 100 / item.customValInt);
                        return Trl.GetFormat("tIAPPromoGoldForGold", GetName(sku), modifier.ToString(), stime);
                    }
                }
                // The fallback for other items, or when the percentage text is missing, shows the
                // bonus as a plain gold amount.
                return Trl.GetFormat("tIAPPromoGoldForItem", GetName(sku), promoGold.ToString(), stime);
            }
        }
        else
        {
            IAPSkuItem item = FindItem(sku);
            if (item == null)
            {
                Debug.LogError(sku + " not found");
                return string.Empty;
            }

            if (item.purchaseItemCallback == PurchasePack)
            {
                int days = 0;
                if (item.customValObj != null && item.customValObj is IAPBoostersTokensPack)
                {
                    // Converts minutes to whole days: 10080 / 60 / 24 = 7.
                    days = ((IAPBoostersTokensPack)item.customValObj).boostersTimeMinutes / 60 / 24;
                }
                return Trl.GetFormat("tIAPInfo_pack", days.ToString());
            }
        }

        // Reached when there is no matching promotion, or in preview for anything that is not a
        // pack.
        return string.Empty;
    }

    /// <summary>
    /// Returns false for unknown ids. FindItem still logs them.
    /// </summary>
    public static bool IsPremiumModeSku(string sku)
    {
        IAPSkuItem item = FindItem(sku);
        if (item == null)
            return false;
        return (item.purchaseItemCallback == PurchasePremiumMode);
    }

    /// <summary>
    /// Bomber and fighter bundles have an empty material path in the catalogue, so they take the
    /// matching token's material from Premium. Other items return their stored path, which is empty
    /// for the bank withdrawal.
    /// </summary>
    public static string GetMaterial(string sku)
    {
        IAPSkuItem item = FindItem(sku);
        if (item == null)
            return string.Empty;

        if (item.purchaseItemCallback == PurchaseBombers)
        {
            return Premium.GetTokenMaterialPath((int)eToken.callBombers);
        }

        if (item.purchaseItemCallback == PurchaseFighters)
        {
            return Premium.GetTokenMaterialPath((int)eToken.callFighters);
        }

        return item.materialPath;
    }

    /// <summary>
    /// Adds the item's int payload as gold, for example 1200 for gold_1200.
    /// </summary>
    static void PurchaseGold(IAPSkuItem iap)
    {
        IAPManager.Log("PurchaseGold " + iap.sku);
        Player.AddGold(iap.customValInt);
    }

    /// <summary>
    /// Grants every booster for the pack's duration, then adds each token type once per unit of its
    /// count, then adds the experience points. For pack_1 the upgrade entry alone makes five
    /// AddToken calls. A payload that is not IAPBoostersTokensPack grants nothing.
    /// </summary>
    static void PurchasePack(IAPSkuItem iap)
    {
        IAPManager.Log("PurchasePack " + iap.sku);
        if (iap.customValObj != null && iap.customValObj is IAPBoostersTokensPack)
        {
            IAPBoostersTokensPack pack = (IAPBoostersTokensPack)iap.customValObj;
            for (int i = 0; i < pack.boosters.Length; i++)
            {
                Premium.AddBooster(pack.boosters[i], pack.boostersTimeMinutes);
            }
            for (int i = 0; i < pack.tokens.Length; i++)
            {
                for (int k = 0; k < pack.tokens[i].count; k++)
                {
                    Premium.AddToken(pack.tokens[i].token);
                }
            }
            Player.AddExp(pack.addExperiencePoints);
        }
    }

    /// <summary>
    /// Adds one callBombers token per unit of the payload, so bombers_12 makes 12 calls.
    /// </summary>
    static void PurchaseBombers(IAPSkuItem iap)
    {
        IAPManager.Log("PurchaseBombers " + iap.sku);
        for (int i = 0; i < iap.customValInt; i++)
        {
            Premium.AddToken(eToken.callBombers);
        }
    }

    /// <summary>
    /// Adds one callFighters token per unit of the payload, in the same way as bombers.
    /// </summary>
    static void PurchaseFighters(IAPSkuItem iap)
    {
        IAPManager.Log("PurchaseFighters " + iap.sku);
        for (int i = 0; i < iap.customValInt; i++)
        {
            Premium.AddToken(eToken.callFighters);
        }
    }

    /// <summary>
    /// Extends premium mode by the payload in days: 3, 14 or 365.
    /// </summary>
    static void PurchasePremiumMode(IAPSkuItem iap)
    {
        IAPManager.Log("PurchasePremiumMode " + iap.sku);
        Premium.AddPremiumModeDays(iap.customValInt);
    }

    /// <summary>
    /// No payload is used. The amount released is decided by Premium.
    /// </summary>
    static void PurchaseWithdrawFromTheBank(IAPSkuItem iap)
    {
        IAPManager.Log("PurchaseWithdrawFromTheBank " + iap.sku);
        Premium.WithdrawGoldFromTheBank();
    }

    /// <summary>
    /// Sets the persistent flag that IsNonConsumablePurchased reads back for remove-ads.
    /// </summary>
    static void PurchaseRemoveAds(IAPSkuItem iap)
    {
        IAPManager.Log("PurchaseRemoveAds " + iap.sku);
        Player.SetPurchasedRemovedAds();
    }

    /// <summary>
    /// Gives the plane only when its nation is the player's and the player does not have it yet;
    /// otherwise nothing is granted. When granted, it adds the plane, adds its silver, and upgrades
    /// the hangar and barracks.
    /// </summary>
    static void PurchasePlane(IAPSkuItem iap)
    {
        IAPManager.Log("PurchasePlane " + iap.sku);
        if (iap.customValObj != null && iap.customValObj is IAPPlaneInfo)
        {
            IAPPlaneInfo pinfo = (IAPPlaneInfo)iap.customValObj;
            if ((int)pinfo.nation == Player.GetNation())
            {
                if (Player.GetPlayerPlane(pinfo.prefabID) == null)
                {
                    Player.AddInAppPlayerPlane(pinfo.prefabID);
                    Player.AddSilver(pinfo.addSilver);
                    Player.UpgradeStructure(eBuilding.hangar); //to refresh building must check for purchases
                    // The barracks upgrade follows the hangar one for the same refresh reason
                    // noted on the line above.
                    Player.UpgradeStructure(eBuilding.barracks);
                }
            }
        }
    }

    /// <summary>
    /// Maps a plane instance back to its product id. Unity's "(Clone)" suffix on instantiated
    /// objects is removed first, so "Eb__Lancaster(Clone)" becomes "Eb__Lancaster" and matches
    /// plane_en_05. Prefab ids are compared with case-sensitive ==. A null plane returns an empty
    /// string without logging, and no match logs and returns empty.
    /// </summary>
    public static string FindSkuOfPlane(PlaneBody pb)
    {
        if (pb == null)
            return string.Empty;

        string name = pb.name;
        int idx = name.IndexOf("(Clone)");
        if (idx >= 0)
        {
            name = name.Substring(0, idx);
        }

        IAPSkuItem[] items = GetAllItems();
        foreach (IAPSkuItem item in items)
        {
            if (item.customValObj != null && item.customValObj is IAPPlaneInfo)
            {
                IAPPlaneInfo pinfo = (IAPPlaneInfo)item.customValObj;
                if (pinfo.prefabID == name)
                {
                    return item.sku;
                }
            }
        }

        Debug.LogError("FindSkuOfPlane not found " + pb.name);
        return string.Empty;
    }

    public static string GetPlanePrefabID(string sku)
    {
        IAPSkuItem item = FindItem(sku);
        if (item != null && item.customValObj != null && item.customValObj is IAPPlaneInfo)
        {
            IAPPlaneInfo pinfo = (IAPPlaneInfo)item.customValObj;
            return pinfo.prefabID;
        }
        return string.Empty;
    }

    /// <summary>
    /// Catalogue array shared by every lookup. It stays null until the first GetAllItems call
    /// builds it, and is reused after that.
    /// </summary>
    protected static IAPSkuItem[] allItemsCached = null;
    /// <summary>
    /// Builds the catalogue on the first call through FillAllItems and returns the same array on
    /// every later call.
    /// </summary>
    public static IAPSkuItem[] GetAllItems()
    {
        if (allItemsCached == null)
        {
            List<IAPSkuItem> items = new List<IAPSkuItem>();
            FillAllItems(items);
            allItemsCached = items.ToArray();
        }
        return allItemsCached;
    }

    /// <summary>
    /// Linear scan using ordinal case-insensitive comparison, returning the first match. A miss is
    /// logged here and returns null, so callers that also log produce two error lines.
    /// </summary>
    public static IAPSkuItem FindItem( string sku )
    {
        IAPSkuItem[] allitems = GetAllItems();
        for(int i=0; i<allitems.Length; i++)
        {
            if (string.Equals(allitems[i].sku, sku, System.StringComparison.OrdinalIgnoreCase))
                return allitems[i];
        }

        Debug.LogError("FindItem not found " + sku);
        return null;
    }

    /// <summary>
    /// Unknown ids are treated as not consumable.
    /// </summary>
    public static bool IsConsumable(string sku)
    {
        IAPSkuItem item = FindItem(sku);
        if (item == null)
            return false;
        return item.consumable;
    }

    /// <summary>
    /// The entry point after a store purchase. Consumables are always granted. A non-consumable is
    /// granted only if not already owned, so remove-ads and owned planes are not applied twice. A
    /// plane of another nation passes this check, but PurchasePlane itself refuses it. The save
    /// runs whether or not anything was granted, and it runs after the grant so the change is
    /// persisted.
    /// </summary>
    public static void OnPurchasedItem(IAPSkuItem skuItem)
    {
        Debug.Log("OnPurchasedItem " + skuItem.sku);
        if (skuItem.consumable || !IAPSku.IsNonConsumablePurchased(skuItem.sku))
        {
            if (skuItem.purchaseItemCallback != null)
            {
                skuItem.purchaseItemCallback(skuItem);
            }
        }
        Player.SaveImmediatelyAfterImportantChange();
    }

    protected static void DumpSkus(List<IAPSkuItem> items)
    {
    }

}
