/*
 * Handles transcutaneous pacing raised by OnPacing. When pacing starts, the effect plays at once,
 * and a coroutine applies the outcome after EffectLength plus one second of real time, so
 * Time.timeScale does not stretch the delay. In arrest and tachycardia, pacing costs a star. In
 * bradycardia, the command toggles pacing on and off and renames the button, and pacing only stays
 * on once atropine has been given.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pacing : BaseCommand
{
    // Start is called before the first frame update
    void Start()
    {
        UICommandsEventHandler.OnPacing += RunEvaluation;
    }

    /// <summary>
    /// Static events outlive the scene, so the handlers leave with this component.
    /// </summary>
    void OnDestroy()
    {
        UICommandsEventHandler.OnPacing -= RunEvaluation;
    }

    public override void StandardArrestCommand()
    {
        ToastSystem.instance.AddNewToast("Transcutaneous Pacing");
        EffectController.instance.PlayEffect("Pacing");
        AudioManager.instance.Play(AudioType.Defib);
        StartCoroutine(EffectArrest());
    }

    IEnumerator EffectArrest()
    {
        // For example, an EffectLength of 2 delays the outcome to 3 real seconds after the press.
        yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1);

        Patient.instance.ChangeHealth (arCtrl.PacingPower, "Pacing");
        Patient.instance.DecreaseStar(-1);
        DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.cardioverse, NPCRole.Leader);
        // Counts electrical interventions within the current arrest cycle.
        arCtrl.electricInCycle ++;
        CurrentLevelEventHandler.CommandExecuted();
    }
    
    public override void StandardBradyCommand()
    {
        // The button toggles: while pacing is on, the next press stops it and restores the
        // button's name without playing the effect.
        if (!pt.IsOnPacing)
        {
            ToastSystem.instance.AddNewToast("Transcutaneous Pacing");
            EffectController.instance.PlayEffect("Pacing");
            AudioManager.instance.Play(AudioType.Defib);
            StartCoroutine(EffectBrady());
        }
        else
        {
            ToastSystem.instance.AddNewToast("Stop Transcutaneous Pacing");
            pt.IsOnPacing = false;
			brCtrl.TogglePacing(false);
            CommandsController.instance.RevertCommandName("Pacing");
            CurrentLevelEventHandler.CommandExecuted();
        }
    }
    
    IEnumerator EffectBrady()
    {
        yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1);

        // Set before the atropine check, so IsOnPacing is already true when OffPacing re-issues
        // the command.
        pt.IsOnPacing = true;
        // Without atropine, pacing fails: a dialogue plays and OffPacing is invoked one second
        // later.
        if(brCtrl.AtropineCount == 0)
        {
            DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.pacingBeforeAtro, NPCRole.Med);
            Invoke("OffPacing", 1);
        }
        else
        {
            CommandsController.instance.ChangeCommandName("Pacing", "Stop T. Pacing");
            brCtrl.TogglePacing(true);
            if (!gotStar)
            {
                Patient.instance.ChangeStar(1);
                gotStar = true;
            }
        }

        // Electric buttons reopen 4 real seconds after the command is reported executed.
        CurrentLevelEventHandler.CommandExecuted();
        yield return new WaitForSecondsRealtime(4);
        CommandsController.instance.EnableElecBtnInteractable();
    }

    void OffPacing()
    {
        // Called by name through Invoke from EffectBrady.
        UICommandsEventHandler.instance.Pacing();
    }
    
    public override void StandardTachyCommand()
    {
        ToastSystem.instance.AddNewToast("Transcutaneous Pacing");
        EffectController.instance.PlayEffect("Pacing");
        AudioManager.instance.Play(AudioType.Defib);
        StartCoroutine(EffectTachy());
    }

    IEnumerator EffectTachy()
    {
        yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1);

        Patient.instance.ChangeHealth(taCtrl.PacingDamage, "Pacing");
        Patient.instance.DecreaseStar(-1);
        DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.cardioverse, NPCRole.Leader);
        AudioManager.instance.Play(AudioType.Error);
        UICommandsEventHandler.instance.Excrete("Pacing");
        CurrentLevelEventHandler.CommandExecuted();
        yield return new WaitForSecondsRealtime(4);
        CommandsController.instance.EnableElecBtnInteractable();
    }
}
