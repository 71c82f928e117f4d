/*
 * Builds one day's level scene in code, reached through the "Level0N" scene entries that Register
 * adds. It first makes the audio and data objects, then the room's marker transforms, the camera,
 * props, patient and team, then the canvas UI, and last the level controllers. Transforms and
 * objects made early are stored in the fields of later components: the same people and places go
 * into CharacterMovement, CharacterAnimationController, PopupTextController and more. Panels start
 * hidden because Panel defaults to inactive. ToFront reorders siblings so that full-screen panels
 * are drawn, and so block clicks, above the menus and buttons made before them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// One text per tutorial slide, read by index in the day-1 loop that makes six slides, so this
    /// array needs at least six entries or that loop throws.
    /// </summary>
    static readonly string[] SlideTexts =
    {
        "The patient loses health over time. Open the command menu below and choose what the team does.",
        "Stars: actions that follow the guideline earn stars. The full score is shown next to your stars.",
        "Time runs fast. Opening the command menu slows it down; closing it brings back normal speed.",
        "Game mode: Pause => Options => Physician turns off the diagnosis and treatment hints.",
        "Preparation time: some commands take time before they act; others act at once.",
        "Switch the person doing CPR before he tires, to keep CPR quality up.",
    };

    /// <summary>One day's scene: the room, the team, the props and the game's UI.</summary>
    static void Level(int day)
    {
        // Audio makes the AudioManager with one Sound for each AudioType.
        Audio();
        // The three database components share this single object.
        GameObject databases = Obj("Databases");
        databases.AddComponent<NPCDatabase>();
        databases.AddComponent<DiagnosisDatabase>();
        databases.AddComponent<CommandsDatabase>();
        Add<TimeController>("TimeController");

        // The room: the patient's bed at the origin and the team's places around it.
        Transform room = Obj("Room").transform;
        // At sets the world position after parenting, and Room stays at the origin, so these
        // coordinates are world coordinates on the floor (y 0) around the bed.
        Transform Place(string name, float x, float z) => At(name, new Vector3(x, 0, z), room).transform;
        Transform cprStart = Place("CPRStartPos", -1f, 0f), leaderPos = Place("LeaderPos", 1.5f, -1.5f);
        Transform evaluatePos = Place("EvaluatePos", 0.8f, -0.6f), recorderPos = Place("RecorderPos", 3.5f, -3f);
        Transform medPos = Place("MedPos", 1.5f, 1.2f), airwayPos = Place("AirwayPos", 0f, 1.6f);
        Transform ettPos = Place("ETTPos", 0.8f, 1.8f), ettAvoidPos = Place("ETTAvoidPos", -3f, 2f);
        Transform compressorPos = Place("CompressorPos", -2f, -1f), helperPos = Place("HelperPos", -3f, -2f);
        Transform cardiologistPos = Place("CardiologistPos", 3f, -1f);
        // CPRPos is raised half a unit above the floor, unlike the Place markers, and both the
        // Compressor and the Helper get it below; cprStart is a separate floor marker.
        Transform cprPos = At("CPRPos", new Vector3(-0.7f, 0.5f, 0f), room).transform;

        // The camera starts at (0, 6, -6), the same spot as the PatientView marker made next.
        var camera = Add<Camera>("Main Camera");
        var cameraController = camera.gameObject.AddComponent<CameraController>();
        camera.transform.position = new Vector3(0, 6, -6);
        cameraController.patientView = At("PatientView", new Vector3(0, 6, -6), room).transform;
        cameraController.leaderView = At("LeaderView", new Vector3(2, 3, -5), room).transform;
        cameraController.medView = At("MedView", new Vector3(3, 3, 2), room).transform;
        cameraController.airwayView = At("AirwayView", new Vector3(-1, 3, 4), room).transform;

        var props = Add<PropsController>("Props");
        Transform p = props.transform;
        // Pads, PadsSitPos, CrashCart, BagValveMask, AdvancedAirway, IVPole and Notebook start
        // inactive; Ambu and Bed use Animated's default and start active.
        props.pads = Obj("Pads", p, false);
        props.padsSitPos = Obj("PadsSitPos", p, false);
        props.crashCartAnim = Animated("CrashCart", p, false);
        // crashCart is the Animator's own object, so both fields refer to one GameObject; the same
        // object is handed to ArrestController at the end.
        props.crashCart = props.crashCartAnim.gameObject;
        props.crashCart.transform.position = new Vector3(2.5f, 0, 0.5f);
        props.crashCartAirwayPos = At("CrashCartAirwayPos", new Vector3(-1f, 0, 2.2f), p).transform;
        props.bvm = Obj("BagValveMask", p, false);
        props.ambuAnim = Animated("Ambu", p);
        props.advAirway = Obj("AdvancedAirway", p, false);
        props.ivPole = Obj("IVPole", p, false);
        props.bedAnim = Animated("Bed", p);
        props.notebook = Obj("Notebook", p, false);

        var patient = Add<Patient>("Patient");
        patient.gameObject.AddComponent<Animator>();
        Obj("InMouth", patient.transform);

        // The team, each with an agent, an animator and its role's script.
        GameObject Person<T>(string name, float x, float z) where T : Component
        {
            // People are made without a parent, as roots at their start spots, e.g. the Leader at
            // (0, 0, -8), well away from the Place markers they are later sent to.
            GameObject go = At(name, new Vector3(x, 0, z));
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<Animator>();
            go.AddComponent<T>();
            return go;
        }
        // Most start behind the camera side at z -5 to -12; only Airway starts at (0.5, 0, 2),
        // close to its AirwayPos (0, 0, 1.6).
        GameObject leader = Person<Leader>("Leader", 0f, -8f), recorder = Person<Recorder>("Recorder", 1f, -8.5f);
        GameObject med = Person<Med>("Med", -1f, -8.5f), airway = Person<Airway>("Airway", 0.5f, 2f);
        GameObject compressor = Person<Compressor>("Compressor", -3f, -5f), helper = Person<Helper>("Helper", -4f, -5.5f);
        GameObject cardiologist = Person<Cardiologist>("Cardiologist", 6f, -12f);
        compressor.GetComponent<Compressor>().CPRPos = cprPos;
        helper.GetComponent<Helper>().CPRPos = cprPos;

        // CharacterMovement receives all seven team members, the patient and all eleven floor
        // markers, but not CPRPos.
        var movement = Add<CharacterMovement>("CharacterMovement");
        movement.Leader = leader; movement.Recorder = recorder; movement.Med = med; movement.Airway = airway;
        movement.Compressor = compressor; movement.Helper = helper; movement.Cardiologist = cardiologist;
        movement.Patient = patient.gameObject;
        movement.ETTPos = ettPos; movement.ETTAvoidPos = ettAvoidPos; movement.CPRStartPos = cprStart;
        movement.EvaluatePos = evaluatePos; movement.LeaderPos = leaderPos; movement.RecorderPos = recorderPos;
        movement.MedPos = medPos; movement.AirwayPos = airwayPos; movement.CompressorPos = compressorPos;
        movement.HelperPos = helperPos; movement.CardiologistPos = cardiologistPos;

        // The animation controller gets the same people and patient but no places.
        var animation = Add<CharacterAnimationController>("CharacterAnimation");
        animation.leader = leader; animation.recorder = recorder; animation.med = med; animation.airway = airway;
        animation.compressor = compressor; animation.helper = helper; animation.cardiologist = cardiologist;
        animation.patient = patient.gameObject;

        // The game's UI.
        Transform canvas = Obj("Canvas").transform;
        var characterUI = Add<CharacterUIController>("CharacterUI", canvas);
        // Each bar is an inactive holder with a panel inside; the panel, not the holder, is
        // returned and stored, so the stored panel shows only once its holder is activated.
        // Progress starts empty (fillAmount 0). The icon variant adds a masked Image and a "0%"
        // label.
        GameObject Bar(string name, bool withIcon)
        {
            GameObject holder = Obj(name + "Bar", characterUI.transform, false);
            GameObject panel = Obj(name + "Panel", holder.transform);
            Image("Progress", panel.transform).fillAmount = 0f;
            if (withIcon)
            {
                Image("Image", Obj("Mask", panel.transform).transform);
                Label("Percentage", panel.transform, "0%");
            }
            return panel;
        }
        characterUI.leaderPanel = Bar("Leader", true);
        characterUI.medPanel = Bar("Med", true);
        characterUI.airwayPanel = Bar("Airway", true);
        // The Compressor and Helper bars have only the progress image.
        characterUI.compressorPanel = Bar("Compressor", false);
        characterUI.helperPanel = Bar("Helper", false);

        Add<CompressorController>("CompressorController");

        var effects = Add<EffectController>("Effects", canvas);
        // Index i pairs with particleNames[i], so the name order fixes which slot holds which
        // effect; the paths match the "Effects/..." prefabs that Register adds.
        effects.particles = new GameObject[5];
        string[] particleNames = { "Epi", "Amio", "Tachy", "Brady", "Excrete" };
        for (int i = 0; i < 5; i++) effects.particles[i] = Resources.Load<GameObject>("Effects/" + particleNames[i]);
        effects.overlay = Obj("EffectOverlay", effects.transform, false);
        effects.canvasEffect = Obj("CanvasEffect", effects.transform);
        effects.canvasEffect.AddComponent<Animator>();
        effects.canvasEffect.AddComponent<Image>();
        effects.patient = patient.gameObject;
        effects.icon = Image("EffectIcon", effects.canvasEffect.transform);

        var popups = Add<PopupTextController>("PopupTexts", canvas);
        // The popup controller's parent field is its own object.
        popups.parent = popups.gameObject;
        // popups.CPRPos is the floor marker cprStart (-1, 0, 0), not the raised cprPos.
        popups.airwayPos = airwayPos; popups.CPRPos = cprStart; popups.patientPos = patient.transform; popups.medPos = medPos;

        var toasts = Add<ToastSystem>("Toasts", canvas);
        // The toast object starts active.
        toasts.toastObj = Obj("Toast", toasts.transform);
        toasts.toastText = Label("ToastText", toasts.toastObj.transform);

        var dialogue = Add<DialogueSystem>("DialogueSystem", canvas);
        GameObject dialogueBox = Obj("Dialogue", dialogue.transform);
        dialogue.dialoguePanel = Obj("DialoguePanel", dialogueBox.transform);
        Label("TextContent", dialogue.dialoguePanel.transform);
        Label("Role", dialogue.dialoguePanel.transform);
        Label("Name", dialogue.dialoguePanel.transform);
        dialogue.avatar = Image("Avatar", dialogue.dialoguePanel.transform);
        // The Next button is the dialogue's background: a click calls ContinueDialogue, and as a
        // click blocker it stops clicks on anything drawn under it while shown.
        dialogue.dialogueBackground = Button("DialogueNext", dialogueBox.transform, "Next", dialogue, "ContinueDialogue");
        BlockClicks(dialogue.dialogueBackground.gameObject);

        var log = Add<LogController>("Log", canvas);
        // The log panel starts hidden, as Panel's default, until Show runs.
        log.panel = Panel("LogPanel", log.transform, "Treatment log");
        Transform scroll = Obj("Scroll View", Obj("Panel", log.panel.transform).transform).transform;
        scroll.gameObject.AddComponent<ScrollRect>();
        log.content = Obj("LogContent", scroll);
        BlockClicks(log.panel);
        // Persistent listeners run in the order added, so Show runs before PlaySound; the close
        // button below works the same with Hide.
        Button("LogButton", canvas, "Log", log, "Show").onClick.AddPersistentListener(log, "PlaySound");
        Button("LogClose", log.panel.transform, "Close", log, "Hide").onClick.AddPersistentListener(log, "PlaySound");

        var status = Add<UIStatus>("Status", canvas);
        status.progressSlider = Add<Slider>("ProgressBar", status.transform);
        status.time = Label("TimeText", status.transform);
        status.health = Label("HealthText", status.transform);
        status.star = Label("StarText", status.transform);
        status.fullScore = Label("FullScoreText", status.transform);
        status.starFlyAnim = Animated("StarFly", status.transform);

        var card = Add<UIModalEvaluation>("Evaluation", canvas);
        card.modalBackground = Image("CardBackground", card.transform);
        // The card background starts disabled; Host.Click passes over a BlocksClicks object whose
        // Image is disabled, so it blocks only once enabled.
        card.modalBackground.enabled = false;
        BlockClicks(card.modalBackground.gameObject);
        // A null title skips the title label.
        card.modal = Panel("DiagnosisCard", card.transform, null);
        card.diagnosis = Label("DiagnosisText", card.modal.transform);
        card.description = Label("DescriptionText", card.modal.transform);
        card.TxIcons = Tmp("TreatmentIcons", card.modal.transform);
        card.ekgAnim = Animated("ECG", card.modal.transform);
        Button("CardClose", card.modal.transform, "Close", card, "Hide").onClick.AddPersistentListener(card, "PlaySound");

        var flow = Add<UIGameFlow>("GameFlow", canvas);
        Transform f = flow.transform;
        // Image is called with active false, so the flow background starts hidden.
        flow.background = Image("FlowBackground", f, 1f, false).gameObject;
        flow.levelPanel = Panel("LevelPanel", f, null);
        flow.levelNum = Label("LevelNum", flow.levelPanel.transform);
        flow.levelDesc = Label("LevelDesc", flow.levelPanel.transform);
        flow.overlay = Obj("Overlay", f, false);
        flow.newCommandPanel = Panel("NewCommandPanel", f, "New commands have been added to the menu for today's case.");
        Button("NewCommandClose", flow.newCommandPanel.transform, "OK", flow, "HideNewCommand");
        flow.winPanel = Panel("WinPanel", f, "The patient is saved!");
        // The win stars are active, but as children of the inactive WinPanel they show only with
        // it.
        flow.stars = Stars("WinStar", flow.winPanel.transform, true);
        flow.scoreText = Label("ScoreText", flow.winPanel.transform);
        flow.fullScoreText = Label("WinFullScoreText", flow.winPanel.transform);
        // WinPanel gets two fireworks, WinFirework1 and WinFirework2.
        flow.fireworks = Many("WinFirework", 2, flow.winPanel.transform, true);
        flow.losePanel = Panel("LosePanel", f, "The patient didn't make it.");
        // All four flow panels catch the clicks on what lies under them while shown.
        BlockClicks(flow.overlay, flow.newCommandPanel, flow.winPanel, flow.losePanel);

        var pause = Add<PauseMenu>("PauseMenu", canvas);
        pause.panel = Panel("PausePanel", pause.transform, "Paused");
        pause.diagnosis = Label("PauseDiagnosis", pause.panel.transform);
        pause.description = Label("PauseDescription", pause.panel.transform);
        pause.TxIcons = Tmp("PauseTreatmentIcons", pause.panel.transform);
        pause.ekgAnim = Animated("PauseECG", pause.panel.transform);
        BlockClicks(pause.panel);
        Button("PauseButton", canvas, "Pause", pause, "PauseBtnClicked").onClick.AddPersistentListener(pause, "PlaySound");
        Button("ResumeButton", pause.panel.transform, "Resume", pause, "ResumeBtnClicked").onClick.AddPersistentListener(pause, "PlaySound");
        // The Restart, MainMenu and Next day buttons on the pause, win and lose panels all call
        // PauseMenu methods.
        Button("RestartButton", pause.panel.transform, "Restart", pause, "RestartLevel");
        Button("MenuButton", pause.panel.transform, "Main menu", pause, "GoMainMenu");
        Button("QuitButton", pause.panel.transform, "Quit", pause, "Quit");
        Button("WinNext", flow.winPanel.transform, "Next day", pause, "GoNextLevel");
        Button("WinRestart", flow.winPanel.transform, "Play again", pause, "RestartLevel");
        Button("WinMenu", flow.winPanel.transform, "Main menu", pause, "GoMainMenu");
        Button("LoseRestart", flow.losePanel.transform, "Try again", pause, "RestartLevel");
        Button("LoseMenu", flow.losePanel.transform, "Main menu", pause, "GoMainMenu");
        // Here the options close button calls Hide; the main menu uses MainMenuHide.
        OptionsController options = Options(pause.panel.transform, "Hide");
        Button("OptionsButton", pause.panel.transform, "Options", options, "Show").onClick.AddPersistentListener(options, "PlaySound");
        // The options object is made before OptionsButton under the pause panel; moving it last
        // draws its panel above that button and every other pause button.
        ToFront(options.gameObject);

        var commands = Add<UICommands>("CommandMenu", canvas);
        // Host.OnScreen treats anything under a CanvasGroup with alpha 0 or less as off screen, so
        // this group can hide the whole command menu.
        commands.gameObject.AddComponent<CanvasGroup>();
        Transform c = commands.transform;
        commands.panelInGame = Obj("PanelInGame", c);
        commands.panelBackground = Image("PanelBackground", c);
        commands.scrollViews = Obj("ScrollViews", c);
        commands.toggleGroup = Add<ToggleGroup>("Tabs", c);
        string[] tabs = { "ToggleProcedure", "ToggleBreathing", "ToggleMedication" };
        string[] tabLabels = { "Procedures", "Breathing", "Medications" };
        commands.toggleButtons = new Toggle[3];
        commands.contents = new GameObject[3];
        // tabs, tabLabels, toggleButtons and contents are indexed together and must keep the same
        // length of three.
        for (int i = 0; i < 3; i++)
        {
            Toggle tab = commands.toggleButtons[i] = Add<Toggle>(tabs[i], commands.toggleGroup.transform);
            tab.group = commands.toggleGroup;
            Label(tabs[i] + "Label", tab.transform, tabLabels[i]);
            Label("Noti", tab.transform, "new");
            // Each tab passes itself as the argument to CategorySelected.
            tab.onValueChanged.AddPersistentListener(commands, "CategorySelected", tab);
            // Content objects are named from the labels, e.g. "ProceduresContent", under
            // ScrollViews.
            commands.contents[i] = Obj(tabLabels[i] + "Content", commands.scrollViews.transform);
        }

        Add<UICommandsEventHandler>("CommandsEventHandler");
        Add<CommandsController>("CommandsController");
        Add<Excrete>("Excrete");
        // The full-screen panels are drawn above the command menu and the pause and log buttons.
        ToFront(log.gameObject, card.gameObject, dialogue.gameObject, pause.gameObject, flow.gameObject);

        // Only day 1 gets the tutorial and the store prompt.
        if (day == 1)
        {
            var tutorial = Add<TutorialController>("Tutorial", canvas);
            tutorial.overlay = Obj("TutorialOverlay", tutorial.transform, false);
            BlockClicks(tutorial.overlay);
            // Six slides, each a hidden Panel with one SlideTexts entry; its close button passes
            // the slide index i to HideSlide, e.g. Slide3Close passes 2.
            tutorial.slides = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                tutorial.slides[i] = Panel("Slide" + (i + 1), tutorial.transform, SlideTexts[i]);
                Button("Slide" + (i + 1) + "Close", tutorial.slides[i].transform, "Got it", tutorial, "HideSlide", i);
            }
            var levelUI = Add<Level01UI>("Level01UI", canvas);
            // Unlike the other panels, the store modal is made active.
            levelUI.StoreModal = Panel("StoreModal", levelUI.transform, "Days 2 to 7 are locked. Unlock them in the store?", true);
            Button("GoToStore", levelUI.StoreModal.transform, "Store", levelUI, "GoToStore");
            Button("CloseStoreModal", levelUI.StoreModal.transform, "Close", levelUI, "CloseModal");
            BlockClicks(levelUI.StoreModal);
        }

        // The level controllers are made last; only days 1, 2, 6 and 7 add a day-specific
        // component, so days 3 to 5 run with the shared controllers alone.
        GameObject level = Obj("LevelController");
        level.AddComponent<CurrentLevelController>();
        level.AddComponent<ArrestController>().crashCart = props.crashCart;
        level.AddComponent<BradyController>();
        level.AddComponent<TachyController>();
        if (day == 1) level.AddComponent<Level01>();
        if (day == 2) level.AddComponent<Level02>();
        if (day == 6) level.AddComponent<Level06>();
        if (day == 7) level.AddComponent<Level07>();
    }
}
