/*
 * Amiodarone infusion toggle. While no infusion runs, a press starts one after the usual effect
 * delay. While one runs, a press stops it at once without a coroutine. Both directions flip the
 * patient's IsOnAmioInf flag, rename or restore the command button, refresh the IV pole and report
 * the command executed. Only a start in wide tachycardia goes unpenalized; every other start calls
 * DecreaseStar with a dialogue.
 */
using UnityEngine;
using System.Collections;

public class AmioInf : BaseCommand
{
  /// <summary>
  /// Set by a start press until its delayed outcome lands, so a press in between starts nothing.
  /// </summary>
  bool isStarting;

  private void Start()
  {
    UICommandsEventHandler.OnAmioInf += RunEvaluation;
  }

  /// <summary>
  /// Static events outlive the scene, so the handlers leave with this component.
  /// </summary>
  private void OnDestroy()
  {
    UICommandsEventHandler.OnAmioInf -= RunEvaluation;
  }

  public override void StandardArrestCommand()
  {
    // IsOnAmioInf is set only after the coroutine's delay; until then isStarting keeps a second
    // press from starting another infusion.
    if (!pt.IsOnAmioInf)
    {
      if (isStarting)
        return;
      isStarting = true;
      ToastSystem.instance.AddNewToast("Amiodarone 150 mg IV over 10 minutes");
      EffectController.instance.PlayEffect("AmioInf");
      AudioManager.instance.Play(AudioType.Magic1);
      StartCoroutine(EffectArrest());
    }
    else
    {
      ToastSystem.instance.AddNewToast("Stop Amiodarone Infusion");
      // Stopping toggles the same AmioInfEffect that the start toggled, with no delay.
      arCtrl.ToggleInfusion("AmioInfEffect");
      pt.IsOnAmioInf = false;
      CommandsController.instance.RevertCommandName("AmioInf");
      pt.SetIVPoleInScene();
      CurrentLevelEventHandler.CommandExecuted();
    }
  }

  IEnumerator EffectArrest()
  {
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    // Clearing isStarting and setting IsOnAmioInf happen in the same frame with no yield between
    // them. So a press can never see both false and start a second infusion.
    isStarting = false;
    arCtrl.ToggleInfusion("AmioInfEffect");
    DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.infusion, NPCRole.Med);
    // In arrest a start is always penalized, yet the infusion still runs and has to be stopped
    // with a later press.
    Patient.instance.DecreaseStar(-1);
    AudioManager.instance.Play(AudioType.Error);
    CommandsController.instance.ChangeCommandName("AmioInf", "Stop Amiodarone Infusion");
    pt.IsOnAmioInf = true;
    pt.SetIVPoleInScene();
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardBradyCommand()
  {
    if (!pt.IsOnAmioInf)
    {
      if (isStarting)
        return;
      isStarting = true;
      ToastSystem.instance.AddNewToast("Amiodarone 150 mg IV over 10 minutes");
      EffectController.instance.PlayEffect("AmioInf");
      AudioManager.instance.Play(AudioType.Magic1);
      StartCoroutine(EffectBrady());
    }
    else
    {
      ToastSystem.instance.AddNewToast("Stop Amiodarone Infusion");
      brCtrl.ToggleInfusion("AmioInfEffect");
      pt.IsOnAmioInf = false;
      CommandsController.instance.RevertCommandName("AmioInf");
      pt.SetIVPoleInScene();
      CurrentLevelEventHandler.CommandExecuted();
    }
  }

  IEnumerator EffectBrady()
  {
    // The brady dialogue follows the state from the moment of the press, not after the delay.
    GameStates state = CurrentLevelController.CurrentGameState;
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    isStarting = false;
    brCtrl.ToggleInfusion("AmioInfEffect");
    if (state == GameStates.BradyStable)
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.waitForEKG, NPCRole.Med);
    else
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.wrongMedBrady, NPCRole.Med);
    Patient.instance.DecreaseStar(-1);
    AudioManager.instance.Play(AudioType.Error);
    CommandsController.instance.ChangeCommandName("AmioInf", "Stop Amiodarone Infusion");
    pt.IsOnAmioInf = true;
    pt.SetIVPoleInScene();
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardTachyCommand()
  {
    GameStates state = CurrentLevelController.CurrentGameState;
    //First use of AmioInf
    if (!pt.IsOnAmioInf)
    {
      if (isStarting)
        return;
      isStarting = true;
      ToastSystem.instance.AddNewToast("Amiodarone 150 mg IV over 10 minutes");
      EffectController.instance.PlayEffect("AmioInf");
      AudioManager.instance.Play(AudioType.Magic1);
      // The star is given at press time on the first wide-tachy start. Nothing in this class
      // clears gotStar, so a later start gives none.
      if (state == GameStates.TachhyWide && !gotStar)
      {
        Patient.instance.ChangeStar(1);
        gotStar = true;
      }
      StartCoroutine(EffectTachy());
    }
    //Second use of infusion
    else
    {
      ToastSystem.instance.AddNewToast("Stop Amiodarone Infusion");
      // Stopping in tachy goes through OffAmioInf rather than ToggleInfusion, because the start
      // may have toggled either AmioInfEffect or AmioInfDmgEffect.
      taCtrl.OffAmioInf();
      pt.IsOnAmioInf = false;
      CommandsController.instance.RevertCommandName("AmioInf");
      pt.SetIVPoleInScene();
      CurrentLevelEventHandler.CommandExecuted();
    }
  }

  IEnumerator EffectTachy()
  {
    GameStates state = CurrentLevelController.CurrentGameState;
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    isStarting = false;
    //Correct amio inf action
    if (state == GameStates.TachhyWide)
    {
      // Wide tachy is the only start that adds a log entry and carries no penalty.
      taCtrl.ToggleInfusion("AmioInfEffect");
      LogController.instance.AddLog("AmioInf");
    }
    //Incorrect amio inf
    else if (state == GameStates.TachyNarrow)
    {
      // Narrow tachy toggles the separate AmioInfDmgEffect instead of AmioInfEffect, with its own
      // dialogue.
      taCtrl.ToggleInfusion("AmioInfDmgEffect");
      DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.AmioInfNarrow, NPCRole.Med);
      Patient.instance.DecreaseStar(-1);
      AudioManager.instance.Play(AudioType.Error);
    }
    //Incorrect amio inf, wrong time
    else
    {
      taCtrl.ToggleInfusion("AmioInfEffect");
      DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.infusion, NPCRole.Med);
      Patient.instance.DecreaseStar(-1);
      AudioManager.instance.Play(AudioType.Error);
    }
    pt.IsOnAmioInf = true;
    CommandsController.instance.ChangeCommandName("AmioInf", "Stop Amiodarone Infusion");
    pt.SetIVPoleInScene();
    CurrentLevelEventHandler.CommandExecuted();
  }

}
