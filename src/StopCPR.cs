using UnityEngine;

public class StopCPR : BaseCommand
{
    // Start is called before the first frame update
    void Start()
    {
        UICommandsEventHandler.OnStopCPR += RunEvaluation;
    }

    /// <summary>
    /// Static events outlive the scene, so the handlers leave with this component.
    /// </summary>
    void OnDestroy()
    {
        UICommandsEventHandler.OnStopCPR -= RunEvaluation;
    }

    public override void StandardArrestCommand()
    {
        arCtrl.StopCPR();
        // With CPR stopped, StartGaining recovers both rescuers together.
        CompressorController.instance.StartGaining();
        CharacterUIController.instance.HideEnergy();
        cmdCtrl.ShowCommand("StartCPR");
        cmdCtrl.HideCommand("StopCPR");
    }
}
