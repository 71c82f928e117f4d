/*
 * Handles the oxygen cannula command raised by OnO2can. Each phase starts breathing assistance,
 * then disables O2can as "executing" while the other airway buttons reopen. A one-time star is
 * given only in bradycardia and tachycardia.
 */
using UnityEngine;

public class O2can : BaseCommand
{
    // Start is called before the first frame update
    void Start()
    {
        UICommandsEventHandler.OnO2can += RunEvaluation;
    }

    /// <summary>
    /// Static events outlive the scene, so the handlers leave with this component.
    /// </summary>
    void OnDestroy()
    {
        UICommandsEventHandler.OnO2can -= RunEvaluation;
    }

    public override void StandardArrestCommand()
    {
        ToastSystem.instance.AddNewToast("Oxygen Cannula");

        AudioManager.instance.Play(AudioType.Success);

        // Removing an LMA or ETT in arrest costs RemoveETTorLMADamage health; no star is awarded
        // in this phase.
        if(Patient.instance.RespirationMode == Respiration.LMA || Patient.instance.RespirationMode == Respiration.ETT)
        {
            Patient.instance.ChangeHealth(-arCtrl.RemoveETTorLMADamage, "Remove ETT/LMA");
        }
        
        arCtrl.StartBreathingAssist();
        cmdCtrl.SetAirwaysBtnInteractable("O2can");
        
        CurrentLevelEventHandler.CommandExecuted();
    }

    public override void StandardBradyCommand()
    {
        ToastSystem.instance.AddNewToast("Oxygen Cannula");
        AudioManager.instance.Play(AudioType.Success);
        brCtrl.StartBreathingAssist();
        // gotStar limits the star to the first use; later uses still start breathing assistance.
        if (!gotStar)
        {
            Patient.instance.ChangeStar(1);
            gotStar = true;
        }
        cmdCtrl.SetAirwaysBtnInteractable("O2can");
        CurrentLevelEventHandler.CommandExecuted();
    }

    public override void StandardTachyCommand()
    {
        ToastSystem.instance.AddNewToast("Oxygen Cannula");
        AudioManager.instance.Play(AudioType.Success);
        taCtrl.StartBreathingAssist();
        if (!gotStar)
        {
            Patient.instance.ChangeStar(1);
            gotStar = true;
        }
        cmdCtrl.SetAirwaysBtnInteractable("O2can");
        CurrentLevelEventHandler.CommandExecuted();
    }
}
