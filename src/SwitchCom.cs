/*
 * Scores the compressor switch. RunEvaluation is overridden, so the command only decides whether
 * to award a star. For shockable rhythms, the decision uses CPR counts; for non-shockable rhythms,
 * it uses the cycles elapsed since the rhythm turned non-shockable.
 */
using UnityEngine;

public class SwitchCom : BaseCommand
{
    /// <summary>
    /// Cycle in which the last star was given; a new star needs a later cycle.
    /// </summary>
    private int lastCycleCount;
    private bool lastCycleIsShockable;
    /// <summary>
    /// Set when the last recorded cycle was shockable and the current one is not.
    /// </summary>
    private int firstNonShockCycle;

    private int expectedCount;
    // Start is called before the first frame update
    void Start()
    {
        UICommandsEventHandler.OnSwitchCom += RunEvaluation;
        CurrentLevelEventHandler.OnEnterArrestCycle += ResetStar;
        // Read once at Start, so it reflects the level active then: 2 for levels 2 and 7, 0
        // otherwise.
        expectedCount = GetExpectedCount();
    }

    /// <summary>
    /// Static events outlive the scene, so the handlers leave with this component.
    /// </summary>
    void OnDestroy()
    {
        UICommandsEventHandler.OnSwitchCom -= RunEvaluation;
        CurrentLevelEventHandler.OnEnterArrestCycle -= ResetStar;
    }

    int GetExpectedCount()
    {
        switch (CurrentLevelController.currentLvl)
        {
            case 1: return 0;
            case 2: return 2;
            case 7: return 2;
            default: return 0;
        }
    }

    bool ScoreCandidateNonShock()
    {
        switch (CurrentLevelController.currentLvl)
        {
            // True while fewer than 2 cycles have passed since the rhythm went non-shockable. For
            // example, if the first non-shockable cycle is 3, cycle 4 scores and cycle 5 does not.
            case 1: return (arCtrl.CycleCount - firstNonShockCycle < 2);
            case 2: return (arCtrl.CycleCount - firstNonShockCycle < 2);
            case 6: return arCtrl.CPRCount < 3;
            case 7: return (arCtrl.CycleCount - firstNonShockCycle < 2);
            default: return false;
        }
    }

    public override void RunEvaluation()
    {
        GameStates curState = CurrentLevelController.CurrentGameState;

        if (CurrentLevelController.instance.IsInArrestAlgorithm())
        {
            if(lastCycleIsShockable && !arCtrl.IsShockable)
            {
                firstNonShockCycle = arCtrl.CycleCount;
            }

            if(curState == GameStates.ArrestCycle && !gotStar
            && arCtrl.CycleCount > 1
            && arCtrl.CycleCount > lastCycleCount)
            {
                // Shockable example: CPRCount 5, CPRBeforeCrashCart 3 and expectedCount 2 give 2
                // <= 2, so the star is awarded.
                if ((arCtrl.IsShockable && arCtrl.CPRCount - arCtrl.CPRBeforeCrashCart <= expectedCount)
                    || (!arCtrl.IsShockable && ScoreCandidateNonShock()))
                {
                    Patient.instance.ChangeStar(1);
                    lastCycleCount = arCtrl.CycleCount;
                    gotStar = true;
                }

                // Updated only when a star check runs, so firstNonShockCycle tracks transitions
                // seen at those checks.
                lastCycleIsShockable = arCtrl.IsShockable;
            }
        }
    }
}
