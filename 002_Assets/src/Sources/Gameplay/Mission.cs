/*
 * Runs one mission scene from setup to reward. StartYielded waits for the generated location,
 * builds the scene, spawns the player's planes and the mission objects, then starts the Idle loop,
 * the objectives display and the radio briefing. Idle polls Evaluate until the mission fails or
 * the primary goals are met. If enemies remain after the primary goals, ContinueMission can start
 * a secondary phase, watched by SecondaryCheck. EndMission fills in the reward labels and
 * registers an ad reward callback; ClaimMissionReward then pays out and saves. The static fields
 * gameOver, stopObjectives and tasks are shared by all of these loops, and setting gameOver or
 * stopObjectives ends them.
 */
using UnityEngine;
using System.Collections;

public class Mission : MonoBehaviour 
{
	/// <summary>
	/// True from the start of StartYielded until this object is destroyed.
	/// </summary>
	public static bool   on;
	public TextMesh      goalText;
	public Renderer[]    goalSymbol;
	public TextMesh      failText;
	public TextMesh      scoreText;
	public TextMesh[]    reward;
	public TextMesh      textLabelPremium;
	public GameObject    failButton;
	public GameObject    completeButton;
	public GameObject    questionButton;
	/// <summary>
	/// Holds the failure text of the last task that failed in Evaluate; MissionFailed shows it.
	/// </summary>
	private     string   reason = string.Empty;
	
	public static Mission instance;
	
	public bool primaryCompleted;
	/// <summary>
	/// Static, unlike primaryCompleted, so it can be read without the instance; Awake resets it for
	/// each new mission.
	/// </summary>
	public static  bool secondaryCompleted;
	
	bool solo;
	
	/// <summary>
	/// The mission's task list, copied from MissionGenerator in StartYielded; entries may be null
	/// and are skipped everywhere.
	/// </summary>
	public static Task[] tasks;
	/// <summary>
	/// When set, the objective display loops exit on their next pass.
	/// </summary>
	bool stopObjectives = false;
	int playerPlanesCount = 0;
	
	/// <summary>
	/// Static fields outlive the scene, so Awake must clear this; otherwise Idle and the display
	/// loops would exit at once.
	/// </summary>
	static bool gameOver = false;
	
	public void Awake()
	{
		gameOver = false;
		instance = this;
		primaryCompleted = false;
		secondaryCompleted = false;
		ColorsList.res = 512;	
		HideObjectives();
	}
	
	   
	// Use this for initialization
	public void Start () 
	{
		Debug.Log("+++ Mission.Start");
		
		StartCoroutine(StartYielded());
	}
	
	/// <summary>
	/// Scene setup must follow this order: the location prefab must exist first, tasks must be set
	/// before SetBridgeParty and before Idle calls Evaluate, and objects spawn before the objective
	/// counts are shown.
	/// </summary>
	public IEnumerator StartYielded()
	{
		on = true;
		
		RoadVehicle.Reset();
		
		// Polls once per second until MissionGenerator supplies a location prefab; nothing else is
		// set up until then.
		while(MissionGenerator.locationPrefab == null)
		{
			yield return new WaitForSeconds(1);
		}
		
		GameObject ground = (GameObject)Instantiate(MissionGenerator.locationPrefab, Vector3.zero, Quaternion.identity);

		
		Color c = MissionGenerator.GetTownHue();
		
		Shader.SetGlobalColor("_HueColor", c);
		
		if(MissionGenerator.areaType == eCondition.desert)
		{
			Weather.SetDesert();
		}
		
		ColorSetup.Set(MissionGenerator.GetColorSetup());

		FX_Manager.Init();
		
		StartCoroutine(SpawnPlayerPlanes());
		
		tasks = MissionGenerator.tasks;
		
		SetBridgeParty();
		
		yield return new WaitForSeconds(2);
		
		MissionGenerator.SpawnObjects();

		yield return new WaitForSeconds(0);
		
		StartCoroutine(Idle());
		
		yield return new WaitForSeconds(2);
		
		StartCoroutine(ShowObjectives());
		
		yield return new WaitForSeconds(3.5f);
		
		// If the tutorial handles the start-of-mission radio, solo stays false and no briefing is
		// played.
		if(Tutorial.RadioOnMissionStart())
		{
		}
		else
		{
			if(playerPlanesCount > 1 || MissionGenerator.bombersAssist || MissionGenerator.fightersAssist)
			{
				solo = false;
				Radio.MessageO(eRadio.orders_intro);
			}
			else
			{
				solo = true;
				Radio.MessageO(eRadio.orders_intro_solo);
			}
			
			// A voice line is played only when the phrase changes, so runs of matching tasks are
			// announced once; other task types reuse the previous phrase and play nothing. For
			// example, destroy tanks, destroy tanks, protect convoy plays two files.
			string prev = string.Empty;
			foreach(Task t in tasks)
			{
				if(t == null)
					continue;
				
				string current = string.Empty;
				
				if(t.type == eTask.destroyEnemy)
				{
					current = "destroy_"+t.eType;
				}
				else if(t.type == eTask.protectFriend)
				{
					current = "protect_"+t.eType;
				}
				else
				{
					current = prev;
				}
				
				if(current != prev)
				{
					Radio.PlayFile(current);
				}
				
				prev = current;
			}
			
			Radio.MessageO(eRadio.orders_outro);
			
			if(playerPlanesCount > 1)
			{
				Radio.Message(eRadio.pilotCopy);
			}
			else
			{
				Radio.Message(eRadio.pilotCopySolo);
			}
		}
	}
	
	/// <summary>
	/// Player planes that can fly and have pilots are spaced 100 units apart in x and 20 up, so the
	/// third one starts at (200, 520, -3000). Token planes fan out to negative x from index 1, so
	/// the first is at (-100, 520, -3000).
	/// </summary>
	IEnumerator SpawnPlayerPlanes()
	{
		playerPlanesCount = 0;
		
		Vector3 start = new Vector3(0, 500, -3000);

		PlayerPlane[] ppArray = Player.GetPlanesArray();
		
		int space = 100;
		

		int pIndex = 0;
	
		foreach(PlayerPlane pp in ppArray)
		{
			if(pp.state == (int)ePlaneState.fly && pp.HasPilots())
			{
				SpawnPlayerPlane(pp, start + new Vector3(pIndex*space, pIndex*20, 0) );
				pIndex++;
			}
		}
		
		// If no plane qualified, the first plane in the array is spawned anyway, so the array must
		// not be empty.
		if(pIndex < 1)
		{
			SpawnPlayerPlane(ppArray[0], start);
		}
		
		pIndex = 1;
		
		if(MissionGenerator.usePlane1)
		{
			SpawnPlayerTokenPlane(0, start + new Vector3(pIndex*-space, pIndex*20, 0) );
			pIndex++;
		}
		
		if(MissionGenerator.usePlane2)
		{
			SpawnPlayerTokenPlane(1, start + new Vector3(pIndex*-space, pIndex*20, 0) );
			++pIndex;
		}

		if(MissionGenerator.usePlane3)
		{
			SpawnPlayerTokenPlane(2, start + new Vector3(pIndex*-space, pIndex*20, 0) );
			++pIndex;
		}
		
		if(MissionGenerator.usePlane4)
		{
			SpawnPlayerTokenPlane(3, start + new Vector3(pIndex*-space, pIndex*20, 0) );
			++pIndex;
		}
		
		yield return new WaitForSeconds(0.1f);
		
		// The short wait lets the spawned planes register before steering selects a plane.
		PlaneSteering.instance.NextPlane(false);
		
		yield break;
	}
	
	/// <summary>
	/// Each spawn increases playerPlanesCount, which decides the solo briefing and the solo flag.
	/// </summary>
	void SpawnPlayerPlane(PlayerPlane pp, Vector3 pos)
	{
		playerPlanesCount++;
	
		GameObject fighter = (GameObject)Instantiate(Resources.Load("Planes/"+pp.prefabID) as GameObject, pos, Quaternion.identity);
			
		fighter.GetComponent<Hull>().party = eParty.friend;
		
		// A colorID of -1 means the plane uses its own color setup instead of a preset id.
		if(pp.colorID == -1)
		{
			fighter.SendMessage("SetColorSetup", pp.colorSetup);
		}
		else
		{
			fighter.SendMessage("SetColorID", pp.colorID);
		}
		
		fighter.SendMessage("SetPlayerPlane", pp);
		fighter.SendMessage("SetPlayerTeam");
		
		fighter.SendMessage("ApplyPilots", pp);
	
		
		PlaneSteering.AddPlane(fighter.GetComponent<PlaneBody>());
		
		float heading = 0;
		
		fighter.SendMessage("SetHeading", heading);
		
		// After three finished missions the start position depends on weather, relying on the enum
		// order. Below midRain the plane turns to -50 and moves 2500 in x, above storm it turns to
		// 50 and moves -2500, and otherwise it turns to -20 and moves 1000.
		if(Player.finishedMissions >= 3)
		{	
			
			Vector3 startPos = fighter.transform.position;
			
			if(MissionGenerator.weather < eWeather.midRain)
			{
				fighter.SendMessage("SetHeading", -50f);
				startPos.x = fighter.transform.position.x+2500;
			}
			else if(MissionGenerator.weather > eWeather.storm)
			{
				fighter.SendMessage("SetHeading", 50f);
				startPos.x = fighter.transform.position.x-2500;
			}
			else
			{
				fighter.SendMessage("SetHeading", -20f);
				startPos.x = fighter.transform.position.x+1000;
			}
			
			fighter.transform.position = startPos;
		}
	}
	
	/// <summary>
	/// Same placement as SpawnPlayerPlane, but the plane comes from the premium token list with ace
	/// and all upgrades, and it gets no pilots or colors.
	/// </summary>
	void SpawnPlayerTokenPlane(int t, Vector3 pos)
	{
		playerPlanesCount++;
		
		GameObject fighter = (GameObject)Instantiate(Resources.Load("Planes/"+Premium.GetTokenPlane(t)) as GameObject, pos, Quaternion.identity);
			
		fighter.GetComponent<Hull>().party = eParty.friend;
		
		fighter.SendMessage("SetPlayerTeam");
				
		fighter.SendMessage("SetAce");
		fighter.SendMessage("AllUpgrades");
		
		
		PlaneSteering.AddPlane(fighter.GetComponent<PlaneBody>());
		
		fighter.SendMessage("SetHeading", 0f);
		
		if(Player.finishedMissions >= 3)
		{	
			
			Vector3 startPos = fighter.transform.position;
			
			if(MissionGenerator.weather < eWeather.midRain)
			{
				fighter.SendMessage("SetHeading", -50f);
				startPos.x = fighter.transform.position.x+2500;
			}
			else if(MissionGenerator.weather > eWeather.storm)
			{
				fighter.SendMessage("SetHeading", 50f);
				startPos.x = fighter.transform.position.x-2500;
			}
			else
			{
				fighter.SendMessage("SetHeading", -20f);
				startPos.x = fighter.transform.position.x+1000;
			}
			
			fighter.transform.position = startPos;
		}
	}
	
	/// <summary>
	/// Bridge.party is reset each time; Bridge.isObjective is only changed when some task has a
	/// bridge. With several bridge tasks, the last one decides.
	/// </summary>
	public void SetBridgeParty()
	{
		Bridge.party = eParty.none;
		
		for(int t=0;t<tasks.Length;t++)
		{
			if(tasks[t] == null)
				continue;
			
			if(tasks[t].bridge)
			{
				Bridge.isObjective = false;
				
				if(tasks[t].type == eTask.destroyEnemy)
				{
					Bridge.party = eParty.enemy;
					Bridge.isObjective = true;
				}
				else if(tasks[t].type == eTask.protectFriend)
				{
					Bridge.party = eParty.friend;
					Bridge.isObjective = true;
				}

			}
		}

	}
	
	public void OnDestroy()
	{
		on = false;
		Debug.Log("+++ Mission.OnDestroy");
		
		Adunion4Unity.Instance.HiddenVideoIcon();
	}
	
	/// <summary>
	/// After a 5 second grace period, checks the tasks every 2.1 seconds and hands off to exactly
	/// one of MissionFailed or PrimaryCompleted.
	/// </summary>
	public IEnumerator Idle()
	{
		yield return new WaitForSeconds(5);
		
		while(true)
		{
		
		yield return new WaitForSeconds(2.1f);
		
		if(gameOver)
		{break;}
		
		eTaskResult result = Evaluate();
		
		if(result == eTaskResult.failed)
		{
			StartCoroutine(MissionFailed());
			break;
		}
		else if(result == eTaskResult.completed)
		{
			StartCoroutine(PrimaryCompleted());
			break;
		}
		
		}
	}
	
	/// <summary>
	/// Used in the secondary phase: any failed task still fails the mission, otherwise the mission
	/// ends with the secondary goal met once no enemy hulls remain.
	/// </summary>
	public IEnumerator SecondaryCheck()
	{
		while(true)
		{
		
		yield return new WaitForSeconds(2.1f);
		
		if(gameOver)
		{break;}
		
		eTaskResult result = Evaluate();

	
		if(result == eTaskResult.failed)
		{
			StartCoroutine(MissionFailed());
			break;
		}
		else
		{
			if(HullManager.CountEnemy() < 1)
			{
				secondaryCompleted = true;
				EndMission();
				break;
			}
		}
		
		}
	}
	
	/// <summary>
	/// Sums the counts of destroyEnemy tasks only; tasks must already be set.
	/// </summary>
	public static int GetTargetsCount()
	{
		int count = 0;
		foreach(Task t in tasks)
		{
			if(t == null)
				continue;
			
			if(t.type == eTask.destroyEnemy)
			{
				count += t.GetCount();
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// Setting gameOver stops Idle, SecondaryCheck and both display loops on their next pass.
	/// </summary>
	public static void PrepareGameOver()
	{
		gameOver = true;
		instance.HideObjectives();
	}
		
	/// <summary>
	/// Static entry that uses the current instance, so it needs Awake to have run.
	/// </summary>
	public static void GameOver()
	{		
		instance.failText.text = Trl.Get("tFailReason_PlaneDestroyed");
		instance.failButton.SendMessage("Click");
	}
	
	public void HideObjectives()
	{
		goalText.text = string.Empty;
		foreach(Renderer ren in goalSymbol)
		{
			ren.enabled = false;
		}
	} 
	
	/// <summary>
	/// Rebuilds the goal text and icons every 1.123 seconds so counts stay current. Only tasks with
	/// text get a line, and only the first five get an icon.
	/// </summary>
	public IEnumerator ShowObjectives()
	{
		goalText.text = string.Empty;
		stopObjectives = false;
		foreach(Renderer ren in goalSymbol)
		{
			ren.enabled = false;
		}
		while(true)
		{
		
		if(stopObjectives || gameOver)break;
		
		goalText.text =  string.Empty;
		foreach(Renderer ren in goalSymbol)
		{
			ren.enabled = false;
		}
		
		int tIndex = 0;
		int targetsCount = 0;
		
		//SHOW OBJECTIVES ICONS
		for(int t=0; t<tasks.Length; t++)
		{
			if(tasks[t] == null)
				continue;
			
			if(tasks[t].type == eTask.destroyEnemy)
			{
				targetsCount += tasks[t].GetCount();
			}
			
			string text = tasks[t].GetText();
			
			if(text != string.Empty)
			{
				goalText.text += "     "+text+"\n";
				
				if(tIndex < 5)
				{
					goalSymbol[tIndex].enabled = true;
					// Each symbol takes a quarter of the texture width, so symbol n is shifted by
					// 0.25 times n.
					goalSymbol[tIndex].material.mainTextureOffset = new Vector2(0.25f*TaskTemplate.GetSymbol(tasks[t].eType),0);
					if(tasks[t].type == eTask.protectFriend)
					{
						goalSymbol[tIndex].material.SetColor("_Color", Radar.c[5]);
					}
					else
					{
						goalSymbol[tIndex].material.SetColor("_Color", Radar.c[6]);
					}
				}
				
				tIndex++;
			}
		}
		
		// With fewer than four listed tasks, one icon slot is left blank and the next shows the
		// secondary goal. For example, with tIndex 2, slot 2 is hidden and slot 3 shows the count
		// of destroyEnemy targets plus non-objective enemies.
		if(tIndex < 4)
		{
			int countNonFake = HullManager.CountNonObjectiveEnemy();
			
			goalSymbol[tIndex++].enabled = false;
			
			
			goalSymbol[tIndex].enabled = true;
			goalSymbol[tIndex].material.mainTextureOffset = new Vector2(0,0);
			goalSymbol[tIndex].material.SetColor("_Color", Radar.c[2]);
			goalText.text += Trl.Get("tSecondaryObjective")+"\n     "+Trl.GetFormat("tDestroyAllEnemies", string.Empty+ (targetsCount + countNonFake));
		}

		yield return new WaitForSeconds(1.123f);
		
		}
	}
	
	/// <summary>
	/// Shows only the secondary goal with the live enemy count, always in icon slot 1.
	/// </summary>
	public IEnumerator ShowSecondaryObjectives()
	{
		goalText.text = string.Empty;
		stopObjectives = false;
		foreach(Renderer ren in goalSymbol)
		{
			ren.enabled = false;
		}
		while(true)
		{

		if(stopObjectives || gameOver)break;
		
		foreach(Renderer ren in goalSymbol)
		{
			ren.enabled = false;
		}
		
		goalSymbol[0].enabled = false;
		goalSymbol[1].enabled = true;
		goalSymbol[1].material.mainTextureOffset = new Vector2(0,0);
		goalSymbol[1].material.SetColor("_Color", Radar.c[2]);
		goalText.text = Trl.Get("tSecondaryObjective")+"\n     "+Trl.GetFormat("tDestroyAllEnemies", string.Empty+ HullManager.CountEnemy());
		
		yield return new WaitForSeconds(1.123f);
		
		}
	}
	
	/// <summary>
	/// The one second delay lets the loops see stopObjectives; if a scene load has already started,
	/// nothing more is shown.
	/// </summary>
	public IEnumerator MissionFailed()
	{		
		stopObjectives = true;
		
		HideObjectives();
		
		yield return new WaitForSeconds(1);
		
		if(MUI_click_LoadScene_Fade.IsLoading())
			yield break;
		
		
		failText.text = reason;
		
		Radio.Stop();
		Radio.Message(eRadio.mission_failed);
		failButton.SendMessage("Click");
			
	}
	
	/// <summary>
	/// After three seconds, leftover enemies bring up the question button so the player can
	/// continue; with none left, the secondary goal counts as done.
	/// </summary>
	public IEnumerator PrimaryCompleted()
	{

		HideObjectives();
		
		stopObjectives = true;
		
		yield return new WaitForSeconds(3);
			
		if(MUI_click_LoadScene_Fade.IsLoading())
			yield break;
		
		primaryCompleted = true;
		
		if(HullManager.CountEnemy() > 0)
		{
			questionButton.SendMessage("Click");
		}
		else
		{
			secondaryCompleted = true;
			EndMission();
		}
	}
	
	/// <summary>
	/// Clears the secondary flag, spawns two batches of secondary fighters, and starts the
	/// secondary check and display loops.
	/// </summary>
	public void ContinueMission()
	{
		secondaryCompleted = false;
		
		MissionGenerator.SpawnSecondaryFighters(2);
		MissionGenerator.SpawnSecondaryFighters(2);
		
		StartCoroutine(SecondaryCheck());
		StartCoroutine(ShowSecondaryObjectives());
	}
	
	/// <summary>
	/// Random.Range with ints excludes 100, so values 0 to 60 (61 of 100) pick the small icon
	/// branch.
	/// </summary>
	public void EndMission()
	{
		Debug.Log("+++ Mission.EndMission ");
		for(int x=0;x<4;x++)
		{
			Debug.Log("+++ "+MissionGenerator.reward[x]);
		}
		
		
		if (Random.Range(0, 100) <= 60)
		{
			AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.SmallIcon);
			// The callback reads MissionGenerator.reward when it runs, so it includes any bonus
			// Print has added. Indexes 0 to 3 are gold, silver, fuel and experience; this branch
			// adds each positive amount once more.
			AdVedioCallBack.Instance.SetCallback(() =>
			{            
				Adunion4Unity.Instance.HiddenVideoIcon();
				string toastContent = "Get double reward!";
				Adunion4Unity.Instance.Toast(toastContent);

				for (int i = 3; i >= 0; i--)
				{
					if (MissionGenerator.reward[i] > 0)
					{
						switch (i)
						{
							case 0:
								Player.AddGold(MissionGenerator.reward[i]);
								break;
							case 1:
								Player.AddSilver(MissionGenerator.reward[i]);
								break;
							case 2:
								Player.AddFuel(MissionGenerator.reward[i]);
								break;
							case 3:
								Player.AddExp(MissionGenerator.reward[i]);
								break;
						}
					}
				}
			});
		}
		else
		{
			AdVedioCallBack.Instance.ShowDelayIcon(AdVedioCallBack.IconType.BigIcon);
			AdVedioCallBack.Instance.SetCallback(() =>
			{
				Adunion4Unity.Instance.HiddenLargeIcon();
				string toastContent = "Get quintuple reward!";
				Adunion4Unity.Instance.Toast(toastContent);

                for (int i = 3; i >= 0; i--)
				{
					if (MissionGenerator.reward[i] > 0)
					{
						switch (i)
						{
							case 0:
								// This branch adds four times each positive amount on top of the
								// normal payout.
								Player.AddGold(MissionGenerator.reward[i] * 4);
								break;
							case 1:
								Player.AddSilver(MissionGenerator.reward[i] * 4);
								break;
							case 2:
								Player.AddFuel(MissionGenerator.reward[i] * 4);
								break;
							case 3:
								Player.AddExp(MissionGenerator.reward[i] * 4);
								break;
						}
					}
				}
			});
		}
		
		
		// The ad callback is registered before this check, so it stays set even when a scene load
		// is under way.
		if(MUI_click_LoadScene_Fade.IsLoading())
			return;
		
		
		stopObjectives = true;

		
		Print();
		
		bool escortMission = false;
		
		// Any protectFriend task makes this count as an escort mission for the completion radio
		// line.
		foreach(Task t in tasks)
		{
			if(t == null)
				continue;
			
			if(t.type == eTask.protectFriend)
			{
				escortMission = true;
			}
		}		
		
		Radio.Stop();
		
		if(escortMission)
		{
			Radio.Message(eRadio.missionCompleteProtect);
		}
		else
		{
			Radio.Message(eRadio.missionCompleteAttack);
		}

		
		completeButton.SendMessage("Click");
		MUI_Sound.Play(2);
	}
	
	
	
	/// <summary>
	/// True only when gold exceeds the premium share, which is 0 for non-premium missions; this
	/// means the mission has base gold of its own.
	/// </summary>
	public void Condition_IsBaseGoldReward(ShowWhenScriptConditionResult result)
	{		
		if(MissionGenerator.reward[0] > (MissionGenerator.IsPremiumMission() ? MissionGenerator.GetPremiumMissionOrModeGoldReward() : 0))
		{
		 	result.ret = true;
		}
		else
		{
			result.ret = false;
		}
	}
	
	public void Print()
	{
		if(Platform.paidGame)
		{
			textLabelPremium.text = Trl.Get("tRewardPremium_paid");
		}
		
		// All eight labels are first set to 0, then labels 0 to 3 get the raw rewards.
		int i = 8;
		while(i-->0)
		{
			if(reward[i] != null)
			{
				reward[i].text = "0";
			}
		}
		
		for(i=0;i<4;i++)
		{
			if(reward[i] != null)
			{
				reward[i].text = string.Empty+MissionGenerator.reward[i];
			}
		}
		
		// For premium missions label 0 shows gold without the premium share and label 7 shows that
		// share. For example, 120 gold with 100 premium shows 20 and 100.
		if(MissionGenerator.IsPremiumMission())
		{
			if(reward[0] != null)
			{
				reward[0].text = string.Empty+(MissionGenerator.reward[0] - MissionGenerator.GetPremiumMissionOrModeGoldReward());
			}
			
			reward[7].text = string.Empty+MissionGenerator.GetPremiumMissionOrModeGoldReward();
		}
		
		if(MUI_data.Get(eCheck.dangerMode))
		{
			// In danger mode, 10 of the experience is shown on its own in label 6.
			reward[3].text = string.Empty+(MissionGenerator.reward[3]-10);
			reward[6].text = "10";
		}
		
		
		if(secondaryCompleted)
		{
			reward[4].text = string.Empty+50;
			reward[5].text = string.Empty+5;
			// The secondary bonus is added to the silver and experience totals after their labels
			// were written, so labels 1 and 3 show the amounts before the bonus. Each call adds
			// the bonus again.
			MissionGenerator.reward[1]+=50;
			MissionGenerator.reward[3]+=5;
		}
	}
	
	/// <summary>
	/// Player.Save comes last so that every update made above is saved.
	/// </summary>
	public void ClaimMissionReward()
	{
		Debug.Log("ClaimMissionReward");

		
		Player.EndMission();
		
		if(MissionGenerator.IsPremiumMission())
		{
			Premium.FinishedPremiumMission();
		}
		
		Premium.EndMission(solo);
		Achievements.EndMission(solo);
		DailyReward.FinishedMission();
		
		AdsManager.FinishedMission();
		
		Mechanic.ShowNoDamagedPlanesText();
		
		// Plane hit points are only applied after the tutorial is finished.
		if(Tutorial.IsFinished())
		{
			PlaneSteering.ApplyPlanesHP();

		}
        Player.Save();
	}
	
	/// <summary>
	/// Any task failing wins first and stores its reason. Otherwise the mission is complete unless
	/// a destroyEnemy task still reports none. Protect tasks never hold it open, and an empty or
	/// all-null list counts as complete.
	/// </summary>
	public eTaskResult Evaluate()
	{
		int t = 0;
		eTaskResult ret = eTaskResult.none;
		
		for(t=0; t<tasks.Length; t++)
		{
			if(tasks[t] != null)
			{
				ret = tasks[t].GetResult(true);
				
				if(ret == eTaskResult.failed)
				{
					reason = tasks[t].GetReason();
					return eTaskResult.failed;
				}
			}
		}
		
		for(t=0; t<tasks.Length; t++)
		{
			if(tasks[t] != null)
			{
				ret = tasks[t].GetResult(false);
				if(ret == eTaskResult.none && tasks[t].type == eTask.destroyEnemy)
				{
					return eTaskResult.none;
				}			
			}
		}
		
		return eTaskResult.completed;
		
	}
	
	/// <summary>
	/// Saves right after skipping so the skip is stored.
	/// </summary>
	void OnSkipTutorial()
	{
		Debug.Log ("+++ Mission.OnSkipTutorial");
		Tutorial.SkipTutorial();
		Player.Save();
	}
}
