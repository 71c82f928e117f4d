/*
 * Starts chest compressions when OnStartCPR fires, swapping the StartCPR button for StopCPR and,
 * inside an arrest cycle, also showing SwitchCom. It starts the compressor energy drain, and it
 * gives a star for starting CPR at the arrest start or in the first arrest cycle.
 */
using UnityEngine;

public class StartCPR : BaseCommand
{
    // Start is called before the first frame update
    void Start()
    {
        UICommandsEventHandler.OnStartCPR += RunEvaluation;
        CurrentLevelEventHandler.OnEnterArrestCycle += ResetStar;
    }

    /// <summary>
    /// Static events outlive the scene, so the handlers leave with this component.
    /// </summary>
    void OnDestroy()
    {
        UICommandsEventHandler.OnStartCPR -= RunEvaluation;
        CurrentLevelEventHandler.OnEnterArrestCycle -= ResetStar;
    }

    public override void StandardArrestCommand()
    {
        CameraController.instance.MoveToPosition(NPCRole.Patient);

        AudioManager.instance.Play(AudioType.Grunt);
        
        GameStates curState = CurrentLevelController.CurrentGameState;

        if (curState == GameStates.ArrestStart && !gotStar)
        {
            Patient.instance.ChangeStar(1);
            gotStar = true;
        }

        // A star in the first cycle also unsubscribes ResetStar, so later cycle entries no longer
        // call it.
        if (curState == GameStates.ArrestCycle && arCtrl.CycleCount == 1 && !gotStar)
        {
            Patient.instance.ChangeStar(1);
            gotStar = true;
            CurrentLevelEventHandler.OnEnterArrestCycle -= ResetStar;
        }

        arCtrl.StartCPR();
        // CPRCounted stops CPRCount rising on repeated starts until the flag is cleared.
        if (!arCtrl.CPRCounted)
        {
            arCtrl.CPRCount ++;
            arCtrl.CPRCounted = true;
        }
        // Runs after arCtrl.StartCPR, because the drain loop and the choice of regain loop read
        // IsStartedCPR and CurrentCPRGuy.
        CompressorController.instance.StartReduction();
        cmdCtrl.ShowCommand("StopCPR");
        if(CurrentLevelController.CurrentGameState == GameStates.ArrestCycle)
        {
            cmdCtrl.ShowCommand("SwitchCom");
        }
        cmdCtrl.HideCommand("StartCPR");
        CurrentLevelEventHandler.CommandExecuted();
    }

    public override void StandardBradyCommand()
    {
        // Pressing CPR outside arrest costs a star and, unlike the arrest path, does not report
        // CommandExecuted.
        AudioManager.instance.Play(AudioType.Error);
        DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.bradyCPR, NPCRole.Patient);
        Patient.instance.DecreaseStar(-1);
    }

    public override void StandardTachyCommand()
    {
        AudioManager.instance.Play(AudioType.Error);
        DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.bradyCPR, NPCRole.Patient);
        Patient.instance.DecreaseStar(-1);
    }
}
