/*
 * Handles bag-mask ventilation: RunEvaluation from BaseCommand runs whenever OnMaskBag is raised.
 * In arrest, it starts assisted breathing and counts the use; in bradycardia and tachycardia, it
 * costs a star and plays an error.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class MaskBag : BaseCommand
{
    // Start is called before the first frame update
    void Start()
    {
        UICommandsEventHandler.OnMaskBag += RunEvaluation;
    }

    /// <summary>
    /// Static events outlive the scene, so the handlers leave with this component.
    /// </summary>
    void OnDestroy()
    {
        UICommandsEventHandler.OnMaskBag -= RunEvaluation;
    }

    public override void StandardArrestCommand()
    {
        ToastSystem.instance.AddNewToast("Bag-mask ventilation");
        AudioManager.instance.Play(AudioType.Success);
        
        // A star is given only on the first use, and only if no ETT or LMA has been counted yet.
        if (!gotStar && arCtrl.ETTCount == 0 && arCtrl.LMACount == 0)
        {
            Patient.instance.ChangeStar(1);
            gotStar = true;
        }

        // Stepping down from an LMA or ETT costs RemoveETTorLMADamage health.
        if(Patient.instance.RespirationMode == Respiration.LMA || Patient.instance.RespirationMode == Respiration.ETT)
        {
            Patient.instance.ChangeHealth(-arCtrl.RemoveETTorLMADamage, "Remove ETT/LMA");
        }

        arCtrl.MaskBagCount ++;
        arCtrl.StartBreathingAssist();

        // Leaves MaskBag disabled as "executing" while the other airway buttons reopen.
        cmdCtrl.SetAirwaysBtnInteractable("MaskBag");
        CurrentLevelEventHandler.CommandExecuted();
    }

    public override void StandardBradyCommand()
    {
        AudioManager.instance.Play(AudioType.Error);
        DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.airwayBradyNurse, NPCRole.Airway);
        Patient.instance.DecreaseStar(-1);
        CurrentLevelEventHandler.CommandExecuted();
    }

    public override void StandardTachyCommand()
    {
        AudioManager.instance.Play(AudioType.Error);
        DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.airwayBradyNurse, NPCRole.Airway);
        Patient.instance.DecreaseStar(-1);
        CurrentLevelEventHandler.CommandExecuted();
    }
}
