/*
 * Runs level 1's arrest scenario on top of the ArrestController on the same GameObject, which
 * Start caches in arcCtrl. StartTutorial plays a timed chain of slides and dialogue.
 * Level01ArrestStart unlocks commands at each cycle start and schedules later tutorial steps by
 * cycle number. Level01ArrestCycle advances the counters at each cycle end and picks between ROSC
 * and another shockable cycle. HandleDamageChange sets disease damage at fixed cycles, and
 * DiseaseProgress holds its announcement until the evaluation modal closes. Every entry point
 * reads arCtrl, so it needs Start to have run first.
 */
using System.Collections;
using UnityEngine;

public class Level01 : MonoBehaviour
{
    /// <summary>
    /// The instance that survived Awake; a second Level01 destroys its whole GameObject,
    /// ArrestController included.
    /// </summary>
    public static Level01 instance;

    private ArrestController arCtrl;
    /// <summary>
    /// Set once the IV explanation has been given; it stops new Tutorial03 copies from starting and
    /// makes any copy still waiting exit.
    /// </summary>
    bool excreteExplaind;

    void Awake()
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

    void Start()
    {
        arCtrl = GetComponent<ArrestController>();
    }

    public void StartTutorial()
    {
        StartCoroutine(Tutorial01());
    }

    /// <summary>
    /// Steps run strictly in sequence, and the only player-driven gate is the wait for
    /// IsStartedCPR. Slide 0 appears 2 s after the call and the first dialogue 15 s after that.
    /// </summary>
    IEnumerator Tutorial01()
    {
        yield return new WaitForSeconds(2);
        TutorialController.instance.ShowSlide(0);

        yield return new WaitForSeconds(15);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.showDiseaseAttack, NPCRole.Airway);

        yield return new WaitForSeconds(1);
        UICommands.instance.ShowPanel();
        UICommands.instance.ShowProcedureNoti(true);

        // Polled every frame; if CPR never starts, the remaining slides and CharactersComeToScene
        // never run.
        yield return new WaitUntil(() => arCtrl.IsStartedCPR);

        yield return new WaitForSeconds(10);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.firstTimeCPR, NPCRole.Airway);
        yield return new WaitForSeconds(10);

        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.firstScore, NPCRole.Airway);
        yield return new WaitForSeconds(2);
        TutorialController.instance.ShowSlide(1);

        yield return new WaitForSeconds(1);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.scoreExplain, NPCRole.Airway);
        yield return new WaitForSeconds(10);
        TutorialController.instance.ShowSlide(2);

        yield return new WaitForSeconds(1);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.timeExplain, NPCRole.Airway);
        yield return new WaitForSeconds(20);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.crashCartWillArrive, NPCRole.Airway);
        yield return new WaitForSeconds(2);
        TutorialController.instance.ShowSlide(3);

        yield return new WaitForSeconds(1);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.gameModeExplain, NPCRole.Airway);

        yield return new WaitForSeconds(2);
        // Reached 59 s after CPR starts (10+10+2+1+10+1+20+2+1+2).
        arCtrl.CharactersComeToScene();
    }

    /// <summary>
    /// Started only when a cycle starts with CycleCount equal to 1. Slide 5 waits for at least one
    /// shock with CPR running, then 10 s more.
    /// </summary>
    IEnumerator Tutorial02()
    {
        yield return new WaitForSeconds(2);
        TutorialController.instance.ShowSlide(4);

        yield return new WaitForSeconds(1);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.commandTimeExplain, NPCRole.Airway);
        
        yield return new WaitForSeconds(5);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.cameraExplain, NPCRole.Airway);

        yield return new WaitUntil(() => arCtrl.ShockCount > 0 && arCtrl.IsStartedCPR);
        yield return new WaitForSeconds(10);
        TutorialController.instance.ShowSlide(5);
    }

    IEnumerator Tutorial03()
    {
        // The BetaBlocker command and the med notice appear only once the IV flag is set, plus 5
        // s.
        yield return new WaitUntil(() => Patient.instance.IsIVOpened);

        yield return new WaitForSeconds(5);
        // Copies started on later cycles wait too; only the first to get here explains.
        if (excreteExplaind)
            yield break;
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.drawOutExplain, NPCRole.Airway);
        excreteExplaind = true;

        CommandsController.instance.ShowCommand("BetaBlocker");
        UICommands.instance.ShowMedNoti(true);
    }

    public void Level01ArrestStart()
    {
        CurrentLevelEventHandler.EnterArrestCycle();
        LogController.instance.AddLog("Cycle " + arCtrl.CycleCount + " started");

        CommandsController.instance.SetButtonInteractable("Amio", true);
        CommandsController.instance.SetButtonInteractable("Atropine", true);
        CommandsController.instance.EnableElecBtnInteractable();
        CommandsController.instance.EnableAVBlockBtnInteractable();

        CharacterAnimationController.instance.Recording();
        // HandleDamageChange reads CycleCount and IsShockable as the previous Level01ArrestCycle
        // left them.
        HandleDamageChange();

        // Tied to exactly cycle 1, so Tutorial02 starts once unless CycleCount returns to 1.
        if (arCtrl.CycleCount == 1)
        {
            StartCoroutine(Tutorial02());
        }

        // From cycle 2 on, this runs on every cycle start until excreteExplaind is set. Copies
        // started in that gap wait for the IV together, and only the first one explains.
        if (arCtrl.CycleCount >= 2 && !excreteExplaind)
        {
            StartCoroutine(Tutorial03());
        }
    }

    /// <summary>
    /// Per-cycle counters are reset and CycleCount is incremented before the rhythm is decided, so
    /// the next Level01ArrestStart sees the new cycle number. ROSC needs ShockCount ≥ 2, EpiCount ≥
    /// 1 and AmioCount ≥ 1.
    /// </summary>
    public void Level01ArrestCycle()
    {
        arCtrl.commandCountInCycle = 0;
        arCtrl.electricInCycle = 0;
        arCtrl.CycleCount += 1;
        arCtrl.CPRCounted = false;
        UICommands.instance.ShowPanel();

        CharacterAnimationController.instance.FinishEvaluate();
        CharacterMovement.instance.MoveLeaderToDefaultPos();

        // Example: after 2 shocks, 1 Epi and 1 Amio this branch wins on any cycle; with 2 shocks
        // and no Amio the else branch runs.
        if (arCtrl.ShockCount >= 2 && arCtrl.EpiCount >= 1 && arCtrl.AmioCount >= 1)
        {
            // Raises CurrentProgress to at least 3 without lowering a higher value.
            if (arCtrl.CurrentProgress < 3)
            {
                arCtrl.CurrentProgress = 3;
            }
            CurrentLevelController.instance.SetCurrentDx(Diagnosis.ROSC);
            UIModalEvaluation.instance.Show();
            arCtrl.ManageArrestROSC(2);
        }
        else
        {
            // The RandomDx key comes from the counts: shocks and Epi give shockableEpi, shocks
            // alone give shockableShocked, and anything else gives shockable, including Epi with
            // no shock.
            if (arCtrl.ShockCount > 0 && arCtrl.EpiCount > 0)
            {
                arCtrl.RandomDx("shockableEpi");
            }
            else if (arCtrl.ShockCount > 0)
            {
                arCtrl.RandomDx("shockableShocked");
            }
            else
            {
                arCtrl.RandomDx("shockable");
            }
            UIModalEvaluation.instance.Show();
            
            arCtrl.IsShockable = true;

            // The argument is 2 only when a shock was added since shockCountLastCycle was last
            // recorded and progress is below 3, and only that path updates the record. E.g.
            // ShockCount 1 with the record at 0 gives 2 and sets the record to 1; the next cycle
            // with no new shock gives 0.
            if (arCtrl.ShockCount > arCtrl.shockCountLastCycle && arCtrl.CurrentProgress < 3)
            {
                arCtrl.shockCountLastCycle = arCtrl.ShockCount;
                arCtrl.EpiCountNonShockable = arCtrl.EpiCount;
                arCtrl.ProceedToNextCycle(2);
            }
            else
            {
                arCtrl.EpiCountNonShockable = arCtrl.EpiCount;
                arCtrl.ProceedToNextCycle(0);
            }
        }
    }

    /// <summary>
    /// Damage is set to absolute values, not added: 11 at cycle 2, and 14 at cycle 3 if shockable.
    /// Other cycles leave it unchanged and announce nothing.
    /// </summary>
    public void HandleDamageChange()
    {
        if (arCtrl.CycleCount == 2)
        {
            arCtrl.DiseaseDamage = 11;
            StartCoroutine(DiseaseProgress(true));
        }
        else if (arCtrl.CycleCount == 3 && arCtrl.IsShockable)
        {
            arCtrl.DiseaseDamage = 14;
            StartCoroutine(DiseaseProgress(true));
        }
    }

    /// <summary>
    /// Checks the modal once a second so the line is not added while it shows; increase picks the
    /// worse or the better line.
    /// </summary>
    IEnumerator DiseaseProgress(bool increase)
    {
        while (UIModalEvaluation.instance.IsShowing)
        {
            yield return new WaitForSeconds(1);
        }

        if (increase)
        {
            DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.diseaseWorse, NPCRole.Leader);
        }
        else
        {
            DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.diseaseBetter, NPCRole.Leader);
        }
    }
}
