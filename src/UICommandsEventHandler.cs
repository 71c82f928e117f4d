/*
 * Turns each command name from the resuscitation UI into a timed sequence of camera moves,
 * animations, button locks and patient changes, and then raises a static event that other
 * components subscribe to. Most commands run in two stages. A public method checks the time left
 * in the cycle (120 minus CurrentCycleTime) and schedules work with Invoke or a coroutine. A
 * private Invoke-prefixed method later raises the event and logs it. Character-movement callbacks
 * are subscribed just before a move starts and unsubscribed inside the callback, so each
 * subscription serves one move. The airway steps share onAdvAirwayBefore, RemoveAirwayTime and
 * OffsetTime between removing an old airway and inserting a new one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Scene singleton whose static events outlive any one instance; Reset clears them.
/// </summary>
public class UICommandsEventHandler : MonoBehaviour
{
    public delegate void CommandEventHandler();
    /// <summary>
    /// Carries the command name so one event can serve every command.
    /// </summary>
    public delegate void ExcreteEventHandler(string commandName);

    // Singleton
    public static UICommandsEventHandler instance;

    // suppress timing
    public float RemoveAirwayTime { get; set; }
    /// <summary>
    /// Safety margin in seconds added to a command's own time by IsEnoughAirwaytime.
    /// </summary>
    public float OffsetTime { get; set; }

    // cardiovert at tachyshock only once
    private bool cardiovertSedated = false;

    /// <summary>
    /// Set by RemoveAdvAirway before it clears the respiration mode. It is read by removeAirwayDmg,
    /// which can run RemoveAirwayTime seconds later, after the mode already reads None.
    /// </summary>
    private bool onAdvAirwayBefore = false;

    // use for dialogue txt only
    private bool fistNotEnoughTime = true;

    public ArrestDialogue dialogs = new ArrestDialogue();

    /// <summary>
    /// Keeps the first instance; any later copy destroys its own GameObject, so instance always
    /// points at the survivor.
    /// </summary>
    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    private void Start()
    {
        // Defaults used by the airway time check. With a command time of 10, an airway change
        // needs 15 seconds left in the cycle, or 25 if an LMA or ETT must come out first.
        RemoveAirwayTime = 10;
        OffsetTime = 5;
    }

    /// <summary>
    /// Dispatches a UI command string to the method of the same name. Unknown strings fall through
    /// and do nothing, so names such as "CalcliumBlock" must match exactly. Excrete is not
    /// reachable from here.
    /// </summary>
    public void MethodCaller(string methodName)
    {
        switch (methodName)
        {
            case "StartCPR":
                StartCPR();
                break;

            case "StopCPR":
                StopCPR();
                break;

            case "SwitchCom":
                SwitchCom();
                break;

            case "Vagal":
                Vagal();
                break;

            case "Defib":
                Defib();
                break;

            case "CardioVerse":
                CardioVerse();
                break;

            case "Pacing":
                Pacing();
                break;

            case "O2can":
                O2can();
                break;

            case "MaskBag":
                MaskBag();
                break;

            case "LMA":
                LMA();
                break;

            case "ETT":
                ETT();
                break;

            case "IVIOAccess":
                IVIOAccess();
                break;

            case "Epi":
                Epi();
                break;

            case "Amio":
                Amio();
                break;

            case "Adeno":
                Adeno();
                break;

            case "BetaBlocker":
                BetaBlocker();
                break;

            case "CalcliumBlock":
                CalcliumBlock();
                break;

            case "AmioInf":
                AmioInf();
                break;

            case "Atropine":
                Atropine();
                break;

            case "DopaInf":
                DopaInf();
                break;

            case "EpiInf":
                EpiInf();
                break;
        }
    }

    /// <summary>
    /// CPR
    /// </summary>
    public static event CommandEventHandler OnStartCPR;

    public void StartCPR()
    {
        // In the brady and tachy algorithms CPR is only signalled to listeners: no walking,
        // animation or log. Elsewhere the LMA and ETT buttons are locked until CPR actually
        // starts.
        if (CurrentLevelController.instance.IsInBradyAlgorithm() || CurrentLevelController.instance.IsInTachyAlgorithm())
        {
            if (OnStartCPR != null)
            {
                OnStartCPR();
            }

            return;
        }
        else
        {
            CommandsController.instance.SetButtonInteractable("LMA", false, 6);
            CommandsController.instance.SetButtonInteractable("ETT", false, 6);
        }

        // The arrival handler is attached to whichever NPC currently holds the CPR role, before
        // the move begins, so the arrival cannot be missed.
        if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
        {
            CharacterMoveEventHandler.OnCompressorArrive += InvokeStartCPR;
            CharacterMovement.instance.MoveCPRGuyToPosition();
        }
        else
        {
            CharacterMoveEventHandler.OnHelperArrive += InvokeStartCPR;
            CharacterMovement.instance.MoveCPRGuyToPosition();
        }
    }

    /// <summary>
    /// Runs once the CPR NPC reaches the patient. It raises the event, restores the airway buttons,
    /// logs and starts compressions, then detaches itself so that later arrivals of the same NPC do
    /// not restart CPR.
    /// </summary>
    private void InvokeStartCPR()
    {
        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnStartCPR != null)
        {
            OnStartCPR();
        }

        HandleCPRAirwayResume();

        LogController.instance.AddLog("StartCPR");

        CharacterAnimationController.instance.StartCompression();

        if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
        {
            CharacterMoveEventHandler.OnCompressorArrive -= InvokeStartCPR;
        }
        else
        {
            CharacterMoveEventHandler.OnHelperArrive -= InvokeStartCPR;
        }
    }

    /// <summary>
    /// Re-enables each advanced-airway button unless that airway is already in place. For example,
    /// with the patient on ETT, LMA becomes usable and ETT stays locked.
    /// </summary>
    private void HandleCPRAirwayResume()
    {
        if (Patient.instance.RespirationMode != Respiration.LMA)
        {
            CommandsController.instance.SetButtonInteractable("LMA", true);
        }
        else
        {
            CommandsController.instance.SetButtonInteractable("LMA", false, 4);
        }

        if (Patient.instance.RespirationMode != Respiration.ETT)
        {
            CommandsController.instance.SetButtonInteractable("ETT", true);
        }
        else
        {
            CommandsController.instance.SetButtonInteractable("ETT", false, 4);
        }
    }

    public static event CommandEventHandler OnStopCPR;

    /// <summary>
    /// Animation and sound stop at once. OnStopCPR is raised only after the NPC walks back, through
    /// InvokeStopCPR.
    /// </summary>
    public void StopCPR()
    {
        CharacterAnimationController.instance.StopCompression();

        AudioManager.instance.Stop(AudioType.Grunt);
        AudioManager.instance.ForceNoCPRclipResume();

        if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
        {
            CharacterMoveEventHandler.OnCompressorArrive += InvokeStopCPR;
            CharacterMovement.instance.MoveCompressorToDefaultPos();
        }
        else
        {
            CharacterMoveEventHandler.OnHelperArrive += InvokeStopCPR;
            CharacterMovement.instance.MoveHelperToComDefaultPos();
        }
    }

    private void InvokeStopCPR()
    {
        // Read before the stop event, whose SwithchPosition handler flips the role.
        NPCRole cprGuy = ArrestController.instance.CurrentCPRGuy;
        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnStopCPR != null)
        {
            OnStopCPR();
        }

        // Detaches from the arrival event of the role captured above, which is the same event
        // StopCPR attached to.
        if (cprGuy == NPCRole.Compressor)
        {
            CharacterMoveEventHandler.OnCompressorArrive -= InvokeStopCPR;
        }
        else
        {
            CharacterMoveEventHandler.OnHelperArrive -= InvokeStopCPR;
        }
    }

    /// <summary>
    /// switch position between compressor and helper
    /// </summary>
    public static event CommandEventHandler OnSwitchCom;

    /// <summary>
    /// While CPR runs, the swap is chained onto OnStopCPR so that positions change only after the
    /// current CPR NPC has walked back. Otherwise it happens at once. The switch and airway buttons
    /// are locked in both cases.
    /// </summary>
    public void SwitchCom()
    {
        if (ArrestController.instance.IsStartedCPR)
        {
            // force stop cpr
            OnStopCPR += SwithchPosition;
            StopCPR();
        } else
        {
            SwithchPosition();
        }

        CommandsController.instance.SetButtonInteractable("SwitchCom", false, 7);
        CommandsController.instance.SetButtonInteractable("LMA", false, 6);
        CommandsController.instance.SetButtonInteractable("ETT", false, 6);
    }

    /// <summary>
    /// Flips the CPR role before the swap walk, so StartCPR, called later from InvokeSwitchCom,
    /// moves the new CPR NPC. Removing itself from OnStopCPR makes the chain from SwitchCom fire
    /// once. When it was never attached, the removal has no effect.
    /// </summary>
    public void SwithchPosition()
    {
        CharacterMoveEventHandler.OnSwitchMovingCPRStop += InvokeSwitchCom;

        if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
        {
            ArrestController.instance.CurrentCPRGuy = NPCRole.Helper;
        }
        else
        {
            ArrestController.instance.CurrentCPRGuy = NPCRole.Compressor;
        }

        CharacterAnimationController.instance.StopMaskBag();

        CharacterMovement.instance.SwitchCPRGuy();
        OnStopCPR -= SwithchPosition;
    }

    /// <summary>
    /// After the swap walk ends, it plays the swap animation, raises the event and restarts CPR
    /// with the new role, then re-enables the switch button and detaches.
    /// </summary>
    private void InvokeSwitchCom()
    {
        CharacterAnimationController.instance.SwitchCompressor();
        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnSwitchCom != null)
        {
            OnSwitchCom();
        }

        // restart cpr
        StartCPR();
        CommandsController.instance.SetButtonInteractable("SwitchCom", true);
        CharacterMoveEventHandler.OnSwitchMovingCPRStop -= InvokeSwitchCom;
    }

    // vagal
    public static event CommandEventHandler OnVagal;

    /// <summary>
    /// Acts at once: there is no time check, delay or log.
    /// </summary>
    public void Vagal()
    {
        CameraController.instance.MoveToPosition(NPCRole.Patient);
        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnVagal != null)
        {
            OnVagal();
        }
    }

    public static event CommandEventHandler OnDefib;

    /// <summary>
    /// Shares the electric sequence. GeneralElectric later calls InvokeDefib by name.
    /// </summary>
    public void Defib()
    {
        GeneralElectric("Defib");
    }

    private void InvokeDefib()
    {
        if (OnDefib != null)
        {
            OnDefib();
        }

        // Defibrillation is logged only inside the arrest algorithm.
        if (CurrentLevelController.instance.IsInArrestAlgorithm())
        {
            LogController.instance.AddLog("Defib");
        }
    }

    /// <summary>
    /// Locks the electric buttons (argument 0 in arrest, 6 elsewhere), hides the command panel,
    /// plays the shock animation and pauses airway animation. The follow-up is called by the string
    /// "Invoke" + commandName, so "Pacing" runs InvokePacing. Each caller must pass a name with
    /// such a method.
    /// </summary>
    private void GeneralElectric(string commandName)
    {
        if (CurrentLevelController.instance.IsInArrestAlgorithm())
        {
            CommandsController.instance.DisableElecBtnInteractable(0);
        }
        else
        {
            CommandsController.instance.DisableElecBtnInteractable(6);
        }

        UICommands.instance.HidePanel();

        CameraController.instance.MoveToPosition(NPCRole.Med);

        CharacterAnimationController.instance.Defib();
        CharacterAnimationController.instance.PauseAirwayForElectric();

        string invokeName = "Invoke" + commandName;
        StartCoroutine(ElectricWaitForAnim(invokeName));
    }

    /// <summary>
    /// The first wait uses real time, so it ignores Time.timeScale. If CPR is running, CPR is
    /// stopped and the follow-up is delayed 5 seconds to let the NPC walk away. Otherwise it runs
    /// with no delay.
    /// </summary>
    private IEnumerator ElectricWaitForAnim(string invokeCommand)
    {
        // defib press button animation time
        yield return new WaitForSecondsRealtime(1);

        if (ArrestController.instance.IsStartedCPR)
        {
            // force stop cpr
            StopCPR();
            Invoke(invokeCommand, 5);
        }
        else
        {
            Invoke(invokeCommand, 0);
        }
    }

    /// <summary>
    /// Only the first cardioversion in the TachyUnstable state plays the sedation dialogue and
    /// waits 2 seconds. The flag is never cleared here, so later cardioversions go straight to
    /// GeneralElectric.
    /// </summary>
    public void CardioVerse()
    {
        // cardiovert cutscene for slow learner (happen at the first time of tachyshock lvl)
        if (CurrentLevelController.CurrentGameState == GameStates.TachyUnstable && !cardiovertSedated)
        {
            DialogueSystem.instance.AddNewDialogue(dialogs.cardiovertSedate, NPCRole.Med);
            cardiovertSedated = true;

            Invoke("DelayCardioVerse", 2);
        }
        else
        {
            GeneralElectric("CardioVerse");
        }
    }

    private void DelayCardioVerse()
    {
        GeneralElectric("CardioVerse");
    }

    public static event CommandEventHandler OnCardioVerse;

    private void InvokeCardioVerse()
    {
        if (OnCardioVerse != null)
        {
            OnCardioVerse();
        }

        if (CurrentLevelController.instance.IsInArrestAlgorithm())
        {
            LogController.instance.AddLog("CardioVerse");
        }
    }

    public static event CommandEventHandler OnPacing;

    /// <summary>
    /// When pacing is already on, the event is raised at once with no animation, button lock or
    /// log. Only starting pacing runs the full electric sequence.
    /// </summary>
    public void Pacing()
    {
        if (!Patient.instance.IsOnPacing)
        {
            GeneralElectric("Pacing");
        }
        else
        {
            if (OnPacing != null)
            {
                OnPacing();
            }
        }
    }

    private void InvokePacing()
    {
        if (OnPacing != null)
        {
            OnPacing();
        }

        // Pacing is logged only inside the brady algorithm.
        if (CurrentLevelController.instance.IsInBradyAlgorithm())
        {
            LogController.instance.AddLog("Pacing");
        }
    }

    /// <summary>
    /// O2 Cannula
    /// </summary>
    public static event CommandEventHandler OnO2can;

    /// <summary>
    /// Checks the time, resets the airway state, then lets RemoveAdvAirway run O2canTiming. That
    /// happens after RemoveAirwayTime seconds if an LMA or ETT must come out first, or immediately
    /// if not.
    /// </summary>
    public void O2can()
    {
        int time = CommandsDatabase.instance.GetCommand("O2can").CommandTime;

        if (!IsEnoughAirwaytime(time))
        {
            return;
        }

        InitialAirwaySetup();

        RemoveAdvAirway("O2canTiming");
    }

    private void O2canTiming()
    {
        ToastSystem.instance.AddNewToast("Preparing O2 Cannula");

        CharacterAnimationController.instance.PrepareAirway();

        CameraController.instance.MoveToPosition(NPCRole.Airway);

        CharacterUIController.instance.Airway("O2can");

        int time = CommandsDatabase.instance.GetCommand("O2can").CommandTime;
        // The cannula is applied CommandTime seconds after preparation begins.
        Invoke("InvokeO2can", time);
    }

    private void InvokeO2can()
    {
        Patient.instance.SetRespirationMode(Respiration.O2can);

        CharacterAnimationController.instance.FinishPreparing();
        CharacterAnimationController.instance.HandleAirway();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnO2can != null)
        {
            OnO2can();
        }

        // Unlike the other airways, this is logged in every algorithm.
        LogController.instance.AddLog("O2can");

        // Electric buttons come back only if no shock has been given this cycle; see
        // EnableElectric.
        EnableElectric();
    }

    /// <summary>
    /// Locks the airway and electric buttons and stops the current airway animation and breathing
    /// assist before a new airway is started.
    /// </summary>
    private void InitialAirwaySetup()
    {
        CommandsController.instance.DisableAllAirways(1);
        CommandsController.instance.DisableElecBtnInteractable(1);

        CharacterAnimationController.instance.StopAllAirway();

        ArrestController.instance.StopBreathingAssist();
    }

    /// <summary>
    /// MaskBag
    /// </summary>
    public static event CommandEventHandler OnMaskBag;

    public void MaskBag()
    {
        // In the brady and tachy algorithms the bag-mask is only signalled, with no time check or
        // animation.
        if (CurrentLevelController.instance.IsInBradyAlgorithm() || CurrentLevelController.instance.IsInTachyAlgorithm())
        {
            if (OnMaskBag != null)
            {
                OnMaskBag();
            }

            return;
        }

        int time = CommandsDatabase.instance.GetCommand("MaskBag").CommandTime;

        if (!IsEnoughAirwaytime(time))
        {
            return;
        }

        InitialAirwaySetup();

        RemoveAdvAirway("MaskBagTiming");
    }

    private void MaskBagTiming()
    {
        ToastSystem.instance.AddNewToast("Preparing Bag-Mask");

        CharacterAnimationController.instance.PrepareAirway();

        CameraController.instance.MoveToPosition(NPCRole.Airway);

        CharacterUIController.instance.Airway("MaskBag");

        int time = CommandsDatabase.instance.GetCommand("MaskBag").CommandTime;
        Invoke("InvokeMaskbag", time);
    }

    /// <summary>
    /// The lowercase "b" in this name matches the string scheduled in MaskBagTiming.
    /// </summary>
    private void InvokeMaskbag()
    {
        Patient.instance.SetRespirationMode(Respiration.MaskBag);

        CharacterAnimationController.instance.FinishPreparing();
        CharacterAnimationController.instance.HandleAirway();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnMaskBag != null)
        {
            OnMaskBag();
        }

        if (CurrentLevelController.instance.IsInArrestAlgorithm())
        {
            LogController.instance.AddLog("MaskBag");
        }

        EnableElectric();
    }

    /// <summary>
    /// LMA
    /// </summary>
    public static event CommandEventHandler OnLMA;

    public void LMA()
    {
        // Outside the arrest algorithm an advanced airway only signals listeners.
        if (CurrentLevelController.instance.IsInBradyAlgorithm() || CurrentLevelController.instance.IsInTachyAlgorithm())
        {
            if (OnLMA != null)
            {
                OnLMA();
            }

            return;
        }

        ManageAdvAirway("LMA");
    }

    /// <summary>
    /// Endotracheal Tube
    /// </summary>
    public static event CommandEventHandler OnETT;

    public void ETT()
    {
        if (CurrentLevelController.instance.IsInBradyAlgorithm() || CurrentLevelController.instance.IsInTachyAlgorithm())
        {
            if (OnETT != null)
            {
                OnETT();
            }

            return;
        }

        ManageAdvAirway("ETT");
    }

    /// <summary>
    /// Checks the time first. In cycle 1, CPR quality is forced to zero until FinalAdvAirway lifts
    /// it. StartCPR and SwitchCom are locked during insertion.
    /// </summary>
    private void ManageAdvAirway(string method)
    {
        int time = CommandsDatabase.instance.GetCommand(method).CommandTime;

        if (!IsEnoughAirwaytime(time))
        {
            return;
        }

        if (ArrestController.instance.CycleCount == 1)
        {
            CompressorController.instance.ForceZeroCPRQuality = true;
        }

        ArrestController.instance.StopBreathingAssist();

        CommandsController.instance.DisableAllAirways(1);
        CommandsController.instance.DisableElecBtnInteractable(1);
        CommandsController.instance.SetButtonInteractable("StartCPR", false, 1);
        CommandsController.instance.SetButtonInteractable("SwitchCom", false, 1);

        RemoveAdvAirway("MoveNPCforAirway");

        // The new mode is set after RemoveAdvAirway, so that call still sees and removes any
        // previous LMA or ETT. AdvAirwayTiming, run when the airway NPCs stop moving, reads this
        // new mode to choose which one to insert.
        if (method == "LMA")
        {
            Patient.instance.SetRespirationMode(Respiration.LMA);
        }
        else if (method == "ETT")
        {
            Patient.instance.SetRespirationMode(Respiration.ETT);
        }
    }

    /// <summary>
    /// True only for LMA or ETT; O2 cannula and bag-mask count as no advanced airway.
    /// </summary>
    private bool IsOnAdvAir()
    {
        return (Patient.instance.RespirationMode == Respiration.ETT || Patient.instance.RespirationMode == Respiration.LMA);
    }

    /// <summary>
    /// Records whether an advanced airway was in before clearing it. With one in place, it shows
    /// the removal, sets the mode to None, and schedules the continuation and the health penalty
    /// after RemoveAirwayTime seconds. Without one, the continuation is invoked with no delay and
    /// the penalty check runs at once, finding the flag false.
    /// </summary>
    public void RemoveAdvAirway(string continueMethod = "")
    {
        onAdvAirwayBefore = IsOnAdvAir();

        CharacterAnimationController.instance.StopAllAirway();

        if (IsOnAdvAir())
        {
            CameraController.instance.MoveToPosition(NPCRole.Airway);

            ToastSystem.instance.AddNewToast("Removing " + Patient.instance.RespirationMode);

            CharacterAnimationController.instance.RemoveAdvAirway();
            CharacterUIController.instance.RemoveAdvAirway(RemoveAirwayTime);

            Patient.instance.SetRespirationMode(Respiration.None);

            if (continueMethod != string.Empty)
            {
                Invoke(continueMethod, RemoveAirwayTime);
            }

            Invoke("removeAirwayDmg", RemoveAirwayTime);
        }
        else
        {
            Invoke(continueMethod, 0);
            removeAirwayDmg();
        }
    }

    private void removeAirwayDmg()
    {
        // The health penalty applies only when an LMA or ETT was actually taken out.
        if (onAdvAirwayBefore)
        {
            Patient.instance.ChangeHealth(-ArrestController.instance.RemoveETTorLMADamage, "Remove ETT/LMA");
        }
    }

    /// <summary>
    /// Worked case with a command time of 10 and the defaults: without an advanced airway at least
    /// 15 seconds must remain, with one at least 25. At CurrentCycleTime 100, 20 seconds remain,
    /// which passes in the first case and is refused with dialogue in the second.
    /// </summary>
    private bool IsEnoughAirwaytime(int time)
    {
        float timeBtn = time + OffsetTime;
        float totalTime = RemoveAirwayTime + time + OffsetTime;

        if (IsOnAdvAir())
        {
            if (120 - TimeController.instance.CurrentCycleTime < totalTime)
            {
                DialogueSystem.instance.AddNewDialogue(dialogs.NotEnoughTime, NPCRole.Airway);
                return false;
            }
        }
        else // no Advance Air
        {
            if (120 - TimeController.instance.CurrentCycleTime < timeBtn)
            {
                DialogueSystem.instance.AddNewDialogue(dialogs.NotEnoughTime, NPCRole.Airway);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The continuation that runs after any removal. The extra dialogue is shown only in cycle 1
    /// while CPR is running. AdvAirwayTiming is attached before the move so it catches the end of
    /// this walk.
    /// </summary>
    private void MoveNPCforAirway()
    {
        // first cycle tutorial, preventing too much wording at lma
        if (ArrestController.instance.IsStartedCPR && ArrestController.instance.CycleCount == 1)
        {
            DialogueSystem.instance.AddNewDialogue(dialogs.advAirwayStopCPR, NPCRole.Leader);
        }

        CharacterMoveEventHandler.OnSwitchMovingAirwayStop += AdvAirwayTiming;

        CharacterAnimationController.instance.FinishRemoveAirway();
        CharacterMovement.instance.MoveAirwaysToPosition();
    }

    /// <summary>
    /// Detaches itself first, then schedules insertion for the mode ManageAdvAirway set, and
    /// re-enables StartCPR. It then attaches FinalAdvAirway, so the stop of the walk back started
    /// in InvokeLMA or InvokeETT finishes the sequence.
    /// </summary>
    private void AdvAirwayTiming()
    {
        CharacterAnimationController.instance.PrepareAdvAirway();

        CharacterMoveEventHandler.OnSwitchMovingAirwayStop -= AdvAirwayTiming;

        if (Patient.instance.RespirationMode == Respiration.LMA)
        {
            CameraController.instance.MoveToPosition(NPCRole.Airway);

            ToastSystem.instance.AddNewToast("Inserting LMA");
            CharacterUIController.instance.Leader("LMA");

            int time = CommandsDatabase.instance.GetCommand("LMA").CommandTime;
            Invoke("InvokeLMA", time);
        }
        else if (Patient.instance.RespirationMode == Respiration.ETT)
        {
            CameraController.instance.MoveToPosition(NPCRole.Airway);

            ToastSystem.instance.AddNewToast("Inserting ETT");
            CharacterUIController.instance.Leader("ETT");

            int time = CommandsDatabase.instance.GetCommand("ETT").CommandTime;
            Invoke("InvokeETT", time);
        }

        CommandsController.instance.SetButtonInteractable("StartCPR", true);

        CharacterMoveEventHandler.OnSwitchMovingAirwayStop += FinalAdvAirway;
    }

    /// <summary>
    /// Runs CommandTime seconds after insertion starts. Sending the airway NPCs back triggers
    /// FinalAdvAirway when they stop.
    /// </summary>
    private void InvokeLMA()
    {
        CharacterAnimationController.instance.AdvAirwayReady();
        CharacterMovement.instance.RevertAirwaysPosition();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnLMA != null)
        {
            OnLMA();
        }

        if (CurrentLevelController.instance.IsInArrestAlgorithm())
        {
            LogController.instance.AddLog("LMA");
        }

        EnableElectric();
    }

    private void InvokeETT()
    {
        CharacterAnimationController.instance.AdvAirwayReady();
        CharacterMovement.instance.RevertAirwaysPosition();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnETT != null)
        {
            OnETT();
        }

        if (CurrentLevelController.instance.IsInArrestAlgorithm())
        {
            LogController.instance.AddLog("ETT");
        }

        EnableElectric();
    }

    /// <summary>
    /// Last step of an advanced airway. It detaches itself, restores real CPR power in cycle 1, and
    /// re-enables SwitchCom, which was locked in ManageAdvAirway.
    /// </summary>
    private void FinalAdvAirway()
    {
        CharacterAnimationController.instance.HandleAirway();

        CharacterMoveEventHandler.OnSwitchMovingAirwayStop -= FinalAdvAirway;

        if (ArrestController.instance.CycleCount == 1)
        {
            CompressorController.instance.ForceZeroCPRQuality = false;
            CompressorController.instance.SetCPRPower();
        }

        CommandsController.instance.SetButtonInteractable("SwitchCom", true);
    }

    /// <summary>
    /// IV/IO Access
    /// </summary>
    public static event CommandEventHandler OnIVIOAccess;

    /// <summary>
    /// Uses the general time check, which has a 2-second margin. The IV/IO button and electric
    /// buttons stay locked until InvokeIVIOAccess runs CommandTime seconds later.
    /// </summary>
    public void IVIOAccess()
    {
        int time = CommandsDatabase.instance.GetCommand("IVIOAccess").CommandTime;

        if (!IsEnoughTime(time, NPCRole.Med))
        {
            return;
        }

        CharacterUIController.instance.Med("IVIOAccess");

        CameraController.instance.MoveToPosition(NPCRole.Med);

        CharacterAnimationController.instance.IVAccess();
        CommandsController.instance.SetButtonInteractable("IVIOAccess", false, 4);
        CommandsController.instance.DisableElecBtnInteractable(3);

        Invoke("InvokeIVIOAccess", time);
    }

    private void InvokeIVIOAccess()
    {
        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnIVIOAccess != null)
        {
            OnIVIOAccess();
        }

        CharacterAnimationController.instance.FinishIVAccess();
        EnableElectric();

        LogController.instance.AddLog("IVIOAccess");
    }


    // preventing lot of speaking
    private bool IsEnoughTime(int time, NPCRole speaker)
    {
        // A command needs more than its time plus 2 seconds left. For example, with a command time
        // of 8 at CurrentCycleTime 111, 9 seconds remain, which is under 10, so it is refused. The
        // first refusal uses the longer NotEnoughTimeFirst dialogue; later refusals use the short
        // one.
        if (120 - TimeController.instance.CurrentCycleTime < time + 2)
        {
            string[] dialog;
            if (fistNotEnoughTime)
            {
                dialog = dialogs.NotEnoughTimeFirst;
                fistNotEnoughTime = false;
            }
            else
            {
                dialog = dialogs.NotEnoughTime;
            }

            DialogueSystem.instance.AddNewDialogue(dialog, speaker);

            return false;
        }

        return true;
    }

    private void EnableElectric()
    {
        // Electric buttons are re-enabled only while electricInCycle is 0; otherwise they stay as
        // they are.
        if (ArrestController.instance.electricInCycle == 0)
        {
            CommandsController.instance.EnableElecBtnInteractable();
        }
    }

    /// <summary>
    /// Sets the third entry of UICommands.toggleButtons to the given interactable state.
    /// </summary>
    private void ToggleMedUse(bool enable)
    {
        if (!enable)
        {
            UICommands.instance.toggleButtons[2].interactable = false;
        }
        else
        {
            UICommands.instance.toggleButtons[2].interactable = true;
        }
    }

    /// <summary>
    /// Shared start for every drug. It checks the time, locks the toggle and electric buttons, and
    /// calls "Invoke" + commandName after CommandTime seconds. The toggle stays locked until
    /// PostInvokeMed.
    /// </summary>
    private void GeneralMed(string commandName)
    {
        int time = CommandsDatabase.instance.GetCommand(commandName).CommandTime;

        if (!IsEnoughTime(time, NPCRole.Med))
        {
            return;
        }

        ToggleMedUse(false);

        CommandsController.instance.DisableElecBtnInteractable(2);

        CharacterUIController.instance.Med(commandName);

        CameraController.instance.MoveToPosition(NPCRole.Med);

        CharacterAnimationController.instance.PrepareMed();

        string invokeName = "Invoke" + commandName;
        Invoke(invokeName, time);
    }

    /// <summary>
    /// Shared finish for every drug: it plays the administration animation, unlocks the toggle and
    /// conditionally restores electric.
    /// </summary>
    private void PostInvokeMed()
    {
        CharacterAnimationController.instance.AdminMed();

        ToggleMedUse(true);

        EnableElectric();
    }

    /// <summary>
    /// EPI
    /// </summary>
    public static event CommandEventHandler OnEpi;

    public void Epi()
    {
        GeneralMed("Epi");
    }

    private void InvokeEpi()
    {
        PostInvokeMed();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnEpi != null)
        {
            OnEpi();
        }
    }

    /// <summary>
    /// Amio
    /// </summary>
    public static event CommandEventHandler OnAmio;

    public void Amio()
    {
        GeneralMed("Amio");
    }

    private void InvokeAmio()
    {
        PostInvokeMed();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnAmio != null)
        {
            OnAmio();
        }
    }

    /// <summary>
    /// Adeno
    /// </summary>
    public static event CommandEventHandler OnAdeno;

    public void Adeno()
    {
        GeneralMed("Adeno");
    }

    private void InvokeAdeno()
    {
        PostInvokeMed();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnAdeno != null)
        {
            OnAdeno();
        }
    }

    /// <summary>
    /// Beta-Blocker
    /// </summary>
    public static event CommandEventHandler OnBetaBlocker;

    public void BetaBlocker()
    {
        GeneralMed("BetaBlocker");
    }

    private void InvokeBetaBlocker()
    {
        PostInvokeMed();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnBetaBlocker != null)
        {
            OnBetaBlocker();
        }
    }
    /// <summary>
    /// Cal.Channel Block
    /// </summary>
    public static event CommandEventHandler OnCalcliumBlock;

    public void CalcliumBlock()
    {
        GeneralMed("CalcliumBlock");
    }

    private void InvokeCalcliumBlock()
    {
        PostInvokeMed();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnCalcliumBlock != null)
        {
            OnCalcliumBlock();
        }
    }

    /// <summary>
    /// Amio Infusion
    /// </summary>
    public static event CommandEventHandler OnAmioInf;

    public void AmioInf()
    {
        // If the infusion is already running, the event is raised at once with no time check or
        // delay. Only starting it goes through GeneralMed.
        if (!Patient.instance.IsOnAmioInf)
        {
            GeneralMed("AmioInf");
        }
        else
        {
            // prevent crash at tachyClinic
            // action.invoke need police
            if (OnAmioInf != null)
            {
                OnAmioInf();
            }
        }
    }

    private void InvokeAmioInf()
    {
        PostInvokeMed();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnAmioInf != null)
        {
            OnAmioInf();
        }
    }

    /// <summary>
    /// Atropine
    /// </summary>
    public static event CommandEventHandler OnAtropine;

    public void Atropine()
    {
        GeneralMed("Atropine");
    }

    private void InvokeAtropine()
    {
        PostInvokeMed();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnAtropine != null)
        {
            OnAtropine();
        }
    }

    /// <summary>
    /// Dopamine Infusion
    /// </summary>
    public static event CommandEventHandler OnDopaInf;

    public void DopaInf()
    {
        // Same pattern as AmioInf: an infusion already running only signals listeners.
        if (!Patient.instance.IsOnDopaInf)
        {
            GeneralMed("DopaInf");
        }
        else
        {
            // prevent crash at tachyClinic
            // action.invoke need police
            if (OnDopaInf != null)
            {
                OnDopaInf();
            }
        }
    }

    private void InvokeDopaInf()
    {
        PostInvokeMed();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnDopaInf != null)
        {
            OnDopaInf();
        }
    }

    /// <summary>
    /// EPI Infusion
    /// </summary>
    public static event CommandEventHandler OnEpiInf;

    public void EpiInf()
    {
        // Same pattern: only a new infusion goes through the timed drug sequence.
        if (!Patient.instance.IsOnEpiInf)
        {
            GeneralMed("EpiInf");
        }
        else
        {
            // prevent crash at tachyClinic
            // action.invoke need police
            if (OnEpiInf != null)
            {
                OnEpiInf();
            }
        }
    }

    private void InvokeEpiInf()
    {
        PostInvokeMed();

        // prevent crash at tachyClinic
        // action.invoke need police
        if (OnEpiInf != null)
        {
            OnEpiInf();
        }
    }

    /// <summary>
    /// Excrete
    /// </summary>
    public static event ExcreteEventHandler OnExcrete;

    /// <summary>
    /// Forwards the command name to listeners. No behaviour of its own.
    /// </summary>
    public void Excrete(string commandName)
    {
        if (OnExcrete != null)
        {
            OnExcrete(commandName);
        }
    }

    /// <summary>
    /// Static events are not cleared when this object is destroyed. Nulling them drops every
    /// subscriber, including those from a previous scene.
    /// </summary>
    public static void Reset()    
    {
        OnStartCPR = null;
        OnStopCPR = null;
        OnSwitchCom = null;
        OnVagal = null;
        OnDefib = null;
        OnCardioVerse = null;
        OnPacing = null;
        OnO2can = null;
        OnMaskBag = null;
        OnLMA = null;
        OnETT = null;
        OnIVIOAccess = null;
        OnEpi = null;
        OnAmio = null;
        OnAdeno = null;
        OnBetaBlocker = null;
        OnCalcliumBlock = null;
        OnAmioInf = null;
        OnAtropine = null;
        OnDopaInf = null;
        OnEpiInf = null;
        OnExcrete = null;
    }
}
