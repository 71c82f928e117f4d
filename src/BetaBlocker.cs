/*
 * Beta blocker command. Each press shows the dose toast, effect and sound, and a coroutine applies
 * the outcome after the effect length plus one real second. Every path calls DecreaseStar. Arrest
 * and brady always cost health, while narrow tachy applies AVBlockPower with the medBeforeAdeno
 * dialogue.
 */
using System.Collections;
using UnityEngine;

public class BetaBlocker : BaseCommand
{

  private void Start()
  {
    UICommandsEventHandler.OnBetaBlocker += RunEvaluation;
  }

  /// <summary>
  /// Static events outlive the scene, so the handlers leave with this component.
  /// </summary>
  private void OnDestroy()
  {
    UICommandsEventHandler.OnBetaBlocker -= RunEvaluation;
  }

  /// <summary>
  /// No state or count is checked in arrest, so every press lands the same penalty.
  /// </summary>
  public override void StandardArrestCommand()
  {
    ToastSystem.instance.AddNewToast("Beta Blocker, standard dose");
    EffectController.instance.PlayEffect("BetaBlocker");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectArrest());
  }

  IEnumerator EffectArrest()
  {
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    Patient.instance.ChangeHealth(-arCtrl.AVBlockDamage, "Beta-Blocker");
    Patient.instance.DecreaseStar(-1);
    DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.AVblocker, NPCRole.Leader);
    AudioManager.instance.Play(AudioType.Error);
    UICommandsEventHandler.instance.Excrete("BetaBlocker");
    cmdCtrl.SetButtonInteractable("BetaBlocker", false);
    // On level 1 the command is hidden entirely, not only disabled.
    if (CurrentLevelController.currentLvl == 1) { cmdCtrl.HideCommand("BetaBlocker"); }
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardBradyCommand()
  {
    ToastSystem.instance.AddNewToast("Beta Blocker, standard dose");
    EffectController.instance.PlayEffect("BetaBlocker");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectBrady());
  }

  IEnumerator EffectBrady()
  {
    GameStates state = CurrentLevelController.CurrentGameState;
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    Patient.instance.ChangeHealth(-brCtrl.AVBlockDamage, "Beta-Blocker");
    Patient.instance.DecreaseStar(-1);
    // The dialogue uses the state captured before the wait. Stable brady gets waitForEKG, and any
    // other brady state gets betaBlockBrady.
    if (state == GameStates.BradyStable)
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.waitForEKG, NPCRole.Med);
    else
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.betaBlockBrady, NPCRole.Med);
    AudioManager.instance.Play(AudioType.Error);
    UICommandsEventHandler.instance.Excrete("BetaBlocker");
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardTachyCommand()
  {
    ToastSystem.instance.AddNewToast("Beta Blocker, standard dose");
    EffectController.instance.PlayEffect("BetaBlocker");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectTachy());
  }

  IEnumerator EffectTachy()
  {
    GameStates state = CurrentLevelController.CurrentGameState;
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    // Narrow tachy passes AVBlockPower to ChangeHealth as given, yet still calls DecreaseStar and
    // Excrete. Every other tachy state applies AVBlockDamage as a loss.
    if (state == GameStates.TachyNarrow)
    {
      Patient.instance.ChangeHealth(taCtrl.AVBlockPower, "Beta-Blocker");
      Patient.instance.DecreaseStar(-1);
      DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.medBeforeAdeno, NPCRole.Med);
      AudioManager.instance.Play(AudioType.Error);
      UICommandsEventHandler.instance.Excrete("BetaBlocker");
    }
    else
    {
      Patient.instance.ChangeHealth(-taCtrl.AVBlockDamage, "Beta-Blocker");
      Patient.instance.DecreaseStar(-1);
      DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.wrongMedBrady, NPCRole.Med);
      AudioManager.instance.Play(AudioType.Error);
      UICommandsEventHandler.instance.Excrete("BetaBlocker");
    }
    CurrentLevelEventHandler.CommandExecuted();
  }

}
