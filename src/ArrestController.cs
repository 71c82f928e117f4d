using DG.Tweening;
using System.Collections;
using UnityEngine;

public class ArrestController : MonoBehaviour
{
    public static ArrestController instance;
    private int totalCommandCount;

    public GameObject crashCart;
    public ArrestDialogue dialogs = new ArrestDialogue();

    //DiseaseDamage is per DiseaseDmgInterval.
    public float DiseaseDamage { get; set; }
    public float DiseaseDmgInterval { get; set; }
    public float CPRRate { get; set; }
    public float CPRQuality { get; set; }

    public float O2canPower { get; set; }
    public float MaskBagPower { get; set; }
    public float LMAPower { get; set; }
    public float ETTPower { get; set; }
    public float BreathingInterval { get; set; }
    public float DefibPower { get; set; }
    public float WrongDefibDamange { get; set; }
    public float RemoveETTorLMADamage { get; set; }
    public float EpiPower { get; set; }
    public float AmioPower { get; set; }
    public float AmioOvdoseDamage { get; set; }
    public float CardioverseDamage { get; set; }
    public float PacingPower { get; set; }
    public float AVBlockDamage { get; set; }
    public float AtropinePower { get; set; }
    public float InfusionPower { get; set; }
    public float InfusionInterval { get; set; }
    public float TimeBeforeCrashCart { get; set; }

    public bool ContFromBrady { get; set; }
    public bool ContFromTachy { get; set; }
    private float timeBeforeCaseStart = 3f;

    public int CurrentProgress { get; set; }
    public int TotalProgress { get; set; }

    //Tracking used commands in an arrest cycle
    public int LMACount { get; set; }
    public int ETTCount { get; set; }
    public int MaskBagCount { get; set; }
    public NPCRole CurrentCPRGuy { get; set; }
    public int CPRCount { get; set; }
    public bool CPRCounted { get; set; }
    public int CPRBeforeCrashCart { get; set; }

    public bool IsShockable { get; set; }
    public int ShockCount { get; set; }
    public int shockCountLastCycle { get; set; }

    public int EpiCount { get; set; }
    public int EpiCountNonShockable { get; set; }
    public int LastEpiCycle { get; set; }
    public int AmioCount { get; set; }

    public bool IsStartedCPR { get; set; }

    // ACLS rule breaking flag
    public bool IsWrongActionInPEA { get; set; }
    
    public int CorrectPEACycle { get; set; }

    public int PEACycleCount { get; set; }
    public int CycleCount { get; set; }
    public int commandCountInCycle { get; set; }
    public int electricInCycle { get; set; }

    #region prepare level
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
        IsWrongActionInPEA = true;
        CycleCount = 1;
        CurrentCPRGuy = NPCRole.Compressor;
    }

    public void Init()
    {
        DiseaseDmgInterval = 7.5f;
        CPRQuality = 5f;
        CPRRate = 3f;

        O2canPower = 0f;
        MaskBagPower = 3f;
        LMAPower = 4f;
        ETTPower = 5f;
        BreathingInterval = 20f;
        RemoveETTorLMADamage = 5f;

        DefibPower = 35f;
        WrongDefibDamange = 15f;
        CardioverseDamage = 5f;
        PacingPower = 0f;

        EpiPower = 10f;
        AmioPower = 10f;
        AmioOvdoseDamage = 10f;
        AVBlockDamage = 15f;
        AtropinePower = 0f;
        InfusionPower = 0f;
        InfusionInterval = 10f;

        TimeBeforeCrashCart = 45f;
        CurrentProgress = 0;
        IsStartedCPR = false;

        if (ContFromBrady == false && ContFromTachy == false)
        {
            Invoke("FirstDialog", timeBeforeCaseStart);
            CharacterMoveEventHandler.OnAllMovingStop += FirstState;
            UICommands.instance.HidePanel();
        }

        InvokeRepeating("DiseaseAttack", 10f, DiseaseDmgInterval);

        CommandsController.instance.HideCommand("Vagal");
    }

    void CommandCount()
    {
        commandCountInCycle++;
        totalCommandCount++;
    }

    void FirstDialog()
    {
        if (CurrentLevelController.currentLvl == 1)
        {
            DialogueSystem.instance.AddNewDialogue(dialogs.startSceneNew, NPCRole.Airway);
            Level01.instance.StartTutorial();
        }
        else
        {
            DialogueSystem.instance.AddNewDialogue(dialogs.startScene, NPCRole.Airway);
            UICommands.instance.ShowPanel();
            UICommands.instance.ShowProcedureNoti(true);
            Invoke("CharactersComeToScene", TimeBeforeCrashCart);
        }

        TimeController.instance.StartCountLevelTime();
        StartCoroutine(AirwayDelayLook());
    }


    IEnumerator AirwayDelayLook()
    {
        yield return new WaitForSeconds(2f);
        CharacterMovement.instance.AirwayLookAtPatient();
    }


    public void CharactersComeToScene()
    {
        UICommandsEventHandler.instance.StopCPR();
        CharacterMovement.instance.MoveToStartPosition();
    }

    public void FirstState()
    {
        CharacterMoveEventHandler.OnAllMovingStop -= FirstState;

        //To start cont BRA from BRA level and pVT ventricular tachy level
        if (IsStartedCPR)
        {
            UICommandsEventHandler.instance.StopCPR();
            CPRBeforeCrashCart = 1;
        }

        if (ContFromBrady)
        {
            CurrentLevelController.instance.SetCurrentDx(Diagnosis.Asystole);
            IsShockable = false;
        }
        else if (ContFromTachy)
        {
            CurrentLevelController.instance.SetCurrentDx(Diagnosis.pVT);
            IsShockable = true;
        }
        else
        {
            DialogueSystem.instance.AddNewDialogue(dialogs.crashCartArrived, NPCRole.Med);
            RandomDx("shockable");
            IsShockable = true;
        }

        if (!crashCart.activeSelf)
        {
            crashCart.SetActive(true);
        }

        PropsController.instance.SetPad(true);
        UIModalEvaluation.instance.Show(true);

        if (ContFromBrady == false && ContFromTachy == false)
        {
            UICommands.instance.ShowProcedureNoti(true);
            UICommands.instance.toggleButtons[1].interactable = true;
            UICommands.instance.toggleButtons[2].interactable = true;

            CommandsController.instance.ShowAllACLSTools();
            UICommands.instance.ShowAirwayNoti(true);
            UICommands.instance.ShowMedNoti(true);
        }

        CommandsController.instance.ShowCommand("SwitchCom");

        TimeController.instance.InitArrest();
        CharacterAnimationController.instance.Recording();
        CurrentLevelEventHandler.OnCommandExecuted += CommandCount;
        CurrentProgress++;
        CurrentLevelController.instance.UpdateProgress();
        CurrentLevelController.CurrentGameState = GameStates.ArrestCycle;

        CommandsController.instance.SetButtonInteractable("SwitchCom", true);
        ArrestCycleStart();
    }

    void ArrestCycleStart()
    {
        switch (CurrentLevelController.currentLvl)
        {
            case 1:
                Level01.instance.Level01ArrestStart();
                break;
            case 2:
                Level02.instance.Level02ArrestStart();
                break;
            case 6:
                Level06.instance.Level06ArrestStart();
                break;
            case 7:
                Level07.instance.Level07ArrestStart();
                break;
        }

        StartCoroutine(ArrestCycleEnded());
    }

    IEnumerator ArrestCycleEnded()
    {
        yield return new WaitForSeconds(110f);
        CommandsController.instance.SetButtonInteractable("SwitchCom", false, 0);

        yield return new WaitForSeconds(10f);
        DialogueSystem.instance.AddNewDialogue(dialogs.CPR2Min, NPCRole.Recorder);
        if (IsStartedCPR)
        {
            UICommandsEventHandler.instance.StopCPR();
        }
        UICommands.instance.HidePanel();

        CameraController.instance.MoveToPosition(NPCRole.Patient);
        CharacterMovement.instance.MoveLeaderToExamPos();
        CharacterAnimationController.instance.StopRecording();

        yield return new WaitForSeconds(2f);
        CharacterAnimationController.instance.Evaluate();

        yield return new WaitForSeconds(8f);
        EvaluateArrestCycle();
    }

    void EvaluateArrestCycle()
    {
        switch (CurrentLevelController.currentLvl)
        {
            case 1:
                Level01.instance.Level01ArrestCycle();
                break;
            case 2:
                Level02.instance.Level02ArrestCycle();
                break;
            case 6:
                Level06.instance.Level06ArrestCycle();
                break;
            case 7:
                Level07.instance.Level07ArrestCycle();
                break;
        }
    }

    public void ProceedToNextCycle(int progress)
    {
        TimeController.instance.ResetStartCycleTime();
        CurrentProgress += progress;
        CurrentLevelController.instance.UpdateProgress();

        CommandsController.instance.SetButtonInteractable("SwitchCom", true);
        ArrestCycleStart();
    }

    public void ManageArrestROSC(int progress)
    {
        CurrentProgress += progress;
        CurrentLevelController.instance.UpdateProgress();
        CurrentLevelController.CurrentGameState = GameStates.ArrestROSC;

        TimeController.instance.ResetStartCycleTime();
        TimeController.instance.StartedArrestCounting = false;
        UICommands.instance.HidePanel();

        AudioManager.instance.Stop(AudioType.Theme);
        CancelInvoke();
        Invoke("LastDialog", 10f);

        CharacterMovement.instance.MoveCardiologistToDefaultPos();
        CurrentLevelEventHandler.OnCommandExecuted -= CommandCount;
    }
    #endregion

    #region end level
    private void LastDialog()
    {
        CharacterAnimationController.instance.StopRecording();
        CharacterMovement.instance.LeaderLookAtCardiologist();
        CameraController.instance.MoveToPosition(NPCRole.Leader);
        DialogueSystem.instance.AddNewDialogue(dialogs.cardiologistWord(), NPCRole.Cardiologist);

        Invoke("FinishStage", 8f);
    }

    void FinishStage()
    {
        CurrentLevelController.instance.Win();
    }
    #endregion

    #region Disease & CPR

    void DiseaseAttack()
    {
        Patient.instance.ChangeHealth(-DiseaseDamage, "Disease");
    }

    void CPRHeal()
    {
        Patient.instance.ChangeHealth(CPRQuality, "CPR");
    }

    public void StartCPR()
    {
        IsStartedCPR = true;

        if (!IsInvoking("CPRHeal"))
        {
            InvokeRepeating("CPRHeal", 0f, CPRRate);
        }

        # region ROSC Now Rules - STARTING CPR AGAIN CONDITIONS

        if (CPRCount == 0)
        {
            CommandsController.instance.ChangeCommandName("StartCPR", "Continue CPR");
        }

        # endregion

        CommandsController.instance.RevertCommandName("SwitchCom");
    }

    public void StopCPR()
    {
        IsStartedCPR = false;

        # region  ROSC Now RULE CHANGE - STOP CPR - ONLY ALLOW SWITCHING & CONTINUING

        if (IsInvoking("CPRHeal"))
        {
            CancelInvoke("CPRHeal");
        }

        # endregion

        CommandsController.instance.ChangeCommandName("SwitchCom", "Switch &\nContinue CPR");
    }

    void VentilationHeal()
    {
        switch (Patient.instance.RespirationMode)
        {
            case Respiration.O2can:
                Patient.instance.ChangeHealth(O2canPower, "Oxygen");
                break;
            case Respiration.MaskBag:
                Patient.instance.ChangeHealth(MaskBagPower, "BVM");
                break;
            case Respiration.LMA:
                Patient.instance.ChangeHealth(LMAPower, "LMA");
                break;
            case Respiration.ETT:
                Patient.instance.ChangeHealth(ETTPower, "ETT");
                break;
        }
    }

    public void StartBreathingAssist()
    {
        if (!IsInvoking("VentilationHeal"))
        {
            if (ETTCount < 3 && CurrentLevelController.currentLvl == 7 && Patient.instance.RespirationMode == Respiration.ETT)
            {
                this.ETTPower = 0.0f;
                StartCoroutine(removeETTFail());
            }
            else
            {
                ETTPower = 5.0f;
                if(ETTCount > 2 && CurrentLevelController.currentLvl == 7 && Patient.instance.RespirationMode == Respiration.ETT)
                {
                    DialogueSystem.instance.AddNewDialogue(dialogs.successETT, NPCRole.Airway);
                }
                InvokeRepeating("VentilationHeal", 0f, BreathingInterval);
            }
        }
    }

    public void StopBreathingAssist()
    {
        if (IsInvoking("VentilationHeal"))
        {
            CancelInvoke("VentilationHeal");
        }
    }


    string[] GetETTfailMsg()
    {
        if(ETTCount > 1)
        {
            return dialogs.failMultiETTAirway;
        }
        return dialogs.failETTAirway;
    }

    IEnumerator removeETTFail()
    {
        float removeAirwayTime = UICommandsEventHandler.instance.RemoveAirwayTime;
        float offsetTime = UICommandsEventHandler.instance.OffsetTime;
        float maskBagTime = CommandsDatabase.instance.GetCommand("MaskBag").CommandTime;

        yield return new WaitForSeconds(5f);
        DialogueSystem.instance.AddNewDialogue(GetETTfailMsg(), NPCRole.Airway);

        yield return new WaitForSeconds(1f);
        DialogueSystem.instance.AddNewDialogue(dialogs.failETTLeader, NPCRole.Leader);

        // remove ETT and use mask if there are enough time (120 sec)
        if (TimeController.instance.CurrentCycleTime < 120.0f - (removeAirwayTime + offsetTime + 4.0f + maskBagTime))
        {
            StartCoroutine(SwitchToBagMask(removeAirwayTime));
        }
        // postpone turning on the BVM until next cycle
        else
        {
            StartCoroutine(PostponeSwitching());
        }
    }

    IEnumerator SwitchToBagMask(float removeAirwayTime)
    {
        yield return new WaitForSeconds(2f);
        UICommandsEventHandler.instance.RemoveAdvAirway();

        yield return new WaitForSeconds(removeAirwayTime);
        UICommandsEventHandler.instance.MaskBag();
    }

    IEnumerator PostponeSwitching()
    {
        yield return new WaitForSeconds(1f);
        DialogueSystem.instance.AddNewDialogue(dialogs.notEnoughTimeToRemoveETT, NPCRole.Airway);
        InvokeRepeating("VentilationHeal", 0f, BreathingInterval);
    }
    #endregion
    #region Epinephrine

    public void StartEpiTime()
    {
        CommandsController.instance.SetButtonInteractable("Epi", false, 5);
        Invoke("EnableEpi", 180f);
    }

    void EnableEpi()
    {
        CommandsController.instance.SetButtonInteractable("Epi", true);
        DialogueSystem.instance.AddNewDialogue(dialogs.lastEpi3Min, NPCRole.Recorder);
    }

    void AmioInfEffect()
    {
        Patient.instance.ChangeHealth(InfusionPower, "Amiodarone Infusion");
    }

    void DopaInfEffect()
    {
        Patient.instance.ChangeHealth(InfusionPower, "Dopamine Infusion");
    }

    void EpiInfEffect()
    {
        Patient.instance.ChangeHealth(InfusionPower, "Epinephrine Infusion");
    }

    public void ToggleInfusion(string methodName)
    {
        if (IsInvoking(methodName))
        {
            CancelInvoke(methodName);
        }
        else
        {
            InvokeRepeating(methodName, 0f, InfusionInterval);
        }
    }
    #endregion
    #region EKG State
    public void RandomDx(string mode)
    {
        float randomValue = Random.value;

        switch (mode)
        {
            case "shockable":
                if (randomValue > 0.5)
                {
                    CurrentLevelController.instance.SetCurrentDx(Diagnosis.pVT);
                }
                else
                {
                    CurrentLevelController.instance.SetCurrentDx(Diagnosis.VF);
                }
                break;
            case "shockableShocked":
                if (randomValue > 0.5)
                {
                    CurrentLevelController.instance.SetCurrentDx(Diagnosis.pVTshocked);
                }
                else
                {
                    CurrentLevelController.instance.SetCurrentDx(Diagnosis.VFshocked);
                }
                break;
            case "shockableEpi":
                if (randomValue > 0.5)
                {
                    CurrentLevelController.instance.SetCurrentDx(Diagnosis.pVTepi);
                }
                else
                {
                    CurrentLevelController.instance.SetCurrentDx(Diagnosis.VFepi);
                }
                break;
        }
    }
    #endregion
}

public class ArrestDialogue
{
    private static string patientName = "Pineapple";
    public string[] showDiseaseAttack = new string[] { "As you can see, the patient constantly loses health due to his disease.", "Let's try to start CPR now." };
    public string[] firstTimeCPR = new string[] { "Well done Doctor! Actions that benefit the patient get a positive green number.", "Actions that potentially harm the patient get a negative red number." };
    public string[] firstScore = new string[] { "Did you notice something? You got your first score!" };
    public string[] scoreExplain = new string[] { "Not all correct actions get a score.", "However, if you strictly follow the guideline, you'll get the full score for sure." };
    public string[] timeExplain = new string[] { "Time moves pretty fast in this game. But no worries! ",
                    "When selecting a command, game time slows down.",
                    "However, character animations still play at constant speed, regardless of fast or slow clock time.",
                    "This has no effect on gameplay.",
                    "Try clicking the \"Heart\" button again to see how it works.",
                    "When you close the panel, you're back to the normal speed."};
    public string[] crashCartWillArrive = new string[] { "We have done well so far. The crash cart will arrive soon.",
                    "Let’s evaluate the patient and look at the ECG.",
                    "In cardiac arrest, we do this every 2-minute cycle.",
                    "Time resets after each evaluation." };
    
    public string[] gameModeExplain = new string[] { "The game gives interpretation and treatment suggestions by default.",
                    "You can turn off these hints, or even turn on manual ECG interpretations at:",
                    "Pause => Options => Game mode: Physician." };
    public string[] commandTimeExplain = new string[] { "Some commands are executed immediately (Preparation time: None)",
                    "Now, as you already know, the patient has a shockable rhythm.",
                    "Let's defibrillate and re-start CPR immediately! You can take over from here.",
                    "View your treatment log by the log button next to the pause button." };
    public string[] cameraExplain = new string[] { "Oops! I forget to tell you. You can pan around the scene by swiping your fingers." };
    public string[] drawOutExplain = new string[] { "Great! You've obtained the IV/IO access.",
                    "In this hospital, we have a supernatural force looking out for the patients.",
                    "If you select the harmful action, the force will draw out (or nullify) that action.",
                    "And it won’t be recorded on the treatment records. It's like it never happened. ",
                    "Confused? After defibrillation and switching the person doing CPR (if you haven't already done that),",
                    "let's try giving him the wrong medication: a Beta-Blocker.",
                    "That's obviously wrong. But let’s see the benevolent force in action." };
    public string[] startSceneNew = new string[] { "Help! The patient is unresponsive and has no pulse. Call a Code!", "Welcome Doctor! Because this is your first day here, I'll explain a little how we work" };
    public string[] startScene = new string[] { "Help! The patient is unresponsive and has no pulse. Call a Code!" };
    public string[] crashCartArrived = new string[] { "The crash cart has arrived! Everything is set up.", "Let's save a life!" };
    public string[] CPR2Min = new string[] { "We’ve done CPR for 2 minutes." };

    public string[] NotEnoughTimeFirst = new string[] { "Wait--there’s not enough time to fully prepare before this cycle ends.", "I need more time. Let’s do it on the next cycle.", "(Commands must finish within a cycle due to programming logic.)" };
    public string[] NotEnoughTime = new string[] { "There’s not enough time to fully prepare before this cycle ends. Let’s do it on the next cycle." };
    public string[] advAirwayStopCPR = new string[] { "Right after cardiac arrest, CPR (and early cardioversion) is the highest priority.",
                    "Undertaking difficult procedures may decrease CPR effectiveness--",
                    "so CPR health benefit is reduced in the game.",
                    "The real world is more nuanced, but often, bag-valve-mask may initially suffice",
                    "with less preparation and procedure time."};

    public string[] advAirwayBeforeMaskBag = new string[] { "Doctor, shouldn't we just try ventilating with a bag-valve-mask first?", "But we can keep the ETT like this for now." };
    public string[] cardioverse = new string[] { "That didn't help at all. Better not do that again." };
    public string[] AVblocker = new string[] { "That didn't help at all. Better not do that again." };
    public string[] epiBeforeShock = new string[] { "Doctor! Should we try defibrillation first?" };
    public string[] AmioBeforeEpi = new string[] { "Doctor! Should we try Epinephrine first?" };
    public string[] tooEarlyAmio = new string[] { "Doctor! Should we wait for the next cycle?" };
    public string[] AmioOverdose = new string[] { "Doctor! That's the third dose of Amiodarone. Is that too much?" };
    public string[] infusion = new string[] { "Doctor! Are we following the guidelines?" };
    public string[] AtropineArrest = new string[] { "I thought routine use of Atropine in cardiac arrest is not recommended." };
    public string[] lastEpi3Min = new string[] { "Doctor! It's 3 minutes since his last Epi dose. Can we give another?" };
    public string[] outOfEnergy = new string[] { "I'm too tired. I have to stop!" };

    public string[] diseaseWorse = new string[] { "Damn! His disease has progressed and the damage is worsening!",
        "(His disease has naturally progressed, not because of a wrong treatment.)" };
    public string[] diseaseBetter = new string[] { "It seems like our treatment is working! The damage appears to be stabilized!" };

    public string[] difficultBagMask = new string[] { "Doctor! I‘m struggling to ventilate with the bag-valve mask on this patient.",
        "There may be a problem with the mask seal to his face.",
        "We need to try another method."
    };

    public string[] failETTAirway = new string[] { "Doctor! The patient's chest isn’t moving." };
    public string[] failMultiETTAirway = new string[] { "Doctor! The patient's chest isn’t moving. And you've tried ETT twice.",
        "This patient may have a difficult airway. Should we try something else?",
        "Don't get me wrong. I still have faith that you'll successfully insert ETT soon. Right?"
    };
    public string[] failETTLeader = new string[] { "Oh..shit! It's in esophagus!! Let's remove it and bag the patient." };
    public string[] successETT = new string[] { "Yes, doctor! You did it! I told you I have faith in you." };

    public string[] notEnoughTimeToRemoveETT = new string[] { "There’s not enough time before we switch out with CPR.",
        "You'll have to switch to bag-valve mask in the next cycle manually."
    };
    public string[] NoAirwaySupport = new string[] { "Doctor, maybe he’s not improving because we’re not providing sufficient breathing support." };

    // BRADY //
    public string[] bradyStart = new string[] { "Doctor, the patient has a slow heart rate of 30 BPM, but other vital signs are ok.",
        "The ECG machine will arrive soon. Do you want to do anything while we’re waiting?" };

    public string[] bradyCPR = new string[] { "What the--stop pushing on my chest!!! It hurts!!!" };
    public string[] patientWorsen = new string[] { "I feel miserable--very weak, and horrible dizziness. But I don't have a chest pain.", "I feel like my blood pressure has dropped." };
    public string[] physicianCommentBrady = new string[] { "I'm sure his symptoms are from his heart condition. What should we do next?",
        "(It's just the nature of the disease, not because of your treatment.)"
    };

    public string[] waitForEKG = new string[] { "Doctor! Should we wait for the ECG first? We can give oxygen in the meantime." };
    public string[] afterAtropine = new string[] { "Let's see the effect of our treatment, if we imagine it had an instant effect." };
    public string[] crashCartArriveBrad = new string[] { "The crash cart arrived! In this game, we use it as an ECG machine. Let's get an ECG result!" };
    public string[] consultedBrad = new string[] { "OK, I've consulted the cardiologist. He said he’s on his way." };
    public string[] vagalBrad = new string[] { "It didn't help at all. Why do you want to slow down his heart rate more?" };
    public string[] electricBrady = new string[] { "Arghhhh!!! IT HURTS!!!!!" };
    public string[] electricBradyPhysician = new string[] { "That didn't help at all. We'd better not do that again." };
    public string[] airwayBradyNurse = new string[] { "Doctor! He’s still breathing by himself. We don't need to do this." };
    public string[] airwayBradyPatient = new string[] { "Hey! I still can breathe. Why do you want to put a tube in my throat?" };
    public string[] epiBrady = new string[] { "Doctor! Isn't 1 mg IV is too much for him?" };
    public string[] wrongMedBrady = new string[] { "Doctor! Are we following the guidelines?" };
    public string[] betaBlockBrady = new string[] { "Doctor! He already has a slow heart rate." };
    public string[] pacingBeforeAtro = new string[] { "Doctor, shouldn't we try Atropine first? Let's postpone it." };
    public string[] infBeforeAtro = new string[] { "Doctor, shouldn't we try Atropine first? Let's postpone it." };
    public string[] IsOnEpiInf = new string[] { "Doctor, the patient is already on Epinephrine infusion. Dopamine may have no effect.",
        "(It's just the game rule, not reflecting the real world.)"
    };
    public string[] IsOnDopaInf = new string[] { "Doctor, the patient is already on Dopamine infusion. Epinephine may have no effect.",
        "(It's just the game rule, not reflecting the real world.)"
    };
    public string[] bradStartDamage = new string[] { "The patient has become unstable. He's constantly losing health now. We must hurry!" };
    public string[] AtropineAvailable = new string[] { "It's been 3 minutes since last Atropine. You can give more doses if you want." };
    public string[] AtropineOverdose = new string[] { "Doctor! That's the seventh dose of Atropine. Isn't it too much?" };
    public string[] bradPrepareArrest = new string[] { "He doesn't look good. Let's lie him down." };
    public string[] bradArrestEvaluate = new string[] { "Mr. " + patientName + "! Mr. " + patientName + "! Do you hear me?" };
    public string[] bradArrest = new string[] { "Oh.. He is unconscious and has no pulse. Call a code! The crash cart is already here!" };


    // TACHY //
    public string[] tacyStart = new string[] { "Doctor, the patient has a fast heart rate of 180 BPM, but his other vital signs are ok.",
        "The ECG machine will arrive soon. Do you want to do anything while we are waiting?" };

    public string[] tachStartDamage = new string[] { "Damn!! The patient is stable, but his disease is progressing and causing more damage!" };

    public string[] postTreatmentTach = new string[] { "Let's see the effect of our treatment" };

    public string[] postTreatmentTachLast = new string[] { "Let's see the effect of our treatment, if we imagine it had an instant effect." };
    public string[] treatmentNotConvert = new string[] { "Hmmmm..his rhythm did not convert. We might need to try something else." };
    public string[] adenoNotConvert = new string[] { "Hmmmm..his rhythm did not convert. I think we can try again." };
    public string[] cardiovertNotConvert = new string[] { "Hmmmm..his rhythm did not convert. I think we can try again." };
    public string[] tooEarlyVagal = new string[] { "Nice try. But shouldn't we do it later if we want to follow the guideline?" };
    public string[] multipleVagal = new string[] { "Nice try. But we've done that for a few times. Should we try something else?" };
    public string[] airwayTachPatient = new string[] { "Hey! I still can breathe. Why do you want to put a tube in my throat?" };
    public string[] wrongTimeCardiovert = new string[] { "Doctor! We cardiovert in some situations, but can’t we do something less drastic?" };
    public string[] adenoOverDose = new string[] { "Doctor! That's the third dose of Adenosine. I'm not sure more is better." };
    public string[] adenoWide = new string[] { "Nice try. It's unfortunately ineffective in this patient." };
    public string[] medBeforeAdeno = new string[] { "Doctor! Don’t we normally try other treatments first?" };
    public string[] CCBWide = new string[] { "Doctor! Are we following the guidelines?", "[Sidenote] Verapamil shouldn't be given unless you're certain it's supraventricular origin." };
    public string[] AmioInfNarrow = new string[] { "Nice try. There are some uses for Amiodarone in narrow-complex tachycardia.", "But now is probably not the most suitable time." };
    public string[] cardiovertSedate = new string[] { "OK. I've sedated him a bit." };
    public string[] tachyWorse = new string[] { "The patient became unstable. The damage is worsening. We must hurry!" };


    // END OF GAME //
    public string[] cardiologist01 = new string[] { "Thank you for your treatment of the patient.", "I'll take care of him from here.", "You did well on your first day! Can I treat you to a pizza later?" };
    public string[] cardiologist02 = new string[] { "Thank you for your treatment of the patient.", "I'll take care of him from here.", "You did well on your second day! Can I introduce you to my daughter?" };
    public string[] cardiologist03 = new string[] { "Thank you for your treatment of the patient.", "I'll take care of him from here.", "Sorry that I'm late. I'm taking care of 45 patients and a pitbull right now.", "Sometimes life gets hard on you." };
    public string[] cardiologist04 = new string[] { "Thank you for your treatment of the patient.", "I'll take care of him from here.", "Sorry that I'm late. My car broke down and I had to run here from downtown." };
    public string[] cardiologist05 = new string[] { "Thank you for your treatment of the patient.", "I'll take care of him from here.", "Sorry that I'm late. I was busy with an operation.", "Oops! I forgot. I'm not a surgeon." };
    public string[] cardiologist06 = new string[] { "Thank you for your treatment of the patient.", "I'll take care of him from here.", "You did well on your sixth day! Your medical school should be proud of you!" };
    public string[] cardiologist07 = new string[] { "Thank you for your treatment of the patient.", "I'll take care of him from here.", "You did well on all seven days! I want to see your impressive treatment decisions again", "when the next version of the game comes out!" };
    public string[] cardiologist = new string[] { "Thank you for your treatment of the patient.", "I'll take care of him from here." };

    public string[] cardiologistWord()
    {
        switch (CurrentLevelController.currentLvl)
        {
            case 1: return cardiologist01;
            case 2: return cardiologist02;
            case 3: return cardiologist03;
            case 4: return cardiologist04;
            case 5: return cardiologist05;
            case 6: return cardiologist06;
            case 7: return cardiologist07;
            default: return cardiologist;
        }
    }
}
