/*
 * Runs level 7 on the ArrestController on the same GameObject, combining level 6's airway rules
 * with a shockable start. Cycle ends stay shockable until 3 shocks, 2 Epi and 2 Amio are given and
 * AirwayCondidion holds. They then switch to PEA, and ROSC needs a clean PEA cycle after a counted
 * one. Cycle starts zero a bag-mask after 10 s and, from cycle 5, prompt for airway support while
 * still shockable without a qualifying airway.
 */
using UnityEngine;

public class Level07 : MonoBehaviour
{
    public static Level07 instance;

    private ArrestController arCtrl;
    
    /// <summary>
    /// Limits the bag-mask toast to the first ChangeBagMaskPower run that reaches its end.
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

    public void Level07ArrestStart()
    {
        CurrentLevelEventHandler.EnterArrestCycle();
        LogController.instance.AddLog("Cycle " + arCtrl.CycleCount + " started");

        CommandsController.instance.SetButtonInteractable("Amio", true);
        CommandsController.instance.SetButtonInteractable("Atropine", true);
        CommandsController.instance.EnableElecBtnInteractable();
        CommandsController.instance.EnableAVBlockBtnInteractable();

        CharacterAnimationController.instance.Recording();
        
        if (arCtrl.CycleCount > 0 && Patient.instance.RespirationMode == Respiration.MaskBag)
        {
            StartCoroutine(ChangeBagMaskPower());
        }

        // Runs only while CycleCount is above 4, the rhythm is still shockable and AirwayCondidion
        // fails; InformLMA speaks after 5 s.
        if (arCtrl.CycleCount > 4 && arCtrl.IsShockable && !AirwayCondidion())
        {
            StartCoroutine(InformLMA());
        }

        HandleDamageChange();
    }

    public void Level07ArrestCycle()
    {
        arCtrl.commandCountInCycle = 0;
        arCtrl.electricInCycle = 0;
        arCtrl.CycleCount += 1;
        arCtrl.CPRCounted = false;
        UICommands.instance.ShowPanel();

        CharacterAnimationController.instance.FinishEvaluate();
        CharacterMovement.instance.MoveLeaderToDefaultPos();

        // AirwayCondidion is part of the gate, so even with every drug given, a bag-mask or an ETT
        // with ETTCount of 2 or less keeps the patient in shockable cycles.
        if (arCtrl.ShockCount >= 3 && arCtrl.EpiCount >= 2 && arCtrl.AmioCount >= 2 && AirwayCondidion())
        {
            if (arCtrl.CurrentProgress < 7)
            {
                arCtrl.CurrentProgress = 7;
            }

            // CorrectPEACycle must be above 0, so the first PEA cycle end can't give ROSC, but a
            // clean one makes the next end eligible.
            if (!arCtrl.IsWrongActionInPEA && arCtrl.CorrectPEACycle > 0)
            {
                CurrentLevelController.instance.SetCurrentDx(Diagnosis.ROSC);
                UIModalEvaluation.instance.Show();
                arCtrl.ManageArrestROSC(2);
            }
            else
            {
                CurrentLevelController.instance.SetCurrentDx(Diagnosis.PEA);
                UIModalEvaluation.instance.Show();

                arCtrl.PEACycleCount += 1;
                arCtrl.IsShockable = false;

                // A wrong action zeroes CorrectPEACycle, so ROSC again needs a fresh clean PEA
                // cycle first.
                if (!arCtrl.IsWrongActionInPEA)
                {
                    arCtrl.CorrectPEACycle += 1;
                    arCtrl.IsWrongActionInPEA = false;
                    if (arCtrl.CurrentProgress >= 9)
                    {
                        arCtrl.ProceedToNextCycle(0);
                    }
                    else
                    {
                        arCtrl.ProceedToNextCycle(2);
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
        else
        {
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

            // Same new-shock test against progress 7; shockCountLastCycle moves only on the path
            // that passes 2.
            if (arCtrl.ShockCount > arCtrl.shockCountLastCycle && arCtrl.CurrentProgress < 7)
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

    System.Collections.IEnumerator InformLMA()
    {
        yield return new WaitForSeconds(5);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.NoAirwaySupport, NPCRole.Airway);
    }

    /// <summary>
    /// True for an LMA, or for an ETT once ETTCount exceeds 2; bag-mask and None are false.
    /// Example: ETT with ETTCount 2 is false, and with 3 is true.
    /// </summary>
    bool AirwayCondidion()
    {
        return Patient.instance.RespirationMode == Respiration.LMA || (Patient.instance.RespirationMode == Respiration.ETT && arCtrl.ETTCount > 2);
    }

    /// <summary>
    /// First match wins: 13 at cycle 2, then 15, 16 and 17 at cycles 3, 5 and 7 while shockable.
    /// From cycle 4 a non-shockable rhythm caps damage at 14 and announces the better line only
    /// when it was higher. Cycles 4 and 6 while shockable change nothing.
    /// </summary>
    public void HandleDamageChange()
    {
        if (arCtrl.CycleCount == 2)
        {
            arCtrl.DiseaseDamage = 13;
            StartCoroutine(DiseaseProgress(true));
        }
        else if (arCtrl.CycleCount == 3 && arCtrl.IsShockable)
        {
            arCtrl.DiseaseDamage = 15;
            StartCoroutine(DiseaseProgress(true));
        }
        else if (arCtrl.CycleCount == 5 && arCtrl.IsShockable)
        {
            arCtrl.DiseaseDamage = 16;
            StartCoroutine(DiseaseProgress(true));
        }
        else if (arCtrl.CycleCount == 7 && arCtrl.IsShockable)
        {
            arCtrl.DiseaseDamage = 17;
            StartCoroutine(DiseaseProgress(true));
        }
        else if (arCtrl.CycleCount >= 4 && !arCtrl.IsShockable && arCtrl.DiseaseDamage > 14)
        {
            arCtrl.DiseaseDamage = 14;
            StartCoroutine(DiseaseProgress(false));
        }
    }

    /// <summary>
    /// Holds the announcement until the evaluation modal is no longer showing.
    /// </summary>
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
