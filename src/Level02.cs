/*
 * Runs level 2's arrest cycles on the ArrestController on the same GameObject, with the same
 * cycle-start setup as level 1 but no tutorial. A cycle end moves to a PEA phase once enough
 * shocks, Epi and Amio have been given, and ROSC also needs a clean PEA cycle. HandleDamageChange
 * raises damage at set cycles and lowers it on a non-shockable rhythm, and DiseaseProgress
 * announces the change after the modal closes.
 */
using UnityEngine;

public class Level02 : MonoBehaviour
{
    public static Level02 instance;

    private ArrestController arCtrl;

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

    public void Level02ArrestStart()
    {
        CurrentLevelEventHandler.EnterArrestCycle();
        LogController.instance.AddLog("Cycle " + arCtrl.CycleCount + " started");

        CommandsController.instance.SetButtonInteractable("Amio", true);
        CommandsController.instance.SetButtonInteractable("Atropine", true);
        CommandsController.instance.EnableElecBtnInteractable();
        CommandsController.instance.EnableAVBlockBtnInteractable();

        CharacterAnimationController.instance.Recording();
        HandleDamageChange();
    }

    public void Level02ArrestCycle()
    {
        arCtrl.commandCountInCycle = 0;
        arCtrl.electricInCycle = 0;
        arCtrl.CycleCount += 1;
        arCtrl.CPRCounted = false;
        UICommands.instance.ShowPanel();

        CharacterAnimationController.instance.FinishEvaluate();
        CharacterMovement.instance.MoveLeaderToDefaultPos();

        // Thresholds are 3 shocks, 2 Epi and 2 Amio; meeting them lifts CurrentProgress to at
        // least 7.
        if (arCtrl.ShockCount >= 3 && arCtrl.EpiCount >= 2 && arCtrl.AmioCount >= 2)
        {
            if (arCtrl.CurrentProgress < 7)
            {
                arCtrl.CurrentProgress = 7;
            }

            // ROSC needs no wrong action flagged this cycle and at least one counted correct PEA
            // cycle, so with CorrectPEACycle at 0 the cycle reports PEA first.
            if (!arCtrl.IsWrongActionInPEA && arCtrl.CorrectPEACycle >= 1)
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

                // A clean PEA cycle adds to CorrectPEACycle, and both paths clear
                // IsWrongActionInPEA so the next cycle is judged afresh. A wrong action here
                // leaves CorrectPEACycle as it is.
                if (!arCtrl.IsWrongActionInPEA)
                {
                    arCtrl.CorrectPEACycle += 1;
                    arCtrl.IsWrongActionInPEA = false;
                    // ProceedToNextCycle gets 0 once CurrentProgress is 9 or more, else 2.
                    if (arCtrl.CurrentProgress >= 9) {
                        arCtrl.ProceedToNextCycle(0);
                    }
                    else {
                        arCtrl.ProceedToNextCycle(2);
                    }
                }
                else
                {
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

            // Same new-shock test as level 1, but checked against progress 7.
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

    /// <summary>
    /// One call makes at most one change because the first match wins. Damage becomes 15 at cycle
    /// 2, or 17 at cycle 5 if shockable; from cycle 4 a non-shockable rhythm drops it to 12 only
    /// when it is above 12. Example: cycle 4, PEA, damage 15 becomes 12 with the better line, and a
    /// later PEA cycle at 12 does nothing.
    /// </summary>
    public void HandleDamageChange()
    {
        if (arCtrl.CycleCount == 2)
        {
            arCtrl.DiseaseDamage = 15;
            StartCoroutine(DiseaseProgress(true));
        }
        else if (arCtrl.CycleCount == 5 && arCtrl.IsShockable)
        {
            arCtrl.DiseaseDamage = 17;
            StartCoroutine(DiseaseProgress(true));
        }
        else if (arCtrl.CycleCount >= 4 && !arCtrl.IsShockable && arCtrl.DiseaseDamage > 12)
        {
            arCtrl.DiseaseDamage = 12;
            StartCoroutine(DiseaseProgress(false));
        }
    }

    /// <summary>
    /// Waits for the evaluation modal to close, checking once a second.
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
