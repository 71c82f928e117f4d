/*
 * Handles the epinephrine bolus. In arrest the star is judged at press and the effect is applied
 * after the effect length plus one real second. In brady and tachy the bolus always harms the
 * patient, costs a star and is passed to the excrete path. expectedCount limits rewarded shockable
 * doses per level and is set in Start; gotStar is cleared through ResetStar on each
 * OnEnterArrestCycle, so at most one star comes between resets.
 */
using System.Collections;
using UnityEngine;

public class Epi : BaseCommand
{
	private int expectedCount;

	void Start()
	{
		UICommandsEventHandler.OnEpi += RunEvaluation;
		CurrentLevelEventHandler.OnEnterArrestCycle += ResetStar;
		expectedCount = GetExpectedCount();
	}

	/// <summary>
	/// Static events outlive the scene, so the handlers leave with this component.
	/// </summary>
	void OnDestroy()
	{
		UICommandsEventHandler.OnEpi -= RunEvaluation;
		CurrentLevelEventHandler.OnEnterArrestCycle -= ResetStar;
	}

	/// <summary>
	/// Level 1 allows one rewarded dose and levels 2, 6 and 7 allow two; any other level returns 0.
	/// </summary>
	private int GetExpectedCount()
    {
		switch (CurrentLevelController.currentLvl)
		{
			case 1:
				return 1;
			case 2:
				return 2;
			case 6:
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
		ToastSystem.instance.AddNewToast("Epinephrine 1 mg IV");
		EffectController.instance.PlayEffect("Epi");
		AudioManager.instance.Play(AudioType.Magic1);
		if (state == GameStates.ArrestCycle && !gotStar)
		{
			// If the epi count is within the expected count, more than one epi or the first is on shock cycle
			if ((arCtrl.IsShockable && arCtrl.EpiCount < expectedCount && arCtrl.ShockCount > 0) || 
				(!arCtrl.IsShockable && arCtrl.EpiCount - arCtrl.EpiCountNonShockable < 2))
			{
				// Epi can only give one star in the same cycle
				Patient.instance.ChangeStar(1);
				gotStar = true;
			}
		}
		StartCoroutine(EffectArrest());
	}

	IEnumerator EffectArrest()
	{
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);

		// A dose given before any shock on a shockable rhythm has no health effect and is not
		// counted; it only brings a warning and is excreted.
		if (arCtrl.IsShockable && arCtrl.ShockCount == 0)
		{
			DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.epiBeforeShock, NPCRole.Med);
			AudioManager.instance.Play(AudioType.Error);
			UICommandsEventHandler.instance.Excrete("Epi");
		}
		else
		{
			Patient.instance.ChangeHealth(arCtrl.EpiPower, "Epinephrine");
			LogController.instance.AddLog("Epi");
			arCtrl.EpiCount++;
			// Restart the time on epi
			arCtrl.StartEpiTime();
			arCtrl.LastEpiCycle = arCtrl.CycleCount;
		}

		CurrentLevelEventHandler.CommandExecuted();
	}

	public override void StandardBradyCommand()
	{
		ToastSystem.instance.AddNewToast("Epinephrine 1 mg IV");
		EffectController.instance.PlayEffect("Epi");
		AudioManager.instance.Play(AudioType.Magic1);
		StartCoroutine(EffectBrady());
	}

	IEnumerator EffectBrady()
	{
		// The state at press decides which dialogue follows the penalty.
		GameStates state = CurrentLevelController.CurrentGameState;
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);

		Patient.instance.ChangeHealth(-1 * brCtrl.EpiDamage, "Epinephrine");
		Patient.instance.DecreaseStar(-1);
		if(state == GameStates.BradyStable)
        {
			DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.waitForEKG, NPCRole.Med);
		}
		else
        {
			DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.epiBrady, NPCRole.Med);
		}
		AudioManager.instance.Play(AudioType.Error);
		UICommandsEventHandler.instance.Excrete("Epi");

		CurrentLevelEventHandler.CommandExecuted();
	}

	public override void StandardTachyCommand()
	{
		ToastSystem.instance.AddNewToast("Epinephrine 1 mg IV");
		EffectController.instance.PlayEffect("Epi");
		AudioManager.instance.Play(AudioType.Magic1);
		StartCoroutine(EffectTachy());
	}

	IEnumerator EffectTachy()
	{
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);

		Patient.instance.ChangeHealth(-1 * taCtrl.EpiDamage, "Epinephrine");
		Patient.instance.DecreaseStar(-1);
		DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.wrongMedBrady, NPCRole.Med);
		AudioManager.instance.Play(AudioType.Error);
		UICommandsEventHandler.instance.Excrete("Epi");

		CurrentLevelEventHandler.CommandExecuted();
	}
}
