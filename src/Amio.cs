/*
 * Amiodarone command with per-cycle star tracking. Start reads the level into expectedCount and
 * hooks ResetStar to the arrest-cycle event, so a star can be earned again each cycle. In arrest,
 * the press decides the star and the dose toast, and EffectArrest judges shockability, epinephrine
 * count and cycle timing to apply penalties or the helping dose. In brady and tachy every press
 * costs health and calls DecreaseStar.
 */
using UnityEngine;
using System.Collections;

public class Amio : BaseCommand
{
  /// <summary>
  /// This is the upper bound on AmioCount for earning a star. It is 0 on unlisted levels, where the
  /// test AmioCount &lt; expectedCount fails for any count of 0 or more.
  /// </summary>
  int expectedCount;

  private void Start()
  {
    UICommandsEventHandler.OnAmio += RunEvaluation;
    CurrentLevelEventHandler.OnEnterArrestCycle += ResetStar;
    expectedCount = GetExpectedCount();
  }

  /// <summary>
  /// Static events outlive the scene, so the handlers leave with this component.
  /// </summary>
  private void OnDestroy()
  {
    UICommandsEventHandler.OnAmio -= RunEvaluation;
    CurrentLevelEventHandler.OnEnterArrestCycle -= ResetStar;
  }

  /// <summary>
  /// Levels 1, 2 and 7 are the only ones with a nonzero allowance: one dose on level 1, two on
  /// levels 2 and 7.
  /// </summary>
  int GetExpectedCount()
  {
    switch (CurrentLevelController.currentLvl)
    {
      case 1:
        return 1;
      case 2:
        return 2;
      case 7:
        return 2;
      default:
        return 0;
    }
  }

  public override void StandardArrestCommand()
  {
    GameStates state = CurrentLevelController.CurrentGameState;
    // The first dose toasts 300 mg and later ones 150 mg. AmioCount rises only when EffectArrest
    // applies the helping dose.
    if (arCtrl.AmioCount < 1)
      ToastSystem.instance.AddNewToast("Amiodarone 300 mg IV");
    else
      ToastSystem.instance.AddNewToast("Amiodarone 150 mg IV");
    EffectController.instance.PlayEffect("Amio");
    AudioManager.instance.Play(AudioType.Magic1);
    // All of these must hold at press time: arrest cycle, no star yet this cycle, shockable
    // rhythm, at least one epi and one shock, the first-epi timing rule, and fewer doses than the
    // level allows.
    if (state == GameStates.ArrestCycle && !gotStar && arCtrl.IsShockable && conditionForFirstCycle() && arCtrl.EpiCount > 0 && arCtrl.ShockCount > 0 && arCtrl.AmioCount < expectedCount)
    {
      Patient.instance.ChangeStar(1);
      gotStar = true;
    }
    StartCoroutine(EffectArrest());
  }

  /// <summary>
  /// With exactly one epinephrine given, amiodarone counts only in a cycle after the one where that
  /// epi went in. With none or several it passes, leaving the epi-count check to the caller.
  /// </summary>
  bool conditionForFirstCycle()
  {
    if (arCtrl.EpiCount == 1)
      return arCtrl.CycleCount > arCtrl.LastEpiCycle;
    else
      return true;
  }

  IEnumerator EffectArrest()
  {
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    //Doing amio on VF/VT in the same cycle as the first epi
    if (arCtrl.IsShockable && arCtrl.EpiCount == 1 && arCtrl.AmioCount == 0 && arCtrl.CycleCount == arCtrl.LastEpiCycle)
    {
      DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.tooEarlyAmio, NPCRole.Recorder);
      Patient.instance.DecreaseStar(-1);
      AudioManager.instance.Play(AudioType.Error);
      UICommandsEventHandler.instance.Excrete("Amio");
    }
    //Doing amio on VF/VT, but no epi has been given yet
    if (arCtrl.IsShockable && arCtrl.EpiCount == 0)
    {
      DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.AmioBeforeEpi, NPCRole.Med);
      Patient.instance.DecreaseStar(-1);
      AudioManager.instance.Play(AudioType.Error);
      UICommandsEventHandler.instance.Excrete("Amio");
    }
    //Doing amio on a non-shockable situation
    if (!arCtrl.IsShockable)
    {
      DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.infusion, NPCRole.Med);
      Patient.instance.DecreaseStar(-1);
      AudioManager.instance.Play(AudioType.Error);
      // A wrong action in a non-shockable rhythm also resets the PEA cycle tally on the arrest
      // controller.
      arCtrl.CorrectPEACycle = 0;
      arCtrl.IsWrongActionInPEA = true;
      UICommandsEventHandler.instance.Excrete("Amio");
    }
    //Giving 3rd amio
    if (arCtrl.IsShockable && arCtrl.AmioCount == 2)
    {
      DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.AmioOverdose, NPCRole.Med);
      AudioManager.instance.Play(AudioType.Error);
      Patient.instance.ChangeHealth(-arCtrl.AmioOvdoseDamage, "Amiodarone");
      Patient.instance.DecreaseStar(-1);
      UICommandsEventHandler.instance.Excrete("Amio");
    }
    // These checks are separate ifs rather than an else chain. This last one is the only block
    // that adds health and increments AmioCount.
    if (arCtrl.IsShockable && arCtrl.EpiCount > 0 && arCtrl.AmioCount < 2)
    {
      if (arCtrl.EpiCount == 1)
      {
        if (arCtrl.CycleCount > arCtrl.LastEpiCycle)
        {
          Patient.instance.ChangeHealth(arCtrl.AmioPower, "Amiodarone");
          LogController.instance.AddLog("Amio");
          arCtrl.AmioCount += 1;
        }
      }
      else
      {
        Patient.instance.ChangeHealth(arCtrl.AmioPower, "Amiodarone");
        LogController.instance.AddLog("Amio");
        arCtrl.AmioCount += 1;
      }
    }

    // The button is disabled after every arrest press, whatever the outcome.
    cmdCtrl.SetButtonInteractable("Amio", false);
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardBradyCommand()
  {
    ToastSystem.instance.AddNewToast("Amiodarone 300 mg IV");
    EffectController.instance.PlayEffect("Amio");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectBrady());
  }

  IEnumerator EffectBrady()
  {
    GameStates state = CurrentLevelController.CurrentGameState;
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    Patient.instance.ChangeHealth(-brCtrl.AmioDamage, "Amiodarone");
    Patient.instance.DecreaseStar(-1);
    if (state == GameStates.BradyStable)
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.waitForEKG, NPCRole.Med);
    else
      DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.wrongMedBrady, NPCRole.Med);
    AudioManager.instance.Play(AudioType.Error);
    UICommandsEventHandler.instance.Excrete("Amio");
    CurrentLevelEventHandler.CommandExecuted();
  }

  public override void StandardTachyCommand()
  {
    ToastSystem.instance.AddNewToast("Amiodarone 300 mg IV");
    EffectController.instance.PlayEffect("Amio");
    AudioManager.instance.Play(AudioType.Magic1);
    StartCoroutine(EffectTachy());
  }

  IEnumerator EffectTachy()
  {
    yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
    Patient.instance.ChangeHealth(-taCtrl.AmioDamage, "Amiodarone");
    Patient.instance.DecreaseStar(-1);
    DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.wrongMedBrady, NPCRole.Med);
    AudioManager.instance.Play(AudioType.Error);
    UICommandsEventHandler.instance.Excrete("Amio");
    CurrentLevelEventHandler.CommandExecuted();
  }
}
