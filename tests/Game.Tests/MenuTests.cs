/*
 * Builds menu and base screens from plain objects and drives them with messages and frame steps,
 * checking language buttons and translation, the server update notice, save deletion and quitting,
 * credits layout, on-screen messages, nation choice, the joystick screen and loading hints.
 * ScreenTest supplies the setup: NewGame registers plane prefabs, restarts the static types and
 * sets the nation, and MenuTests calls it from its constructor so each test starts from a fresh
 * English profile. Make, Obj, Text and Quad build the objects that component fields point at.
 * Tests then advance with Frames and read results back from objects, PlayerPrefs and the log.
 */
using System;
using System.IO;
using System.Threading;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The menu and base screens: a new game, and objects as their scenes hold them
public abstract class ScreenTest : GameTest
{
	// a new program start with a new profile of the nation (its first planes registered as prefabs)
	protected static void NewGame(eNation nation)
	{
		// All six ids are registered whatever nation is passed, so a test that switches nation
		// later, as the nation choice test does with Rs__Lagg3, still finds its plane prefab.
		foreach (string id in new[] { "Uf__P40", "Ub__B25", "Ef__Spitfire_IX", "Eb__Wellington", "Rs__Lagg3", "Rb__PE2" })
		{
			GameObject plane = Host.NewPrefab(id);
			// Each prefab gets only a PlaneBody with a single fighter pilot skill and a Hull,
			// which is all these menu tests need from a plane.
			plane.AddComponent<PlaneBody>().pilotType = new[] { ePilotSkill.fighterPilot };
			plane.AddComponent<Hull>();
			Host.RegisterAsset("PLANES/" + id, plane);
		}
		// The prefabs are registered before this call so they are already in place when these
		// types are reset; SetNation follows so it acts on the freshly reset Player.
		Restart(typeof(GameConfig), typeof(Trl), typeof(MUI_data), typeof(Fade), typeof(MessageBox), typeof(Tutorial), typeof(MainMenu),
			typeof(MissionGenerator), typeof(PlayerPlane), typeof(PlayerPlanes), typeof(BankReminder), typeof(Adunion4Unity), typeof(Premium), typeof(Player));
		Player.SetNation((int)nation);
		new GameObject("AdVedioCallBack").AddComponent<AdVedioCallBack>();
	}

	// a component with its fields set before it wakes, as a scene loads it
	protected static T Make<T>(string name, Action<T> set, Transform parent = null, bool active = true) where T : Component
	{
		// The object starts inactive so that AddComponent does not run Awake yet; the set callback
		// fills the fields first, and Awake only runs when the object is activated, and not at all
		// while active is false.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		// SetParent with false keeps the local position at zero under the parent rather than
		// preserving the world position.
		go.transform.SetParent(parent, false);
		T c = go.AddComponent<T>();
		set(c);
		go.SetActive(active);
		return c;
	}

	protected static GameObject Obj(string name, Transform parent = null, bool active = true)
	{
		// Unlike Make, the object is activated before the caller adds components, so components
		// added afterwards wake at once.
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.SetActive(active);
		return go;
	}

	// an MUI text: a TextMesh with its shadow
	protected static TextMesh Text(string name, Transform parent = null)
	{
		// The renderer and shadow component are added before the TextMesh; Shadow later reads the
		// text of a child named TextShadow to check that the shadow copies the main text.
		GameObject go = Obj(name, parent);
		go.AddComponent<MeshRenderer>();
		go.AddComponent<MUI_CreateTextShadow>();
		return go.AddComponent<TextMesh>();
	}

	// a quad of the given size
	protected static MeshRenderer Quad(string name, Transform parent, Vector3 size)
	{
		GameObject go = Obj(name, parent);
		// Two corner vertices are enough for RecalculateBounds to give a 1 by 1 box centred on the
		// object, so after scaling, a Vector3(6, 6, 1) quad has bounds 6 wide and 6 high when its
		// parent is unscaled. Tests later read vertices[1] to see how the background rewrote the
		// mesh.
		Mesh m = go.AddComponent<MeshFilter>().mesh;
		m.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
		m.RecalculateBounds();
		go.transform.localScale = size;
		return go.AddComponent<MeshRenderer>();
	}

	protected static string Shadow(TextMesh t) { return t.transform.Find("TextShadow").GetComponent<TextMesh>().text; }
}

public class MenuTests : ScreenTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test runs after its own NewGame.
	/// </summary>
	public MenuTests() { NewGame(eNation.en); }

	// the menu's objects
	MainMenu Menu(Transform scene, Action<MainMenu> set)
	{
		// Every object that MainMenu's fields point at is created inside Make's set callback, so
		// all of them exist before the menu's Awake. The caller's set runs last, so a test can add
		// fields or replace any of these. The settings, community, new language and message box
		// screens start inactive. The language button template sends SetLanguage to the menu and
		// has a child TextMesh named name, which is where the test finds each language's label.
		return Make<MainMenu>("MainMenu", m =>
		{
			m.mainScreen = Obj("main", scene);
			m.settingsScreen = Obj("settings", scene, false);
			m.communityScreen = Obj("community", scene, false);
			m.newLanguageChangeScreen = Obj("new language", scene, false);
			m.langButtonArea = Quad("language area", scene, new Vector3(6, 6, 1)).gameObject;
			m.langButtonPrefab = Make<MUI_click_CallFunction_String>("language button", b => { b.target = m.gameObject; b.functionName = "SetLanguage"; }, scene).gameObject;
			Obj("name", m.langButtonPrefab.transform).AddComponent<TextMesh>();
			m.langButtonBack = Obj("back", scene);
			m.messageBoxWindow = Obj("message box", scene, false);
			m.messageBoxText = Text("message", m.messageBoxWindow.transform);
			set(m);
		}, scene);
	}

	[Fact]
	public void MainMenuLaysOutOneButtonPerLanguageAndSwitchesEveryText()
	{
		// Two loc entries, so the menu is expected to lay out two language buttons, found below as
		// en and de; TShirtLink is the address the tshirt object must open.
		ObscuredPrefs.SetString("GameConfig", "GameID = Warplanes\nConfigVersion = 1.0.1\nApplicationVersion = 1.0.0\n" +
			"loc = locen.txt 1 English Switch?\nloc = locde.txt 1 Deutsch Umstellen?\nTShirtLink = https://shop.example/tshirt");
		Transform scene = Obj("menu").transform;
		GameObject tshirt = Obj("tshirt", scene), other = Obj("community link", scene);
		tshirt.AddComponent<MUI_click_OpenURL>();
		Menu(scene, m => { m.showTShirtObjects = new[] { tshirt }; m.hideTShirtObjects = new[] { other }; });
		TextMesh label = Text("label", scene);
		label.text = "tReward";
		label.gameObject.AddComponent<Translate>();
		// One frame lets the menu's Start and the Translate component run.
		Frames(1);

		// An empty active scene name means no scene has been loaded, so the menu has not moved on
		// by itself.
		Assert.Equal("", SceneManager.GetActiveScene().name); // the menu stays
		GameObject en = scene.Find("en").gameObject, de = scene.Find("de").gameObject;
		// The expected positions step down by 1.25 per button, from 2 to 0.75, and the back button
		// sits 1.35 lower at -0.6.
		Assert.Equal(new Vector3(0, 2, 0), en.transform.position);
		Assert.Equal(new Vector3(0, 0.75f, 0), de.transform.position);
		Assert.Equal(-0.6f, scene.Find("back").position.y, 4);
		Assert.Equal("Deutsch", de.GetComponentInChildren<TextMesh>().text);
		// The template button itself must not remain in the scene once the real buttons are made.
		Assert.Null(scene.Find("language button"));
		Assert.Equal("Reward", label.text);

		// Click on the de button goes through MUI_click_CallFunction_String to SetLanguage; the
		// label and its shadow must change at once, and the choice must be stored under Language.
		de.SendMessage("Click");
		Assert.Equal("Belohnung", label.text);
		Assert.Equal("Belohnung", Shadow(label));
		Assert.Equal("de", PlayerPrefs.GetString("Language"));

		// With a TShirtLink configured, the objects in hideTShirtObjects are expected to be
		// switched off.
		Assert.False(other.activeSelf);
		tshirt.SendMessage("Click");
		Assert.True(Logged("Application.OpenURL https://shop.example/tshirt"));
		// A Click that reached no component would log a has no receiver message, so this checks
		// that each message sent above was handled.
		Assert.False(Logged("has no receiver"));

		scene.GetComponentInChildren<MainMenu>().SendMessage("OnStartGame");
		Frames(1);
		Assert.Equal("ChooseNation", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void MainMenuShowsTheNewerVersionOnTheServerWithItsStoreLink()
	{
		// The platform and the serverUrl path, made of the GameID and the platform name, have to
		// match the folder the server serves from.
		Application.platform = RuntimePlatform.Android;
		GameServer server = new GameServer(Path.Combine(dataPath, "server"));
		Directory.CreateDirectory(server.folder);
		File.WriteAllText(Path.Combine(server.folder, "GameConfig.txt"), "GameID = Warplanes\nConfigVersion = 1.1.0\nApplicationVersion = 1.2.0\n" +
			"loc = locen.txt 1 English Switch?\nUpdatesLink_Google = https://play.example/warplanes");
		server.Start(0);
		try
		{
			Make<GameConfig>("GameConfig", c => c.serverUrl = server.url + "/Warplanes/Android");
			Transform scene = Obj("menu").transform;
			TextMesh notice = Text("update available", scene);
			notice.gameObject.AddComponent<MUI_click_OpenURL>();
			Menu(scene, m => m.updateAvailableInfo = notice);
			// Polls for up to 500 rounds of one frame plus 10 ms, about five seconds, so that
			// coroutines keep running while the download finishes on the server's side.
			for (int i = 0; i < 500 && !GameConfig.IsConfigDownloadAttemptFinished(); i++)
			{
				Frames(1);
				Thread.Sleep(10);
			}
			// An extra frame after the download lets the menu react to the new config before the
			// notice is checked.
			Frames(1);
			Assert.True(notice.gameObject.activeSelf);
			// The text is expected to carry the server's ApplicationVersion, 1.2.0, and a click
			// must open UpdatesLink_Google.
			Assert.Equal("Version 1.2.0 is available. Tap to update!", notice.text);
			notice.SendMessage("Click");
			Assert.True(Logged("Application.OpenURL https://play.example/warplanes"));
		}
		finally
		{
			// The server is stopped in finally, so a failed assertion does not leave it running
			// for the next test.
			server.Stop();
		}
	}

	[Fact]
	public void MainMenuDeletesSavesAfterTwoYesAnswersAndExitSavesSettingsAndQuits()
	{
		Transform scene = Obj("menu").transform;
		MainMenu menu = Menu(scene, m => { });
		Player.AddGold(500);
		Player.Save();
		Frames(1);

		// Deleting takes two confirmations: the first yes closes the box, and the second warning
		// is expected to appear within 31 frames.
		menu.SendMessage("OnDeleteSave");
		Assert.False(menu.mainScreen.activeSelf);
		Assert.Equal(Trl.Get("tDeleteAllNationsSaveWarningInfo1"), menu.messageBoxText.text);
		menu.SendMessage("OnMessageBoxYes");
		Assert.False(menu.messageBoxWindow.activeSelf);
		Frames(31);
		Assert.Equal(Trl.Get("tDeleteAllNationsSaveWarningInfo2"), Shadow(menu.messageBoxText));
		// 520 is the 20 gold the test expects a fresh profile to hold plus the 500 added above;
		// after the second yes the gold is back to 20 and the saved gold key is gone.
		Assert.Equal(520, Player.GetGold());
		menu.SendMessage("OnMessageBoxYes");
		Assert.Equal(20, Player.GetGold());
		Assert.False(PlayerPrefs.HasKey("Nation1_Gold"));
		Assert.True(menu.mainScreen.activeSelf && !menu.messageBoxWindow.activeSelf);

		bool? answer = null;
		// ShowMessageBox returns true when it can show the box, and the callback receives false
		// when the player answers no.
		Assert.True(MainMenu.ShowMessageBox("Quit?", yes => answer = yes));
		Assert.Equal("Quit?", Shadow(menu.messageBoxText));
		menu.SendMessage("OnMessageBoxNo");
		Assert.False(answer.Value);
		Assert.False(menu.messageBoxWindow.activeSelf);

		// A setting changed before exit must be written to PlayerPrefs as 1 while the game quits.
		MUI_data.Set(eCheck.dangerMode, true);
		menu.SendMessage("OnExit");
		// Quitting is expected to wait for the fade: nothing after 29 frames, the quit request
		// within 31, with the fade nearly full.
		Frames(29);
		Assert.False(Host.quitRequested);
		Frames(2);
		Assert.True(Host.quitRequested);
		Assert.True(Fade.GetVal() > 0.9f);
		Assert.Equal(1, PlayerPrefs.GetInt("MUI_check_dangerMode"));
	}

	[Fact]
	public void MainMenuCreditsScaleTheirAnchorAndFitTheBackgroundToTheText()
	{
		Transform scene = Obj("menu").transform;
		MUI_Anchor anchor = Make<MUI_Anchor>("credits anchor", a => { }, scene);
		MainMenu menu = Menu(scene, m =>
		{
			m.creditsAnchor = anchor.gameObject;
			m.creditsScroller = Obj("scroller", anchor.transform);
			m.creditsScroller.AddComponent<MUI_Scroll>();
			m.creditsAnchorTop = Obj("top", anchor.transform);
			m.creditsAnchorTop.transform.localPosition = new Vector3(0, 2, 0);
			m.creditsAnchorMid = Obj("mid", anchor.transform);
			m.creditsText = Text("credits", m.creditsScroller.transform);
			m.creditsBkg = Quad("credits background", m.creditsScroller.transform, new Vector3(4, 1, 1)).gameObject;
			m.creditsBkg.AddComponent<MUI_Background>();
		});
		Frames(1);
		Renderer text = menu.creditsText.GetComponent<Renderer>(), bkg = menu.creditsBkg.GetComponent<Renderer>();
		// The margin between background and text is measured at scale 1 so it can be compared once
		// the scale is doubled.
		float margin = bkg.bounds.size.y - text.bounds.size.y;
		MUI_data.scale = 2f;

		menu.SendMessage("UpdateCreditsText");
		Assert.Equal(new Vector3(2, 2, 2), anchor.transform.localScale);
		Assert.StartsWith(Trl.Get("tCredits"), menu.creditsText.text);
		// After UpdateCreditsText the anchor takes MUI_data.scale, so the margin is expected to
		// double too.
		Assert.Equal(margin * 2, bkg.bounds.size.y - text.bounds.size.y, 3);
		// The expected vertex offset 0.2 / 8 is 0.2 over the background's 4-unit width doubled by
		// the anchor scale, the same rule the Message test checks with its measured width.
		Assert.Equal(0.2f / 8, menu.creditsBkg.GetComponent<MeshFilter>().sharedMesh.vertices[1].x + 0.5f, 4);
		Assert.True(menu.creditsScroller.GetComponent<MUI_Scroll>().size.y > 0);
		Assert.False(Logged("has no receiver"));
	}

	[Fact]
	public void MessageFitsItsBackgroundToTheTextAndHidesLater()
	{
		Message message = Make<Message>("message", m =>
		{
			m.text = Text("text", m.transform);
			m.bkg = Quad("background", m.transform, Vector3.one).gameObject;
			m.bkg.AddComponent<MUI_Background>();
		});
		Message.Show("Target destroyed", 1f);
		Frames(1);
		Vector3 textSize = message.text.GetComponent<Renderer>().bounds.size;
		// The background is expected to be the text width plus 0.9, and its mesh vertex is moved
		// by 0.2 over that width.
		Assert.Equal(textSize.x + 0.9f, message.bkg.GetComponent<Renderer>().bounds.size.x, 3);
		Assert.Equal(0.2f / (textSize.x + 0.9f), message.bkg.GetComponent<MeshFilter>().sharedMesh.vertices[1].x + 0.5f, 4);
		Assert.True(Message.IsVisible());
		// Shown for 1 second, the message must be hidden again within 30 frames.
		Frames(30);
		Assert.False(Message.IsVisible());
		Assert.False(Logged("has no receiver"));
	}

	[Fact]
	public void ChoosingANationStartsItsProfileAndKeepsOnlyItsObjectsInTheBase()
	{
		// The same Click reaches both InitNationOnClick and MUI_click_LoadScene_Fade: the profile
		// must switch at once, while the scene change comes after the fade.
		GameObject button = Make<InitNationOnClick>("Russia", b => b.nation = eNation.rus).gameObject;
		button.AddComponent<MUI_click_LoadScene_Fade>().sceneName = "base";
		button.SendMessage("Click");
		Assert.Equal((int)eNation.rus, Player.GetNation());
		// The first plane of the Russian profile is the Rs__Lagg3 prefab registered by NewGame,
		// and the nation is also saved under Player_Nation.
		Assert.Equal("Rs__Lagg3", Player.GetPlayerPlane(0).prefabID);
		Assert.Equal(2, Player.GetPilotsCount());
		Assert.Equal((int)eNation.rus, PlayerPrefs.GetInt("Player_Nation"));
		Frames(40);
		Assert.Equal("base", SceneManager.GetActiveScene().name);

		// ShowWhenNation only toggles the renderer, leaving the object in place, while
		// DeleteIfNotNation and DeleteIfNotNations remove whole objects.
		Renderer shown = Make<ShowWhenNation>("red star", s => { s.nations = new[] { eNation.rus, eNation.ger }; s.gameObject.AddComponent<MeshRenderer>(); }).GetComponent<Renderer>();
		Renderer hidden = Make<ShowWhenNation>("roundel", s => { s.nations = new[] { eNation.en }; s.gameObject.AddComponent<MeshRenderer>(); }).GetComponent<Renderer>();
		GameObject kept = Make<DeleteIfNotNation>("russian hangar", d => d.nation = eNation.rus).gameObject;
		GameObject gone = Make<DeleteIfNotNation>("english hangar", d => d.nation = eNation.en).gameObject;
		GameObject keptToo = Make<DeleteIfNotNations>("eastern front", d => d.nations = new[] { eNation.ger, eNation.rus }).gameObject;
		GameObject goneToo = Make<DeleteIfNotNations>("pacific", d => d.nations = new[] { eNation.us, eNation.jap }).gameObject;
		Frames(1);
		Assert.True(shown.enabled);
		Assert.False(hidden.enabled);
		Assert.True(kept != null && keptToo != null);
		// Destroyed objects compare equal to null through Unity's overloaded equality, so these
		// checks see the deletions one frame after they were made.
		Assert.True(gone == null && goneToo == null);
		// A kept object loses its DeleteIfNotNation component once that component has done its
		// check.
		Assert.Null(kept.GetComponent<DeleteIfNotNation>());
	}

	[Fact]
	public void StartGameShowsTheJoystickMenuToNewMobilePlayersElseLoadsTheBase()
	{
		ShowJoystickMenu menu = Make<ShowJoystickMenu>("ChooseNation", m => { m.mainScreen = Obj("main"); m.joysticScreen = Obj("joystick", null, false); });
		Frames(1);
		// With no finished missions the joystick screen replaces the main screen and no scene is
		// loaded.
		menu.SendMessage("OnStartGame");
		Assert.True(menu.joysticScreen.activeSelf);
		Assert.False(menu.mainScreen.activeSelf);
		Assert.Equal("", SceneManager.GetActiveScene().name);

		// One finished mission is enough to skip the joystick screen: the fade nearly completes
		// within 29 frames and base is loaded within 31.
		Player.finishedMissions = 1;
		menu.SendMessage("OnStartGame");
		Frames(29);
		Assert.True(Fade.GetVal() > 0.9f);
		Frames(2);
		Assert.Equal("base", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void HintTextShowsTheLoadingHintAndAnotherOneOnEachEnable()
	{
		// Fade.Out picks a hint into Fade.text; a HintText added to an active object is expected
		// to copy it straight away.
		Fade.Out(0.5f);
		string first = Fade.text;
		TextMesh loading = Text("loading hint");
		loading.gameObject.AddComponent<HintText>();
		Assert.Equal(first, loading.text);
		// The hints are the translations of tLoadingHint1 to tLoadingHint5.
		string[] hints = Array.ConvertAll(new[] { 1, 2, 3, 4, 5 }, i => Trl.Get("tLoadingHint" + i));
		Assert.Contains(first, hints);

		TextMesh tm = Text("hint", null);
		// The component is added while the object is inactive, so enabling it afterwards is the
		// first OnEnable; with changeOnEnable it must pick a different hint, write it back to
		// Fade.text and to the shadow.
		tm.gameObject.SetActive(false);
		tm.gameObject.AddComponent<HintText>().changeOnEnable = true;
		tm.gameObject.SetActive(true);
		Assert.NotEqual(first, tm.text);
		Assert.Contains(tm.text, hints);
		Assert.Equal(Fade.text, tm.text);
		Assert.Equal(tm.text, Shadow(tm));
	}
}
