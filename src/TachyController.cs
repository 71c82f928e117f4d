/*
 * Runs a tachycardia training case as a singleton, starting from Init, which sets every tuning
 * value, seats the patient, schedules the intro dialog and subscribes FirstState to the leader's
 * arrival. A chain of coroutines then waits on patient state or treatment counters, and each one
 * calls StandardProgress before posting dialogue, a diagnosis and the evaluation modal. IsNarrow
 * picks the SVT chain (vagal, then adenosine) or the wide VT chain (amiodarone infusion, then two
 * cardioversions). Both chains end in LastState, where ContinueToNextAlg decides between a
 * cardiologist dialog and a win, or a hand-off to ArrestController. Repeating health ticks are
 * scheduled by method-name strings, so renaming those methods breaks their schedules.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TachyController : MonoBehaviour
{
    #region Fields
    /// <summary>
    /// Singleton reference; Awake keeps the first instance and destroys the GameObject of any later
    /// one.
    /// </summary>
    public static TachyController instance = null;
    // Tacky parameter
    private float timeBeforeCaseStart = 3f;
    // Disease Attack
    public float DiseaseDamage { get; set; }
    /// <summary>
    /// Damage per Disease2Attack tick in the wide branch: 2 from Init, then 5 after VTsPostInf adds
    /// 3.
    /// </summary>
    public float DiseaseDamage2 { get; set; }
    /// <summary>
    /// Period, in seconds, of both disease ticks. InvokeRepeating reads it once when the tick
    /// starts, so changing it later leaves a running schedule unchanged.
    /// </summary>
    public float DiseaseDmgInterval { get; set; }
    // Medication
    #region Medication power
    public float VagalPower { get; set; }
    public float O2canPower { get; set; }
    /// <summary>
    /// Period of VentilationHeal; with O2canPower 2 and this at 20, the patient gains 2 health
    /// every 20 s.
    /// </summary>
    public float BreathingInterval { get; set; }
    public float DefibDamange { get; set; }
    public float CardioversePower { get; set; }
    public float CardioverseDamage { get; set; }
    public float PacingDamage { get; set; }
    public float EpiDamage { get; set; }
    public float AmioDamage { get; set; }
    public float AdenoPower { get; set; }
    public float AVBlockPower { get; set; }
    public float AVBlockDamage { get; set; }
    public float AdenoWrongPower { get; set; }
    public float AdenoOvDose { get; set; }
    /// <summary>
    /// Health added per AmioInfEffect tick; EvaluateVTuVert1 sets it to 0, and only Init restores
    /// it.
    /// </summary>
    public float AmioInfPower { get; set; }
    public float AmioInfDamage { get; set; }
    public float AtropineDamage { get; set; }
    public float InfDamage { get; set; }
    /// <summary>
    /// Repeat period for every effect started through ToggleInfusion, 10 s after Init.
    /// </summary>
    public float InfusionInterval { get; set; }

    #endregion
    /// <summary>
    /// Supplies every dialogue line posted by the case.
    /// </summary>
    public ArrestDialogue dialogs = new ArrestDialogue();
    // Progress
    public int CurrentProgress { get; set; }
    /// <summary>
    /// SkipToLastState copies this into CurrentProgress.
    /// </summary>
    public int TotalProgress { get; set; }
    /// <summary>
    /// Read in LastState and EvaluateVTuVert2 to choose between ending the stage and moving on to
    /// the arrest case.
    /// </summary>
    public bool ContinueToNextAlg { get; set; }
    /// <summary>
    /// Picks the SVT or VT chain and also when the Med moves: in FirstDialog when true, after
    /// oxygen when false.
    /// </summary>
    public bool IsNarrow { get; set; }
    // Status
    public int CardiovertCount { get; set; }
    /// <summary>
    /// This class only reads these counters; the SVT and VT waits advance only when their values
    /// change.
    /// </summary>
    public int VagalCount { get; set; }
    public int AdenoCount { get; set; }
    public int BetaBlockCount { get; set; }
    public int CalBlockCount { get; set; }
    #endregion
    #region Unity
    private void Awake()
    {
        // Set up a singleton.
        if(instance != null && instance != this)
        {
            // Destroys the whole GameObject, not just this component, so anything else on a
            // duplicate goes with it.
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }
    }
    #endregion
    #region Initialization
    /// <summary>
    /// Must run before the case starts: the tuning values are set first because the ticks scheduled
    /// later read them, and FirstState only fires once the leader arrives after FirstDialog's move.
    /// </summary>
    public void Init()
    {
        // Set Disease power
        DiseaseDamage = 5f;
        DiseaseDamage2 = 2f;
        DiseaseDmgInterval = 10f;
        // Medication power
        VagalPower = 10f;
        O2canPower = 2f;
        BreathingInterval = 20f;
        DefibDamange = 30f;
        CardioversePower = 15f;
        CardioverseDamage = 15f;
        PacingDamage = 10f;
        EpiDamage = 5f;
        AmioDamage = 5f;
        AdenoPower = 10f;
        AVBlockPower = 0f;
        AVBlockDamage = 2f;
        AdenoWrongPower = 0f;
        AdenoOvDose = 2f;
        AmioInfPower = 2f;
        AmioInfDamage = 1f;
        AtropineDamage = 5;
        InfDamage = 1;
        InfusionInterval = 10f;
        // Set patient initial state
        Patient.instance.Sit(true);
        // Runs FirstDialog by name after timeBeforeCaseStart, 3 s.
        Invoke("FirstDialog", timeBeforeCaseStart);
        // The panel stays hidden until FirstState shows it on the leader's arrival.
        UICommands.instance.HidePanel();
        // Add necessary event
        CharacterMoveEventHandler.OnLeaderArrive += this.FirstState;
    }

    /// <summary>
    /// Starts the level timer at the same moment as the intro line, then sends the Leader and
    /// Airway (and the Med for a narrow case) toward their default spots.
    /// </summary>
    private void FirstDialog()
    {
        // Add dialog from Airway to readout
        DialogueSystem.instance.AddNewDialogue(dialogs.tacyStart, NPCRole.Airway);
        // Start counting the total time.
        TimeController.instance.StartCountLevelTime();

        // End of the introduction state
        // Move Leader and Airway subject to default
        CharacterMovement.instance.MoveLeaderToDefaultPos();
        CharacterMovement.instance.MoveAirwayToDefaultPos();
        if (IsNarrow)
        {
            CharacterMovement.instance.MoveMedToDefaultPos();
        }

        // Set a little airway stopping in front of the patient.
        StartCoroutine(AirwayDelayLook());
    }

    /// <summary>
    /// The two-second wait lets the Airway start moving before it turns to face the patient.
    /// </summary>
    IEnumerator AirwayDelayLook()
    {
        yield return new WaitForSeconds(2f);
        // Airway look a little at the patient
        CharacterMovement.instance.AirwayLookAtPatient();
    }

    /// <summary>
    /// Handler for OnLeaderArrive. It unsubscribes itself so a later leader arrival cannot restart
    /// the case.
    /// </summary>
    private void FirstState()
    {
        // Toggle evalation now because the case has begun.
        UIModalEvaluation.instance.Show(true);
        UICommands.instance.ShowPanel();
        UICommands.instance.ShowProcedureNoti(true);
        UICommands.instance.ShowAirwayNoti(true);
        // Remove all necessary event
        CharacterMoveEventHandler.OnLeaderArrive -= this.FirstState;

        StartCoroutine(EndOfFirstState());
    }

    /// <summary>
    /// Polls each frame until the patient is on the O2 can, then from that point: 4 s to the camera
    /// move, 2 s more to the crash cart, 1 s to the diagnosis and 1 s to the branch start.
    /// </summary>
    private IEnumerator EndOfFirstState()
    {
        // Wait until the patient is on oxygen.
        yield return new WaitUntil(() => Patient.instance.RespirationMode == Respiration.O2can);
        // End of the state. Move some more subject.
        if (!IsNarrow)
        {
            CharacterMovement.instance.MoveMedToDefaultPos();
        }

        StandardProgress();

        // Proceed to the next state.
        yield return new WaitForSeconds(4f);

        CameraController.instance.MoveToPosition(NPCRole.Med);

        yield return new WaitForSeconds(2f);

        // Dialog from the Med
        DialogueSystem.instance.AddNewDialogue(dialogs.crashCartArriveBrad, NPCRole.Med);
        // Set a crash cart to the scene.
        PropsController.instance.SetCrashCart(true);
        PropsController.instance.SetPadSitPos(true);
        // Toggle mainly evaluation buttons on.
        CommandsController.instance.ShowAllACLSTools();
        UICommands.instance.ShowProcedureNoti(true);
        UICommands.instance.ShowAirwayNoti(true);

        yield return new WaitForSeconds(1f);

        // The Leader would share the overview of the state.
        DialogueSystem.instance.AddNewDialogue(dialogs.consultedBrad, NPCRole.Leader);
        // The diagnosis and game state set here decide the dose text returned by
        // GetCardiovertDose.
        if (IsNarrow)
        {
            CurrentLevelController.instance.SetCurrentDx(Diagnosis.SVT); // SVT
            CurrentLevelController.CurrentGameState = GameStates.TachyNarrow;
        }
        else
        {
            CurrentLevelController.instance.SetCurrentDx(Diagnosis.VTs); // VTs
            CurrentLevelController.CurrentGameState = GameStates.TachhyWide;
        }
        UIModalEvaluation.instance.Show(true);

        // Physician is available to give cardio workup
        UICommands.instance.toggleButtons[2].interactable = true;
        UICommands.instance.ShowMedNoti(true);

        yield return new WaitForSeconds(1f);

        if (IsNarrow)
        {
            SVTFirst();
        }
        else
        {
            VTsFirst();
        }
    }

    /// <summary>
    /// Called once per completed step. The narrow and wide chains each call it four times before
    /// LastState.
    /// </summary>
    private void StandardProgress()
    {
        UICommands.instance.Hide();
        UICommands.instance.HidePanel();

        CurrentProgress++;
        CurrentLevelController.instance.UpdateProgress();
    }
    #endregion

    #region  SVT Special - Trigger
    /// <summary>
    /// The first DiseaseAttack hits 10 s from now and repeats every DiseaseDmgInterval, so with
    /// Init values the patient loses 5 health at 10 s, 20 s, 30 s and so on.
    /// </summary>
    private void SVTFirst()
    {
        // Toggle Patient Health attack
        InvokeRepeating("DiseaseAttack", 10f, DiseaseDmgInterval);
        DialogueSystem.instance.AddNewDialogue(dialogs.tachStartDamage, NPCRole.Leader);
        UICommands.instance.ShowPanel();
        StartCoroutine(EvaluateSVTFirst());
    }

    /// <summary>
    /// WaitUntil predicate that needs both an open IV and at least one vagal manoeuvre; either
    /// alone keeps the wait going.
    /// </summary>
    private bool CheckIVandVagal()
    {
        if (Patient.instance.IsIVOpened && VagalCount > 0)
        {
            return true;
        }

        return false;
    }

    private IEnumerator EvaluateSVTFirst()
    {
        // Checked once per frame until the predicate returns true.
        yield return new WaitUntil(CheckIVandVagal);

        StandardProgress();

        yield return new WaitForSeconds(5f);

        DialogueSystem.instance.AddNewDialogue(dialogs.postTreatmentTach
        , NPCRole.Leader);
        CurrentLevelController.instance.SetCurrentDx(Diagnosis.SVTvagal);
        UIModalEvaluation.instance.Show(true);

        yield return new WaitForSeconds(1f);

        SVTPostVagal();
    }

    /// <summary>
    /// Second SVT step, reached after the vagal step fails to convert.
    /// </summary>
    private void SVTPostVagal()
    {
        UICommands.instance.ShowPanel();
        DialogueSystem.instance.AddNewDialogue(dialogs.treatmentNotConvert
        , NPCRole.Leader);
        StartCoroutine(EvaluateSVTPostVagal());
    }

    private IEnumerator EvaluateSVTPostVagal()
    {
        // The check is for exactly 1, once per frame; EvaluateFirstAdeno then waits for exactly 2.
        yield return new WaitUntil(() => AdenoCount == 1);

        StandardProgress();

        yield return new WaitForSeconds(5f);

        DialogueSystem.instance.AddNewDialogue(dialogs.postTreatmentTach
        , NPCRole.Leader);
        UIModalEvaluation.instance.Show(true);

        yield return new WaitForSeconds(1f);

        SVTPostFistAdeno();
    }

    /// <summary>
    /// Third SVT step, started after the first adenosine dose.
    /// </summary>
    private void SVTPostFistAdeno()
    {
        UICommands.instance.ShowPanel();
        DialogueSystem.instance.AddNewDialogue(dialogs.adenoNotConvert
        , NPCRole.Leader);
        StartCoroutine(EvaluateFirstAdeno());
    }

    private IEnumerator EvaluateFirstAdeno()
    {
        // A second adenosine dose converts the rhythm, after which the game moves to TachyFinish
        // and LastState.
        yield return new WaitUntil(() => AdenoCount == 2);

        StandardProgress();

        yield return new WaitForSeconds(5f);

        DialogueSystem.instance.AddNewDialogue(dialogs.postTreatmentTach
        , NPCRole.Leader);
        CurrentLevelController.instance.SetCurrentDx(Diagnosis.NSRTach);
        CurrentLevelController.CurrentGameState = GameStates.TachyFinish;
        UIModalEvaluation.instance.Show(true);

        yield return new WaitForSeconds(1f);

        LastState();
    }
    #endregion

    #region Final Stage
    /// <summary>
    /// Shared ending for both chains. CancelInvoke with no argument stops every scheduled tick on
    /// this component, including disease, ventilation and infusions.
    /// </summary>
    private void LastState()
    {
        AudioManager.instance.Stop(AudioType.Theme2);
        // StopAllCoroutines also ends the coroutine that called LastState. That is harmless only
        // because LastState is its last statement.
        CancelInvoke();
        StopAllCoroutines();
        TimeController.instance.SetSlowSpeed();

        // New work is scheduled only after the cancel calls above, or those calls would cancel it
        // too.
        if (ContinueToNextAlg)
        {
            DialogueSystem.instance.AddNewDialogue(dialogs.bradPrepareArrest
            , NPCRole.Leader);
            StartCoroutine(PrepareForArrest());
        }
        else
        {
            // LastDialog runs 10 s later and FinishStage 8 s after that, so Win comes 18 s after
            // LastState.
            Invoke("LastDialog", 10f);
            CharacterMovement.instance.MoveCardiologistToDefaultPos();
        }
    }

    /// <summary>
    /// Turns the leader and camera toward the cardiologist for the closing line.
    /// </summary>
    private void LastDialog()
    {
        CharacterMovement.instance.LeaderLookAtCardiologist();
        CameraController.instance.MoveToPosition(NPCRole.Leader);
        DialogueSystem.instance.AddNewDialogue(dialogs.cardiologistWord()
        , NPCRole.Cardiologist);
        Invoke("FinishStage", 8f);
    }

    private void FinishStage()
    {
        CurrentLevelController.instance.Win();
    }
    #endregion

    #region VTs Special - Trigger
    /// <summary>
    /// Same start as SVTFirst except for Disease2Attack: 2 health every 10 s from 10 s.
    /// </summary>
    private void VTsFirst()
    {
        // Toggle Patient Health attack
        InvokeRepeating("Disease2Attack", 10f, DiseaseDmgInterval);
        DialogueSystem.instance.AddNewDialogue(dialogs.tachStartDamage, NPCRole.Leader);
        UICommands.instance.ShowPanel();
        StartCoroutine(EvaluateVTsFirst());
    }

    private IEnumerator EvaluateVTsFirst()
    {
        // When Amiodarone is given.
        yield return new WaitUntil(() => Patient.instance.IsOnAmioInf);

        // Reached once the patient reports an amiodarone infusion. The patient then worsens into
        // the unstable VT state.
        StandardProgress();

        // Proceed to next state.
        yield return new WaitForSeconds(5f);

        DialogueSystem.instance.AddNewDialogue(dialogs.postTreatmentTachLast
        , NPCRole.Leader);

        yield return new WaitForSeconds(0.5f);
        DialogueSystem.instance.AddNewDialogue(dialogs.patientWorsen
        , NPCRole.Patient);
        Patient.instance.CloseEye(true);
        yield return new WaitForSeconds(0.5f);
        DialogueSystem.instance.AddNewDialogue(dialogs.physicianCommentBrady
        , NPCRole.Leader);

        yield return new WaitForSeconds(1f);

        CurrentLevelController.instance.SetCurrentDx(Diagnosis.VTu);
        CurrentLevelController.CurrentGameState = GameStates.TachyUnstable;
        UIModalEvaluation.instance.Show(true);

        yield return new WaitForSeconds(1f);

        VTsPostInf();
    }

    private void VTsPostInf()
    {
        UICommands.instance.ShowPanel();
        // Raises DiseaseDamage2, the damage of the Disease2Attack tick running in this branch.
        DiseaseDamage2 += 3f;
        DialogueSystem.instance.AddNewDialogue(dialogs.tachyWorse
        , NPCRole.Leader);
        // The vagal command is removed for the rest of the wide branch.
        CommandsController.instance.HideCommand("Vagal");

        StartCoroutine(EvaluateVTuVert1());
    }

    /// <summary>
    /// Starts the second half of the wide chain.
    /// </summary>
    private IEnumerator EvaluateVTuVert1()
    {
        yield return new WaitForSeconds(1f);

        // After this, any running AmioInfEffect tick adds 0 health, and the toast tells the
        // player.
        AmioInfPower = 0f;
        ToastSystem.instance.AddNewToast("Amiodarone infusion is now ineffective");

        // Waits for exactly one cardioversion.
        yield return new WaitUntil(() => CardiovertCount == 1);

        StandardProgress();

        yield return new WaitForSeconds(5f);

        DialogueSystem.instance.AddNewDialogue(dialogs.postTreatmentTach
        , NPCRole.Leader);
        UIModalEvaluation.instance.Show(true);

        yield return new WaitForSeconds(1f);

        VTuPostVert();
    }

    /// <summary>
    /// Posts the failed-cardioversion line and waits for a second shock.
    /// </summary>
    private void VTuPostVert()
    {
        UICommands.instance.ShowPanel();
        DialogueSystem.instance.AddNewDialogue(dialogs.cardiovertNotConvert
        , NPCRole.Leader);
        StartCoroutine(EvaluateVTuVert2());
    }

    private IEnumerator EvaluateVTuVert2()
    {
        // The second cardioversion ends the wide chain.
        yield return new WaitUntil(() => CardiovertCount == 2);

        StandardProgress();

        yield return new WaitForSeconds(5f);

        DialogueSystem.instance.AddNewDialogue(dialogs.postTreatmentTach
        , NPCRole.Leader);

        // When continuing, the diagnosis is not reset to NSRTach, and the game state becomes
        // TachyCont.
        if (ContinueToNextAlg)
        {
            CurrentLevelController.CurrentGameState = GameStates.TachyCont;
            UIModalEvaluation.instance.Show(true);
        }
        else
        {
            CurrentLevelController.instance.SetCurrentDx(Diagnosis.NSRTach);
            CurrentLevelController.CurrentGameState = GameStates.TachyFinish;
            UIModalEvaluation.instance.Show(true);
        }

        yield return new WaitForSeconds(1f);

        LastState();
    }

    #endregion
    #region Arrest
    /// <summary>
    /// About 18 s of staging: lay the patient down, let the leader examine and step back, stop
    /// infusions, and move everyone to the arrest positions before ArrestController takes over.
    /// </summary>
    private IEnumerator PrepareForArrest()
    {
        yield return new WaitForSeconds(2f);
        // Lay down the patient
        Patient.instance.Sit(false);
        PropsController.instance.SetPadSitPos(false);

        yield return new WaitForSeconds(2f);

        DialogueSystem.instance.AddNewDialogue(dialogs.bradArrestEvaluate
        , NPCRole.Leader);
        // Leader now approach the patient.
        CharacterMovement.instance.MoveLeaderToExamPos();

        yield return new WaitForSeconds(2f);

        CharacterAnimationController.instance.Evaluate();

        // Wait a moment while they are examing the patient.
        yield return new WaitForSeconds(4f);

        DialogueSystem.instance.AddNewDialogue(dialogs.bradArrest
        , NPCRole.Leader);
        CharacterAnimationController.instance.FinishEvaluate();
        // Now the leader move back to default position.
        CharacterMovement.instance.MoveLeaderToDefaultPos();

        yield return new WaitForSeconds(2f);

        // Pull out all the IV
        OffInf();

        // Start moving every subject to their arrest pos.
        CharacterMovement.instance.MoveToStartPosition();
        // Move the camera a little.
        CameraController.instance.MoveToPosition(NPCRole.Patient);

        // Switches to the arrest theme; LastState already stopped Theme2.
        AudioManager.instance.ChangeTheme(AudioType.Theme);

        yield return new WaitForSeconds(6f);

        // Patient Arrest-----------
        CurrentLevelController.CurrentGameState = GameStates.ArrestStart;
        // ArrestController is started with the same Init-then-FirstState order this class uses.
        ArrestController.instance.Init();
        ArrestController.instance.FirstState();

        // Getting back the Default Respiration
        ArrestController.instance.StartBreathingAssist();

        UICommands.instance.ShowPanel();
        UICommands.instance.HideAllNoti();
    }
    #endregion
    #region Invoke Methods
    /// <summary>
    /// The damage value is negated so ChangeHealth lowers health; the string labels the cause.
    /// </summary>
    private void DiseaseAttack()
    {
        Patient.instance.ChangeHealth(-DiseaseDamage, "Disease");
    }

    /// <summary>
    /// Same as DiseaseAttack but uses DiseaseDamage2, the wide-branch value.
    /// </summary>
    private void Disease2Attack()
    {
        Patient.instance.ChangeHealth(-DiseaseDamage2, "Disease");
    }

    /// <summary>
    /// Positive change: the patient gains O2canPower per tick.
    /// </summary>
    private void VentilationHeal()
    {
        Patient.instance.ChangeHealth(O2canPower, "Oxygen");
    }

    /// <summary>
    /// The IsInvoking guard keeps repeated calls from stacking a second ventilation schedule.
    /// </summary>
    public void StartBreathingAssist()
    {
        if(!IsInvoking("VentilationHeal"))
        {
            // The first heal lands at once, then every BreathingInterval seconds.
            InvokeRepeating("VentilationHeal", 0f, BreathingInterval);
        }
    }

    /// <summary>
    /// Started by name through ToggleInfusion and stopped by OffAmioInf or LastState.
    /// </summary>
    private void AmioInfEffect()
    {
        Patient.instance.ChangeHealth(AmioInfPower, "Amiodarone Infusion");
    }

    /// <summary>
    /// Damage half of the amiodarone infusion; OffAmioInf cancels it together with the heal.
    /// </summary>
    private void AmioInfDmgEffect()
    {
        Patient.instance.ChangeHealth(-AmioInfDamage, "Amiodarone Infusion");
    }

    /// <summary>
    /// Dopamine and epinephrine infusions share InfDamage, 1 health per tick.
    /// </summary>
    private void DopaInfEffect()
    {
        Patient.instance.ChangeHealth(-InfDamage, "Dopamine Infusion");
    }

    private void EpiInfEffect()
    {
        Patient.instance.ChangeHealth(-InfDamage, "Epinephrine Infusion");
    }
    #endregion
    #region Methods

    /// <summary>
    /// Toggle the infusion of a medicine bag.
    /// </summary>
    /// <param name="methodName">Inf Effect method name</param>
    public void ToggleInfusion(string methodName)
    {
        // One call starts the named effect and the next stops it. The name must match a method on
        // this component, for example "DopaInfEffect". A started effect ticks once at once and
        // then every InfusionInterval seconds.
        if(IsInvoking(methodName))
        {
            CancelInvoke(methodName);
        }
        else
        {
            InvokeRepeating(methodName, 0f, InfusionInterval);
        }
    }

    /// <summary>
    /// This method will offload the Amiodarone Infusion.
    /// </summary>
    public void OffAmioInf()
    {
        // Cancels both amiodarone ticks, so neither the heal nor the damage keeps running.
        CancelInvoke("AmioInfEffect");
        CancelInvoke("AmioInfDmgEffect");
    }

    /// <summary>
    /// Get the string of the dose of cardiovert given in a stage
    /// </summary>
    public string GetCardiovertDose()
    {
        // TachyNarrow gives "Synchronized Cardioversion 50J"; any other state, including
        // TachhyWide, TachyUnstable and no state, gives the 100J text.
        string packDose = "Synchronized Cardioversion ";

        if (CurrentLevelController.CurrentGameState == GameStates.TachyNarrow)
        {
            return packDose + "50J";
        }
        else if(CurrentLevelController.CurrentGameState == GameStates.TachhyWide
        || CurrentLevelController.CurrentGameState == GameStates.TachyUnstable)
        {
            return packDose + "100J";
        }
        else
        {
            return packDose + "100J";
        }
    }

    /// <summary>
    /// Skip the state to the last one.
    /// </summary>
    private void SkipToLastState()
    {
        // Sets up the crash cart and tools as the normal chain would, then jumps to the shared
        // ending.
        UICommands.instance.HidePanel();
        PropsController.instance.SetCrashCart(true);
        CommandsController.instance.ShowAllACLSTools();
        CommandsController.instance.HideCommand("Vagal");
        // Progress is set directly here instead of through StandardProgress.
        CurrentProgress = TotalProgress;
        LastState();
    }

    /// <summary>
    /// Run during PrepareForArrest before the move to arrest positions: it announces the stop,
    /// removes the patient's infusions, places the IV pole and clears the log.
    /// </summary>
    private void OffInf()
    {
        ToastSystem.instance.AddNewToast("Tachycardia treatments have stopped");
        Patient.instance.OffAllInf();
        Patient.instance.SetIVPoleInScene();
        LogController.instance.ClearLog();
    }
    #endregion
}
