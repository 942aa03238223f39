using UnityEngine;
using Rewired;
using UnityEngine.SocialPlatforms;

#region Enums
#region Plane Steering enums
public enum eShowAdsMode {
    // Не показывать, если старая версия
    dontShowOldVersion,
    show,
    notShow
}
#endregion
#region Plane & Vehicles & Baloons
public enum eDailyChallenge {
    none,
    finishMissions,
    finishSoloMissions,
    destroyEnemyShips,
    destroyFighters,
    destroyBombers,
    makeUpgrades,
    learnSkills,
    buildStructures,
    num
}

public enum eCondition {
	england,
	europe,
	tropical,
	winter,
	desert,
	num
}

public enum ePilotState {
	ready,
	inPlane,
	wounded,
	num
}

public enum eHull {
	vehicle,
	plane,
	ship,
	baloon,
	bridge,
	building
}

public enum eRVstate {
	stop,
	moveForward,
	moveBack
}

public enum ePaintType {
	colorP1,
	colorP2
}

public enum eColorSetup {
    colorA1,
    colorA2,
    /// <summary>
    /// Holds index 3; removing it would renumber colorB1 and every member after it.
    /// </summary>
    colorA3_unused,
    colorB1,
    colorB2,
    colorsB3,
    shapeA,
    shapeB,
    decal1,
    decal2_tail,
    decal3_hull,
    decal4_front,
    decal5_left,
    decal6_right
}

public enum eWeather {
	morning,
	morningCloudy,
	noon,
	noonCloudy,
	midRain = noon,			// Mission: weathers below midRain (morning) start heading -50
	storm = noonCloudy,		// Mission: weathers above storm (sunset) start heading 50
	/// <summary>
	/// An alias does not advance the count: sunSet follows storm (3) and is 4.
	/// </summary>
	sunSet,
	sunSetCloudy,
	num
}

public enum eMissile {
    gun_double_wide,
    gun_single,
    bombMed,
    rocket,
	torpedo,
    gun_double_close,
    tank,
    cannon20mm_double_close,
    cannon20mm_quadruple,
    cannon20mm_double,
	gun_double_med,
	gun_quadruple,
	bombSmall,
	invisibleBomb,
    bombBig,
    bombHuge,
    cannon37mm_double,
    cannon20mm_single,
    gun_6_boufighter,
    gun_double_wide2,
    gun_4_close,
    gun_4_2x2,
	num
}

public enum eAI {
	none,
	fighter,
	bomber,
	diveBomber,
	torpedoBomber,
	rocketBomber
}

public enum eBridgeType {
	steelRoad,
	steelTrain,
	num
}

public enum eFormation {
	lineRight,
	lineFollow,
	v,
	square
}

public enum eNation {
	us,
	en,
	rus,
	ger,
	jap,
	num,
	/// <summary>
	/// Value 6, after num (5), so ranges sized by num leave it out.
	/// </summary>
	ita		// enemy only (not playable)
}

public enum eParty {
	none,
	friend,
	enemy,
	all
}

public enum ePlaneState {
	stayInBase,
	fly,
	damaged
}

public enum eRadarType {
	none,
	triangle,
	diamond,
	round,
	II
}

public enum eqType {
	/// <summary>
	/// Each group is numbered from its marker plus one: fighter 1, baloon 21, tank 31, train 51,
	/// boat 71, bridge 101; num is 111.
	/// </summary>
	_____PLANES__,
	fighter,
	hBomber = 4,
	tBomber,
	fighter_Grounded = 8,
	bomber_Grounded,
	_____BALOONS__ = 20,
	baloon,
	_____VEHICLES__ = 30,
	tank,
	static_aa,
	vehicle_aa,
	truck,
	convoyAmmo,
	convoyFuel,
	convoyTanks,
	_____TRAINS__ = 50,
	train,
	trainFuel,
	trainAmmo,
	trainTanks,
	_____SHIPS__ = 70,
	boat,
	cutter,
	destroyer,
	cruiser,
	carrier,
	ship,
	_____STRUCTURES__ = 100,
	bridge,
	refinery,
	storage,
	fuelTank,
	factory,
	airfield,
	townAA,
	headquaters,
	coalMine,
	ourBase,
	num
}
#endregion

#region Effects & Sound
public enum eFX {
	none,
	/// <summary>
	/// Alias of none; both are 0.
	/// </summary>
	NULL = none,
	planeExplosion,
	planeGroundExplosion,
	bulletExplosion,
	flakExplosion,
	rocketExpl,
	bomberExplosion,
	gunGroundExplosion7,
	bulletExplosion_double,
	rocketGroundExplosion,
	fireTruckExplosion,
	vechicleExplosion,
	AAExplosion,
	smoke_White = 20,
	smoke_Black,
	smoke_BlackFire,
	smoke_BlackFireBomber1,
	smoke_BlackFireBomber2,
	buildingExplosionSmall = 30,
	buildingExplosionMed,
	buildingExplosionBig,
	waterSmallExplosion = 40,
	waterBigExplosion,
	waterSmallExplosion_double,
	/// <summary>
	/// Value 43, since the effects are grouped by tens; it is not the number of effects.
	/// </summary>
	num
}

public enum eSoundFX {
	none,
	airplane_explosion,
	airplane_explosion_ground,
	gun_hit,
	bomb_spawn,
	rocket_launch,
	cannon20mm,
	waterBigExplosion,
	waterSmallExplosion
}

public enum eMusic {
	menu,
	inbase,
	battle
}
#endregion

#region Terrain
public enum eSpawnArea {
	ground,
	road,
	water,
	waterEnemy,
	num
}

public enum eTerrainH {
	lakes,
	plain,
	plainLake1,
	plainLake2,
	hills,
	hillsLake1,
	hillsLake2,
	hillsLakes,
	mountains,
	mountainsLake1,
	mountainsLake2,
	num
}

public enum eTerrainType {
	land,
	river,
	delta,
	seashore,
	strait,
	island,
	islands,
	sea,
	canal,
	num
}
#endregion

#region Navigation
public enum eBuilding {
	hangar,			// Hangar is a building, where we choose the plane 
	workshop,		// Workshop is a building, where we can upgrade our plane 
	barracks,		// Barracks is a building, where pilots ready for intense combat hang out 
	fuelTank,		// Refuelling is done in fuel tanks 
	baloon,			// Rise the observation Baloon to see the current front line 
	aa,				// AA position
	num
}
#endregion

#region Missoin

public enum eObjective {
	none,
	protect,
	escort
}

public enum eTaskResult {
	none,
	completed,
	failed
}

public enum eTask {
	ignoreEnemy,
	destroyEnemy,
	protectFriend,
	ignoreFriend
}

public enum eAchievementType {
    none,
    destroyPlanes,
    destroyFighters,
    destroyBombers,
    destroyVechicles,
    destroyShips,
    destroyStructures,
    finishMissions,
    finishSoloMissions,
    skills,
    planes,
    baloons,
    AA,
    num
}

public enum eRadio {
	none,
	____PLANE_COMMANDS____,
	startBombingRun,
	bombsAway,
	bomberMoveAway,
	autoFlyingHome,
	flyingHome,
	enemyPlaneAcquired,
	targetAcquired,
	flyingReload,
	/// <summary>
	/// Groups start at fixed values: readyForOrders is 90, planeUpgraded 903 and num 909.
	/// </summary>
	missionFailedDestroyed = 89,
	readyForOrders,
	letsDoIt,
	roger,
	____ENEMY_APPROACHING_____ = 100,
	enemyFightersApproaching,
	enemyBombersApproaching,
	____DESTRUCTION_____ = 200,
	bridgeDestroyed,
	buildingDestroyed,
	fuelTankDestroyed,
	storageBuildingDestroyed,
	HQDestroyed,
	hangarDestroyed = 230,
	towerDestroyed,
	mineShaftDestroyed,
	tentDestroyed,
	targetDestroyed,
	bunkerDestroyed,
	____VECHICLES_____ = 300,
	wagonDestroyed,
	locomotiveDestroyed,
	cisternDestroyed,
	truckDestroyed,
	escortDestroyed,
	tankDestroyed,
	flakDestroyed,
	fighterDestroyed = 350,
	bomberDestroyed,
	baloonDestroyed,
	boatDestroyed = 370,
	cutterDestroyed,
	destroyerDestroyed,
	cruiserDestroyed,
	carrierDestroyed,
	shipDestroyed,
	planeDestroyed,
	tanksConvoyDestroyed,
	____MISSIN_START_____ = 700,
	orders_intro,
	orders_intro_solo,
	orders_outro,
	pilotCopy,
	pilotCopySolo,
	____OBJECTIVES_____ = 800,
	objectiveFulfilled,
	missionCompleteProtect = 830,
	missionCompleteAttack,
	missionFailedProtect,
	missionFailedBaseDestroyed,
	mission_failed,
	friendlyPlaneAttacked = 850,
	playerAttacked,
	protectTargetAttacked,
	protectTargetNearFail,
	torpedoDropped,
	bombDropped,
	rocketDropped,
	_____BASE_______ = 900,
	planePurchased,
	planeRepaired,
	planeUpgraded,
	bombsLoaded,
	pilotRecruited,
	pilotAssignedToPlane,
	pilotTrained,
	constructionCompleted,
	num
}

public enum eTutorial {
	activateSteering,
	turnThePlane,
	approachEnemyFighters,
	lockFighter,
	shootFighter,
	lockSecondFighter,
	shootSecondFighter,
	destroyAllFighters,
	firstBase = 10,
	closeMsgBoxBA,
	closeMsgBoxBB,
	startMission2,
	activateSteering2 = 19,
	approachBombTarget,
	switchToBombs,
	dropBomb,
	bombingDone,
	secondBase = 30,
	openHangar,
	closeText,
	setupPlane,
	startMission3,
	activateSteering3 = 39,
	switchToOtherPlane,
	_unused_switchBackToFirstPlane,
	ordersInfo,
	destroyTargets,
	thirdBase = 50,
	manageResources,
	raiseStructures,
	learnSkills,
	trainPilots,
	/// <summary>
	/// Value 55, the step at which UpgradeBuyWindow.Click covers a silver shortfall.
	/// </summary>
	upgradePlanes,
	buyPlanes,
	recruitPilots,
	lastBase,
	tmpResourcesStep,
	tmpRaiseStructures,
	startMission4 = 62,
	startMission5,
	learnSkillsDone,
	trainPilotsDone,
	upgradePlanesDone,
	// Steps of this version's Tutorial.cs, on the numbers of the steps above that they stand for.
	// SetNextStep/SetPrevStep move by 1, so each chain below is consecutive.
	startMission1 = -1,			// -> activateSteering
	tiltMe = 1,					// mission 1: activateSteering -> tiltMe -> attackFirst -> attackSecond <-> attackSecondDone1 -> attackThird <-> attackThirdDone1 -> destroyAllFighters
	attackFirst = 2,
	attackSecond = 3,
	attackSecondDone1 = 4,
	attackThird = 5,
	attackThirdDone1 = 6,
	activateSteering5 = 8,		// (reached only by goto in Tutorial.TutorialMission)
	missionIsWon_02 = 10,		// base 1 (firstBase): missionIsWon_02 -> messageBox1 -> messageBox1Done -> startMission2
	messageBox1 = 11,
	messageBox1Done = 12,
	tiltMe2 = 20,				// mission 2: activateSteering2 -> tiltMe2 -> activateSteering4 -> bombing <-> bombingDone
	activateSteering4 = 21,
	bombing = 22,
	releaseBombAbove = 23,		// = bombingDone
	missionIsWon_03 = 30,		// base 2 (secondBase): missionIsWon_03 -> askRepair -> messageBox2 -> messageBox2Done <-> messageBox2DoneDone (= startMission3)
	askRepair = 31,
	messageBox2 = 32,
	messageBox2Done = 33,
	messageBox2DoneDone = 34,
	startMission3Done = 35,
	fighterButton = 30,			// Tutorial.ShowPilots: pilots are shown from the second base on
	dodgeAtWill = 40,			// mission 3: activateSteering3 -> dodgeAtWill -> passTwoFightersDone1 -(plane switched, +2)-> dodgeCapturePoint -> launchAirAttack5
	passTwoFightersDone1 = 41,
	dodgeCapturePoint = 43,
	launchAirAttack5 = 44,
	askFunds = 50,				// base 3 (thirdBase): askFunds -> askFundsDone -> tmpResourcesStep -> raiseStructures -> tmpRaiseStructures -> learnSkills -> learnSkillsDone -> startMission4
	askFundsDone = 51,
	pilotSkills2 = 54,			// = trainPilots (TrainButton: training paid for when silver is short)
	buyPlanesDone = 57,			// base 5: buyPlanesLabel -> buyPlanes -> buyPlanesDone (waits for a recruited pilot)
	switchPlaneTab = 61,		// base 3 restarts below it, continues at startMission4 above it
	buyPlanesLabel = 63,		// = startMission5: base 4 restarts below it; base 5 starts buyPlanes from it
	startMission4Done = 67,
	startMission5Done = 68,
	selectF40 = 69,				// Tutorial.ShowPlanesShop: steps (set by the scenes) that show only the first two shop planes
	tapBuyF40 = 70,
	tutorialFinished = 100,		// = endTutorialBase
	/// <summary>
	/// Same value (60) as tmpRaiseStructures.
	/// </summary>
	endTutorialMission = 60,
	endTutorialBase = 100,
	/// <summary>
	/// Value 101, one past endTutorialBase.
	/// </summary>
	num
}

#endregion

#region Skills && Upgrades 
public enum ePilotSkill {
    fighterPilot,
    bomberPilot,
    gunner,
    bombardier,
    num
}

public enum eSkills {
	baseCosts,
    repairCosts,
    raiseStructureCosts,
    trainingCosts,
    missionGold,
    missionSilver,
    missionExp,
    missionFuel,
    silverPrice,
    fuelPrice,
    goldPrice,
    num
}

/// <summary>
/// Values are passed as int ids to PlayerPlane and form the text keys tUpgrade_N and tUpgradeD_N,
/// so reordering remaps both.
/// </summary>
public enum eUpgrade {
    enginePower,
    engineCooling,
    handling,
    armor,
    cannonAmmp20mm,
    cannonCooling,
    num
}
#endregion

#region Booster & Reward & Token
public enum eCash {
    gold,
    silver,
    fuel,
    exp,
    num
}

public enum eBooster {
    none, 
    merchant,     // Means, game gives you 50% more silver and fuel
    mechanic,     // Means, game gives you 50% more exp
    surgeon,      // Means, upgrades cost 50% less
    coach,        // Means, training cost 50% less
    builder,      // Means, repair costs 50% less
    officer,      // Means, structures raise cost 50% less
    econom,       // Means, skills now cost 2 times less
    skillDiscount = econom,
    /// <summary>
    /// num is 8, one past the alias skillDiscount (7); SpecialOffer lies after it at 9.
    /// </summary>
    num,
    SpecialOffer  // Means, planes cost 50% less (no booster grants it yet)
}

public enum eRewardType {
    selectDefault,
    randomBooster,  // Means, randomly chosen one of the boosters above
    randomToken,    // Means, randomly chosen one of the tokens below
    randomGold
}

public enum eToken {
    none,
    healAll,        // Means, plane is repaired 100% (no silver paid)
    fixAll,         // Means, all available upgrades are built (no silver paid)
    doubleSilver,   // Means, the game gives you 2 times more silver
    doubleFuel,     // Means, the game gives you 2 times more fuel
    doubleGold,     // Means, the game gives you 2 times more gold
    _currencyTokens = 20,//spacer
    /// <summary>
    /// Value 21, one past the spacer, and the token UpgradeBuyWindow checks and spends.
    /// </summary>
    upgrade,        // Means, token used to upgrade one of the weapon available
    learnSkill,     // Means, token used to immidiately learn one of the skills available (pilot or base skill)
    _missionTokens = 40, //spacer
    callBombers,
    callFighters,
    usePlane1,
    usePlane2,
    usePlane3,
    usePlane4,
    /// <summary>
    /// callBombers is 41 through usePlane4 at 46, so num is 47.
    /// </summary>
    num
}
#endregion
#endregion

public enum WWWReplyResult {
	Unknown,
	OK
};

public enum ServerWWWErrorCode {
	CloudSaveNotInitialized,
	CloudSaveNotLoggedIn,
	ErrorConnectingServer
}

#region Settings
// Checkboxes of the settings screens (values are serialized in scenes: append only)
public enum eCheck {
	aircraftSimulatorMode,
	autoShootWhenAiming,
	highSensitivityModeOnPC,
	invertPitch,
	citizensMutePCDead,
	dangerMode,
	forceNationVoiceActingMode,
	showRadioSubtitles,
	invertJoystick,
	mui_joystick,
	resolution,
	showFriendlyIcons,
	switchInterfaceSides,
	TouchControls,
	TouchLeft,
	VibrationFeedback,
	num
}

// Sliders of the settings screens, 0..1
public enum eSlider {
	masterVolume,
	audio_register_2,
	voiceVolume,
	sound,
	soundFX,
	touchSensitivity,
	joystickScale,
	menucamera,
	num
}
#endregion
