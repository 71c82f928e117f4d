/*
 * Checks what a day shows and how it reacts to the player, apart from the treatment itself: intro,
 * new-command panel, command tabs, dialogue, diagnosis card, pause menu, log, status bar, props
 * and camera. It chooses commands through DayTests.Give and DayTests.Ready, so nothing covers the
 * menu when a command is picked. The time scale runs through most tests. It reads 4 while a day
 * runs, 1 while a command tab is open, and 0 under an intro, dialogue, card, pause or log.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>What every day shows: intro, command menu, dialogue, card, pause, log, status, props, camera.</summary>
public class LevelUiTests
{
    /// <summary>
    /// Reads a legacy UI Text by object name, as used by the status bar checks.
    /// </summary>
    static string Text(string name) => Find(name).GetComponent<Text>().text;

    /// <summary>Day 2 after the crash cart has come: the first arrest cycle is running.</summary>
    static void ArrestStarted()
    {
        Fresh("Level02");
        DayTests.Give("StartCPR");
        // Waiting for Ready as well means no dialogue or card covers the menu when the calling
        // test goes on.
        Until(() => CurrentLevelController.CurrentGameState == GameStates.ArrestCycle && DayTests.Ready());
    }

    [Fact]
    public void DayIntroFreezesTheGameAndDay3ShowsTheNewCommandsFirst()
    {
        Fresh("Level01");
        // Half a second in, the intro is up and time is frozen. Three seconds later it is gone and
        // the speed is back to 4.
        Wait(0.6f);
        Assert.Contains("LevelNum: Day 1", Screen);
        Assert.Contains("LevelDesc: Beginning Day", Screen);
        Assert.Equal(0f, Time.timeScale);
        Wait(3f);
        Assert.DoesNotContain("LevelNum", Screen);
        Assert.Equal(4f, Time.timeScale);

        // Day 3 opens with the new-command panel, which also freezes time until it is closed.
        Fresh("Level03");
        Wait(4f);
        Assert.Contains("NewCommandPanelTitle", Screen);
        Assert.Equal(0f, Time.timeScale);
        Click("NewCommandClose");
        Assert.Equal(4f, Time.timeScale);
    }

    [Fact]
    public void CommandTabsListTheCommandsSlowTimeAndShowWhyOneIsDisabled()
    {
        Fresh("Level02");
        Until(DayTests.Ready);
        // The tab's Noti dot is shown at the start and clears once the tab has been opened.
        Assert.True(Find("ToggleProcedure").transform.Find("Noti").gameObject.activeSelf);
        // While the tab is closed StartCPR can't be clicked, and at the start of day 2 the
        // breathing tab is not interactable.
        Assert.False(Host.Click("StartCPR"));
        Assert.False(Find("ToggleBreathing").GetComponent<Toggle>().IsInteractable());
        Click("ToggleProcedure");
        // An open tab slows the game to 1, and choosing a command brings it back to 4.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Find("ToggleProcedure").transform.Find("Noti").gameObject.activeSelf);
        string[] names = Host.Look().Where(l => l.StartsWith("Name: ")).ToArray();
        Assert.Equal(new[] { "Name: Start CPR", "Name: IV/IO Access" }, names);
        Assert.Contains("Time: None", Screen);
        Assert.Contains("Time: 10s", Screen);
        Click("IVIOAccess");
        Assert.Equal(4f, Time.timeScale);
        Click("ToggleProcedure");
        // Reopened while IV/IO runs, the tab says the command is executing and refuses it again.
        Assert.Contains("Info: Command is executing", Screen);
        Assert.False(Host.Click("IVIOAccess"));
        Click("ToggleProcedure");
        Until(() => Patient.instance.IsIVOpened);
        Assert.Contains("ToastText: IV/IO placed and working!", Screen);
    }

    [Fact]
    public void DialogueShowsOneLineAtATimeAndFreezesTheGameUntilClosed()
    {
        Fresh("Level01");
        Until(() => DialogueSystem.instance.IsShowing, read: false);
        Assert.Contains("TextContent: Help! The patient is unresponsive", Screen);
        Assert.Contains("Name: Coconut", Screen);
        Assert.Contains("Role: Nurse, Role: Airway Management", Screen);
        Assert.False(Host.Click("PauseButton"));
        // Time.time stays where it was over a three-second wait while the dialogue is up.
        float frozenAt = Time.time;
        Wait(3f);
        Assert.Equal(frozenAt, Time.time);
        Click("DialogueNext");
        Assert.Contains("TextContent: Welcome Doctor!", Screen);
        Assert.Equal(0f, Time.timeScale);
        Click("DialogueNext");
        Assert.DoesNotContain("TextContent", Screen);
        Assert.Equal(4f, Time.timeScale);
        // After the dialogue a slide appears. Pause is refused under it, and closing it leaves the
        // speed at 4.
        Until(() => Find("Slide1").activeSelf, read: false);
        Assert.False(Host.Click("PauseButton"));
        Click("Slide1Close");
        Assert.Equal(4f, Time.timeScale);
    }

    [Fact]
    public void DiagnosisCardShowsTheDiagnosisWithTheEcgAndClosingRestoresSpeed()
    {
        Fresh("Level03");
        UntilCard(() => true);
        Assert.Contains("DiagnosisText: Unknown Stable Bradycardia", Screen);
        Assert.Contains("DescriptionText: Waiting for an ECG result.", Screen);
        // The card shows the expected commands as sprite tags for oxygen and IV/IO.
        Assert.Contains("name=\"o2can\"> + <sprite=\"CommandSprites\" name=\"ivioAccess\">", Screen);
        Assert.Equal(0, Find("ECG").GetComponent<Animator>().GetInteger("EKGType"));
        Assert.Equal(0f, Time.timeScale);
        Click("CardClose");
        Assert.False(Find("DiagnosisCard").activeSelf);
        Assert.True(Time.timeScale > 0f);
    }

    [Fact]
    public void PauseMenuPausesResumesRestartsAndLeavesTheDay()
    {
        ArrestStarted();
        Click("PauseButton");
        Assert.Equal(0f, Time.timeScale);
        Assert.Contains("PauseDiagnosis: " + CurrentLevelController.currentDx.fullName, Screen);
        Click("ResumeButton");
        Assert.Equal(4f, Time.timeScale);
        Click("PauseButton");
        // Restart reloads Level02, so the engine log names that scene twice, and the state is back
        // to ArrestStart.
        Click("RestartButton");
        Wait(0.6f);
        Assert.Equal(2, Engine.Log.Count(l => l == "Loaded scene Level02"));
        Assert.Equal(GameStates.ArrestStart, CurrentLevelController.CurrentGameState);
        Click("PauseButton");
        // At that point the log and next-day buttons can't be clicked from the pause menu.
        Assert.False(Host.Click("LogButton"));
        Assert.False(Host.Click("NextDayButton"));
        Click("MenuButton");
        Assert.Equal("Menu", Engine.ActiveScene);

        Fresh("Level04");
        Click("PauseButton");
        Click("QuitButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void LogListsCycleStartsAndCommandsByFullNameWithTheirTime()
    {
        ArrestStarted();
        DayTests.Give("SwitchCom");
        Until(() => ArrestController.instance.IsStartedCPR);
        Click("LogButton");
        // The log freezes the game while it is open.
        Assert.Equal(0f, Time.timeScale);
        string[] log = Host.Look().Where(l => l.StartsWith("Log")).ToArray();
        Assert.Contains("LogName: Cycle 1 started", log);
        Assert.Contains("LogName: Start CPR", log);
        // At least one entry carries a time that starts with 0:.
        Assert.Contains(log, l => l.StartsWith("LogTime: 0:"));
        Click("LogClose");
        Assert.DoesNotContain("LogName", Screen);
        Assert.Equal(4f, Time.timeScale);
    }

    [Fact]
    public void StatusBarShowsCycleClockHealthColourStarsAndProgress()
    {
        ArrestStarted();
        Wait(2f);
        // During a cycle the timer shows the arrest clock text, which differs from the normal one.
        Assert.Equal(TimeController.instance.GetTimeText("arrest"), Text("TimeText"));
        Assert.NotEqual(TimeController.instance.GetTimeText("normal"), Text("TimeText"));
        Assert.Equal(Patient.instance.GetHealthText(), Text("HealthText"));
        Assert.Equal(" / 16", Text("FullScoreText"));
        Assert.Equal(Patient.instance.Star.ToString(), Text("StarText"));
        // At this point the progress bar reads 1/11, checked to three places.
        Assert.Equal(1f / 11f, Find("ProgressBar").GetComponent<Slider>().value, 3);
        // Dropping health to 10 turns the health text red, (255, 94, 94).
        Patient.instance.ChangeHealth(-Patient.instance.Health + 10, "Disease");
        Assert.Equal(new Color32(255, 94, 94, 255), (Color32)Find("HealthText").GetComponent<Text>().color);
    }

    [Fact]
    public void PropsFollowTheDayCrashCartPadsBedAndIvPole()
    {
        Fresh("Level03");
        Assert.True(Find("Bed").GetComponent<Animator>().GetBool("IsLifted"));
        DayTests.Give("O2can");
        DayTests.Give("IVIOAccess");
        // The crash cart stays hidden until the rhythm turns unstable; the cart and the sitting
        // pads then appear.
        Assert.False(Find("CrashCart").activeSelf);
        Until(() => CurrentLevelController.CurrentGameState == GameStates.BradyUnstable);
        Assert.True(Find("CrashCart").activeSelf);
        Assert.True(Find("PadsSitPos").activeSelf);
        DayTests.Give("Atropine");
        Until(() => BradyController.instance.AtropineCount == 1);
        // The IV pole appears only once the dopamine infusion starts, not with atropine.
        Assert.False(Find("IVPole").activeSelf);
        DayTests.Give("DopaInf");
        Until(() => Patient.instance.IsOnDopaInf);
        Assert.True(Find("IVPole").activeSelf);
    }

    [Fact]
    public void CameraGoesToWhoeverActsAndPansUnlessAnEffectPlays()
    {
        Fresh("Level03");
        Transform camera = Camera.main.transform;
        DayTests.Give("IVIOAccess");
        Wait(0.6f);
        // Choosing IV/IO brings the camera to MedView within 0.6.
        Assert.Equal(Find("MedView").transform.position, camera.position);
        Host.Command("drag 100 0");
        // A drag of 100 to the right moves the camera 1 unit left along x.
        Assert.Equal(Find("MedView").transform.position.x - 1f, camera.position.x, 3);
        Until(() => Patient.instance.IsIVOpened);
        DayTests.Give("Atropine");
        Until(() => Find("EffectOverlay").activeSelf, read: false);
        Vector3 held = camera.position;
        Host.Command("drag 100 0");
        // While an effect overlay plays, a drag leaves the camera where it was.
        Assert.Equal(held, camera.position);
    }
}
