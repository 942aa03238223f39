/*
 * Builds the base scene's windows by hand out of GameObjects and components, then drives them
 * through clicks and frames to check the hangar economy. The constructor registers five plane
 * prefabs and a radio under Resources paths, and clears the static state of every class the hangar
 * touches. Scene helpers such as Hangar, Upgrades, Barracks and PaintEditor build their objects
 * under an inactive root and switch it on last, so each component wakes with its references
 * already wired. The tests then read Player, PlayerPlanes, Premium, MessageBox and PlayerPrefs to
 * check silver, gold, plane states and what was saved.
 */
using UnityEngine;
using Xunit;

// The base's hangar: planes, plane shop, upgrades, pilot training, paint editor and camera, set up as the
// "base" scene would. The player is a new English profile (Spitfire ready, Wellington in the hangar).
public class HangarTests : GameTest
{
	public HangarTests()
	{
		// Five planes for the shop and the profile: ids with their price and whether they are
		// premium only.
		Plane("Ef__Spitfire_IX", 800, false);
		Plane("Ef__Hurricane", 1000, false);
		Plane("Eb__Mosquito", 0, true);
		Plane("Ef__Gladiator", 150, false);
		// The Wellington is the only two-seat plane and the only bomber, so loadout and seating
		// tests use it.
		BombBay bay = Plane("Eb__Wellington", 1200, false, ePilotSkill.bomberPilot, ePilotSkill.gunner).AddComponent<BombBay>();
		// Loadout 0 is left empty; loadout 1 carries four big bombs, which
		// HangarSetsTheDefaultPlaneAndTheBombLoadout reads back.
		bay.loadout = new BombBay.Loadout[] { new BombBay.Loadout(), new BombBay.Loadout() };
		bay.loadout[1].bombs = 4;
		bay.loadout[1].bombType = eMissile.bombBig;
		GameObject radio = Host.NewPrefab("Radio");
		radio.AddComponent<AudioSource>();
		radio.AddComponent<Radio>();
		Host.RegisterAsset("_PARAMETERS/RadioBase", radio);
		// These classes keep their state in static fields, so each test resets them to start from
		// a fresh profile.
		Restart(typeof(PlayerPlane), typeof(Premium), typeof(Tutorial), typeof(PlayerPlanes), typeof(BaseCamera), typeof(BaseMenu),
			typeof(MessageBox), typeof(Radio), typeof(Adunion4Unity), typeof(AdVedioCallBack), typeof(AdPayCallback), typeof(IAPManager),
			typeof(PaintDecalList), typeof(ColorTypePick), typeof(TrainButton), typeof(HullManager), typeof(PlaneManager), typeof(MUI_Input),
			typeof(Player));
	}

	static GameObject Plane(string id, int price, bool premium, params ePilotSkill[] seats)
	{
		// The prefab is registered under "PLANES/" + id so the hangar can reach it with
		// Resources.Load.
		GameObject p = Host.NewPrefab(id);
		Hull hull = p.AddComponent<Hull>();
		hull.armor = 1;
		PlaneBody body = p.AddComponent<PlaneBody>();
		body.myName = "t" + id;
		body.price = price;
		body.premiumOnly = premium;
		// With no seats given, the plane gets one fighter-pilot seat.
		body.pilotType = seats.Length > 0 ? seats : new[] { ePilotSkill.fighterPilot };
		// Empty arrays keep the plane body from walking null rotor, wheel or gear lists.
		body.rotorFast = new Transform[0];
		body.wheels = new GameObject[0];
		body.flyWare = new GameObject[0];
		// The plane's paint goes to this single MeshRenderer, whose material the paint tests read.
		p.AddComponent<ChangeMaterial>().renderers = new Renderer[] { p.AddComponent<MeshRenderer>() };
		Host.RegisterAsset("PLANES/" + id, p);
		return p;
	}

	static GameObject Obj(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	static T Child<T>(GameObject parent, string name) where T : Component { return Obj(parent, name).AddComponent<T>(); }

	static TextMesh Text(GameObject parent, string name)
	{
		TextMesh tm = Child<TextMesh>(parent, name);
		tm.gameObject.AddComponent<MUI_CreateTextShadow>();
		return tm;
	}

	static BaseCamera Camera(GameObject scene)
	{
		BaseCamera c = Child<BaseCamera>(scene, "camera");
		// The orbit pivot is the component's own transform and the zoom moves the cam child along
		// local z.
		c.cam = Obj(c.gameObject, "cam").transform;
		c.inside = Obj(scene, "inside");
		c.outside = Obj(scene, "outside");
		return c;
	}

	// the base scene with its hangar window; the shop offers these planes
	static PlayerPlanes Hangar(params string[] shop)
	{
		// Reading the instance creates the bridge before the base scene needs it.
		Adunion4Unity.Instance.ToString(); // the ad and pay bridge, made in the first scenes
		GameObject scene = new GameObject("base");
		// The root stays inactive until every reference is set, so no component wakes with a null
		// field.
		scene.SetActive(false);
		Camera(scene);
		BaseMenu menu = Child<BaseMenu>(scene, "menu");
		menu.menuButtonPlanes = Obj(scene, "planes button");
		menu.hangarWindow = Obj(scene, "planes window");
		menu.baseWindows = new[] { menu.hangarWindow, Obj(scene, "skills window") };
		// Clicking the planes button opens the hangar window.
		menu.menuButtonPlanes.AddComponent<MUI_click_OpenWindow>().window = menu.hangarWindow;
		PlayerPlanes h = Child<PlayerPlanes>(scene, "hangar");
		GameObject g = h.gameObject;
		h.hangarPos = Obj(g, "position").transform;
		// The shop's order here is the order of the planes list rows and of ShowNextPlane.
		h.planeEN = new GameObject[shop.Length];
		for (int i = 0; i < shop.Length; i++)
			h.planeEN[i] = (GameObject)Resources.Load("PLANES/" + shop[i]);
		h.tm = Text(g, "name");
		h.tmState = Text(g, "state");
		h.tmP = Text(g, "price");
		h.paramsTM = Text(g, "params");
		h.paramsListTM = Text(g, "params list");
		h.checkboxDefaultPlane = Child<CloudSave_Checkbox>(g, "default plane");
		// The checkbox calls this method by name when it is switched.
		h.checkboxDefaultPlane.onSwitchMethod = "OnSwitchIsDefaultPlane";
		h.iapPrice = Child<IAP_click_Purchase>(g, "store price");
		// Five loadout buttons; the bomb tests read the text of button 1.
		h.bombButtons = new GameObject[5];
		for (int i = 0; i < 5; i++)
			h.bombButtons[i] = Text(g, "loadout " + i).gameObject;
		scene.SetActive(true);
		// Six frames let the hangar spawn and show the current plane before the test clicks.
		Frames(6);
		return h;
	}

	// a plane back from a mission with this HP
	static PlayerPlane Damaged(int i, int hp)
	{
		PlayerPlane pp = Player.GetPlayerPlane(i);
		pp.HP = hp;
		// State 2 is the damaged state that the repair tests expect before a repair.
		pp.state = 2;
		return pp;
	}

	// the base's planes window: a row a shop plane, built from its row template
	static PlaneTagBase[] PlanesList()
	{
		PlanesListBase list = Add<PlanesListBase>("planes list");
		// The row template is wired while inactive; the list copies it into one row per shop
		// plane.
		list.gameObject.SetActive(false);
		PlaneTagBase tag = Child<PlaneTagBase>(list.gameObject, "tag");
		tag.tName = Text(tag.gameObject, "name");
		tag.tPrice = Text(tag.gameObject, "price");
		tag.tState = Text(tag.gameObject, "state");
		list.planeTag = tag.gameObject;
		list.gameObject.SetActive(true);
		// Twelve frames give the list time to build all rows.
		Frames(12);
		return list.GetComponentsInChildren<PlaneTagBase>();
	}

	[Fact]
	public void HangarListsThePlayersPlanesAndShowsTheChosenOne()
	{
		// Finishing the tutorial lets the list show every shop plane; during the tutorial it shows
		// two of three (see TutorialShopShowsTwoPlanesThenGivesTheCheapOneFree).
		Tutorial.SetStep((int)eTutorial.tutorialFinished);
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Wellington", "Ef__Hurricane");
		PlaneTagBase[] tags = PlanesList();
		Assert.Equal(3, tags.Length);
		// The owned Spitfire reads as ready and the Wellington in the hangar reads as state 0; an
		// owned plane shows no price, a shop plane its price.
		Assert.Equal(Trl.GetFormat("tPlaneState_1", "0"), tags[0].tState.text);
		Assert.Equal(Trl.GetFormat("tPlaneState_0", "0"), tags[1].tState.text);
		Assert.Equal("", tags[1].tPrice.text);
		Assert.Equal("1000", tags[2].tPrice.text);
		Assert.Equal("Ef__Spitfire_IX", PlayerPlanes.playerPlane.prefabID);

		// Clicking an owned plane makes it the player's plane, and clicking a shop plane only
		// shows it with its price.
		tags[1].Click();
		Assert.Equal("Eb__Wellington", PlayerPlanes.playerPlane.prefabID);
		Assert.StartsWith("Eb__Wellington", PlayerPlanes.currentPlane.name);
		tags[2].Click();
		Assert.StartsWith("Ef__Hurricane", PlayerPlanes.currentPlane.name);
		Assert.Equal("1000", hangar.tmP.text);
	}

	[Fact]
	public void HangarRepairsADamagedPlaneForItsCostAndRefusesWithoutSilver()
	{
		PlayerPlane spitfire = Damaged(0, 40);
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX");
		Hull hull = PlayerPlanes.currentPlane.GetComponent<Hull>();
		// The hull shows the HP stored in the profile, and at 40 HP the repair costs 180 silver.
		Assert.Equal(40, hull.GetHP());
		Assert.Equal(180, spitfire.RepairCost());

		// One silver short of the repair: the plane stays damaged and no silver is taken.
		Player.AddSilver(179 - Player.GetSilver());
		hangar.ChangePlaneState();
		Assert.Equal(2, spitfire.state);
		Assert.Equal(179, Player.GetSilver());
		Assert.Equal(Trl.Get("t_NoSilverForRepairs"), MessageBox.text);

		Player.AddSilver(1);
		// With exactly 180 the repair takes all of it and brings plane and hull back to 100 HP.
		hangar.ChangePlaneState();
		Assert.Equal(0, spitfire.state);
		Assert.Equal(0, Player.GetSilver());
		Assert.Equal(100, spitfire.HP);
		Assert.Equal(100, hull.GetHP());
	}

	[Fact]
	public void HangarSetsTheDefaultPlaneAndTheBombLoadout()
	{
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Wellington");
		// Set on the Spitfire first, so moving the default to the Wellington later must clear it.
		hangar.checkboxDefaultPlane.Click();
		Assert.True(Player.GetPlayerPlane(0).isDefaultPlane);

		hangar.ShowNextPlane();
		Frames(2);
		PlayerPlane wellington = PlayerPlanes.playerPlane;
		// The checkbox is hidden while the Wellington is in reserve; it shows once the plane is
		// ready.
		Assert.False(hangar.checkboxDefaultPlane.gameObject.activeSelf);
		hangar.ChangePlaneState();
		Assert.Equal(1, wellington.state);
		hangar.checkboxDefaultPlane.Click();
		Assert.True(wellington.isDefaultPlane);
		Assert.False(Player.GetPlayerPlane(0).isDefaultPlane);

		// Loadout 1 is applied both to the saved plane and to the bomb bay of the plane on show.
		hangar.Loadout(1);
		Assert.Equal(1, wellington.loadoutID);
		BombBay bay = PlayerPlanes.currentPlane.GetComponent<BombBay>();
		Assert.Equal(4, bay.bombs);
		Assert.Equal(2000, bay.kg);
		Assert.Equal("4x 500 lbs", hangar.bombButtons[1].GetComponent<TextMesh>().text);
	}

	[Fact]
	public void PlaneShopSellsAPlaneForGoldAndRefusesWithoutGoldOrHangar()
	{
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Wellington", "Ef__Hurricane");
		hangar.StartPlaneShop(hangar.planeEN[2]);
		// With 20 gold the 1000 gold Hurricane is refused with the in-app gold box and nothing is
		// added.
		hangar.TryPurchasePlane();
		Assert.Equal(MessageBox.eKind.goldInApp, MessageBox.kind);
		Assert.Equal(2, Player.GetPlanesCount());

		Player.AddGold(1000);
		hangar.TryPurchasePlane();
		// Gold now suffices but two planes fill the hangar; the gold stays at 1020.
		Assert.Equal(Trl.Get("t_NotEnoughHangars"), MessageBox.text);
		Assert.Equal(1020, Player.GetGold());

		Player.UpgradeStructure(eBuilding.hangar);
		// After a hangar upgrade the purchase goes through: 1020 minus 1000 leaves 20.
		hangar.TryPurchasePlane();
		Assert.Equal(20, Player.GetGold());
		PlayerPlane bought = Player.GetPlayerPlane(2);
		Assert.Equal("Ef__Hurricane", bought.prefabID);
		// A bought plane starts on livery 100 with no pilots seated.
		Assert.Equal(100, bought.colorID);
		Assert.False(bought.HasPilots());
		Assert.Equal(3, PlayerPrefs.GetInt("Nation1_PlanesCount"));
		// The purchase leaves the hangar window open and closes the other base window.
		Assert.True(BaseMenu.instance.hangarWindow.activeSelf);
		Assert.False(BaseMenu.instance.baseWindows[1].activeSelf);
	}

	[Fact]
	public void PremiumPlaneGoesThroughTheStoreAndStaysUnboughtUnpaid()
	{
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Mosquito");
		Player.UpgradeStructure(eBuilding.hangar);
		Player.AddGold(5000);
		hangar.StartPlaneShop(hangar.planeEN[1]);
		// A premium plane's shop sets the store button to its SKU.
		Assert.Equal(IAPSku.sku_warplanes_plane_en_01, hangar.iapPrice.sku);
		// Gold is not used for a premium plane; the purchase goes to the store.
		hangar.TryPurchasePlane();
		Frames(2);
		Assert.True(Logged("BuySku " + IAPSku.sku_warplanes_plane_en_01));
		// A result of 0 from the store leaves the plane unbought and the 5020 gold untouched.
		Assert.True(Logged("AdPayCallback handleResult: 0,"));
		Assert.Null(Player.GetPlayerPlane("Eb__Mosquito"));
		Assert.Equal(5020, Player.GetGold());
	}

	[Fact]
	public void PremiumPlaneIsAddedOnlyOnAPaidAnswer()
	{
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Mosquito");
		hangar.StartPlaneShop(hangar.planeEN[1]);
		hangar.TryPurchasePlane();
		// The store answer comes as a comma-separated string led by the result; only a leading 1
		// adds the plane.
		UnityPlayerBridge.UnitySendMessage("PayCallback", "handleResult", "0,0," + IAPSku.sku_warplanes_plane_en_01);
		Assert.Null(Player.GetPlayerPlane("Eb__Mosquito"));
		UnityPlayerBridge.UnitySendMessage("PayCallback", "handleResult", "1,0," + IAPSku.sku_warplanes_plane_en_01);
		Assert.True(Player.GetPlayerPlane("Eb__Mosquito").fromIAP);
		Assert.Same(Player.GetPlayerPlane("Eb__Mosquito"), PlayerPlanes.playerPlane);
		// A paid plane is marked as from the store, becomes the player's plane and adds bonus
		// silver to the starting 300.
		Assert.Equal(300 + IAPSku.inAppPlanesAddSilver, Player.GetSilver());
		Assert.Equal(3, PlayerPrefs.GetInt("Nation1_PlanesCount"));
	}

	// the workshop's upgrade button and its buy window
	static UpgradeButton Upgrades(eUpgrade upgrade, out UpgradeBuyWindow window)
	{
		GameObject scene = new GameObject("upgrades");
		// Same inactive-root pattern as Hangar; the buy window starts hidden and the button opens
		// it.
		scene.SetActive(false);
		window = Child<UpgradeBuyWindow>(scene, "buy window");
		window.icon = Child<MeshRenderer>(window.gameObject, "icon");
		window.progress = Child<MeshRenderer>(window.gameObject, "progress");
		window.tm = Text(window.gameObject, "name");
		window.tmD = Text(window.gameObject, "description");
		window.tmP = Text(window.gameObject, "gold price");
		window.tmPs = Text(window.gameObject, "silver price");
		window.hangarWindow = Obj(scene, "hangar window");
		window.buyButton = Obj(window.gameObject, "buy");
		window.buyForTokenButton = Obj(window.gameObject, "buy for token");
		window.gameObject.SetActive(false);
		UpgradeButton button = Child<UpgradeButton>(scene, "armor");
		button.gameObject.AddComponent<MeshRenderer>();
		button.upgrade = upgrade;
		button.icon = Child<MeshRenderer>(button.gameObject, "icon");
		button.buyWindow = window;
		scene.SetActive(true);
		return button;
	}

	[Fact]
	public void UpgradeBoughtWithSilverGoldOrTokenRaisesThePlane()
	{
		Hangar("Ef__Spitfire_IX");
		UpgradeBuyWindow window;
		UpgradeButton armor = Upgrades(eUpgrade.armor, out window);

		armor.Click();
		Assert.True(window.gameObject.activeSelf);
		// Opening the buy window hides the hangar window.
		Assert.False(window.hangarWindow.activeSelf);
		// Silver prices rise 50, 70, 90 over the first three levels; the fourth is paid in gold at
		// 15, taking 20 to 5.
		Assert.Equal("50", window.tmPs.text);
		window.Click();
		window.Click();
		window.Click();
		Assert.Equal(300 - 50 - 70 - 90, Player.GetSilver());
		Assert.Equal("15", window.tmP.text);
		window.Click();
		Assert.Equal(5, Player.GetGold());
		Assert.Equal(4, PlayerPlanes.playerPlane.GetUpgrade((int)eUpgrade.armor));

		Premium.AddToken(eToken.upgrade);
		// Switching the window to engine power shows the token button while an upgrade token is
		// held.
		window.SetUpgrade(eUpgrade.enginePower, armor.icon.material);
		Assert.True(window.buyForTokenButton.activeSelf);
		window.UpgradeByToken();
		Assert.False(Premium.HasToken(eToken.upgrade));
		Assert.Equal(1, PlayerPlanes.playerPlane.GetUpgrade((int)eUpgrade.enginePower));

		// the plane as a mission spawns it
		GameObject plane = (GameObject)Object.Instantiate(PlayerPlanes.playerPlane.GetPrefab());
		plane.SendMessage("SetPlayerPlane", PlayerPlanes.playerPlane);
		// Base armor 1 plus four armor levels; climb angle 30 plus the engine upgrade's 3.
		Assert.Equal(1 + 4, plane.GetComponent<Hull>().armor);
		Assert.Equal(30f + 3f, plane.GetComponent<PlaneBody>().climbAngle);
	}

	[Fact]
	public void UpgradeButtonFollowsThePlaneShownInTheHangar()
	{
		GameObject wellington = (GameObject)Resources.Load("PLANES/Eb__Wellington");
		// Only the Wellington gets a 20 mm cannon, so the ammo upgrade can open for it and not for
		// the Spitfire.
		wellington.AddComponent<Cannon20mm>().barrel = Host.NewPrefabChild(wellington, "barrel").transform;
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Wellington");
		UpgradeBuyWindow window;
		UpgradeButton ammo = Upgrades(eUpgrade.cannonAmmp20mm, out window);
		ammo.Click();
		Assert.False(window.gameObject.activeSelf); // the Spitfire has no 20 mm cannon
		hangar.ShowNextPlane();
		// One frame lets the hangar switch to the Wellington before the button checks its weapons.
		Frames(1);
		ammo.Click();
		Assert.True(window.gameObject.activeSelf);
	}

	// the barracks window: a row a pilot, built from its row template; the training panel with a skill button shows
	// once a pilot is picked
	static PilotsList Barracks(out TrainButton train)
	{
		// Pilot portraits are built from this material.
		Host.RegisterAsset("PILOTS/Generator/Pilot", new Material()); // the portraits' material
		GameObject scene = new GameObject("barracks");
		scene.SetActive(false);
		PilotsList list = Child<PilotsList>(scene, "pilots list");
		PilotTag tag = Child<PilotTag>(list.gameObject, "tag");
		tag.tName = Text(tag.gameObject, "name");
		tag.tState = Text(tag.gameObject, "state");
		tag.portrait = Child<MeshRenderer>(tag.gameObject, "portrait");
		tag.training = Obj(scene, "training");
		// The training panel stays hidden until a pilot row is clicked.
		tag.training.SetActive(false);
		list.pilotTag = tag.gameObject;
		train = Child<TrainButton>(tag.training, "fighter skill");
		train.gameObject.AddComponent<MeshRenderer>();
		train.skill = ePilotSkill.fighterPilot;
		train.tn = Text(tag.training, "pilot name");
		train.tm = Text(tag.training, "skill name");
		train.tmD = Text(tag.training, "skill description");
		train.tmP = Text(Obj(tag.training, "price"), "price text");
		scene.SetActive(true);
		return list;
	}

	// the list's rows after the frame's rebuilds
	static PilotTag[] Pilots(PilotsList list)
	{
		// The list rebuilds its rows during a frame, so the rows are read after one.
		Frames(1);
		return list.GetComponentsInChildren<PilotTag>();
	}

	[Fact]
	public void BarracksRecruitsPilotsSeatsOneInABoughtPlaneAndPicksOneForTraining()
	{
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Wellington", "Ef__Hurricane");
		Player.UpgradeStructure(eBuilding.hangar);
		Player.AddGold(1000);
		hangar.StartPlaneShop(hangar.planeEN[2]);
		hangar.TryPurchasePlane();
		PlayerPlane hurricane = PlayerPlanes.playerPlane;
		TrainButton train;
		PilotsList barracks = Barracks(out train);
		PilotTag[] pilots = Pilots(barracks);
		// A new profile has three pilots, all seated: one in the Spitfire and two in the
		// Wellington.
		Assert.Equal(3, pilots.Length);
		Assert.Equal(Trl.Get("tPilotState_1"), pilots[0].tState.text);
		Assert.False(train.gameObject.activeInHierarchy);

		barracks.Recruit((int)ePilotSkill.fighterPilot);
		// Left one silver short of a bomber pilot; it costs 30, so the first try is refused and
		// the second spends it all.
		Player.AddSilver(29 - Player.GetSilver());
		barracks.Recruit((int)ePilotSkill.bomberPilot);
		Assert.Equal(Trl.Get("t_NoSilver"), MessageBox.text);
		Player.AddSilver(1);
		barracks.Recruit((int)ePilotSkill.bomberPilot);
		Assert.Equal(0, Player.GetSilver());
		// The pilot count is saved at once: three plus the two recruits.
		Assert.Equal(5, PlayerPrefs.GetInt("Nation1_PilotsCount"));
		pilots = Pilots(barracks);
		Assert.Equal(5, pilots.Length);
		Assert.Equal(Player.GetPilot(4).GetName(), pilots[4].tName.text);
		Assert.Equal(Trl.Get("tPilotState_0"), pilots[4].tState.text);
		Assert.Same(Player.GetPilot(4).GetMaterial(), pilots[4].portrait.sharedMaterial);

		pilots[3].Click();
		// Seat puts the picked pilot in the player's plane, here the bought Hurricane, and saves
		// that plane.
		barracks.Seat();
		Assert.Equal(3, hurricane.GetPilotAtIndex(0));
		Assert.Equal(hurricane.GetSaveString(), PlayerPrefs.GetString("Nation1_Plane2"));
		Assert.Equal(Trl.Get("tPilotState_1"), Pilots(barracks)[3].tState.text);
		// The first call sends the ready plane to reserve and the second makes it ready again, now
		// with a pilot.
		hangar.ChangePlaneState(); // a bought plane starts ready: into reserve, and ready again now that it has a pilot
		hangar.ChangePlaneState();
		Assert.Equal(1, hurricane.state);
		Assert.Equal(Trl.GetFormat("tPlaneState_1", "0"), hangar.tmState.text);

		Assert.Equal(Player.GetPilot(3).GetName(), train.tn.text);
		Player.AddSilver(40);
		train.Click();
		// Training from skill 1 to 2 costs the 40 silver added.
		Assert.Equal(2, Player.GetPilot(3).skills[(int)ePilotSkill.fighterPilot]);
		Assert.Equal(0, Player.GetSilver());
	}

	[Fact]
	public void BarracksRefusesWhenFullSeatsNoWoundedPilotAndMovesAPilotOutOfItsPlane()
	{
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Wellington");
		TrainButton train;
		PilotsList barracks = Barracks(out train);
		// Each gunner costs 15; the fourth recruit is refused at six pilots, so only three are
		// paid for.
		for (int i = 0; i < 4; i++)
			barracks.Recruit((int)ePilotSkill.gunner);
		Assert.Equal(6, Player.GetPilotsCount());
		Assert.Equal(Trl.Get("t_NotEnoughBarracks"), MessageBox.text);
		Assert.Equal(300 - 3 * 15, Player.GetSilver());

		hangar.ShowNextPlane();
		PlayerPlane wellington = PlayerPlanes.playerPlane;
		// A wounded pilot taken out of the Wellington cannot be seated back, so its seat stays
		// empty.
		Player.GetPilot(1).Hurt(); // back from a mission wounded, out of the plane
		wellington.RemovePilot(1);
		PilotTag[] pilots = Pilots(barracks);
		pilots[1].Click();
		barracks.Seat();
		Assert.Equal(-1, wellington.GetPilotAtIndex(0));
		pilots[0].Click();
		// Pilot 0 leaves the Spitfire for the Wellington's first seat.
		barracks.Seat();
		Assert.Equal(0, wellington.GetPilotAtIndex(0));
		Assert.False(Player.GetPlayerPlane(0).HasPilots());
		pilots = Pilots(barracks);
		Assert.Equal(Trl.Get("tPilotState_1"), pilots[0].tState.text);
		// Pilot 0 reads as seated and the wounded pilot 1 as state 2.
		Assert.Equal(Trl.Get("tPilotState_2"), pilots[1].tState.text);
	}

	[Fact]
	public void TrainingAPilotSkillCostsSilver()
	{
		Hangar("Ef__Spitfire_IX");
		TrainButton train;
		Pilots(Barracks(out train))[0].Click();
		// Training the fighter skill costs 40 from level 1, then 60 from level 2.
		Assert.Equal("40", train.tmP.text);

		train.Click();
		Assert.Equal(2, TrainButton.pilot.skills[(int)ePilotSkill.fighterPilot]);
		Assert.Equal(260, Player.GetSilver());
		Assert.Equal("60", train.tmP.text);

		// One silver short of 60: the skill stays at 2 and a no-silver message shows.
		Player.AddSilver(59 - Player.GetSilver());
		train.Click();
		Assert.Equal(2, TrainButton.pilot.skills[(int)ePilotSkill.fighterPilot]);
		Assert.Equal(Trl.Get("t_NoSilver"), MessageBox.text);
	}

	// the base's paint editor: a button for each of these slots and, under its PaintDecalList, the palette's button
	// template with 3 shapes and 4 decals; the palette's buttons are the template's visible copies
	static ColorTypePick[] PaintEditor(params eColorSetup[] slots)
	{
		GameObject scene = new GameObject("paint editor");
		scene.SetActive(false);
		ColorsList colors = Child<ColorsList>(scene, "colours");
		// Two main colours plus one secondary make up the colour palette.
		colors.colors = new[] { Color.white, new Color(0.8f, 0.2f, 0.4f, 1f) };
		colors.colorsB = new[] { Color.blue };
		ColorTypePick[] picks = new ColorTypePick[slots.Length];
		for (int i = 0; i < slots.Length; i++)
		{
			picks[i] = Child<ColorTypePick>(scene, slots[i].ToString());
			picks[i].type = slots[i];
			picks[i].color = Child<MeshRenderer>(picks[i].gameObject, "swatch");
		}
		PaintDecalList list = Child<PaintDecalList>(scene, "palette");
		// A shape slot shows 3 palette buttons and a decal slot 4.
		list.shapesCount = 3;
		list.decalsCount = 4;
		ColorButton b = Child<ColorButton>(list.gameObject, "button");
		list.colorButton = b.gameObject;
		b.colorR = Child<MeshRenderer>(b.gameObject, "colour");
		b.decalR = Child<MeshRenderer>(b.gameObject, "decal");
		b.planeR = Child<MeshRenderer>(b.gameObject, "shape");
		b.planeBkg = Child<MeshRenderer>(b.gameObject, "shape background").gameObject;
		b.padlock = Obj(b.gameObject, "padlock");
		// The padlock starts hidden on the template.
		b.padlock.SetActive(false);
		scene.SetActive(true);
		return picks;
	}

	static ColorButton[] Palette()
	{
		// Only the one palette in the scene is searched.
		return Object.FindObjectOfType<PaintDecalList>().GetComponentsInChildren<ColorButton>();
	}

	[Fact]
	public void PaintEditorPaintsAColourAgainAfterADecalAndAShapeAndTheSchemeSurvivesItsSave()
	{
		Hangar("Ef__Spitfire_IX");
		ColorTypePick[] slots = PaintEditor(eColorSetup.colorA1, eColorSetup.decal1, eColorSetup.shapeA);
		ColorTypePick colorA1 = slots[0];
		Color c = new Color(0.8f, 0.2f, 0.4f, 1f);

		colorA1.Click();
		Palette()[0].Click();
		slots[1].Click();
		Frames(1);
		// After switching slot a frame passes before the palette holds that slot's buttons.
		Assert.Equal(4, Palette().Length);
		// Decal button 3 sets decal 3, and shape button 2 then sets shape 2.
		Palette()[3].Click();
		slots[2].Click();
		Frames(1);
		Assert.Equal(3, Palette().Length);
		Palette()[2].Click();
		colorA1.Click();
		Frames(1);
		Assert.Equal(3, Palette().Length);
		// Back on the colour slot, button 1 is the second main colour.
		Palette()[1].Click();
		PlaneColorSetup setup = PlayerPlanes.playerPlane.colorSetup;
		Assert.Equal(2, setup.texAid);
		Assert.Equal(c, setup.colors[0]);
		Assert.Equal(3, setup.decals[0].id);
		// A custom scheme sets the livery id to -1.
		Assert.Equal(-1, PlayerPlanes.playerPlane.colorID);
		Assert.Equal(c, colorA1.color.material.color);
		Material m = PlayerPlanes.currentPlane.GetComponent<MeshRenderer>().material;
		Assert.Equal(c, m.GetColor("_ColorA1"));
		Assert.Same(Resources.Load<Texture2D>("PLANE_TEXTURES/Decal3"), m.GetTexture("_Decal1"));

		// Clearing the static state reloads the profile from its save.
		Restart(typeof(PlayerPlane), typeof(Player));
		PlaneColorSetup loaded = Player.GetPlayerPlane(0).colorSetup;
		Assert.Equal(-1, Player.GetPlayerPlane(0).colorID);
		Assert.Equal(new[] { 3, 2 }, new[] { loaded.decals[0].id, loaded.texAid });
		// The reloaded colour may come back a little below what was set, so each channel is
		// checked in a range.
		Assert.InRange(loaded.colors[0].r, 0.795f, 0.8f);
		Assert.InRange(loaded.colors[0].g, 0.195f, 0.2f);
		Assert.InRange(loaded.colors[0].b, 0.395f, 0.4f);
		Assert.Equal(1f, loaded.colors[0].a);
	}

	[Fact]
	public void ColourEditorUnlockCostsGold()
	{
		GameObject scene = new GameObject("paint window");
		UnlockColorEditor unlock = Child<UnlockColorEditor>(scene, "unlock");
		GameObject padlock = unlock.deleteIfPurchased = Obj(scene, "padlock");
		// The unlock answers a Click message; with 20 gold it is refused and nothing is spent.
		unlock.SendMessage("Click");
		Frames(1);
		Assert.Equal(0, Premium.GetColorEditorLevel());
		Assert.Equal(MessageBox.eKind.goldInApp, MessageBox.kind);
		Assert.Equal(20, Player.GetGold());

		// With 60 gold the unlock costs 50, leaving 10, and both the unlock and its padlock are
		// destroyed the frame after.
		Player.AddGold(40);
		unlock.SendMessage("Click");
		Frames(1);
		Assert.Equal(1, Premium.GetColorEditorLevel());
		Assert.Equal(10, Player.GetGold());
		Assert.True(unlock == null && padlock == null);
	}

	[Fact]
	public void HangarCameraOrbitsByDragAndZoom()
	{
		Add<MUI_Input>("input");
		GameObject scene = new GameObject("base");
		scene.SetActive(false);
		BaseCamera camera = Camera(scene);
		scene.SetActive(true);
		Frames(1);
		// The camera starts 100 units back from its pivot.
		Assert.Equal(-100f, camera.cam.localPosition.z);

		Host.SetTouches(new Touch { position = new Vector2(100, 100), phase = TouchPhase.Began });
		Frames(1);
		// A drag of 90 pixels right and 30 down turns the pivot to 30 degrees of yaw and 10 of
		// pitch.
		Host.SetTouches(new Touch { position = new Vector2(190, 70), phase = TouchPhase.Moved });
		Frames(1);
		Assert.Equal(30f, camera.transform.eulerAngles.y, 3);
		Assert.Equal(10f, camera.transform.eulerAngles.x, 3);

		Host.SetTouches(new Touch { position = new Vector2(400, 500), phase = TouchPhase.Began },
			new Touch { fingerId = 1, position = new Vector2(600, 500), phase = TouchPhase.Began });
		Frames(1);
		// Two fingers spread from 200 to 400 pixels apart and move the camera in by 0.2 times the
		// growth, scaled by screen height.
		Host.SetTouches(new Touch { position = new Vector2(300, 500), phase = TouchPhase.Moved },
			new Touch { fingerId = 1, position = new Vector2(700, 500), phase = TouchPhase.Moved });
		Frames(1);
		Assert.Equal(-(100f - 0.2f * 200f / Screen.height * 100f), camera.cam.localPosition.z, 3);
		// A very wide spread stops the zoom at 70 units.
		Host.SetTouches(new Touch { position = new Vector2(-2000, 500), phase = TouchPhase.Moved },
			new Touch { fingerId = 1, position = new Vector2(3000, 500), phase = TouchPhase.Moved });
		Frames(1);
		Assert.Equal(-70f, camera.cam.localPosition.z, 3);

		// When one finger lifts, the other must not start a drag, so the yaw stays 30.
		Host.SetTouches(new Touch { fingerId = 1, position = new Vector2(3000, 500), phase = TouchPhase.Moved }); // one finger lifts
		Frames(1);
		Assert.Equal(30f, camera.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void RepairWaitsForAFreeWorkshopAndAPlaneFliesOnlyWithPilotsAndFuel()
	{
		// Both planes come back at 89 HP.
		Damaged(0, 89);
		Damaged(1, 89);
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Wellington");
		hangar.ChangePlaneState();
		hangar.ShowNextPlane();
		// Repairing the first fills the workshop, so the second is refused and stays damaged.
		hangar.ChangePlaneState();
		Assert.Equal(0, Player.GetPlayerPlane(0).state);
		Assert.Equal(2, Player.GetPlayerPlane(1).state);
		Assert.Equal(Trl.Get("t_NoFreeWorkshops"), MessageBox.text);

		hangar.ShowNextPlane();
		// With no fuel the ready plane cannot fly: the mechanic box shows and it stays in state 0.
		Player.AddFuel(-Player.GetFuel());
		hangar.ChangePlaneState();
		Assert.Equal(0, Player.GetPlayerPlane(0).state);
		Assert.Equal(MessageBox.eKind.mechanic, MessageBox.kind);
		// With fuel back but no pilot the plane again stays on the ground.
		Player.GetPlayerPlane(0).RemovePilot(0);
		Player.AddFuel(1000);
		hangar.ChangePlaneState();
		Assert.Equal(0, Player.GetPlayerPlane(0).state);
		Assert.Equal(Trl.Get("t_NoPilots"), MessageBox.text);
	}

	[Fact]
	public void PlaneSavedWithoutPilotSeatsLoadsAndStaysOnTheGround()
	{
		((GameObject)Resources.Load("PLANES/Eb__Wellington")).GetComponent<PlaneBody>().pilotType = new ePilotSkill[0];
		// The profile is saved with the seatless Wellington and loaded again.
		Restart(typeof(PlayerPlane), typeof(Player));
		Player.Save();
		Restart(typeof(PlayerPlane), typeof(Player));
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Wellington");
		hangar.ShowNextPlane();
		// A plane with no seats can never be manned, so it stays on the ground with the no-pilots
		// message.
		hangar.ChangePlaneState();
		Assert.Equal(0, Player.GetPlayerPlane(1).state);
		Assert.Equal(Trl.Get("t_NoPilots"), MessageBox.text);
	}

	[Fact]
	public void TutorialShopShowsTwoPlanesThenGivesTheCheapOneFree()
	{
		PlayerPlanes hangar = Hangar("Ef__Spitfire_IX", "Eb__Wellington", "Ef__Gladiator");
		Assert.Equal(2, PlanesList().Length);

		// At the buy-planes step the list shows the Gladiator as free.
		Tutorial.SetStep(eTutorial.buyPlanes);
		Player.UpgradeStructure(eBuilding.hangar);
		PlaneTagBase[] tags = PlanesList();
		Assert.Equal(Trl.Get("tPlanePriceFree"), tags[2].tPrice.text);
		tags[2].Click();
		// The free plane is bought without gold, leaving 20, and the tutorial moves to its next
		// step.
		hangar.TryPurchasePlane();
		Assert.Equal("Ef__Gladiator", Player.GetPlayerPlane(2).prefabID);
		Assert.Equal(20, Player.GetGold());
		Assert.Equal((int)eTutorial.buyPlanes + 1, Tutorial.GetStep());
	}

	[Fact]
	public void UpgradeIsRefusedWithoutMoneyOrWeaponAndStopsAtFive()
	{
		Hangar("Ef__Spitfire_IX");
		UpgradeBuyWindow window;
		Upgrades(eUpgrade.cannonAmmp20mm, out window).Click();
		// The Spitfire has no 20 mm cannon, so the window does not open.
		Assert.False(window.gameObject.activeSelf);

		Upgrades(eUpgrade.handling, out window).Click();
		Player.AddSilver(-Player.GetSilver());
		window.Click();
		Assert.Equal(Trl.Get("t_NoSilver"), MessageBox.text);
		// At the upgrade tutorial step upgrades are free, so three levels are bought at 0 silver.
		Tutorial.SetStep(eTutorial.upgradePlanes);
		window.Click();
		window.Click();
		window.Click();
		Assert.Equal(3, PlayerPlanes.playerPlane.GetUpgrade((int)eUpgrade.handling));
		Assert.Equal(0, Player.GetSilver());

		Player.AddGold(-Player.GetGold());
		// Level 4 needs gold; with none the in-app gold box shows.
		window.Click();
		Assert.Equal(MessageBox.eKind.goldInApp, MessageBox.kind);
		Player.AddGold(100);
		// Levels 4 and 5 cost 15 and 20 gold; the third click adds nothing and the buy button
		// hides at level 5.
		window.Click();
		window.Click();
		window.Click();
		Assert.Equal(5, PlayerPlanes.playerPlane.GetUpgrade((int)eUpgrade.handling));
		Assert.Equal(100 - 15 - 20, Player.GetGold());
		Assert.False(window.buyButton.activeSelf);
	}

	[Fact]
	public void TrainingIsPaidInItsTutorialStepAndStopsAtFive()
	{
		Hangar("Ef__Spitfire_IX");
		Player.AddSilver(-Player.GetSilver());
		// At this tutorial step training is free, so five clicks take the skill to 5 with no
		// silver.
		Tutorial.SetStep(eTutorial.pilotSkills2);
		TrainButton train;
		Pilots(Barracks(out train))[0].Click();
		for (int i = 0; i < 5; i++)
			train.Click();
		Assert.Equal(5, TrainButton.pilot.skills[(int)ePilotSkill.fighterPilot]);
		Assert.Equal(0, Player.GetSilver());
		// At the top level the price panel hides.
		Assert.False(train.tmP.transform.parent.gameObject.activeSelf);
	}

	[Fact]
	public void FirstPaintCopiesThePlanesLiveryAndShapesGoToTheirSlot()
	{
		// The livery prefab that a livery id of 100 loads from.
		GameObject livery = Host.NewPrefab("ColorSetup_100");
		PlaneColorSetup scheme = new PlaneColorSetup();
		scheme.texAid = 3;
		scheme.decals = new Decal[] { new Decal(), new Decal() };
		scheme.decals[1].id = 4;
		scheme.colors = new Color[] { Color.white, Color.black, Color.blue, Color.black, Color.white, Color.gray };
		livery.AddComponent<PlaneColorSetupGO>().cSetup = scheme;
		Host.RegisterAsset("PLANE_TEXTURES/ColorSetup_100", livery);
		Hangar("Ef__Spitfire_IX");
		Material hangarPlane = PlayerPlanes.currentPlane.GetComponent<MeshRenderer>().material;
		// The hangar plane shows the livery's third colour.
		Assert.Equal(Color.blue, hangarPlane.GetColor("_ColorA3"));

		PaintEditor(eColorSetup.shapeB)[0].Click();
		Frames(1);
		// The first edit copies the livery into the plane's own scheme; shape button 2 goes to
		// slot B.
		Palette()[2].Click();
		PlaneColorSetup own = PlayerPlanes.playerPlane.colorSetup;
		Assert.NotSame(scheme, own);
		Assert.Equal(new[] { 3, 2 }, new[] { own.texAid, own.texBid });
		Assert.Equal(4, own.decals[1].id);
		// The copy is widened to six decals and keeps decal 4 in its second place.
		Assert.Equal(6, own.decals.Length);
		Assert.Equal(scheme.colors, own.colors);
		// The livery itself keeps its original shape B.
		Assert.Equal(0, scheme.texBid);
	}
}
