/*
 * Exercises the base screens of a new English profile: the token list and token window, skill
 * purchase, structure building, the mechanic's fuel offer with the cash counters, the daily
 * challenge window, the bank reminder, the damaged-plane hint and the enemy balloon count. Each
 * test builds its scene objects with Make, Obj, Text and Icon, fills the fields the component
 * reads, drives it with clicks, SendMessage calls and Frames, and checks the shared static Player,
 * Premium and MessageBox state. Several tests end by asserting that nothing about "has no
 * receiver" was logged, so every SendMessage they made reached a handler.
 */
using UnityEngine;
using Xunit;

public class BaseScreenTests : ScreenTest
{
	/// <summary>
	/// Every test starts from a new eNation.en game, so the silver, gold and fuel sums below start
	/// from that profile.
	/// </summary>
	public BaseScreenTests() { NewGame(eNation.en); }

	/// <summary>
	/// Returns a MeshRenderer on a new child object, the type the token, skill and building fields
	/// take for icons and progress bars.
	/// </summary>
	static MeshRenderer Icon(string name, Transform parent) { return Obj(name, parent).AddComponent<MeshRenderer>(); }

	[Fact]
	public void TokenFromTheListDoublesSilverOnceAndHealAllHealsTheWoundedOnly()
	{
		// Three tokens are added, but the list is expected to show only healAll and doubleSilver,
		// so callBombers must be left out.
		Premium.AddToken(eToken.doubleSilver);
		Premium.AddToken(eToken.healAll);
		Premium.AddToken(eToken.callBombers);
		Tokens list = Make<Tokens>("tokens", t =>
		{
			t.tokenGO = Obj("token", t.transform);
			TokenTag tag = t.tokenGO.AddComponent<TokenTag>();
			tag.tm = Text("name", tag.transform);
			tag.icon = Icon("icon", tag.transform);
		});
		TokenWindow window = Make<TokenWindow>("token window", w =>
		{
			w.icon = Icon("icon", w.transform);
			w.tm = Text("name", w.transform);
			w.tmD = Text("description", w.transform);
			w.buttons = new[] { Obj("use", w.transform), Obj("mission", w.transform), Obj("base", w.transform), Obj("video", w.transform) };
		}, null, false);
		// Both hint renderers sit under the list, and neither may show while the list still holds
		// tokens.
		Renderer noBaseTokens = Make<ShowIfNoBaseTokens>("no base tokens", c => c.gameObject.AddComponent<MeshRenderer>(), list.transform).GetComponent<Renderer>();
		Renderer noMissionTokens = Make<ShowIfNoMissionTokens>("no mission tokens", c => c.gameObject.AddComponent<MeshRenderer>(), list.transform).GetComponent<Renderer>();
		Frames(1);
		Assert.False(noBaseTokens.enabled || noMissionTokens.enabled);
		TokenTag[] tags = list.GetComponentsInChildren<TokenTag>();
		// healAll comes first although it was added second, so tags[1] is the doubleSilver tag.
		Assert.Equal(new[] { eToken.healAll, eToken.doubleSilver }, System.Array.ConvertAll(tags, t => t.type));
		Assert.Equal("1x " + Premium.GetTokenName((int)eToken.doubleSilver), tags[1].tm.text);

		tags[1].SendMessage("Click");
		window.gameObject.SetActive(true);
		Assert.Equal(Premium.GetTokenDescription((int)eToken.doubleSilver), Shadow(window.tmD));
		// The buttons are use, mission, base and video in that order; for doubleSilver the use and
		// base buttons show and the mission button does not.
		Assert.True(window.buttons[0].activeSelf && window.buttons[2].activeSelf && !window.buttons[1].activeSelf);
		window.Click();
		// 600 matches double the 300 silver this profile starts with (the structures test spends
		// 100 and keeps 200).
		Assert.Equal(600, Player.GetSilver());
		window.gameObject.SetActive(false);
		// The list is switched off and on so it shows its tokens afresh; after a frame only
		// healAll is left, so the used token is gone.
		list.gameObject.SetActive(false);
		list.gameObject.SetActive(true);
		Frames(1);
		Assert.Equal(new[] { eToken.healAll }, System.Array.ConvertAll(list.GetComponentsInChildren<TokenTag>(), t => t.type));

		// The token is chosen through the static Tokens.token, with no tag click, and the window's
		// Click works on that choice.
		Tokens.token = eToken.healAll;
		window.Click();
		// With no wounded pilot, healAll is refused with the nurse message and the token is kept.
		Assert.Equal(MessageBox.eKind.nurse, MessageBox.kind);
		Assert.Equal(Trl.Get("t_NurseNoWoundedPilots"), MessageBox.text);
		Assert.True(Premium.HasToken(eToken.healAll));
		Pilot pilot = Player.GetPilot(0);
		// The pilot is both hurt and taken out of its plane, so healing must also seat it again:
		// plane 0 holds pilot 0 in seat 0, and the save string ends in two -1 fields.
		pilot.Hurt();
		pilot.RemoveFromPlane();
		window.Click();
		Assert.False(pilot.IsWounded());
		Assert.Equal(0, Player.GetPlayerPlane(0).GetPilotAtIndex(0));
		Assert.EndsWith("|-1|-1|", pilot.GetSaveString());
		Assert.False(Premium.HasToken(eToken.healAll));
		list.gameObject.SetActive(false);
		list.gameObject.SetActive(true);
		Frames(1);
		// Once no base token remains, the "no base tokens" renderer shows and the list has no
		// tags.
		Assert.True(noBaseTokens.enabled);
		Assert.Empty(list.GetComponentsInChildren<TokenTag>());
		Assert.False(Logged("has no receiver"));
	}

	[Fact]
	public void SkillLevelIsBoughtWithExperienceRefusedWithoutAndCappedAtFive()
	{
		Make<MissionGenerator>("MissionGenerator", g => g.initOnStart = false);
		SkillBuyWindow window = Make<SkillBuyWindow>("skill window", w =>
		{
			w.icon = Icon("icon", w.transform);
			w.progress = Icon("progress", w.transform);
			w.tm = Text("name", w.transform);
			w.tmD = Text("description", w.transform);
			w.tmP = Text("price", Obj("price tag", w.transform).transform);
			w.tokenButton = Obj("token", w.transform);
		}, null, false);
		// The gold price button opens the window with its skill's name, tSkillB_10, and a
		// first-level price of 10.
		SkillButton button = Make<SkillButton>("gold price skill", b =>
		{
			b.skill = eSkills.goldPrice;
			b.gameObject.AddComponent<MeshRenderer>();
			b.tm = Text("name", b.transform);
			b.icon = Icon("icon", b.transform);
			b.skillBuyWindow = window;
		});
		Frames(1);
		button.SendMessage("Click");
		Assert.True(window.gameObject.activeSelf);
		Assert.Equal(Trl.Get("tSkillB_10"), window.tm.text);
		Assert.Equal("10", window.tmP.text);

		// With no experience, the purchase is refused with t_NotEnoughReputation and the level
		// stays 0.
		window.Click();
		Assert.Equal(0, Player.skills[(int)eSkills.goldPrice]);
		Assert.Equal(Trl.Get("t_NotEnoughReputation"), MessageBox.text);

		// With 200 experience, levels 1 to 5 cost 10, 20, 30, 40 and 50, 150 in all, which leaves
		// 50; the sixth click is refused at the cap of five and spends nothing.
		Player.AddExp(200);
		for (int i = 0; i < 6; i++)
			window.Click();
		Assert.Equal(5, Player.skills[(int)eSkills.goldPrice]);
		Assert.Equal(200 - 10 - 20 - 30 - 40 - 50, Player.GetExp());
		// At the cap, the price tag's parent object is hidden and the progress bar's alpha reaches
		// 1.
		Assert.False(window.tmP.transform.parent.gameObject.activeSelf);
		Assert.Equal(1f, window.progress.material.GetColor("_Color").a, 4);

		// Switched to silverPrice at level 1 with a 15 skillDiscount booster, Price() must come to
		// 15.
		window.skill = eSkills.silverPrice;
		Premium.AddBooster(eBooster.skillDiscount, 15);
		Player.AddSkill(eSkills.silverPrice);
		Assert.Equal(15, window.Price());
		Assert.False(Logged("has no receiver"));
	}

	[Fact]
	public void BuildingIsRaisedForSilverOrGoldRefusedWithoutMoneyAndCappedByItsPlaces()
	{
		// STRUCTURES_aa holds two inactive places; that pair is the aa cap shown as "0/2x", and
		// each build is expected to activate the next place.
		GameObject places = Obj("STRUCTURES_aa");
		Obj("aa 1", places.transform, false);
		Obj("aa 2", places.transform, false);
		StructuresMenu menu = Make<StructuresMenu>("structures", m => { });
		// aa (100) and barracks (500) are paid in silver; the hangar (50) is paid in gold.
		BuildingTag aa = Make<BuildingTag>("aa", b => Tag(b, eBuilding.aa, false, 100), menu.transform);
		BuildingTag hangar = Make<BuildingTag>("hangar", b => Tag(b, eBuilding.hangar, true, 50), menu.transform);
		BuildingTag barracks = Make<BuildingTag>("barracks", b => Tag(b, eBuilding.barracks, false, 500), menu.transform);
		Assert.True(StructuresMenu.isOpen);
		Assert.Equal("0/2x " + Trl.Get("tBuilding_5"), Shadow(aa.tmN));

		// The first aa takes 100 of the starting 300 and leaves 200, and the next price shows as
		// 120; the second build leaves 80 and hides the build button at 2/2.
		aa.Build();
		Assert.Equal(200, Player.GetSilver());
		Assert.Equal("1/2x " + Trl.Get("tBuilding_5"), aa.tmN.text);
		Assert.Equal("120", aa.tmP.text);
		Assert.True(places.transform.GetChild(0).gameObject.activeSelf && !places.transform.GetChild(1).gameObject.activeSelf);
		aa.Build();
		Assert.Equal(80, Player.GetSilver());
		Assert.False(aa.btn.activeSelf);

		// Barracks at 500 is refused with t_NoSilver, and their count stays at the starting 1.
		barracks.Build();
		Assert.Equal(Trl.Get("t_NoSilver"), MessageBox.text);
		Assert.Equal(1, Player.structures[(int)eBuilding.barracks]);
		// Without enough gold, the hangar build opens the goldInApp message; after 100 more gold
		// it builds, reaching level 2 with its progress at half.
		hangar.Build();
		Assert.Equal(MessageBox.eKind.goldInApp, MessageBox.kind);
		Player.AddGold(100);
		hangar.Build();
		Assert.Equal(60, Player.GetGold());
		Assert.Equal(2, Player.structures[(int)eBuilding.hangar]);
		Assert.Equal(0.5f, hangar.progress.material.GetFloat("_progress"));

		// An ad result of "1" is expected to add 500 silver, taking it from 80 to 580.
		AdVedioCallBack.Instance.handleResult("1");
		Assert.Equal(580, Player.GetSilver());
		Assert.False(Logged("has no receiver"));
	}

	/// <summary>
	/// Fills a BuildingTag's type, currency and price, and gives it its own objects for the name,
	/// price, build button and progress bar.
	/// </summary>
	static void Tag(BuildingTag b, eBuilding type, bool gold, int price)
	{
		b.type = type;
		b.useGold = gold;
		b.price = price;
		b.tmN = Text("name", b.transform);
		b.tmP = Text("price", b.transform);
		b.btn = Obj("build", b.transform);
		b.progress = Icon("progress", b.transform);
	}

	/// <summary>
	/// Both cases start at 3500 fuel (1000 from the profile plus 2500) and 20 gold, and the offer
	/// is 2000 fuel for 9 gold: yes leaves 1500 fuel and 29 gold, no keeps 3500 and 20.
	/// </summary>
	[Theory]
	[InlineData(true, 1500, 29)]
	[InlineData(false, 3500, 20)]
	public void MechanicBuysFuelForGoldAfterYesAndCountersShowTheProfile(bool yes, int fuel, int gold)
	{
		Player.finishedMissions = 5;
		Player.AddFuel(2500);
		MessageBox box = Make<MessageBox>("message box", m => m.window = Obj("window", m.transform, false));
		CashCounter goldCounter = Make<CashCounter>("gold", c => { c.type = eCash.gold; c.gameObject.AddComponent<TextMesh>(); });
		CashCounter fuelCounter = Make<CashCounter>("fuel", c => { c.type = eCash.fuel; c.gameObject.AddComponent<TextMesh>(); });
		ExchangePrice price = Make<ExchangePrice>("fuel price", e => { e.type = eCash.fuel; e.gameObject.AddComponent<TextMesh>(); });
		FuelForMission forMission = Make<FuelForMission>("fuel for mission", f => f.gameObject.AddComponent<TextMesh>());
		// The fuel exchange price reads "5:10", and the mission fuel equals the first plane's
		// fuel.
		Assert.Equal("5:10", price.GetComponent<TextMesh>().text);
		Assert.Equal("" + Player.GetPlayerPlane(0).GetFuel(), forMission.GetComponent<TextMesh>().text);
		// The fixed seed makes the random offer come out as the 2000 fuel and 9 gold asserted
		// below.
		Random.InitState(3);
		Add<FuelExchange>("exchange");
		// The offer has not appeared after 41 frames but must be open within 3 more.
		Frames(41);
		Assert.False(MessageBox.IsOpen());
		Frames(3);
		Assert.Equal(Trl.GetFormat("t_MechanicSellFuelQuestion", "2000", "9"), MessageBox.text);
		Assert.True(box.window.activeSelf);
		Assert.Equal("3500", fuelCounter.GetComponent<TextMesh>().text);

		box.SendMessage(yes ? "OnClickYes" : "OnClickNo");
		Frames(2);
		Assert.Equal(fuel, Player.GetFuel());
		Assert.Equal(gold, Player.GetGold());
		Assert.Equal("" + fuel, fuelCounter.GetComponent<TextMesh>().text);
		Assert.Equal("" + gold, goldCounter.GetComponent<TextMesh>().text);
		// 12345 is shortened to thousands with one decimal, 12.3, followed by the kilo suffix.
		Assert.Equal("12.3" + Trl.Get("tResourceValueSuffix_kilo"), CashCounter.GetFormattedValue(12345));
	}

	[Fact]
	public void DailyChallengeWindowShowsTheChallengeAndPaysWhenFinished()
	{
		// The buildStructures challenge needs four structures and starts at "0/4".
		Premium.StartDC((int)eDailyChallenge.buildStructures);
		DailyChallengeWindow window = Make<DailyChallengeWindow>("daily challenge", w =>
		{
			w.tm = Text("text", w.transform);
			w.tReward = Text("reward", w.transform);
			w.claimRewardButton = Obj("claim", w.transform);
		});
		Assert.Equal(Premium.GetDCText(), Shadow(window.tm));
		Assert.Contains("0/4", window.tm.text);
		Assert.Equal(Trl.Get("tReward") + ": " + Premium.GetDCReward(), window.tReward.text);
		Assert.False(window.claimRewardButton.activeSelf);

		// Four builds finish it; the window is switched off and on to show the new state, and only
		// then does it offer the claim button.
		for (int i = 0; i < 4; i++)
			Premium.BuildStructure();
		window.gameObject.SetActive(false);
		window.gameObject.SetActive(true);
		Assert.True(window.claimRewardButton.activeSelf);
		int reward = Premium.GetDCReward();
		window.ClaimReward();
		// 20 is this profile's gold before the reward is paid.
		Assert.Equal(20 + reward, Player.GetGold());
		Assert.Equal(Trl.Get("tDailyChallengeFinished"), Shadow(window.tm));
		// After the claim, the text reads tDailyChallengeFinished and both the claim button and
		// the reward text are hidden.
		Assert.False(window.claimRewardButton.activeSelf || window.tReward.gameObject.activeSelf);
	}

	[Fact]
	public void BankReminderShowsOncePerNationAfterTheBaseWindowsClose()
	{
		// With the tutorial finished and the bank one above bankValueToPurchaseWithdrawReminder,
		// the reminder has reason to show.
		Tutorial.SetStep(eTutorial.tutorialFinished);
		Premium.AddGoldToBank(Premium.bankValueToPurchaseWithdrawReminder + 1);
		BaseMenu menu = Make<BaseMenu>("base menu", m => m.baseWindows = new[] { Obj("hangar window") });
		Add<BankReminder>("bank reminder");
		// While a base window is open the reminder holds back for 60 frames, and it shows one
		// frame after that window closes.
		Frames(60);
		Assert.False(MessageBox.IsOpen());
		menu.baseWindows[0].SetActive(false);
		Frames(1);
		Assert.Equal(Trl.GetFormat("tBank_withdraw_remind", "601"), MessageBox.text);

		// A second reminder for the same nation shows nothing once the first has been closed.
		MessageBox.Close(false);
		Add<BankReminder>("bank reminder");
		Frames(60);
		Assert.False(MessageBox.IsOpen());
	}

	[Fact]
	public void DamagedPlaneHintShowsWhileTheCurrentPlaneIsDamagedAndNoMessageIsOpen()
	{
		// The hint has its own renderer plus an arrow child with a collider; all of them stay off
		// while the current plane is undamaged.
		ShowWhenCurrentPlaneDamaged hint = Make<ShowWhenCurrentPlaneDamaged>("repair hint", h =>
		{
			h.gameObject.AddComponent<MeshRenderer>();
			Icon("arrow", h.transform).gameObject.AddComponent<BoxCollider>();
		});
		Renderer arrow = hint.transform.GetChild(0).GetComponent<Renderer>();
		PlayerPlanes.playerPlane = Player.GetPlayerPlane(0);
		Frames(5);
		Assert.False(arrow.enabled || hint.GetComponent<Renderer>().enabled);
		Assert.False(arrow.GetComponent<BoxCollider>().enabled);

		// A damaged current plane turns the arrow and its collider on and moves the hint's scale
		// away from one; an open message box hides the arrow again.
		PlayerPlanes.playerPlane.state = (int)ePlaneState.damaged;
		Frames(5);
		Assert.True(arrow.enabled && arrow.GetComponent<BoxCollider>().enabled);
		Assert.NotEqual(Vector3.one, hint.transform.localScale);

		MessageBox.Show("t_NoSilver");
		Frames(5);
		Assert.False(arrow.enabled);
	}

	[Fact]
	public void EnemyBaloonsAreCountedFromTheFirstHull()
	{
		// A single enemy balloon must be counted as 1 from a friendly plane's side.
		Restart(typeof(HullManager));
		Make<Hull>("enemy baloon", h => { h.type = eHull.baloon; h.party = eParty.enemy; });
		Hull plane = Make<Hull>("plane", h => { h.type = eHull.plane; h.party = eParty.friend; });
		Assert.Equal(1, HullManager.GetEnemyBaloonsCount(plane));
	}
}
