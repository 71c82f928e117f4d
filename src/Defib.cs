/*
 * Handles the defibrillation command. In arrest a shock helps when the rhythm is shockable and can
 * earn one star per arrest cycle; in brady and tachy it always hurts the patient, costs a star and
 * is passed to the excrete path. expectedCount caps how many shocks may still be rewarded and is
 * set from the current level in Start. gotStar is cleared through ResetStar on each
 * OnEnterArrestCycle, and both subscriptions are removed in OnDestroy.
 */
using System.Collections;
using UnityEngine;

public class Defib : BaseCommand
{
	/// <summary>
	/// Limit on ShockCount below which a shock can still earn a star; it is read once, in Start.
	/// </summary>
	private int expectedCount;

	void Start()
	{
		UICommandsEventHandler.OnDefib += RunEvaluation;
		CurrentLevelEventHandler.OnEnterArrestCycle += ResetStar;
		expectedCount = GetExpectedCount();
	}

	/// <summary>
	/// Static events outlive the scene, so the handlers leave with this component.
	/// </summary>
	void OnDestroy()
	{
		UICommandsEventHandler.OnDefib -= RunEvaluation;
		CurrentLevelEventHandler.OnEnterArrestCycle -= ResetStar;
	}

	private int GetExpectedCount()
    {
        // Levels 1 and 6 allow two rewarded shocks, and levels 2 and 7 allow four. Any other level
        // returns 0, so the ShockCount < expectedCount test cannot pass there while ShockCount is
        // not negative.
        switch (CurrentLevelController.currentLvl)
        {
            case 1:
                return 2;
            case 2:
                return 4;
            case 6:
                return 2;
            case 7:
                return 4;
            default:
                return 0;
        }
    }

	public override void StandardArrestCommand()
	{
		GameStates state = CurrentLevelController.CurrentGameState;
		ToastSystem.instance.AddNewToast("Defibrillation 200J");
		EffectController.instance.PlayEffect("Defib");
		AudioManager.instance.Play(AudioType.Defib);
		// All five must hold: arrest cycle state, no other command yet in this cycle, shocks below
		// the level limit, no star yet, and a shockable rhythm. Example on level 1: the first
		// shock of a cycle earns a star while ShockCount is 0 or 1; once two shocks have landed,
		// none do.
		if (state == GameStates.ArrestCycle && arCtrl.commandCountInCycle == 0 && arCtrl.ShockCount < expectedCount && !gotStar && arCtrl.IsShockable)
		{
			Patient.instance.ChangeStar(1);
			gotStar = true;
		}
		StartCoroutine(EffectArrest());
	}

	IEnumerator EffectArrest()
	{
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);

		// IsShockable is read again after the wait rather than taken from the check made at press
		// time.
		if (arCtrl.IsShockable)
		{
			Patient.instance.ChangeHealth(arCtrl.DefibPower, "Defib");
			arCtrl.ShockCount++;
		}
		else
		{
			// Out of cycle of shockable rhythm
			Patient.instance.ChangeHealth(-1 * arCtrl.WrongDefibDamange, "Defib");
			Patient.instance.DecreaseStar(-1);
			// A shock on a non-shockable rhythm marks the PEA handling as wrong and resets
			// CorrectPEACycle to 0.
			arCtrl.IsWrongActionInPEA = true;
			arCtrl.CorrectPEACycle = 0;
			DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.infusion, NPCRole.Med);
		}

		// Counted on both paths, whether the shock was right or wrong.
		arCtrl.electricInCycle++;

		CurrentLevelEventHandler.CommandExecuted();
	}

	public override void StandardBradyCommand()
	{
		ToastSystem.instance.AddNewToast("Defibrillation 200J");
		EffectController.instance.PlayEffect("Defib");
		AudioManager.instance.Play(AudioType.Defib);
		StartCoroutine(EffectBrady());
	}

	IEnumerator EffectBrady()
	{
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);

		Patient.instance.ChangeHealth(-1 * brCtrl.DefibDamange, "Defib");
		Patient.instance.DecreaseStar(-1);
		DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.electricBrady, NPCRole.Patient);
		yield return new WaitForSeconds(1.0f);
		DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.electricBradyPhysician, NPCRole.Leader);
		AudioManager.instance.Play(AudioType.Error);
		UICommandsEventHandler.instance.Excrete("Defib");
		CurrentLevelEventHandler.CommandExecuted();
		// The electrical buttons return four real seconds after CommandExecuted, not at once.
		yield return new WaitForSecondsRealtime(4f);
		CommandsController.instance.EnableElecBtnInteractable();
	}

	public override void StandardTachyCommand()
	{
		ToastSystem.instance.AddNewToast("Defibrillation 200J");
		EffectController.instance.PlayEffect("Defib");
		AudioManager.instance.Play(AudioType.Defib);
		StartCoroutine(EffectTachy());
	}

	IEnumerator EffectTachy()
	{
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);

		// Defib in tachy injures patient
		Patient.instance.ChangeHealth(-1 * taCtrl.DefibDamange, "Defib");
		Patient.instance.DecreaseStar(-1);
		DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.electricBrady, NPCRole.Patient);
		yield return new WaitForSeconds(1.0f);
		DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.electricBradyPhysician, NPCRole.Leader);
		AudioManager.instance.Play(AudioType.Error);
		UICommandsEventHandler.instance.Excrete("Defib");
		CurrentLevelEventHandler.CommandExecuted();
		yield return new WaitForSecondsRealtime(4f);
		CommandsController.instance.EnableElecBtnInteractable();
	}
}
