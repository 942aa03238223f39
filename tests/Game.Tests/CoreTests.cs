/*
 * Covers the player profile and the hull core: choosing a nation, saving and reloading, money and
 * fuel limits, boosters and tokens, the daily challenge window, and hull damage with a convoy. The
 * constructor registers two German plane prefabs under PLANES/ before the static classes are
 * restarted, so a German profile starts with those planes and crews.
 */
using System;
using UnityEngine;
using Xunit;

public class CoreTests : GameTest
{
	public CoreTests()
	{
		Plane("Gf__BF109_G6", ePilotSkill.fighterPilot);
		Plane("Gb__He111", ePilotSkill.bomberPilot, ePilotSkill.gunner);
		Restart(typeof(Premium), typeof(Tutorial), typeof(HullManager), typeof(Player));
	}

	// a plane prefab as PLANES/<id> holds it: its body with the crew seats and its hull
	static void Plane(string id, params ePilotSkill[] seats)
	{
		GameObject prefab = Host.NewPrefab(id);
		prefab.AddComponent<PlaneBody>().pilotType = seats;
		prefab.AddComponent<Hull>().maxHP = 200;
		Host.RegisterAsset("PLANES/" + id, prefab);
	}

	/// <summary>
	/// The hull is added while its object is inactive, so Unity runs its Awake only on activation,
	/// after type, party, HP and armour are set.
	/// </summary>
	static Hull Unit(eParty party, int hp, int armor)
	{
		GameObject go = new GameObject("unit");
		go.SetActive(false);
		Hull h = go.AddComponent<Hull>();
		h.type = eHull.vehicle;
		h.party = party;
		h.maxHP = hp;
		h.armor = armor;
		go.SetActive(true);
		return h;
	}

	[Fact]
	public void ChoosingANationStartsItsProfile()
	{
		// The BF109's one seat and the He111's two give three pilots; pilot 2 sits in the He111,
		// plane 1, and the first plane starts at its prefab's 200 HP.
		InitNationOnClick button = Add<InitNationOnClick>("Germany");
		button.nation = eNation.ger;
		button.Click();
		Assert.Equal((int)eNation.ger, Player.GetNation());
		Assert.Equal("GER", Player.GetNationID());
		Assert.Equal(2, Player.GetPlanesCount());
		Assert.Equal("Gf__BF109_G6", Player.GetPlayerPlane(0).prefabID);
		Assert.Equal(3, Player.GetPilotsCount());
		Assert.Same(Player.GetPlayerPlane(1), Player.GetPlayerPlaneWithPilot(Player.GetPilot(2)));
		Assert.Equal(200, Player.GetPlayerPlane(0).HP);
	}

	[Fact]
	public void ProfileLoadsBackAfterARestartAndDeleteAllSavesClearsIt()
	{
		// Gold, a skill, a damaged plane and a token are saved; after the static classes restart,
		// all of them must load back.
		Player.SetNation((int)eNation.ger);
		int gold = Player.GetGold();
		Player.AddGold(55);
		Player.AddSkill(eSkills.raiseStructureCosts);
		Player.GetPlayerPlane(0).HP = 120;
		Premium.AddToken(eToken.fixAll);
		Player.Save();

		Restart(typeof(Premium), typeof(Tutorial), typeof(Player));
		Assert.Equal((int)eNation.ger, Player.GetNation());
		Assert.Equal(gold + 55, Player.GetGold());
		Assert.Equal(1, Player.skills[(int)eSkills.raiseStructureCosts]);
		Assert.Equal(120, Player.GetPlayerPlane(0).HP);
		Assert.True(Premium.HasToken(eToken.fixAll));

		// Switching to the English nation shows an empty profile; deleting all saves then brings
		// back the starting gold with no skill and no token.
		Player.SetNation((int)eNation.en);
		Assert.Equal(0, Player.GetPlanesCount());
		Player.SetNation((int)eNation.ger);
		Player.DeleteAllSaves(true);
		Restart(typeof(Premium), typeof(Tutorial), typeof(Player));
		Assert.Equal(gold, Player.GetGold());
		Assert.Equal(0, Player.skills[(int)eSkills.raiseStructureCosts]);
		Assert.False(Premium.HasToken(eToken.fixAll));
	}

	[Fact]
	public void MoneyIsEarnedAndSpentWithinItsLimits()
	{
		Player.SetNation((int)eNation.ger);
		// Taking 10 more silver than is held leaves 0, not a negative amount.
		Player.AddSilver(-Player.GetSilver() - 10);
		Assert.Equal(0, Player.GetSilver());
		Player.AddGold(30);
		Player.AddGold(-20);
		Assert.Equal(30, Player.GetGold());

		// The fuel cap is the fuel tank count times fuelInTank: AddFuelIfPossible stops at the cap
		// even when offered twice that, while AddFuel goes 100 past it.
		int tank = Player.structures[(int)eBuilding.fuelTank] * Player.fuelInTank;
		Player.AddFuelIfPossible(tank * 2);
		Assert.Equal(tank, Player.GetFuel());
		Player.AddFuel(100);
		Assert.Equal(tank + 100, Player.GetFuel());

		// FixAll and HealAll report false when no plane is damaged and no pilot is wounded; after
		// the HP drops to 50, FixAll reports true and restores 200.
		Assert.False(Player.FixAll());
		Assert.False(Player.HealAll());
		Player.GetPlayerPlane(0).HP = 50;
		Assert.True(Player.FixAll());
		Assert.Equal(200, Player.GetPlayerPlane(0).HP);
	}

	[Fact]
	public void BoostersExpireAndTokensAreUsedOnce()
	{
		Premium.AddBooster(eBooster.mechanic, 60);
		Assert.True(Premium.HasBooster(eBooster.mechanic));
		// A 60-minute booster whose start, stored as minute, hour and day, lies two hours back has
		// already run out.
		DateTime start = DateTime.Now.AddHours(-2);
		Premium.AddBooster(new Booster { type = eBooster.coach, time = 60, startMin = start.Minute, startHour = start.Hour, startDay = start.Day });
		Assert.False(Premium.HasBooster(eBooster.coach));

		Premium.AddToken(eToken.doubleGold);
		// RemoveToken succeeds once and reports false on the second call.
		Assert.True(Premium.RemoveToken(eToken.doubleGold));
		Assert.False(Premium.RemoveToken(eToken.doubleGold));
		Assert.False(Premium.HasToken(eToken.doubleGold));
	}

	[Fact]
	public void DailyChallengeCountsMissionsAndPaysOnce()
	{
		Player.SetNation((int)eNation.ger);
		Premium.StartDC(1);
		DailyChallengeWindow window = Add<DailyChallengeWindow>("daily challenge");
		// The window is inactive while its fields are assigned, so it only reads them when it is
		// activated again.
		window.gameObject.SetActive(false);
		window.tm = Add<TextMesh>("text");
		window.tReward = Add<TextMesh>("reward");
		window.claimRewardButton = new GameObject("claim");
		window.gameObject.SetActive(true);
		Assert.False(window.claimRewardButton.activeSelf);

		Premium.EndMission(false);
		// Goal is the number of missions the challenge needs: if one mission gives 0.25 progress,
		// goal is 4 and the loop ends three more.
		int goal = (int)Math.Round(1f / Premium.GetDCProgress());
		for (int i = 1; i < goal; i++)
			Premium.EndMission(false);
		Assert.True(Premium.IsFinishedDC());
		window.Print();
		Assert.True(window.claimRewardButton.activeSelf);

		int gold = Player.GetGold();
		// The claim pays GetDCReward once, ends the challenge and hides the claim button.
		window.ClaimReward();
		Assert.Equal(gold + Premium.GetDCReward(), Player.GetGold());
		Assert.False(Premium.IsActiveDC());
		Assert.False(window.claimRewardButton.activeSelf);
	}

	[Fact]
	public void HullTakesHitsDiesLeavesHullManagerAndTellsItsConvoy()
	{
		// Armour 10 takes 10 off each Hit: 30 does 20 (100 to 80), HitNoArmor does the full 30
		// (down to 50), and a Hit of 5 does nothing.
		Hull armored = Unit(eParty.friend, 100, 10);
		armored.SendMessage("Hit", 30);
		Assert.Equal(80, armored.GetHP());
		armored.SendMessage("HitNoArmor", 30);
		Assert.Equal(50, armored.GetHP());
		armored.SendMessage("Hit", 5);
		Assert.Equal(50, armored.GetHP());

		GameObject road = new GameObject("road");
		// The road is a mesh of 100 vertices spaced 10 apart along x, the path the convoy's car is
		// placed on.
		Vector3[] v = new Vector3[100];
		for (int i = 0; i < v.Length; i++) v[i] = new Vector3(i * 10, 0, 0);
		road.AddComponent<MeshFilter>().mesh.vertices = v;
		road.AddComponent<Road>();
		GameObject car = Host.NewPrefab("car");
		Hull carHull = car.AddComponent<Hull>();
		carHull.type = eHull.vehicle;
		carHull.maxHP = 40;
		ConvoySetup convoy = Add<ConvoySetup>("convoy");
		convoy.cars = new[] { car };
		convoy.SetParty(eParty.enemy);
		Frames(1);
		// One car prefab gives one enemy car, and HullManager then counts two hulls, that car and
		// the armoured unit.
		Assert.Equal(1, ConvoySetup.currentCars);
		Hull spawned = HullManager.GetNearestEnemyHull(armored);
		Assert.Equal(eParty.enemy, spawned.party);
		Assert.Equal(2, HullManager.num);

		// Killing the car lowers the convoy and HullManager counts at once; its object is
		// destroyed by the next frame.
		spawned.SendMessage("Hit", 100);
		Assert.False(spawned.IsAlive());
		Assert.Equal(0, ConvoySetup.currentCars);
		Assert.Equal(1, HullManager.num);
		Assert.Null(HullManager.GetNearestEnemyHull(armored));
		GameObject wreck = spawned.gameObject;
		Frames(1);
		Assert.True(wreck == null);
	}
}
