/// <summary>
/// Keeps the game's paid and reward state in static fields: a premium end date, token slots, timed
/// boosters, one daily challenge, a gold bank and a color editor level. Gameplay code reports
/// events through HullDestroyed, EndMission, MakeUpgrade, LearnSkill and BuildStructure, which
/// advance the daily challenge only while it is active for today. Tokens live in an int array where
/// 0 marks an empty slot, and boosters live in a 32-slot array whose expired entries are reused.
/// Per-profile state goes through GetSaveString and LoadFromString, while the premium date is saved
/// separately by GetCommonSaveString and LoadFromCommonString. Resetting or loading starts a random
/// daily challenge when none has been started today.
/// </summary>
public class Premium : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Each slot holds an eToken value as int, or 0 when empty; null until the first AddToken or a
	/// load that has tokens.
	/// </summary>
	public static int[] tokens;
	/// <summary>
	/// Created with 32 slots on first use; a slot counts as free when it is null or its booster has
	/// expired.
	/// </summary>
	public static Booster[] boosters;
	/// <summary>
	/// 0 means no challenge; 1 to 8 select the goal rule in StartDC and the event that advances
	/// progress.
	/// </summary>
	private static int dailyChallengeType;
	private static int dailyChallengeGoal;
	private static int dailyChallengeProgress;
	/// <summary>
	/// Day of year the challenge was started; compared with today to decide whether it is active
	/// and whether a new one may start.
	/// </summary>
	private static int dailyChallengeDay;
	/// <summary>
	/// Number of FinishDC calls; raises the reward of later challenges in StartDC.
	/// </summary>
	private static int finishedDailyChallenges;
	private static int dailyChallengeReward;

	public static int videoRewardRandomBoosterTimeMin = 15;
	public static int rewardWithoutAdsRandomBoosterTimeMin = 30;
	public static int bankRewardFromMission = 15;
	public static int minimumBankValueToPurchaseWithdraw = 400;
	/// <summary>
	/// Evaluated once at type initialization, 400 * 3 / 2 = 600, so a later change to the minimum
	/// does not update it.
	/// </summary>
	public static int bankValueToPurchaseWithdrawReminder = minimumBankValueToPurchaseWithdraw * 3 / 2;
	public static int bankNationsExchangeCommisionPercent = 10;
	public static eToken[] randomTokens = new eToken[] { eToken.healAll, eToken.fixAll, eToken.doubleSilver, eToken.doubleFuel, eToken.doubleGold, eToken.upgrade, eToken.learnSkill, eToken.callBombers, eToken.callFighters, eToken.usePlane1, eToken.usePlane2, eToken.usePlane3, eToken.usePlane4 };
	/// <summary>
	/// -1 never equals a DayOfYear (1 to 366), so a premium mission is available after a reset.
	/// </summary>
	public static int lastPremiumMissionDay = -1;
	/// <summary>
	/// Inclusive last day of premium mode, stored as day, month and year; year 0 means no premium.
	/// </summary>
	public static int premiumDay = 0;
	public static int premiumMonth = 0;
	public static int premiumYear = 0;
	/// <summary>
	/// GetTokenPlane reads entry t + 4 * nation, so each group of four entries belongs to one
	/// nation; the first and last groups are empty strings.
	/// </summary>
	public static string[] planes = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, "Ef__Spitfire_IX", "Es__Tempest", "Eb__Wellington", "Eb__Lancaster", "Rs__Lagg3", "Rs__La_5FN", "Rs__IL2M", "Rb__PE2", "Gs__BF110", "Gs__Me262", "Gs__Do335", "Gb__He111", string.Empty, string.Empty, string.Empty, string.Empty };
	private static int bank = 0;
	private static int colorEditorLevel = 0;

	public static bool IsPremiumMissionAvailable()
	{
		// Once per day of year; FinishedPremiumMission records today.
		return System.DateTime.Now.DayOfYear != lastPremiumMissionDay;
	}
	public static void FinishedPremiumMission()
	{
		lastPremiumMissionDay = System.DateTime.Now.DayOfYear;
	}
	public static bool IsPremiumMode()
	{
		// A paid game is premium regardless of the stored date.
		if (Platform.paidGame) {
			return true;
		}
		System.DateTime now = System.DateTime.Now;
		// Compares year, then month, then day, so premium lasts through the whole end day; with
		// end day 10 of the current month this returns true on the 10th and false on the 11th.
		if (now.Year > premiumYear) {
			return false;
		}
		if (now.Year < premiumYear) {
			return true;
		}
		if (now.Month > premiumMonth) {
			return false;
		}
		if (now.Month < premiumMonth) {
			return true;
		}
		return now.Day <= premiumDay;
	}
	public static void AddPremiumModeDays(int days)
	{
		// A negative count clears premium, since year 0 makes IsPremiumMode return false.
		if (days < 0) {
			premiumYear = 0;
			return;
		}
		UnityEngine.Debug.Log("SetPremium days: " + days);
		System.DateTime date;
		// Active premium is extended from its end date, otherwise the days count from now; premium
		// through the 10th plus 5 days runs through the 15th.
		if (IsPremiumMode()) {
			date = GetPremiumModeEndDate();
		} else {
			date = System.DateTime.Now;
		}
		date = date.AddDays(days);
		premiumDay = date.Day;
		premiumMonth = date.Month;
		premiumYear = date.Year;
		UnityEngine.Debug.Log("SetPremium date: " + date.ToString("d"));
		MissionGenerator.ReGenerateReward();
		MissionGenerator.PrintS();
	}
	public static string GetPremiumModeText()
	{
		if (IsPremiumMode()) {
			return Trl.GetFormat("tPremiumModeOn", GetPremiumModeEndDate().ToString("d"));
		}
		return Trl.Get("tPremiumModeInfoIAP");
	}
	public static System.DateTime GetPremiumModeEndDate()
	{
		// Paid games report an end date one year ahead of now.
		if (Platform.paidGame) {
			return System.DateTime.Now.AddDays(365d);
		}
		try {
			// The constructor throws for an invalid stored date, such as the zeros left by
			// ResetCommonValues, and the catch then falls back to one year ahead.
			return new System.DateTime(premiumYear, premiumMonth, premiumDay);
		} catch (System.Exception e) {
			UnityEngine.Debug.LogError("System.DateTime exception " + e);
			return System.DateTime.Now.AddDays(365d);
		}
	}
	public static string GetPremiumModeLeftTimeText(bool longFormat)
	{
		System.DateTime end = GetPremiumModeEndDate();
		// Counts to the last second of the end day, matching the inclusive day in IsPremiumMode; a
		// past end clamps to 0 minutes.
		end = new System.DateTime(end.Year, end.Month, end.Day, 23, 59, 59);
		int minutes = UnityEngine.Mathf.Max((int)(end - System.DateTime.Now).TotalMinutes, 0);
		return GetTimeLeftText(minutes, longFormat);
	}
	public static string GetTokenPlane(int t)
	{
		// For example t = 1 with nation 2 reads entry 9.
		return planes[t + 4 * Player.GetNation()];
	}
	public static string GetTokenMaterialPath(int t)
	{
		string suffix = string.Empty;
		// Tokens above 40 use a per-nation resource, so token 43 loads "TOKENS/Token_43_" followed
		// by the nation ID.
		if (t > 40) {
			suffix = "_" + Player.GetNationID();
		}
		return "TOKENS/Token_" + t + suffix;
	}
	public static UnityEngine.Material GetTokenMaterial(int t)
	{
		return UnityEngine.Resources.Load(GetTokenMaterialPath(t)) as UnityEngine.Material;
	}
	public static eToken GetRandomTokenType()
	{
		// Healing and repair tokens are forced when more than two pilots are wounded or more than
		// two planes damaged and none is held.
		if (Nurse.GetWoundedPilotsCount() > 2 && !HasToken(eToken.healAll)) {
			return eToken.healAll;
		}
		if (Mechanic.GetDamagedPlanesCount() > 2 && !HasToken(eToken.fixAll)) {
			return eToken.fixAll;
		}
		// Up to two rerolls while the pick is already held more than once.
		eToken token = randomTokens[UnityEngine.Random.Range(0, randomTokens.Length)];
		if (GetTokenCount(token) > 1) {
			token = randomTokens[UnityEngine.Random.Range(0, randomTokens.Length)];
		}
		if (GetTokenCount(token) > 1) {
			token = randomTokens[UnityEngine.Random.Range(0, randomTokens.Length)];
		}
		// Currency-doubling picks are swapped when the player already has plenty of that currency
		// or already holds one; the swaps run in this order and a replacement is only rechecked by
		// the final count test.
		if (token == eToken.doubleGold && Player.GetGold() > 50) {
			token = eToken.fixAll;
		}
		if (token == eToken.doubleGold && HasToken(eToken.doubleGold)) {
			token = eToken.usePlane1;
		}
		if (token == eToken.doubleSilver && Player.GetSilver() > 500) {
			token = eToken.callBombers;
		}
		if (token == eToken.doubleFuel && Player.GetFuel() > 1500) {
			token = eToken.callFighters;
		}
		if (token == eToken.doubleSilver && HasToken(eToken.doubleSilver)) {
			token = eToken.upgrade;
		}
		if (token == eToken.doubleFuel && HasToken(eToken.doubleFuel)) {
			token = eToken.fixAll;
		}
		// eToken.num stands for no token, and AddToken ignores it.
		if (GetTokenCount(token) > 1) {
			return eToken.num;
		}
		return token;
	}
	public static string GetTokenName(int t)
	{
		return GetTokenName(t, true);
	}
	public static string GetTokenName(int t, bool addActive)
	{
		string suffix = string.Empty;
		string active = string.Empty;
		// Only tokens above 40 are nation-specific and can carry the active marker.
		if (t > 40) {
			suffix = "_" + Player.GetNationID();
			if (addActive && IsUsed(t)) {
				active = "  -  " + Trl.Get("tTokenActive");
			}
		}
		return Trl.Get("tToken_" + t + suffix) + active;
	}
	public static bool IsUsed(int t)
	{
		// Tokens 41 to 46 correspond to the mission flags for bombers, fighters and planes 1 to 4.
		return (MissionGenerator.usePlane1 && t == 43)
			|| (MissionGenerator.usePlane2 && t == 44)
			|| (MissionGenerator.usePlane3 && t == 45)
			|| (MissionGenerator.usePlane4 && t == 46)
			|| (MissionGenerator.bombersAssist && t == 41)
			|| (MissionGenerator.fightersAssist && t == 42);
	}
	public static string GetTokenDescription(int t)
	{
		string suffix = string.Empty;
		if (t > 40) {
			suffix = "_" + Player.GetNationID();
		}
		return Trl.Get("tToken_" + t + suffix + "_D");
	}
	public static int GetAllTokensCount()
	{
		if (tokens == null) {
			return 0;
		}
		int count = 0;
		// Counts occupied slots, so two copies of one type count twice.
		for (int i = 0; i < tokens.Length; i++) {
			if (tokens[i] > 0) {
				count++;
			}
		}
		return count;
	}
	public static bool HasToken(eToken type)
	{
		if (tokens == null) {
			return false;
		}
		for (int i = 0; i < tokens.Length; i++) {
			if (tokens[i] == (int)type) {
				return true;
			}
		}
		return false;
	}
	public static int GetTokenCount(eToken type)
	{
		if (tokens == null) {
			return 0;
		}
		int count = 0;
		for (int i = 0; i < tokens.Length; i++) {
			if (tokens[i] == (int)type) {
				count++;
			}
		}
		return count;
	}
	private static void InitTokens()
	{
		// 1024 slots; the loop repeats the zero a new int array already has.
		tokens = new int[1024];
		for (int i = 0; i < tokens.Length; i++) {
			tokens[i] = 0;
		}
	}
	public static void AddToken(eToken type)
	{
		// The "no token" result of GetRandomTokenType is never stored.
		if (type == eToken.num) {
			return;
		}
		if (tokens == null) {
			InitTokens();
		}
		// Fills the first empty slot; when all 1024 are taken the token is dropped.
		for (int i = 0; i < tokens.Length; i++) {
			if (tokens[i] == 0) {
				tokens[i] = (int)type;
				return;
			}
		}
	}
	public static bool RemoveToken(eToken type)
	{
		if (tokens == null) {
			return false;
		}
		// Clears only the first match, so one call removes one copy.
		for (int i = 0; i < tokens.Length; i++) {
			if (tokens[i] == (int)type) {
				tokens[i] = 0;
				return true;
			}
		}
		return false;
	}
	public static int GetBoostersCount()
	{
		if (boosters == null) {
			return 0;
		}
		int count = 0;
		foreach (Booster booster in boosters) {
			if (booster != null && !booster.Expired()) {
				count++;
			}
		}
		return count;
	}
	public static UnityEngine.Material GetBoosterMaterial(int t)
	{
		return UnityEngine.Resources.Load("TOKENS/Booster_" + t) as UnityEngine.Material;
	}
	public static string GetBoosterName(int i)
	{
		return Trl.Get("tBooster_" + i);
	}
	public static string GetBoosterDescription(int i, bool addTime)
	{
		string time = string.Empty;
		if (addTime && HasBooster(i)) {
			time = "\n" + Trl.Get("tRemainingTime") + ": " + GetBoosterTimeText((eBooster)i, true);
		}
		return Trl.Get("tBooster_" + i + "_D") + time;
	}
	public static string GetBoosterTimeText(eBooster i, bool longFormat)
	{
		Booster booster = GetBooster(i);
		if (booster != null) {
			return GetTimeLeftText(booster.TimeToEnd(), longFormat);
		}
		return string.Empty;
	}
	public static string GetTimeLeftText(int totalMinutes, bool longFormat)
	{
		int days = totalMinutes / 60 / 24;
		// With the short format and more than one day, an hour is added before recomputing; 4290
		// minutes (2 d 23 h 30 m) become 4350 and show as 3 days.
		if (!longFormat && days > 1) {
			totalMinutes += 60;
		}
		// Long format example: 1500 minutes give 1 day, 1 hour, 0 minutes and the day_hour_min
		// key.
		days = totalMinutes / 60 / 24;
		int minutes = totalMinutes % 60;
		int hours = totalMinutes / 60 % 24;
		string format;
		if (days > 1) {
			format = longFormat ? "tTimeLeftFormat_days_hour_min" : "tTimeLeftFormat_days";
		} else if (days > 0) {
			format = longFormat ? "tTimeLeftFormat_day_hour_min" : "tTimeLeftFormat_day_hour";
		} else if (hours > 0) {
			format = "tTimeLeftFormat_hour_minute";
		} else {
			format = "tTimeLeftFormat_minute";
		}
		// All three values are passed; each format key picks which it shows.
		return Trl.GetFormat(format, days.ToString(), hours.ToString(), minutes.ToString());
	}
	public static eBooster GetRandomBoosterType()
	{
		if (Nurse.GetWoundedPilotsCount() > 2 && GetBooster(eBooster.surgeon) == null) {
			return eBooster.surgeon;
		}
		if (Mechanic.GetDamagedPlanesCount() > 2 && GetBooster(eBooster.mechanic) == null) {
			return eBooster.mechanic;
		}
		// Range(1, 8) yields 1 to 7; the loop rerolls only while the pick is already active, at
		// most four times.
		eBooster type = (eBooster)UnityEngine.Random.Range(1, 8);
		int tries = 0;
		while (GetBooster(type) != null && tries++ < 4) {
			type = (eBooster)UnityEngine.Random.Range(1, 8);
		}
		// The merchant booster is withheld until the tutorial is finished; num means no booster.
		if (type == eBooster.merchant && !Tutorial.IsFinished()) {
			return eBooster.num;
		}
		if (GetBooster(type) != null) {
			return eBooster.num;
		}
		return type;
	}
	public static Booster GetBooster(eBooster type)
	{
		if (boosters == null) {
			return null;
		}
		foreach (Booster booster in boosters) {
			// Expired entries are skipped, so an expired booster counts as absent.
			if (booster != null && !booster.Expired() && booster.type == type) {
				return booster;
			}
		}
		return null;
	}
	public static bool HasBooster(int t)
	{
		return GetBooster((eBooster)t) != null;
	}
	public static bool HasBooster(eBooster t)
	{
		return GetBooster(t) != null;
	}
	public static Booster AddBooster(eBooster type, int timeMin)
	{
		// An active booster of the same type is extended instead of duplicated.
		Booster existing = GetBooster(type);
		if (existing != null) {
			existing.time += timeMin;
			return existing;
		}
		Booster booster = new Booster();
		booster.type = type;
		booster.time = timeMin;
		// Start time is recorded as minute, hour and day of month.
		booster.startMin = System.DateTime.Now.Minute;
		booster.startHour = System.DateTime.Now.Hour;
		booster.startDay = System.DateTime.Now.Day;
		AddBooster(booster);
		return booster;
	}
	public static void AddBooster(Booster newB)
	{
		UnityEngine.Debug.Log("Addbooster " + newB.type);
		if (boosters == null) {
			boosters = new Booster[32];
		}
		for (int i = 0; i < boosters.Length; i++) {
			// Reuses the first null or expired slot; when all 32 hold active boosters the new one
			// is dropped.
			if (boosters[i] == null || boosters[i].Expired()) {
				boosters[i] = newB;
				return;
			}
		}
	}
	public static bool IsActiveDC()
	{
		// Active only on the day of year it started, until FinishDC or CloseDC clears the type.
		return dailyChallengeType != 0 && dailyChallengeDay == System.DateTime.Now.DayOfYear;
	}
	public static bool IsFinishedDC()
	{
		if (dailyChallengeType != 0 && dailyChallengeDay == System.DateTime.Now.DayOfYear) {
			return dailyChallengeProgress >= dailyChallengeGoal;
		}
		return false;
	}
	public static void FinishDC()
	{
		// Clearing the type ends it, while CanStartNewDC still blocks another until the day
		// changes.
		dailyChallengeType = 0;
		finishedDailyChallenges++;
	}
	public static float GetDCProgress()
	{
		return dailyChallengeProgress * 1f / dailyChallengeGoal;
	}
	public static int GetDCReward()
	{
		return dailyChallengeReward;
	}
	public static string GetDCText()
	{
		// Time left until midnight; at hour 23 only minutes are shown.
		int hoursLeft = 23 - System.DateTime.Now.Hour;
		int minutesLeft = 59 - System.DateTime.Now.Minute;
		string text = Trl.GetFormat("tDC_" + dailyChallengeType, dailyChallengeGoal.ToString());
		text = text + "\n" + Trl.GetFormat("tDailyChallengeProgress", dailyChallengeProgress.ToString(), dailyChallengeGoal.ToString());
		text = text + "\n" + Trl.GetFormat(hoursLeft <= 0 ? "tDailyChallengeTime_minute" : "tDailyChallengeTime_hour_minute", hoursLeft.ToString(), minutesLeft.ToString());
		return text;
	}
	public static void DevTestResetDailyChallange()
	{
		dailyChallengeType = 0;
		dailyChallengeGoal = 0;
		dailyChallengeProgress = 0;
		dailyChallengeDay = 0;
		dailyChallengeReward = 0;
	}
	public static void CloseDC()
	{
		// Ends the challenge without counting it as finished.
		dailyChallengeType = 0;
	}
	public static bool CanStartNewDC()
	{
		// One challenge per day of year, finished or not.
		return dailyChallengeDay != System.DateTime.Now.DayOfYear;
	}
	public static void StartRandomDC()
	{
		// Range(1, 9) yields 1 to 8; types 8, 7 and 6 fall back to 4 or 5 when structures exceed
		// 10, skills exceed 15, or fewer than 8 upgrades are possible.
		int dcType = UnityEngine.Random.Range(1, 9);
		if (dcType == 8 && Player.GetAllStructuresCount() > 10) {
			dcType = 4;
		}
		if (dcType == 7 && Player.GetAllSkillsCount() > 15) {
			dcType = 5;
		}
		if (dcType == 6 && Player.GetPossibleToDoPlanesUpgradesCount() < 8) {
			dcType = 4;
		}
		StartDC(dcType);
	}
	public static void StartDC(int dcType)
	{
		dailyChallengeDay = System.DateTime.Now.DayOfYear;
		dailyChallengeProgress = 0;
		dailyChallengeType = dcType;
		// Starts at 15, grows by 2 per finished challenge and is capped by a random 30 to 39; 5
		// finished give min(25, 30..39) = 25.
		dailyChallengeReward = UnityEngine.Mathf.Min(15 + finishedDailyChallenges * 2, UnityEngine.Random.Range(30, 40));
		switch (dailyChallengeType) {
		case 1:
			// Upper bounds are exclusive: type 1 gets 5, 10 or 15 and type 4 gets 80 to 140 in
			// steps of 10.
			dailyChallengeGoal = UnityEngine.Random.Range(1, 4) * 5;
			break;
		case 2:
			dailyChallengeGoal = UnityEngine.Random.Range(5, 8);
			break;
		case 3:
			dailyChallengeGoal = UnityEngine.Random.Range(3, 6) * 5;
			break;
		case 4:
			dailyChallengeGoal = UnityEngine.Random.Range(8, 15) * 10;
			break;
		case 5:
			dailyChallengeGoal = UnityEngine.Random.Range(4, 8) * 10;
			break;
		case 6:
			dailyChallengeGoal = UnityEngine.Random.Range(4, 8);
			break;
		case 7:
			dailyChallengeGoal = UnityEngine.Random.Range(3, 6);
			break;
		case 8:
			dailyChallengeGoal = 4;
			break;
		}
	}
	private static void IncreaseProgress()
	{
		dailyChallengeProgress++;
	}
	public static void HullDestroyed(Hull h)
	{
		if (!IsActiveDC()) {
			return;
		}
		// Types 3, 4 and 5 count destroyed ships, triangle-radar planes and diamond-radar planes.
		switch (dailyChallengeType) {
		case 3:
			if (h.type == eHull.ship) {
				IncreaseProgress();
			}
			break;
		case 4:
			if (h.type == eHull.plane && h.radarType == eRadarType.triangle) {
				IncreaseProgress();
			}
			break;
		case 5:
			if (h.type == eHull.plane && h.radarType == eRadarType.diamond) {
				IncreaseProgress();
			}
			break;
		}
	}
	public static void EndMission(bool solo)
	{
		// Pays into the bank on every mission end, even without an active challenge.
		AddGoldToBank(bankRewardFromMission);
		if (!IsActiveDC()) {
			return;
		}
		// Type 1 counts each mission, type 2 only solo ones.
		switch (dailyChallengeType) {
		case 1:
			IncreaseProgress();
			break;
		case 2:
			if (solo) {
				IncreaseProgress();
			}
			break;
		}
	}
	public static void MakeUpgrade()
	{
		if (!IsActiveDC()) {
			return;
		}
		if (dailyChallengeType == 6) {
			IncreaseProgress();
		}
	}
	public static void LearnSkill()
	{
		if (!IsActiveDC()) {
			return;
		}
		if (dailyChallengeType == 7) {
			IncreaseProgress();
		}
	}
	public static void BuildStructure()
	{
		if (!IsActiveDC()) {
			return;
		}
		if (dailyChallengeType == 8) {
			IncreaseProgress();
		}
	}
	public static int GetBankValue()
	{
		return bank;
	}
	public static void AddGoldToBank(int addVal)
	{
		// Clamped so a negative addition never takes the bank below zero.
		bank = UnityEngine.Mathf.Max(bank + addVal, 0);
	}
	public static void WithdrawGoldFromTheBank()
	{
		Player.AddGold(bank);
		bank = 0;
	}
	public static void SetColorEditorLevel(int l)
	{
		colorEditorLevel = l;
	}
	public static int GetColorEditorLevel()
	{
		// Paid games get level 2.
		if (Platform.paidGame) {
			return 2;
		}
		return colorEditorLevel;
	}
	public static void ResetValues()
	{
		// Clears per-profile state; the premium date is left to ResetCommonValues.
		lastPremiumMissionDay = -1;
		boosters = null;
		colorEditorLevel = 0;
		dailyChallengeType = 0;
		dailyChallengeGoal = 0;
		dailyChallengeProgress = 0;
		dailyChallengeDay = 0;
		dailyChallengeReward = 0;
		finishedDailyChallenges = 0;
		tokens = null;
		bank = 0;
		// With the day reset to 0, no DayOfYear matches, so a new random challenge starts here.
		if (!IsActiveDC() && CanStartNewDC()) {
			StartRandomDC();
		}
	}
	public static void ResetCommonValues()
	{
		premiumDay = 0;
		premiumMonth = 0;
		premiumYear = 0;
	}
	public static string GetSaveString()
	{
		// Layout: day|B|count|booster fields|DC|six challenge values|T|count|token
		// values|CE|level|BK|bank|, each value followed by '|'.
		string result = lastPremiumMissionDay + "|";
		// Only non-expired boosters are counted and written, so the count matches the entries.
		result += "B|" + GetBoostersCount() + "|";
		if (boosters != null) {
			foreach (Booster booster in boosters) {
				if (booster != null && !booster.Expired()) {
					result += booster.GetSaveString();
				}
			}
		}
		result += "DC|" + dailyChallengeType + "|" + dailyChallengeGoal + "|" + dailyChallengeProgress + "|" + dailyChallengeDay + "|" + finishedDailyChallenges + "|" + dailyChallengeReward + "|";
		// Only non-zero slots are written, matching GetAllTokensCount.
		result += "T|" + GetAllTokensCount() + "|";
		if (tokens != null) {
			for (int i = 0; i < tokens.Length; i++) {
				if (tokens[i] != 0) {
					result += tokens[i] + "|";
				}
			}
		}
		result += "CE|" + colorEditorLevel + "|";
		result += "BK|" + bank + "|";
		return result;
	}
	public static void LoadFromString(string s)
	{
		string[] parts = s.Split('|');
		lastPremiumMissionDay = int.Parse(parts[0]);
		boosters = null;
		// Fewer than four fields leaves all other state unchanged apart from the cleared boosters.
		if (parts.Length < 4) {
			return;
		}
		int count = int.Parse(parts[2]);
		int index = 3;
		// First pass walks count * 5 fields, the width assumed per booster, and stops at a DC
		// marker found too early; boosters load only if the block is complete, e.g. count 2 spans
		// fields 3 to 12 with DC at 13.
		if (count > 0) {
			bool broken = false;
			for (int i = 0; i < count * 5; i++) {
				if (index >= parts.Length) {
					UnityEngine.Debug.LogError("Broken boosters save");
					return;
				}
				if (parts[index] == "DC") {
					broken = true;
					UnityEngine.Debug.LogError("Broken boosters save");
					break;
				}
				index++;
			}
			if (!broken) {
				index = 3;
				for (int i = 0; i < count; i++) {
					Booster booster = new Booster();
					booster.Load(parts, index);
					AddBooster(booster);
					index += 5;
				}
			}
		}
		// Skips the DC marker, where index lands in both the broken and the complete case.
		index++;
		dailyChallengeType = int.Parse(parts[index++]);
		dailyChallengeGoal = int.Parse(parts[index++]);
		dailyChallengeProgress = int.Parse(parts[index++]);
		dailyChallengeDay = int.Parse(parts[index++]);
		finishedDailyChallenges = int.Parse(parts[index++]);
		dailyChallengeReward = int.Parse(parts[index++]);
		// Skips the T marker.
		index++;
		count = int.Parse(parts[index++]);
		if (count > 0) {
			InitTokens();
			// Stops before the last field, the empty string after the final '|'.
			for (int i = 0; i < count && index < parts.Length - 1; i++) {
				AddToken((eToken)int.Parse(parts[index++]));
			}
		}
		// Skips the CE marker, and the later skip passes BK.
		index++;
		colorEditorLevel = int.Parse(parts[index++]);
		index++;
		bank = int.Parse(parts[index++]);
		// A challenge from another day is replaced by a new random one.
		if (!IsActiveDC() && CanStartNewDC()) {
			StartRandomDC();
		}
	}
	public static string GetCommonSaveString()
	{
		// Fields: marker, day, month, year.
		return "PD|" + premiumDay + "|" + premiumMonth + "|" + premiumYear + "|";
	}
	public static void LoadFromCommonString(string s)
	{
		// Zeros first, so a short string leaves premium off.
		ResetCommonValues();
		string[] parts = s.Split('|');
		if (parts.Length < 4) {
			return;
		}
		// Index 0 is the PD marker.
		int index = 1;
		premiumDay = int.Parse(parts[index++]);
		premiumMonth = int.Parse(parts[index++]);
		premiumYear = int.Parse(parts[index++]);
	}
}
