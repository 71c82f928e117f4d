/*
 * Plays whole days through the command menu and checks how they end. Each per-action helper
 * chooses a command with Give and then blocks until the game shows the command took effect, so a
 * later step never races an earlier one. The per-action helpers chain into cycle and rhythm
 * helpers, and the day tests are built from those and end in Won. The remaining tests each start
 * one day fresh and check a single rule: losing at zero health, the team's movements, a harmful
 * drug, compressor fatigue, sound, a late command, lost stars, a wrong shock and a failed
 * intubation.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>Each day played to its win (with one wrong action on the way), and the rules they rest on.</summary>
public class DayTests
{
    /// <summary>
    /// Reads the arrest controller's singleton anew on each use, so it always gives whichever
    /// instance is current.
    /// </summary>
    static ArrestController Arrest => ArrestController.instance;

    /// <summary>No dialogue, card, slide or pause in the way, and the command menu shown.</summary>
    internal static bool Ready() =>
        !DialogueSystem.instance.IsShowing && !UIModalEvaluation.instance.IsShowing && !PauseMenu.gameIsPause
        && UICommands.instance.GetComponent<CanvasGroup>().alpha > 0f;

    /// <summary>Chooses a command as soon as the menu allows it.</summary>
    internal static void Give(string command)
    {
        // Allows up to ten attempts, one second apart. A command can be refused even when the menu
        // is ready, for example while another command is still executing, so a single refusal is
        // retried instead of failing the test.
        for (int tries = 0; tries < 10; tries++)
        {
            // Waits for Ready before each attempt, so no attempt is spent while a dialogue, card
            // or pause covers the menu.
            Until(Ready);
            // Success ends the helper without waiting for the command's effect; each caller waits
            // for that itself.
            if (TryCommand(command)) return;
            Wait(1f);
        }
        // After ten refusals the failure message carries the screen text, which shows what blocked
        // the command.
        Assert.Fail("can't choose " + command + "\n" + Screen);
    }

    /// <summary>
    /// True when the two objects stand less than 0.1 apart, a tolerance for positions that
    /// characters reach by walking.
    /// </summary>
    static bool Near(string who, string place) => Vector3.Distance(Find(who).transform.position, Find(place).transform.position) < 0.1f;

    /// <summary>
    /// Waits for Ready as well as the state, so the next Give does not start while that state's
    /// dialogue or card is still up.
    /// </summary>
    static void State(GameStates state) => Until(() => CurrentLevelController.CurrentGameState == state && Ready());
    /// <summary>
    /// Cycle numbers count from 1. Waiting for Ready as well lets the new cycle's opening screens
    /// close first.
    /// </summary>
    static void Cycle(int n) => Until(() => Arrest.CycleCount == n && Ready());
    /// <summary>
    /// Takes the count before the shock, so the wait ends only on a new shock and not on one
    /// counted in an earlier cycle. Epi and Amio below work the same way.
    /// </summary>
    static void Shock() { int n = Arrest.ShockCount; Give("Defib"); Until(() => Arrest.ShockCount > n); }
    /// <summary>
    /// CPR is started with StartCPR in the first cycle and resumed with SwitchCom from the second
    /// cycle on. The wait ends once compressions are running.
    /// </summary>
    static void Cpr() { Give(Arrest.CycleCount > 1 ? "SwitchCom" : "StartCPR"); Until(() => Arrest.IsStartedCPR); }
    static void Epi() { int n = Arrest.EpiCount; Give("Epi"); Until(() => Arrest.EpiCount > n); }
    static void Amio() { int n = Arrest.AmioCount; Give("Amio"); Until(() => Arrest.AmioCount > n); }
    /// <summary>
    /// IV/IO takes game time before the patient's IV flag is set, so the helper waits on the flag.
    /// </summary>
    static void Iv() { Give("IVIOAccess"); Until(() => Patient.instance.IsIVOpened); }

    /// <summary>Waits for the win screen; checks the stars shown, the saved best and that nothing threw.</summary>
    static void Won(int day, int stars)
    {
        // Uses a 900 limit on the wait, which leaves room for the rest of the day to play out.
        UntilShown("WinPanelTitle", 900f);
        // Lets the win screen settle before its stars and the saved best are read.
        Wait(3f);
        NoErrors();
        // The stars appear in the screen text as a line such as WinStar3: *.
        Assert.Contains("WinStar" + stars + ": *", Screen);
        // The best saved for the day must equal the stars shown.
        Assert.Equal(stars, PlayerPrefsController.GetLvlStar(day));
    }

    /// <summary>The shockable start of an arrest day: cart, shock, CPR, bag-mask, IV and epi.</summary>
    static void FirstShockableCycle()
    {
        // The caller has already given StartCPR, and the arrest cycle state is awaited before the
        // first shock.
        State(GameStates.ArrestCycle);
        Shock();
        Cpr();
        Give("MaskBag");
        Iv();
        Epi();
    }

    /// <summary>The second cycle of a shockable arrest: shock, CPR and the first amiodarone.</summary>
    static void SecondShockableCycle()
    {
        // Waits for cycle 2 to begin, so the shock lands in the new cycle.
        Cycle(2);
        Shock();
        Cpr();
        // Amiodarone comes only after the first cycle's epinephrine. Given earlier it is drawn
        // out, as Day2WithAmioBeforeEpiIsDrawnOut checks.
        Amio();
    }

    /// <summary>The third cycle of days 2 and 7: the third shock, second epinephrine and second amiodarone.</summary>
    static void ThirdShockableCycle()
    {
        // Cycle 3 repeats the shock and CPR and adds the second doses of both drugs.
        Cycle(3);
        Shock();
        Cpr();
        Epi();
        Amio();
    }

    /// <summary>A wrong command, answered by the line the team says to it.</summary>
    static void Wrong(string command, string reply)
    {
        // A null command skips the wrong step, which lets the sequence helpers take it as an
        // optional argument.
        if (command == null) return;
        Give(command);
        // Reads the team's reply from the dialogue's TextContent line. Waiting for it also keeps
        // the next Give from clashing with that dialogue.
        UntilShown("TextContent: " + reply);
    }

    /// <summary>The unstable bradycardia of days 3 and 6: oxygen, IV, then atropine and pacing.</summary>
    static void UnstableBradycardia(string wrong = null, string reply = null)
    {
        Give("O2can");
        Iv();
        // The state wait after oxygen and IV confirms that the rhythm has turned unstable before
        // any drug is given.
        State(GameStates.BradyUnstable);
        // ContinueToNextAlg picks the expected rhythm. A day that goes on into another algorithm,
        // as day 6 goes into asystole, shows third-degree block; otherwise, as on day 3, it shows
        // second-degree type II.
        Assert.Equal(BradyController.instance.ContinueToNextAlg ? "Third Degree AV Block" : "Second Degree AV Block (Type II)", CurrentLevelController.currentDx.fullName);
        // The optional wrong command lands while the rhythm is unstable, before atropine.
        Wrong(wrong, reply);
        Give("Atropine");
        // Atropine must be counted before pacing is chosen.
        Until(() => BradyController.instance.AtropineCount == 1);
        Give("Pacing");
        Until(() => Patient.instance.IsOnPacing);
    }

    /// <summary>The wide tachycardia of days 5 and 7: oxygen, IV, amiodarone infusion, two cardioversions.</summary>
    static void WideTachycardia(string wrong = null, string reply = null)
    {
        Give("O2can");
        // Awaits the wide-complex state before the wrong command, so the reply read is the one to
        // that command.
        State(GameStates.TachhyWide);
        Wrong(wrong, reply);
        Iv();
        Give("AmioInf");
        // Awaits the unstable state after the infusion, before cardioversion is chosen.
        State(GameStates.TachyUnstable);
        Give("CardioVerse");
        // The first cardioversion must be counted before the second is chosen. The second is left
        // unwaited, because the caller next waits for the win or the arrest.
        Until(() => TachyController.instance.CardiovertCount == 1);
        Give("CardioVerse");
    }

    [Fact]
    public void Day1WinsWithTwoShocksEpiAndAmio()
    {
        Fresh("Level01");
        Give("StartCPR");
        FirstShockableCycle();
        SecondShockableCycle();
        // Beta-blocker is a wrong drug here. The test waits for it to be drawn out, and the day
        // still reaches ROSC and three stars.
        Give("BetaBlocker");
        UntilShown("ToastText: Beta-Blocker has been drawn out.");
        Until(() => CurrentLevelController.CurrentGameState == GameStates.ArrestROSC);
        // The closing dialogue's speaker must show before the win screen is awaited.
        UntilShown("Name: Dr. Papaya");
        Won(1, 3);
        // At the win the patient's running star total is 8.
        Assert.Equal(8, Patient.instance.Star);
        // The first Next opens the store modal. After it is closed, a second Next leads to
        // GoToStore, which loads the Store scene.
        Click("WinNext");
        Assert.Contains("StoreModalTitle", Screen);
        Click("CloseStoreModal");
        Assert.DoesNotContain("StoreModalTitle", Screen);
        Click("WinNext");
        Click("GoToStore");
        Assert.Equal("Store", Engine.ActiveScene);
    }

    [Fact]
    public void Day2WinsAfterShockableCyclesAndACleanPeaCycle()
    {
        Fresh("Level02");
        Give("StartCPR");
        FirstShockableCycle();
        SecondShockableCycle();
        ThirdShockableCycle();
        // By cycle 4 the rhythm is PEA, so only CPR is given, with no shock.
        Cycle(4);
        Assert.Equal("Pulseless Electrical Activity", CurrentLevelController.currentDx.fullName);
        Cpr();
        Cycle(5);
        Cpr();
        // Epinephrine in cycle 5 is the last step before the win.
        Epi();
        Won(2, 3);
    }

    [Fact]
    public void Day2WithAmioBeforeEpiIsDrawnOut()
    {
        Fresh("Level02");
        Give("StartCPR");
        State(GameStates.ArrestCycle);
        Shock();
        Iv();
        // Amiodarone asked for before any epinephrine is questioned by the team and drawn out, so
        // the amiodarone count stays 0.
        Give("Amio");
        UntilShown("TextContent: Doctor! Should we try Epinephrine first?");
        UntilShown("ToastText: Amiodarone has been drawn out.");
        Assert.Equal(0, Arrest.AmioCount);
    }

    [Fact]
    public void Day3WinsWithOxygenIvAtropineAndPacingAndTheTileShowsItsStars()
    {
        Fresh("Level03");
        // Bag-mask on a patient who is still breathing is the wrong command here.
        UnstableBradycardia("MaskBag", "Doctor! He’s still breathing by himself.");
        Won(3, 3);
        Click("WinNext");
        // Next on a won day loads the following day's scene.
        Assert.Equal("Level04", Engine.ActiveScene);
        // After a restart into stage select, day 3's tile still shows the three stars that Won saw
        // saved.
        Restart("StageSelect");
        Assert.Contains("Day3Star3: *", Screen);
    }

    [Fact]
    public void Day4WinsWithOxygenIvVagalAndTwoAdenosines()
    {
        Fresh("Level04");
        Give("O2can");
        State(GameStates.TachyNarrow);
        Iv();
        Give("Vagal");
        // Vagal must be counted before the beta-blocker, which is a wrong drug here and is drawn
        // out.
        Until(() => TachyController.instance.VagalCount == 1);
        Give("BetaBlocker");
        UntilShown("ToastText: Beta-Blocker has been drawn out.");
        Give("Adeno");
        Until(() => TachyController.instance.AdenoCount == 1);
        Give("Adeno");
        Won(4, 3);
    }

    [Fact]
    public void Day5WinsWithAmioInfusionAndTwoCardioversions()
    {
        Fresh("Level05");
        // An ETT on a patient who still breathes is the wrong command on day 5.
        WideTachycardia("ETT", "Hey! I still can breathe.");
        Won(5, 3);
    }

    [Fact]
    public void Day6TurnsFromBradycardiaIntoAsystoleAndWins()
    {
        Fresh("Level06");
        // The wrong vagal is given before the bradycardia helper, which then runs with its wrong
        // step left empty.
        Wrong("Vagal", "It didn't help at all.");
        UnstableBradycardia();
        Assert.Equal("Third Degree AV Block", CurrentLevelController.currentDx.fullName);
        UntilShown("TextContent: Mr. Pineapple! Mr. Pineapple! Do you hear me?");
        // The rhythm stays third-degree block through the unresponsive line, and only the arrest
        // state turns it into asystole.
        Assert.Equal("Third Degree AV Block", CurrentLevelController.currentDx.fullName);
        State(GameStates.ArrestCycle);
        Assert.Equal("Asystole", CurrentLevelController.currentDx.fullName);
        // Asystole is not shockable, so its cycles hold CPR, bag-mask and epinephrine only.
        Cpr();
        Give("MaskBag");
        Epi();
        Cycle(2);
        Cpr();
        Give("LMA");
        // Waits for the LMA to count as an advanced airway through IsOnAdvAir before cycle 3.
        Until(() => Patient.instance.IsOnAdvAir());
        Cycle(3);
        Cpr();
        Won(6, 3);
    }

    [Fact]
    public void Day7TurnsFromTachycardiaIntoPulselessVtAndWinsWithAnLma()
    {
        Fresh("Level07");
        // With no wrong command the wide tachycardia goes on into pulseless VT.
        WideTachycardia();
        State(GameStates.ArrestCycle);
        Assert.Equal("Pulseless Ventricular Tachycardia", CurrentLevelController.currentDx.fullName);
        Shock();
        Cpr();
        Give("MaskBag");
        Epi();
        SecondShockableCycle();
        // The LMA is placed between the second and third shockable cycles.
        Give("LMA");
        ThirdShockableCycle();
        // Cycles 4 and 5 need only CPR before the win.
        Cycle(4);
        Cpr();
        Cycle(5);
        Cpr();
        Won(7, 3);
    }

    [Fact]
    public void HealthAtZeroLosesTheDay()
    {
        Fresh("Level02");
        // Day 2 left without any command runs health down to the lose panel.
        UntilShown("LosePanelTitle");
        Assert.Equal(0f, Patient.instance.Health);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Find("WinPanel").activeSelf);
        // Once the day is lost, the pause button and the command tabs can't be clicked.
        Assert.False(Host.Click("PauseButton"));
        Assert.False(Host.Click("ToggleProcedure"));
        Click("LoseRestart");
        // After a short wait for the reload, the restarted day starts at health 60.
        Wait(0.6f);
        Assert.Equal(60f, Patient.instance.Health);

        // Day 5's damage, left untreated after oxygen, brings health to exactly 0.
        Fresh("Level05");
        Give("O2can");
        // Waits up to 900 for health to fall. The time scale then reads 0, as it does on the lose
        // panel.
        Until(() => Patient.instance.Health <= 0f, 900f);
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void TeamWalksToItsPlacesSwapsAtCprAndStepsAsideForAnAirway()
    {
        Fresh("Level02");
        int arrivals = 0;
        // Counts the recorder's arrivals. After the cart comes the count must be exactly 1.
        CharacterMoveEventHandler.OnRecorderArrive += () => arrivals++;
        bool swapEndedWhileWalking = false;
        // Set if the leader is still walking at the moment the airway-switch move ends.
        CharacterMoveEventHandler.OnSwitchMovingAirwayStop += () => swapEndedWhileWalking |= CharacterMovement.instance.GetNavObject(NPCRole.Leader).isMoving;
        Vector3 door = Find("Leader").transform.position;
        Give("StartCPR");
        Until(() => Arrest.IsStartedCPR);
        Assert.True(Find("Compressor").GetComponent<Animator>().GetBool("IsCompressing"));
        // The compressor is placed exactly on the CPR spot, not merely within Near's tolerance.
        Assert.Equal(Find("CPRPos").transform.position, Find("Compressor").transform.position);
        Until(() => Find("Leader").transform.position != door, read: true);
        Assert.True(CharacterMovement.instance.IsAnyoneMoving());
        State(GameStates.ArrestCycle);
        Assert.Equal(1, arrivals);
        Assert.True(Near("Leader", "LeaderPos"));
        Assert.True(Find("Pads").activeSelf && Find("CrashCart").activeSelf && Find("Notebook").activeSelf);
        Cpr();
        // SwitchCom hands compressions to the helper, who takes the CPR spot while the compressor
        // walks to the helper's place.
        Give("SwitchCom");
        Until(() => Arrest.CurrentCPRGuy == NPCRole.Helper && Arrest.IsStartedCPR);
        Assert.Equal(Find("CPRPos").transform.position, Find("Helper").transform.position);
        Assert.True(Near("Compressor", "HelperPos"));
        // The LMA sends the airway nurse to the ETT spot and moves the compressor aside to
        // ETTAvoidPos, while the leader plays the inserting animation.
        Give("LMA");
        Until(() => Near("Airway", "ETTPos"));
        Until(() => Near("Compressor", "ETTAvoidPos"));
        Assert.True(Find("Leader").GetComponent<Animator>().GetBool("Inserting"));
        Wait(0.5f); // the camera's glide
        Assert.Equal(Find("AirwayView").transform.position, Camera.main.transform.position);
        Until(() => Find("AdvancedAirway").activeSelf);
        Until(() => Near("Airway", "AirwayPos"));
        // The airway-switch move must not end while the leader still walks, and CPR is running
        // again once the airway nurse is back.
        Assert.False(swapEndedWhileWalking);
        Assert.True(Arrest.IsStartedCPR);
        NoErrors();
    }

    [Fact]
    public void HarmfulDrugShowsItsEffectHealthPopupAndIsDrawnOut()
    {
        Fresh("Level03");
        Give("O2can");
        Iv();
        State(GameStates.BradyUnstable);
        float health = Patient.instance.Health;
        // Epinephrine harms in unstable bradycardia. The effect overlay freezes time, a toast and
        // a -5 health popup show, and the drug is then drawn out.
        Give("Epi");
        Until(() => Find("EffectOverlay").activeSelf, read: false);
        Assert.Equal(0f, Time.timeScale);
        UntilShown("ToastText: Epinephrine 1 mg IV");
        UntilShown("Cause: Epinephrine");
        Assert.Contains("Amount: -5", Screen);
        UntilShown("ToastText: Epinephrine has been drawn out.");
        Assert.True(Patient.instance.Health < health);
        // The overlay is gone once the drug has been drawn out.
        Assert.False(Find("EffectOverlay").activeSelf);
    }

    [Fact]
    public void CompressorTiresHelperRecoversQualityFollowsAndASwitchSwapsThem()
    {
        Fresh("Level02");
        Give("StartCPR");
        State(GameStates.ArrestCycle);
        Cpr();
        CompressorController fatigue = CompressorController.instance;
        // Five seconds of compressions bring energy below 100 while quality stays at 5.
        Wait(5f);
        Assert.True(fatigue.CompressorEnegy < 100f);
        Assert.Equal(5f, Arrest.CPRQuality);
        // Sets energy just above the threshold. Once it falls to 15 or less, quality drops from 5
        // to 2.
        fatigue.CompressorEnegy = 16f;
        Until(() => fatigue.CompressorEnegy <= 15f, read: false);
        Assert.Equal(2f, Arrest.CPRQuality);
        Until(() => !DialogueSystem.instance.IsShowing);
        Give("SwitchCom");
        Until(() => Arrest.CurrentCPRGuy == NPCRole.Helper && Arrest.IsStartedCPR);
        // With the helper compressing, quality is back at 5, and the resting compressor's energy
        // rises over the next three seconds.
        Assert.Equal(5f, Arrest.CPRQuality);
        float rested = fatigue.CompressorEnegy;
        Wait(3f);
        Assert.True(fatigue.CompressorEnegy > rested);
    }

    [Fact]
    public void ThemePlaysAndTheCprSoundPausesAndResumesWithTheGame()
    {
        Fresh("Level02");
        // Returns the source of the first sound entry of the given type.
        AudioSource Source(AudioType type) => AudioManager.instance.sounds.First(s => s.type == type).source;
        Assert.True(Source(AudioType.Theme).isPlaying);
        Assert.False(Source(AudioType.Theme2).isPlaying);
        Give("StartCPR");
        Until(() => Arrest.IsStartedCPR);
        Until(Ready);
        // The grunt sound plays while CPR runs, stops on pause and plays again on resume.
        Assert.True(Source(AudioType.Grunt).isPlaying);
        Click("PauseButton");
        Assert.False(Source(AudioType.Grunt).isPlaying);
        Click("ResumeButton");
        Assert.True(Source(AudioType.Grunt).isPlaying);
        Click("PauseButton");
        Click("MenuButton");
        // Leaving for the menu swaps Theme for Theme2.
        Assert.True(Source(AudioType.Theme2).isPlaying);
        Assert.False(Source(AudioType.Theme).isPlaying);
    }

    [Fact]
    public void CommandIsRefusedWhenTooLittleOfTheCycleIsLeft()
    {
        Fresh("Level02");
        Give("StartCPR");
        State(GameStates.ArrestCycle);
        Shock();
        Cpr();
        // Lets the cycle clock pass 112 before the commands, which leaves too little of the cycle
        // for them.
        Until(() => TimeController.instance.CurrentCycleTime > 112f && Ready());
        Give("IVIOAccess");
        UntilShown("TextContent: Wait--there’s not enough time");
        // The refused IV never opens the med bar, and the refused bag-mask leaves respiration at
        // None.
        Assert.False(Find("MedBar").activeSelf);
        Give("MaskBag");
        UntilShown("TextContent: There’s not enough time");
        Assert.Equal(Respiration.None, Patient.instance.RespirationMode);
    }

    [Fact]
    public void WrongActionCostsAStarAndTheHintsHideInPhysicianModeOnly()
    {
        Fresh("Level03");
        Give("StartCPR");
        // CPR on this day 3 patient is a wrong command. The first one leaves the star total at 0,
        // and a second brings it to -1.
        UntilShown("TextContent: What the--stop pushing");
        Wait(2f);
        Assert.Equal(0, Patient.instance.Star);
        Until(Ready);
        Click("PauseButton");
        // The pause menu names the diagnosis in the default mode. Toggling the game mode hides it
        // there, and later on the diagnosis card too.
        Assert.Contains("PauseDiagnosis: Unknown Stable Bradycardia", Screen);
        Click("OptionsButton");
        Click("GameModeToggle");
        Click("OptionsClose");
        Assert.Contains("PauseDiagnosis: N/A in Physician mode", Screen);
        Click("ResumeButton");
        Give("StartCPR");
        UntilShown("TextContent: What the--stop pushing");
        Until(() => Patient.instance.Star == -1);
        Give("O2can");
        Iv();
        UntilCard(() => CurrentLevelController.CurrentGameState == GameStates.BradyUnstable);
        Assert.Contains("DiagnosisText: N/A in Physician mode", Screen);
    }

    [Fact]
    public void ShockInANonShockableRhythmHurtsAndCostsTheCleanCycle()
    {
        Fresh("Level06");
        UnstableBradycardia();
        State(GameStates.ArrestCycle);
        // In asystole a shock is a wrong action: the team questions it, health drops by 15 and the
        // shock is not counted.
        Give("Defib");
        UntilShown("TextContent: Doctor! Are we following the guidelines?");
        Assert.Contains("Cause: Defib", Screen);
        Assert.Contains("Amount: -15", Screen);
        Assert.True(Arrest.IsWrongActionInPEA);
        Cpr();
        Assert.Equal(0, Arrest.ShockCount);
        Cycle(2);
        // The wrong action leaves no correct PEA cycle by cycle 2, and the rhythm stays asystole.
        Assert.Equal(0, Arrest.CorrectPEACycle);
        Assert.Equal("Asystole", CurrentLevelController.currentDx.fullName);
    }

    [Fact]
    public void EttOnDay7FailsAndTheTeamSwitchesToBagMask()
    {
        Fresh("Level07");
        WideTachycardia();
        State(GameStates.ArrestCycle);
        Shock();
        Cpr();
        // On day 7 the ETT lands in the esophagus. The team switches to bag-mask, and the attempt
        // still counts once.
        Give("ETT");
        UntilShown("TextContent: Doctor! The patient's chest isn’t moving.");
        UntilShown("TextContent: Oh..shit! It's in esophagus!!");
        Until(() => Patient.instance.RespirationMode == Respiration.MaskBag);
        Assert.Equal(1, Arrest.ETTCount);
        NoErrors();
    }
}
