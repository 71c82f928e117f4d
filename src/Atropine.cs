/*
 * Atropine command. Each press shows a 0.5 mg toast, effect and sound, then a coroutine applies
 * the result after the effect length plus one real second. Only bradycardia outside the stable
 * state helps, up to a dose limit counted on the brady controller. Arrest and tachy presses always
 * cost health.
 */
using UnityEngine;
using System.Collections;

public class Atropine : BaseCommand
{

  private void Start()
  {
    UICommandsEventHandler.OnAtropine += RunEvaluation;
  }

  /// <summary>
  /// Static events outlive the scene, so the handlers leave with this component.
  /// </summary>
  private void OnDestroy()
  {
    UICommandsEventHandler.OnAtropine -= RunEvaluation;
  }

  public override void StandardArrestCommand()
  {
    ToastSystem.instance.AddNewToast("Atropine 0.5 mg IV");
    EffectController.instance.PlayEffect("Atropine");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectArrest());
  }

  IEnumerator EffectArrest()
  {
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    Patient.instance.ChangeHealth(-arCtrl.AtropinePower, "Atropine");
    Patient.instance.DecreaseStar(-1);
    DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.AtropineArrest, NPCRole.Med);
    AudioManager.instance.Play(AudioType.Error);
    UICommandsEventHandler.instance.Excrete("Atropine");
    // The arrest path also disables the button after the penalty.
    cmdCtrl.SetButtonInteractable("Atropine", false);
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardBradyCommand()
  {
    ToastSystem.instance.AddNewToast("Atropine 0.5 mg IV");
    EffectController.instance.PlayEffect("Atropine");
    AudioManager.instance.Play(AudioType.Magic1);
    // The star test reads AtropineCount before the coroutine increments it. Nothing here clears
    // gotStar, so this component awards at most one star.
    if (brCtrl.AtropineCount < 2 && !gotStar)
    {
      Patient.instance.ChangeStar(1);
      gotStar = true;
    }
    StartCoroutine(EffectBrady());
  }

  IEnumerator EffectBrady()
  {
    GameStates state = CurrentLevelController.CurrentGameState;
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    // Stable brady gets no health change and no dose counted; the dialogue says to wait for the
    // EKG.
    if (state == GameStates.BradyStable)
    {
      Patient.instance.ChangeHealth(0f, "Atropine");
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.waitForEKG, NPCRole.Med);
      AudioManager.instance.Play(AudioType.Error);
      UICommandsEventHandler.instance.Excrete("Atropine");
    }
    else if (brCtrl.AtropineCount < 6)
    {
      Patient.instance.ChangeHealth(brCtrl.AtropinePower, "Atropine");
      LogController.instance.AddLog("Atropine");
      brCtrl.AtropineCount++;
      brCtrl.StartAtropineTime();
    }
    else
    {
      Patient.instance.ChangeHealth(brCtrl.AtropineOvDose, "Atropine");
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.AtropineOverdose, NPCRole.Med);
      AudioManager.instance.Play(AudioType.Error);
      UICommandsEventHandler.instance.Excrete("Atropine");
    }
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardTachyCommand()
  {
    ToastSystem.instance.AddNewToast("Atropine 0.5 mg IV");
    EffectController.instance.PlayEffect("Atropine");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectTachy());
  }

  IEnumerator EffectTachy()
  {
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    // Tachy has no state check: every press takes AtropineDamage as a loss.
    Patient.instance.ChangeHealth(-taCtrl.AtropineDamage, "Atropine");
    Patient.instance.DecreaseStar(-1);
    DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.wrongMedBrady, NPCRole.Med);
    AudioManager.instance.Play(AudioType.Error);
    UICommandsEventHandler.instance.Excrete("Atropine");
    CurrentLevelEventHandler.CommandExecuted();
  }
}
