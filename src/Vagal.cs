/*
 * Handles the vagal manoeuvre raised by OnVagal. In bradycardia, it is penalised after a
 * three-second real-time delay and the button is reopened. In tachycardia, the phase at the moment
 * of the press decides the outcome; only the first use in the narrow-complex state helps the
 * patient and earns a star.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Vagal : BaseCommand
{
    // Start is called before the first frame update
    void Start()
    {
        UICommandsEventHandler.OnVagal += RunEvaluation;
    }

    /// <summary>
    /// Static events outlive the scene, so the handlers leave with this component.
    /// </summary>
    void OnDestroy()
    {
        UICommandsEventHandler.OnVagal -= RunEvaluation;
    }

    public override void StandardBradyCommand()
    {
        ToastSystem.instance.AddNewToast("Vagal Maneuver");
        Patient.instance.Vagal();
        AudioManager.instance.Play(AudioType.Magic1);
        StartCoroutine(EffectBrady());
    }

    IEnumerator EffectBrady()
    {
        yield return new WaitForSecondsRealtime(3);

        Patient.instance.ChangeHealth(-brCtrl.VagalDamage, "Vagal");
        Patient.instance.DecreaseStar(-1);
		// Enabling ignores the code, so -1 never reaches GetUnavailableReason.
		CommandsController.instance.SetButtonInteractable("Vagal", true, -1);
        AudioManager.instance.Play(AudioType.Error);
        DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.vagalBrad, NPCRole.Leader);
    }

    public override void StandardTachyCommand()
    {
        GameStates curState = CurrentLevelController.CurrentGameState;

        ToastSystem.instance.AddNewToast("Vagal Maneuver");
        Patient.instance.Vagal();
        AudioManager.instance.Play(AudioType.Magic1);
        // The star check runs before the effect, using VagalCount before EffectTachy increments
        // it.
        if(curState == GameStates.TachyNarrow && taCtrl.VagalCount == 0 && !gotStar)
        {
            Patient.instance.ChangeStar(1);
            gotStar = true;
        }

        StartCoroutine(EffectTachy());
    }

    IEnumerator EffectTachy()
    {
        // The phase is captured before the wait, so the outcome follows the state at the press
        // even if it changes during the effect.
        GameStates curState = CurrentLevelController.CurrentGameState;

        yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1);

        if(curState == GameStates.TachyNarrow)
        {
            // Only the first vagal in this state applies VagalPower and is logged; repeats give an
            // error.
            if(taCtrl.VagalCount == 0)
            {
                Patient.instance.ChangeHealth (taCtrl.VagalPower, "Vagal");
                LogController.instance.AddLog("Vagal");
                taCtrl.VagalCount ++;
            }
            else
            {
                DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.multipleVagal, NPCRole.Med);
                AudioManager.instance.Play(AudioType.Error);
                UICommandsEventHandler.instance.Excrete("Vagal");
            }
            
        }
        else if(curState == GameStates.TachyStart)
        {
            DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.tooEarlyVagal, NPCRole.Airway);
            AudioManager.instance.Play(AudioType.Error);
            UICommandsEventHandler.instance.Excrete("Vagal");
        }
        else
        {
            // Any phase other than TachyNarrow or TachyStart gets the infusion dialogue and an
            // error.
            DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.infusion, NPCRole.Med);
            AudioManager.instance.Play(AudioType.Error);
            UICommandsEventHandler.instance.Excrete("Vagal");
        }
        // Reported executed on every tachycardia branch; the bradycardia coroutine does not report
        // it.
        CurrentLevelEventHandler.CommandExecuted();
    }
}
