/*
 * Runs level 6's non-shockable arrest on the ArrestController on the same GameObject. Each cycle
 * end reports PEA or Asystole until more than one correct PEA cycle is counted and the patient has
 * an ETT or LMA, which gives ROSC. Cycle starts add airway pressure: a bag-mask is zeroed after 10
 * s, and from cycle 3 the airway helper speaks if no advanced airway is in place.
 * HandleDamageChange adjusts damage by whether any correct PEA cycle has been counted.
 */
using UnityEngine;

public class Level06 : MonoBehaviour
{
    public static Level06 instance;

    private ArrestController arCtrl;

    /// <summary>
    /// Limits the bag-mask toast to once, while the dialogue line repeats on every run.
    /// </summary>
    bool informedBagMask = false;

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

    public void Level06ArrestStart()
    {
        CurrentLevelEventHandler.EnterArrestCycle();
        LogController.instance.AddLog("Cycle " + arCtrl.CycleCount + " started");

        CommandsController.instance.SetButtonInteractable("Amio", true);
        CommandsController.instance.SetButtonInteractable("Atropine", true);
        CommandsController.instance.EnableElecBtnInteractable();
        CommandsController.instance.EnableAVBlockBtnInteractable();

        CharacterAnimationController.instance.Recording();
        
        // Starts another 10 s countdown to zero MaskBagPower on each cycle start while CycleCount
        // is above 0 and the patient is still bag-masked.
        if (arCtrl.CycleCount > 0 && Patient.instance.RespirationMode == Respiration.MaskBag)
        {
            StartCoroutine(ChangeBagMaskPower());
        }

        if (arCtrl.CycleCount > 2 && !Patient.instance.IsOnAdvAir())
        {
            StartCoroutine(InformAdvAirway());
        }

        HandleDamageChange();
    }

    public void Level06ArrestCycle()
    {
        arCtrl.commandCountInCycle = 0;
        arCtrl.electricInCycle = 0;
        arCtrl.CycleCount += 1;
        arCtrl.CPRCounted = false;
        UICommands.instance.ShowPanel();

        CharacterAnimationController.instance.FinishEvaluate();
        CharacterMovement.instance.MoveLeaderToDefaultPos();

        // CorrectPEACycle must exceed 1, and a wrong action resets it to 0 below, so the clean
        // cycles must be consecutive. After two clean ends it is 2, so the third clean end gives
        // ROSC if on ETT or LMA.
        if (!arCtrl.IsWrongActionInPEA && arCtrl.CorrectPEACycle > 1 && Patient.instance.IsOnAdvAir())
        {
            CurrentLevelController.instance.SetCurrentDx(Diagnosis.ROSC);
            UIModalEvaluation.instance.Show();
            arCtrl.ManageArrestROSC(1);
        }
        else
        {
            // PEA shows only when a PEA cycle has already been counted and this one was clean;
            // with PEACycleCount at 0, or after a wrong action, Asystole shows.
            if (arCtrl.PEACycleCount > 0 && !arCtrl.IsWrongActionInPEA)
            {
                CurrentLevelController.instance.SetCurrentDx(Diagnosis.PEA);
            }
            else
            {
                CurrentLevelController.instance.SetCurrentDx(Diagnosis.Asystole);
            }
            UIModalEvaluation.instance.Show();
            
            arCtrl.PEACycleCount += 1;
            arCtrl.IsShockable = false;

            if (!arCtrl.IsWrongActionInPEA)
            {
                arCtrl.CorrectPEACycle += 1;
                arCtrl.IsWrongActionInPEA = false;
                // 0 once CurrentProgress is 3 or more, else 1.
                if (arCtrl.CurrentProgress >= 3) {
                    arCtrl.ProceedToNextCycle(0);
                }
                else {
                    arCtrl.ProceedToNextCycle(1);
                }
            }
            else
            {
                arCtrl.CorrectPEACycle = 0;
                arCtrl.IsWrongActionInPEA = false;
                arCtrl.ProceedToNextCycle(0);
            }
        }
    }

    /// <summary>
    /// Waits 10 s, zeroes MaskBagPower and adds the dialogue line; informedBagMask gates the toast.
    /// </summary>
    System.Collections.IEnumerator ChangeBagMaskPower()
    {
        yield return new WaitForSeconds(10);
        arCtrl.MaskBagPower = 0;
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.difficultBagMask, NPCRole.Airway);
        
        if (!informedBagMask)
        {
            yield return new WaitForSeconds(1);
            ToastSystem.instance.AddNewToast("Bag-Mask is ineffective now");
            informedBagMask = true;
        }
    }

    System.Collections.IEnumerator InformAdvAirway()
    {
        yield return new WaitForSeconds(15);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.NoAirwaySupport, NPCRole.Airway);
    }

    /// <summary>
    /// Damage is set to 14 at cycle 2. After cycle 2, a counted correct PEA cycle lowers it to 13
    /// only if it is above 13, and none counted sets 14 with a worse line at every cycle start.
    /// Example: cycle 3 with CorrectPEACycle 0 sets 14 (worse); cycle 4 with it at 1 lowers 14 to
    /// 13 (better).
    /// </summary>
    public void HandleDamageChange()
    {
        if (arCtrl.CycleCount == 2)
        {
            arCtrl.DiseaseDamage = 14;
            StartCoroutine(DiseaseProgress(true));
        }
        else if (arCtrl.CycleCount > 2 && arCtrl.CorrectPEACycle > 0 && arCtrl.DiseaseDamage > 13)
        {
            arCtrl.DiseaseDamage = 13;
            StartCoroutine(DiseaseProgress(false));
        }
        else if (arCtrl.CycleCount > 2 && arCtrl.CorrectPEACycle == 0)
        {
            arCtrl.DiseaseDamage = 14;
            StartCoroutine(DiseaseProgress(true));
        }
    }

    System.Collections.IEnumerator DiseaseProgress(bool increase)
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
