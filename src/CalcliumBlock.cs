/*
 * Calcium channel blocker command, built like the beta blocker one: toast, effect and sound at
 * press time, then a coroutine that applies the outcome after the effect length plus one real
 * second. All three algorithms call DecreaseStar. Only narrow tachy applies AVBlockPower instead
 * of an AVBlockDamage loss.
 */
using System.Collections;
using UnityEngine;

public class CalcliumBlock : BaseCommand
{

  private void Start()
  {
    UICommandsEventHandler.OnCalcliumBlock += RunEvaluation;
  }

  /// <summary>
  /// Static events outlive the scene, so the handlers leave with this component.
  /// </summary>
  private void OnDestroy()
  {
    UICommandsEventHandler.OnCalcliumBlock -= RunEvaluation;
  }

  public override void StandardArrestCommand()
  {
    ToastSystem.instance.AddNewToast("Calcium Channel Blocker, standard dose");
    EffectController.instance.PlayEffect("CalcliumBlock");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectArrest());
  }

  IEnumerator EffectArrest()
  {
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    // The source label passed to ChangeHealth differs from the name CalcliumBlock used for the
    // effect, Excrete and the button.
    Patient.instance.ChangeHealth(-arCtrl.AVBlockDamage, "Ca. Channel Blocker");
    Patient.instance.DecreaseStar(-1);
    DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.AVblocker, NPCRole.Leader);
    AudioManager.instance.Play(AudioType.Error);
    UICommandsEventHandler.instance.Excrete("CalcliumBlock");
    // The arrest path disables the button after the penalty; the brady and tachy paths leave it
    // enabled.
    cmdCtrl.SetButtonInteractable("CalcliumBlock", false);
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardBradyCommand()
  {
    ToastSystem.instance.AddNewToast("Calcium Channel Blocker, standard dose");
    EffectController.instance.PlayEffect("CalcliumBlock");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectBrady());
  }

  IEnumerator EffectBrady()
  {
    // The state is read before the delay, so the brady dialogue matches the rhythm at press time.
    GameStates state = CurrentLevelController.CurrentGameState;
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    Patient.instance.ChangeHealth(-brCtrl.AVBlockDamage, "Ca. Channel Blocker");
    Patient.instance.DecreaseStar(-1);
    if (state == GameStates.BradyStable)
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.waitForEKG, NPCRole.Med);
    else
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.betaBlockBrady, NPCRole.Med);
    AudioManager.instance.Play(AudioType.Error);
    UICommandsEventHandler.instance.Excrete("CalcliumBlock");
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardTachyCommand()
  {
    ToastSystem.instance.AddNewToast("Calcium Channel Blocker, standard dose");
    EffectController.instance.PlayEffect("CalcliumBlock");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectTachy());
  }

  IEnumerator EffectTachy()
  {
    GameStates state = CurrentLevelController.CurrentGameState;
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    // Narrow tachy adds AVBlockPower but is still penalized with medBeforeAdeno. Wide and all
    // other tachy states take AVBlockDamage and the CCBWide dialogue.
    if (state == GameStates.TachyNarrow)
    {
      Patient.instance.ChangeHealth(taCtrl.AVBlockPower, "Ca. Channel Blocker");
      Patient.instance.DecreaseStar(-1);
      DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.medBeforeAdeno, NPCRole.Med);
      AudioManager.instance.Play(AudioType.Error);
      UICommandsEventHandler.instance.Excrete("CalcliumBlock");
    }
    else
    {
      Patient.instance.ChangeHealth(-taCtrl.AVBlockDamage, "Ca. Channel Blocker");
      Patient.instance.DecreaseStar(-1);
      DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.CCBWide, NPCRole.Med);
      AudioManager.instance.Play(AudioType.Error);
      UICommandsEventHandler.instance.Excrete("CalcliumBlock");
    }
    CurrentLevelEventHandler.CommandExecuted();
  }

}
