/*
 * Adenosine command. RunEvaluation sends a press to one of three handlers, and each shows the dose
 * toast, plays the effect and sound, then starts a coroutine. The coroutine waits the effect
 * length plus one second of real time before applying the outcome. Arrest and brady presses always
 * cost health and call DecreaseStar. Only the narrow-tachy path can help, and it depends on the
 * vagal and adenosine counts kept on the tachy controller.
 */
using UnityEngine;
using System.Collections;

public class Adeno : BaseCommand
{

  private void Start()
  {
    UICommandsEventHandler.OnAdeno += RunEvaluation;
  }

  /// <summary>
  /// Static events outlive the scene, so the handlers leave with this component.
  /// </summary>
  private void OnDestroy()
  {
    UICommandsEventHandler.OnAdeno -= RunEvaluation;
  }

  public override void StandardArrestCommand()
  {
    ToastSystem.instance.AddNewToast("Adenosine 6 mg IV");
    EffectController.instance.PlayEffect("Adeno");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectArrest());
  }

  IEnumerator EffectArrest()
  {
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    Patient.instance.ChangeHealth(-arCtrl.AVBlockDamage, "Adenosine");
    Patient.instance.DecreaseStar(-1);
    DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.AVblocker, NPCRole.Leader);
    AudioManager.instance.Play(AudioType.Error);
    UICommandsEventHandler.instance.Excrete("Adeno");
    // Unlike the brady and tachy paths, the arrest path also disables the Adeno button after the
    // penalty.
    cmdCtrl.SetButtonInteractable("Adeno", false);
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardBradyCommand()
  {
    ToastSystem.instance.AddNewToast("Adenosine 6 mg IV");
    EffectController.instance.PlayEffect("Adeno");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectBrady());
  }

  IEnumerator EffectBrady()
  {
    // The state is read before the wait, so the dialogue matches the rhythm at the moment of the
    // press even if it changes during the delay.
    GameStates state = CurrentLevelController.CurrentGameState;
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    Patient.instance.ChangeHealth(-brCtrl.AVBlockDamage, "Adenosine");
    Patient.instance.DecreaseStar(-1);
    if (state == GameStates.BradyStable)
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.waitForEKG, NPCRole.Med);
    else
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.betaBlockBrady, NPCRole.Med);
    AudioManager.instance.Play(AudioType.Error);
    UICommandsEventHandler.instance.Excrete("Adeno");
    CurrentLevelEventHandler.CommandExecuted();

  }

  public override void StandardTachyCommand()
  {
    GameStates state = CurrentLevelController.CurrentGameState;
    // AdenoCount grows only on an effective dose, so the first press shows 6 mg and later ones 12
    // mg. A press with no prior vagals leaves the count at 0 and keeps showing 6 mg.
    if (taCtrl.AdenoCount < 1)
      ToastSystem.instance.AddNewToast("Adenosine 6 mg IV");
    else
      ToastSystem.instance.AddNewToast("Adenosine 12 mg IV");
    EffectController.instance.PlayEffect("Adeno");
    AudioManager.instance.Play(AudioType.Magic1);
    // The star is granted at press time from the count before the coroutine runs. In the no-vagal
    // branch the coroutine then calls DecreaseStar.
    if (state == GameStates.TachyNarrow && taCtrl.AdenoCount < 2) { Patient.instance.ChangeStar(1); }
    StartCoroutine(EffectTachy());
  }

  IEnumerator EffectTachy()
  {
    GameStates state = CurrentLevelController.CurrentGameState;
    // The state is captured before this wait, but AdenoCount is read after it. Example: count 0
    // with vagals done adds AdenoPower and makes the count 1, and count 1 does the same to 2. A
    // third press at 2 takes the overdose branch.
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    //Patient is CORRECTLY in SVT
    if (state == GameStates.TachyNarrow && taCtrl.AdenoCount < 2)
    {
      //If vagals was done
      if (taCtrl.VagalCount > 0)
      {
        Patient.instance.ChangeHealth(taCtrl.AdenoPower, "Adenosine");
        LogController.instance.AddLog("Adeno");
        taCtrl.AdenoCount += 1;
      }
      //No vagals was done, adeno alone, no effect
      else
      {
        Patient.instance.ChangeHealth(0f, "Adenosine");
        DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.medBeforeAdeno, NPCRole.Med);
        Patient.instance.DecreaseStar(-1);
        UICommandsEventHandler.instance.Excrete("Adeno");
      }
    }
    //Patient is CORRECTLY in SVT and Adeno was done >= 2
    else if (state == GameStates.TachyNarrow && taCtrl.AdenoCount >= 2)
    {
      Patient.instance.ChangeHealth(-taCtrl.AdenoOvDose, "Adenosine");
      DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.adenoOverDose, NPCRole.Med);
      Patient.instance.DecreaseStar(-1);
      UICommandsEventHandler.instance.Excrete("Adeno");
    }
    //Patient is NOT in SVT
    else if (state == GameStates.TachyUnstable || state == GameStates.TachhyWide)
    {
      Patient.instance.ChangeHealth(taCtrl.AdenoWrongPower, "Adenosine");
      DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.adenoWide, NPCRole.Med);
      LogController.instance.AddLog("Adeno");
      taCtrl.AdenoCount += 1;
    }

    CurrentLevelEventHandler.CommandExecuted();
  }
}
