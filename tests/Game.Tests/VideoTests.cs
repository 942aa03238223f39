/*
 * Runs the rewarded-video flows end to end. The constructor resets the listed types' state, starts
 * the ad bridge and runs one frame. Each test then builds just the scene objects its flow needs
 * and drives it with screen taps. Tap clears the touch after one frame, so each tap begins only
 * once. Results are read back from Player, PlayerPrefs and the log.
 */
using AndroidSdk;
using UnityEngine;
using Xunit;

// Rewarded videos: the bridge shows an icon through the ad SDK stand-in, a tap on it plays the video to its end and
// the SDK's answer handleResult("1") gives the reward.
public class VideoTests : GameTest
{
	public VideoTests()
	{
		Restart(typeof(Premium), typeof(Player), typeof(PlayerPlane), typeof(Adunion4Unity), typeof(UnityApiAbsorb),
			typeof(MissionGenerator), typeof(Mission), typeof(Radio), typeof(MUI_click_LoadScene_Fade), typeof(Fade));
		// The bridge must already exist when a test shows its first icon, so it is fetched here.
		Adunion4Unity bridge = Adunion4Unity.Instance;	// started with the game, as MainMenu does
		// Stops MissionGenerator from running its own start-up during the first frame.
		Add<MissionGenerator>("MissionGenerator").initOnStart = false;
		Frames(1);
	}

	// a finger down at x%, y% of the screen from its top left
	static void Tap(float x, float y)
	{
		// Converts percentages measured from the top left into Unity's bottom-left pixel origin.
		// For example, y 86 becomes Screen.height * 0.14.
		Host.SetTouches(new Touch { position = new Vector2(Screen.width * x / 100f, Screen.height * (1f - y / 100f)), phase = TouchPhase.Began });
		Frames(1);
		// Clearing the touches right after the frame keeps the same touch from counting as a new
		// Began in later frames.
		Host.SetTouches();
	}

	static TextMesh Text(string name)
	{
		TextMesh text = new GameObject(name).AddComponent<TextMesh>();
		text.gameObject.AddComponent<MUI_setup_LineBreak>();
		return text;
	}

	static void PlanePrefab(string id)
	{
		GameObject plane = Host.NewPrefab(id);
		plane.AddComponent<PlaneBody>().pilotType = new[] { ePilotSkill.fighterPilot };
		plane.AddComponent<Hull>();
		Host.RegisterAsset("PLANES/" + id, plane);
	}

	// the mission scene's Mission, its objectives done: it ends (a random pick of the small or the big video icon)
	static void EndMission(int seed)
	{
		new GameObject("radio").AddComponent<AudioSource>().gameObject.AddComponent<Radio>();
		GameObject go = new GameObject("Mission");
		// The object stays inactive until every field is set, because components on an inactive
		// object do not Awake until it is activated.
		go.SetActive(false);
		Mission mission = go.AddComponent<Mission>();
		mission.goalText = Text("goal");
		mission.goalSymbol = new Renderer[0];
		mission.reward = new TextMesh[8];
		MUI_click_LoadScene_Fade complete = Add<MUI_click_LoadScene_Fade>("complete");
		complete.sceneName = "base";
		mission.completeButton = complete.gameObject;
		go.SetActive(true);
		// Lets the Mission start before the fields below are changed.
		Frames(1);
		// With no tasks left, every objective counts as done.
		Mission.tasks = new Task[0];
		MissionGenerator.reward = new[] { 0, 200, 250, 10 };
		// Fixing the seed fixes which icon EndMission picks.
		Random.InitState(seed);
		mission.EndMission();
	}

	[Theory]
	[InlineData(1234, 90, 90, 2)]	// the small icon: the reward once more
	[InlineData(1, 50, 50, 5)]		// the big pop-up: four times more
	public void AVideoAtTheMissionEndPaysTheRewardAgain(int seed, int x, int y, int times)
	{
		EndMission(seed);
		Tap(x, y);
		// The mission end pays nothing extra, so only the video adds the reward (times - 1) times.
		// With the big pop-up, times is 5, so silver is 300 + 800 = 1100, fuel is 1000 + 1000 =
		// 2000 and experience is 40.
		Assert.Equal(300 + 200 * (times - 1), Player.GetSilver());
		Assert.Equal(1000 + 250 * (times - 1), Player.GetFuel());
		Assert.Equal(10 * (times - 1), Player.GetExp());
	}

	[Fact]
	public void ATapBesideThePopUpClosesIt()
	{
		EndMission(1);
		// The first tap misses the pop-up and closes it, so the tap at the centre finds nothing to
		// press.
		Tap(5, 5);
		Tap(50, 50);
		Assert.Equal(300, Player.GetSilver());
		Assert.False(Logged("showVideo"));
	}

	[Fact]
	public void SkillWindowVideoRaisesTheSkillALevel()
	{
		GameObject go = new GameObject("SkillBuyWindow");
		go.SetActive(false);
		SkillBuyWindow window = go.AddComponent<SkillBuyWindow>();
		window.icon = go.AddComponent<MeshRenderer>();
		window.progress = new GameObject("progress").AddComponent<MeshRenderer>();
		window.tm = Text("name");
		window.tmD = Text("description");
		window.tmP = Text("price");
		window.tmP.transform.SetParent(go.transform, false);
		window.tokenButton = new GameObject("token");
		GameObject b = new GameObject("SkillButton");
		b.SetActive(false);
		SkillButton button = b.AddComponent<SkillButton>();
		button.skill = eSkills.missionSilver;
		button.icon = b.AddComponent<MeshRenderer>();
		button.tm = Text("skill");
		button.skillBuyWindow = window;
		b.SetActive(true);

		// The click opens the window, and the tap at (30, 86) below presses its video button.
		button.SendMessage("Click");
		Assert.Equal(0, Player.skills[(int)eSkills.missionSilver]);
		Tap(30, 86);
		Assert.Equal(1, Player.skills[(int)eSkills.missionSilver]);
		Assert.True(Logged("showAlertDialog: Level up!"));
	}

	[Fact]
	public void FreePlaneVideoGivesTheSpitfireV()
	{
		PlanePrefab("Ef__Spitfire_V");
		AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.Plane);	// as the hangar does showing a plane
		Tap(50, 98);
		Assert.Equal(100, Player.GetPlayerPlane("Ef__Spitfire_V").colorID);
		Assert.Equal(2, Player.structures[(int)eBuilding.hangar]);
		// Once the Spitfire is given, a second tap at the same spot adds no plane.
		Tap(50, 98);
		Assert.Equal(1, Player.GetPlanesCount());
	}

	[Fact]
	public void TheMeteorComesWithTheThirdVideo()
	{
		PlanePrefab("Ef__Meteor");
		// Marking the Spitfire as given moves the free-plane offer on to the Meteor.
		PlayerPrefs.SetInt("free_Ef__Spitfire_V", 1);
		for (int i = 0; i < 3; i++)
		{
			Assert.Null(Player.GetPlayerPlane("Ef__Meteor"));
			AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.Plane);
			// The icon name counts the videos already watched: freePlane010_icon, then 011, then
			// 012.
			Assert.Equal("freePlane01" + i + "_icon", Adunion4Unity.Instance.curIconName);
			Tap(50, 98);
		}
		Assert.NotNull(Player.GetPlayerPlane("Ef__Meteor"));
		Assert.Equal(3, PlayerPrefs.GetInt("free_Ef__Meteor"));
	}

	[Fact]
	public void GameAnalyticsLogsEachVideoEvent()
	{
		PlanePrefab("Ef__Spitfire_V");
		AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.Plane);
		Assert.True(Logged("Analytics event ad_offer: rewarded=True, placement_id=selectDefault, click=0"));
		Tap(50, 98);
		Assert.True(Logged("Analytics event ad_offer: rewarded=True, placement_id=selectDefault, click=1"));
		Assert.True(Logged("Analytics event ad_start: rewarded=True, placement_id=selectDefault"));
		Assert.True(Logged("Analytics event ad_complete: rewarded=True, placement_id=selectDefault"));

		AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.Plane);
		// A result of "0" logs a skip and leaves the Meteor's counter at 0.
		UnityPlayerBridge.UnitySendMessage("AdVedioCallBack", "handleResult", "0");	// the SDK: skipped
		Assert.True(Logged("Analytics event ad_skip: rewarded=True, placement_id=selectDefault"));
		Assert.Equal(0, PlayerPrefs.GetInt("free_Ef__Meteor"));
	}
}
