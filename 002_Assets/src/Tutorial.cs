/*
 * Drives a step-based tutorial as a state machine whose current step is a static integer compared
 * against eTutorial values, where "next" and "previous" simply mean one higher or one lower. Start
 * waits 15 seconds, then runs one of two polling coroutines: TutorialMission during a mission, or
 * TutorialBase in the base menus. Each coroutine checks the step about every 0.1 seconds. It
 * advances the step when the player's state meets that step's condition, such as steering being
 * active, enemies destroyed, menus opened or closed, or skills learned. Static helpers let other
 * code query or move the step. The static showInfo flag makes each base step's message box appear
 * only once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Static, so one step value is shared by every Tutorial instance and survives the component
    /// being recreated; all transitions go through SetStep.
    /// </summary>
    static int step = 0;
    /// <summary>
    /// True while the current base step still owes its message box, so the box is shown once; each
    /// transition that wants a new message sets it back to true.
    /// </summary>
    static bool showInfo = true;    
    public GameObject learnWindow, upgradeWindow, trainWindow;

    public static int destroyedEnemyPlanesCount = 0;
    /// <summary>
    /// Plane heading captured when steering becomes active; tiltMe measures the turn against it.
    /// </summary>
    float heading;

    /// <summary>
    /// Plane recorded at dodgeAtWill so passTwoFightersDone1 can detect that the player's plane has
    /// changed.
    /// </summary>
    PlaneBody myPlane;

    /// <summary>
    /// Last step whose text Show handled; starting at -1 makes the first call act unless step is
    /// also -1.
    /// </summary>
    int lastShow = -1;
    /// <summary>
    /// Pilot count snapshot taken when TutorialBase starts; buyPlanesDone advances once the live
    /// count exceeds it.
    /// </summary>
    int pilotsCount;

    public static int GetStep() {
        return step;
    }

    public static void SetStep(int s) {
        step = s;
        Log("Tutorial.SetStep=" + (eTutorial)step);
    }

    public static void SetStep(eTutorial s) {
        SetStep((int)s);
    }

    public static void SetNextStep() {
        SetStep(step + 1);
    }

    public static void SetPrevStep() {
        SetStep(step - 1);
    }

    public static bool IsFinished() {
        return step >= (int)eTutorial.tutorialFinished;
    }

    /// <summary>
    /// Jumps to endTutorialBase. If the player has fewer than 3 non-premium planes, it grants 100
    /// gold, and it raises finishedMissions to at least 3 so ResetTutorialBase takes the later
    /// branches.
    /// </summary>
    public static void SkipTutorial() {        
        if ( Player.GetNonPremiumPlanesCount() < 3 )
            Player.AddGold( 100 );
        if ( Player.finishedMissions < 3 )
            Player.finishedMissions = 3;
        SetStep( eTutorial.endTutorialBase );
    }

    public static void Log(string msg) {
    }

    /// <summary>
    /// The plane shop is hidden for every step below trainPilots and also during the selectF40 and
    /// tapBuyF40 steps.
    /// </summary>
    public static bool ShowPlanesShop() {
        if ( step == (int)eTutorial.selectF40 || step == (int)eTutorial.tapBuyF40 )
            return false;
        if (step < (int) eTutorial.trainPilots )
            return false;
        return true;
    }

    /// <summary>
    /// Advances only once the player owns three or more non-premium planes, and re-arms showInfo so
    /// the following step's box appears.
    /// </summary>
    public static void AfterPurchasedFreePlane() {
        if ( Player.GetNonPremiumPlanesCount() > 2 ) {        
            SetNextStep();
            showInfo = true;
        }
    }

    public IEnumerator Start() {
        // The kill counter restarts at zero on each Start, so the thresholds in attackSecond
        // (above 0) and attackThird (above 1) count only this run.
        destroyedEnemyPlanesCount = 0;

        // The fifteen one-second waits delay the tutorial by 15 seconds in total before the
        // mission or base flow is chosen.
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);

        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);

        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);

        if ( Mission.on )
            StartCoroutine( TutorialMission() );
        else
            StartCoroutine( TutorialBase() );
        
    }

    /// <summary>
    /// Chooses the mission entry step from finishedMissions: 0, 1 and 2 map to activateSteering,
    /// activateSteering2 and activateSteering3, and other counts keep the current step.
    /// </summary>
    void ResetTutorialMission() {
        if ( IsFinished() )
            return;
        if (Player.finishedMissions == 0) {
            SetStep( (int)eTutorial.activateSteering );
        } else
        if ( Player.finishedMissions == 1 ) {
            SetStep( (int)eTutorial.activateSteering2 );
        } else
        if( Player.finishedMissions == 2 ) {
            SetStep( (int)eTutorial.activateSteering3 );
        }
    }

    /// <summary>
    /// Displays the text for the current step once per step change, since lastShow blocks repeats
    /// on later polls.
    /// </summary>
    void Show() {
        if ( step == lastShow )
            return;

        lastShow = step;
        // On non-mobile platforms, or in the editor, tiltMe shows joystick or PC steering text
        // instead of the numbered key.
        if (step == (int)eTutorial.tiltMe && (!Platform.mobile || Platform.editor)) {
            if ( ControllerInput.HaveAttachedJoystickWithMappedFlySteering() )
                Message.Show( Trl.Get("tTutorial_Joystick_1") );
            else
                Message.Show( Trl.Get("tTutorial_PC_1") );
            return;
        }
        // With invertJoystick checked, tiltMe shows joystick or virtual-joystick text.
        if (step == (int)eTutorial.tiltMe && MUI_data.Get(eCheck.invertJoystick) ) {
            if ( ControllerInput.HaveAttachedJoystickWithMappedFlySteering() )
                Message.Show( Trl.Get("tTutorial_Joystick_1") );
            else
                Message.Show( Trl.Get("tTutorial_vj_1") );
            return;
            
        } 

        // The key is built from the numeric step: with step 7 the lookup is "tTutorial_7".
        if (Trl.Has("tTutorial_" + step)) { 
            Message.Show(Trl.Get("tTutorial_" + step));
        } else {
            // For these steps, while steering is off, the previous message is left on screen.
            // Because lastShow is already updated, Hide is not retried until the step changes.
            if ((step == (int)eTutorial.activateSteering || step == (int)eTutorial.tiltMe2 || step == (int)eTutorial.releaseBombAbove) && !PlaneSteering.steeringEnabled)
                return;
            Message.Hide();
        }
    }

    public IEnumerator TutorialMission()
    {
        // Mission guidance covers only steps up to tmpRaiseStructures; a later step ends the
        // coroutine at once.
        if ( step > (int)eTutorial.tmpRaiseStructures )
            yield break;
        Log( "TutorialMission - Tutorial.step: " + (eTutorial)step );
        ResetTutorialMission();

        while (true)
        {
            // Show runs before the switch on each poll, so text follows the step that the previous
            // poll left behind.
            Show();
            switch( step ) {
                case (int) eTutorial.startMission1:
                    // Advances, pauses 6 seconds, then jumps into the shared steering check; if
                    // steering is already enabled, the step advances a second time within the same
                    // poll.
                    SetNextStep();                 
                    yield return new WaitForSeconds( 6 );                    
                    goto case (int)eTutorial.activateSteering;
                // The activateSteering variants and startMission2 chain by goto into
                // activateSteering5, so they share one check on steering being enabled.
                case (int) eTutorial.activateSteering:
                    goto case (int) eTutorial.activateSteering2;
                case (int) eTutorial.activateSteering2:
                    goto case (int) eTutorial.activateSteering3;
                case (int) eTutorial.activateSteering3:
                    goto case (int) eTutorial.activateSteering4;
                case (int) eTutorial.activateSteering4:
                    goto case (int) eTutorial.activateSteering5;
                case (int) eTutorial.startMission2:
                    goto case (int) eTutorial.activateSteering5;
                case (int) eTutorial.activateSteering5:
                    if ( PlaneSteering.steeringEnabled ) {
                        SetNextStep();
                        // Heading is stored at the same moment the step advances, so tiltMe
                        // measures from where steering began.
                        heading = PlaneSteering.GetPlane().heading;
                    }
                    break;
                case (int) eTutorial.tiltMe:
                    // Advances after a turn of more than 45 degrees of raw difference, for example
                    // from heading 10 to 60.
                    if (Mathf.Abs(heading - PlaneSteering.GetPlane().heading) > 45)
                        SetNextStep();
                    break;
                case (int) eTutorial.attackFirst:
                    // The distance is squared: 490000 equals 700 squared, so the step advances
                    // when the nearest enemy air hull is closer than 700 units.
                    if ( HullManager.GetNearestEnemyAirHullDistSqr( PlaneSteering.GetPlane().hull ) < 490000f )
                        SetNextStep();
                    break;
                case (int)eTutorial.startMission3:
                    goto case (int)eTutorial.attackSecond;
                case (int) eTutorial.attackSecond:                    
                    if ( PlaneSteering.IsAiming() || destroyedEnemyPlanesCount > 0 )
                        SetNextStep();
                    break;
                // Steps back to attackSecond if the player stops aiming before a kill, and forward
                // once at least one enemy plane is destroyed.
                case (int)eTutorial.attackSecondDone1:
                    if (destroyedEnemyPlanesCount > 0)
                        SetNextStep();
                    else
                    if ( !PlaneSteering.IsAiming() )
                        SetPrevStep();
                    break;
                case (int) eTutorial.attackThird:
                    if ( PlaneSteering.IsAiming() || destroyedEnemyPlanesCount > 1 )
                        SetNextStep();                    
                    break;
                // Same aim-or-kill toggle as attackSecondDone1, but it needs two destroyed enemy
                // planes.
                case (int)eTutorial.attackThirdDone1:
                    if (destroyedEnemyPlanesCount > 1)
                        SetNextStep();
                    else
                    if ( !PlaneSteering.IsAiming() )
                        SetPrevStep();
                    break;
                case (int)eTutorial.tiltMe2:
                    if ( PlaneSteering.steeringEnabled )
                        SetNextStep();
                    break;
                case (int)eTutorial.bombing:                
                    // A completed primary objective skips straight to bombingDone; otherwise
                    // dropping a bomb advances.
                    if ( Mission.instance != null && Mission.instance.primaryCompleted ) {
                        SetStep( eTutorial.bombingDone);
                    } else
                    if ( PlaneSteering.bomb )
                        SetNextStep();
                    break;
                case (int)eTutorial.bombingDone:
                    // With the primary objective done, the step stays at bombingDone and the break
                    // skips the refill below.
                    if (Mission.instance != null && Mission.instance.primaryCompleted) {
                        SetStep(eTutorial.bombingDone);
                        break;
                    } else
                    if (!PlaneSteering.bomb)
                        SetPrevStep();
                    // While in this step, each poll adds one bomb until the bay holds 2, so the
                    // player cannot run out during the lesson.
                    if (PlaneSteering.bombBay != null && PlaneSteering.bombBay.bombs < 2)
                        PlaneSteering.bombBay.bombs++;
                    break;
                case (int) eTutorial.dodgeAtWill:
                    if ( PlaneSteering.steeringEnabled ) {
                        SetNextStep();
                        myPlane = PlaneSteering.GetPlane();
                    }
                    break;
                case (int) eTutorial.passTwoFightersDone1:
                    // A change of plane, such as after losing the current one, skips one step by
                    // adding 2 and records the new plane.
                    if ( myPlane != PlaneSteering.GetPlane() ) {
                        myPlane = PlaneSteering.GetPlane();
                        SetStep( step + 2 );
                    }
                    break;
                case (int) eTutorial.dodgeCapturePoint:
                    // Advances, then waits 10 seconds before the next poll, leaving the new step's
                    // text up for that time.
                    SetNextStep();
                    yield return new WaitForSeconds( 10 );
                    break;
                case (int) eTutorial.launchAirAttack5:
                    // Same pattern as dodgeCapturePoint, with a 15-second wait.
                    SetNextStep();
                    yield return new WaitForSeconds( 15 );
                    break;
            }


            // Each poll is about 0.1 seconds apart; the waits in the cases above add to it.
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Queues the radio lines for the first mission (5 lines) or the second (3 lines) and returns
    /// true; for any other finishedMissions it queues nothing and returns false.
    /// </summary>
    public static bool RadioOnMissionStart() {
        if (Player.finishedMissions == 0) {
            Radio.MessageT("Tutorial_AA");
            Radio.MessageT("Tutorial_AB");
            Radio.MessageT("Tutorial_AC");
            Radio.MessageT("Tutorial_AD");
            Radio.MessageT("Tutorial_AE");
            return true;
        }
        if (Player.finishedMissions == 1) {
            Radio.MessageT("Tutorial_BC");
            Radio.MessageT("Tutorial_BD");
            Radio.MessageT("Tutorial_BE");
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks the base entry step from finishedMissions. It re-arms showInfo first so the entry
    /// step's message box appears.
    /// </summary>
    void ResetTutorialBase() {
        if ( IsFinished() )
            return;

        showInfo = true;
        
        if (Player.finishedMissions == 1) {
            SetStep( eTutorial.firstBase );
        } else
        if ( Player.finishedMissions == 2 ) {
            SetStep( eTutorial.secondBase );
        } else
        if (Player.finishedMissions == 3) {
            // After three missions, a step below switchPlaneTab resets to thirdBase, a step above
            // it jumps to startMission4, and switchPlaneTab itself is kept.
            if ( step < (int)eTutorial.switchPlaneTab )
                SetStep( eTutorial.thirdBase );
            else if ( step > (int)eTutorial.switchPlaneTab )
                SetStep( (int)eTutorial.startMission4 );
        } else
        if (Player.finishedMissions == 4) {
            // After four missions, a step below buyPlanesLabel goes to trainPilots unless a pilot
            // already has a skill sum above 1, in which case it goes to upgradePlanes. A step
            // above buyPlanesLabel jumps to startMission5, and buyPlanesLabel itself is kept.
            if ( step < (int)eTutorial.buyPlanesLabel )
                if ( GetMaxPilotLevelsSum() <= 1 )
                    SetStep( eTutorial.trainPilots );
                else
                    SetStep( eTutorial.upgradePlanes );
            else if ( step > (int) eTutorial.buyPlanesLabel )
                SetStep( (int) eTutorial.startMission5 );
        } else {
            // For 0 missions or more than 4, only two steps are remapped: switchPlaneTab becomes
            // trainPilots and buyPlanesLabel becomes buyPlanes.
            if ( step == (int)eTutorial.switchPlaneTab )
                SetStep( (int)eTutorial.trainPilots );
            else if ( step == (int)eTutorial.buyPlanesLabel ) {
                SetStep( eTutorial.buyPlanes );
            }
        }
    }

    public static bool ShowPilots() {
        // Pilots are shown from fighterButton onward, except during switchPlaneTab and
        // buyPlanesLabel.
        return step >= (int) eTutorial.fighterButton && step != (int)eTutorial.switchPlaneTab && step != (int)eTutorial.buyPlanesLabel;
    }

    /// <summary>
    /// Lets other code finish the current base step; setting showInfo makes the next step's box
    /// appear.
    /// </summary>
    public static void StepFinished() {        
        SetNextStep();
        showInfo = true;
    }

    public IEnumerator TutorialBase() {
        if ( IsFinished() )
            yield break;

        Log( "TutorialBase - before ResetTutorialBase step: " + (eTutorial)step + " Player.finishedMissions: " + Player.finishedMissions );
        ResetTutorialBase();
        Log( "TutorialBase - after ResetTutorialBase step: " + (eTutorial)step );
        // Snapshot taken before the loop; buyPlanesDone compares against it to detect a newly
        // gained pilot.
        pilotsCount = Player.GetPilotsCount();

        yield return new WaitForSeconds(1);

        while (true) {            
            switch (step) {
                case (int)eTutorial.missionIsWon_02:
                    // Shows the message and advances in the same poll. It keeps player plane 0 in
                    // base and sets plane 1 flying, then tops fuel up to 600: at 450 it adds 150,
                    // and at 600 or more it adds nothing.
                    MessageBox.Show(Trl.Get("t_Tutorial_BA"));
                    SetNextStep();
                    Player.GetPlayerPlane(0).state = (int)ePlaneState.stayInBase;
                    Player.GetPlayerPlane(1).state = (int)ePlaneState.fly;
                    if (Player.GetFuel() < 600)
                    {
                        Player.AddFuel(600 - Player.GetFuel());
                    }
                    break;
                case (int)eTutorial.messageBox1:
                    // Waits until the previous box is closed before showing the next, so messages
                    // appear one after another.
                    if (!MessageBox.IsOpen()) {
                        MessageBox.Show(Trl.Get("t_Tutorial_BB"));
                        SetNextStep();
                    }
                    break;
                case (int)eTutorial.messageBox1Done:
                    if (!MessageBox.IsOpen()) {
                        SetStep(eTutorial.startMission2);
                    }
                    break;
                case (int)eTutorial.missionIsWon_03:
                    // Same setup as missionIsWon_02 with a 900 fuel floor: at 700 it adds 200.
                    MessageBox.Show(Trl.Get("t_Tutorial_CA"));
                    SetNextStep();
                    Player.GetPlayerPlane(0).state = (int)ePlaneState.stayInBase;
                    Player.GetPlayerPlane(1).state = (int)ePlaneState.fly;
                    if (Player.GetFuel() < 900)
                    {
                        Player.AddFuel(900 - Player.GetFuel());
                    }
                    break;
                case (int)eTutorial.askRepair: 
                    // Waits for the hangar view before asking for the repair.
                    if (BaseMenu.hangarView) {
                        MessageBox.Show(Trl.Get("t_Tutorial_CB"));
                        SetNextStep();
                    }
                    break;
                case (int)eTutorial.messageBox2:
                    if (!MessageBox.IsOpen()) {
                        MessageBox.Show(Trl.Get("t_Tutorial_CC"));
                        SetNextStep();
                    }                        
                    break;
                case (int)eTutorial.messageBox2Done:
                    // Nothing happens until both first planes are set to fly.
                    if (Player.GetPlayerPlane(0).state != (int)ePlaneState.fly || Player.GetPlayerPlane(1).state != (int)ePlaneState.fly)
                        break;

                    // Continue skips the trailing wait, so this branch polls on its own 0.1-second
                    // wait until the box closes.
                    if (MessageBox.IsOpen()) {
                        yield return new WaitForSeconds(0.1f);
                        continue;
                    }

                    MessageBox.Show(Trl.Get("t_Tutorial_CD"));
                    SetNextStep();
                    break;
                case (int)eTutorial.messageBox2DoneDone:
                    // Steps back if either plane stops flying, and the previous step then waits
                    // for both again.
                    if (Player.GetPlayerPlane(0).state != (int)ePlaneState.fly || Player.GetPlayerPlane(1).state != (int)ePlaneState.fly)
                        SetPrevStep();
                    break;
                case (int)eTutorial.askFunds:
                    // Advances only while the resources menu is closed.
                    if (ResourcesMenu.isOpen)
                        break;
                    
                    SetNextStep();
                    break;
                case (int)eTutorial.askFundsDone:
                    // This show-once block recurs below: wait for any open box, show this step's
                    // box, then clear showInfo so it is not shown again.
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_D"));
                        showInfo = false;
                    }
                    // Opening the resources menu moves on and re-arms showInfo for the next box.
                    if (ResourcesMenu.isOpen) {
                        SetStep( eTutorial.tmpResourcesStep);
                        showInfo = true;
                    }
                    break;
                case (int)eTutorial.tmpResourcesStep:
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_D2"));
                        showInfo = false;
                    }
                    // Closing the resources menu moves on to raiseStructures.
                    if (ResourcesMenu.isOpen == false) {
                        SetStep( (int) eTutorial.raiseStructures );
                        showInfo = true;
                    }
                    break;
                case (int)eTutorial.raiseStructures:
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_E"));
                        showInfo = false;
                    }
                    // Opening the structures menu moves to tmpRaiseStructures, which then waits
                    // for it to close.
                    if (StructuresMenu.isOpen)
                        SetStep( eTutorial.tmpRaiseStructures );
                    break;
                case (int)eTutorial.tmpRaiseStructures:
                    if (StructuresMenu.isOpen ==false ) {
                        SetStep( (int) eTutorial.learnSkills );
                        showInfo = true;
                    }
                    break;
                case (int)eTutorial.learnSkills:
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_F"));
                        showInfo = false;
                    }
                    if ( Player.GetSkillsNum() > 0 )
                        SetStep( (int)eTutorial.learnSkillsDone );
                    break;                    
                case (int)eTutorial.learnSkillsDone:
                    // Requires the learn window to be closed as well, so the step changes after
                    // the player leaves it. Two premium tokens are granted on this transition.
                    if ( Player.GetSkillsNum() > 0 && learnWindow.activeSelf == false ) {
                        SetStep( (int)eTutorial.startMission4 );        
                        Premium.AddToken(eToken.callBombers);
                        Premium.AddToken(eToken.callFighters);
                        showInfo = true;
                    }
                    break;
                case (int)eTutorial.startMission3Done:
                    // Only shows its box; this loop never changes the step from here.
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_SM4"));
                        showInfo = false;
                    }                    
                    break;
                case (int)eTutorial.trainPilots:
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_G"));
                        showInfo = false;
                    }
                    // Passes once any single pilot's skill levels add up to more than 1.
                    if ( GetMaxPilotLevelsSum() > 1 )
                        SetStep( (int)eTutorial.trainPilotsDone );
                    break;
                case (int)eTutorial.trainPilotsDone:
                    // Waits for the train window to close before moving to startMission5.
                    if ( GetMaxPilotLevelsSum() > 1 && trainWindow.activeSelf == false ) {
                        SetStep( (int) eTutorial.startMission5 );
                        showInfo = true;
                    }
                    break;
                case (int)eTutorial.startMission4Done:
                    // The box and the upgrade check wait until at least four missions are
                    // finished.
                    if ( Player.finishedMissions < 4 )
                        break;
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_H"));
                        showInfo = false;
                    }
                    // Any upgrade on any owned plane satisfies the step.
                    if ( IsAnyPlaneUpgraded() )
                        SetStep( (int) eTutorial.upgradePlanesDone );
                    break;
                case (int)eTutorial.upgradePlanesDone:
                    // Waits for the upgrade window to close before moving on.
                    if ( IsAnyPlaneUpgraded() && upgradeWindow.activeSelf == false ) {
                        SetStep( (int) eTutorial.startMission5 );
                        showInfo = true;
                    }
                    break;
                case (int)eTutorial.startMission5Done:
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_SM5"));
                        showInfo = false;
                    }
                    break;
                case (int)eTutorial.buyPlanes:
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_I"));
                        showInfo = false;
                    }
                    // Needs more than two non-premium planes, the same threshold used in
                    // AfterPurchasedFreePlane.
                    if ( Player.GetNonPremiumPlanesCount() > 2  ) {
                        SetNextStep();
                        showInfo = true;
                    }
                    break;
                case (int)eTutorial.buyPlanesDone:                    
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_J"));
                        showInfo = false;
                    }
                    // Advances once the pilot count exceeds the snapshot taken when the coroutine
                    // started.
                    if (pilotsCount < Player.GetPilotsCount() ) {
                        SetNextStep();
                        showInfo = true;
                    }
                    break;
                case (int)eTutorial.upgradePlanes:
                    if (showInfo) {
                        if (MessageBox.IsOpen()) {
                            yield return new WaitForSeconds(0.1f);
                            continue;
                        }
                        MessageBox.Show(Trl.Get("t_Tutorial_K"));
                        showInfo = false;
                        // The step ends the base tutorial as soon as its box is shown, with no
                        // action required from the player.
                        SetStep(eTutorial.endTutorialBase);
                    }
                    break;

            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    bool IsAnyPlaneUpgraded() {
        // Null slots in the planes array are skipped; an empty array returns false.
        PlayerPlane[] planes = Player.GetPlanesArray();
        foreach ( PlayerPlane pp in planes ) {
            if ( pp != null && pp.HasAnyUpgrade() )
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the largest total of skill levels held by any one pilot, or 0 when the pilots array
    /// is null or empty. For example, pilots with skills [1,0,1] and [0,0,0] give sums 2 and 0, so
    /// it returns 2, which passes the "greater than 1" checks.
    /// </summary>
    int GetMaxPilotLevelsSum() {
        if ( Player.pilots == null )
            return 0;

        int max = 0;
        for ( int i=0; i < Player.pilots.Length; i++ ) {
            int sum = 0;
            // Sums the first ePilotSkill.num entries of each pilot's skills array.
            for ( int j=0; j < (int)ePilotSkill.num; j++ )
                sum += Player.pilots[i].skills[j];

            if ( sum > max )
                max = sum;
        }
        return max;
    }
}
