/*
 * Handles endotracheal intubation. In arrest it always records the tube, starts assisted breathing
 * and updates the airway buttons. It grants a star for a first advanced airway placed after
 * bag-mask use from cycle two on, and costs a star when placed before both. In brady and tachy it
 * only costs a star, with a patient line.
 */
using UnityEngine;

public class ETT : BaseCommand
{
	void Start()
	{
		UICommandsEventHandler.OnETT += RunEvaluation;
	}

	/// <summary>
	/// Static events outlive the scene, so the handlers leave with this component.
	/// </summary>
	void OnDestroy()
	{
		UICommandsEventHandler.OnETT -= RunEvaluation;
	}

	public override void StandardArrestCommand()
	{
		ToastSystem.instance.AddNewToast("Endotracheal ventilation");
		AudioManager.instance.Play(AudioType.Success);
		GameStates state = CurrentLevelController.CurrentGameState;

		// Example: MaskBagCount 1 and CycleCount 2 with no ETT or LMA yet earns the star. A case
		// such as no mask bag at cycle 3 matches neither branch and goes unscored.
		if (state == GameStates.ArrestCycle && !gotStar && arCtrl.MaskBagCount != 0 && arCtrl.CycleCount >= 2 && arCtrl.ETTCount == 0 && arCtrl.LMACount == 0)
		{
			Patient.instance.ChangeStar(1);
			gotStar = true;
		}
		else if (arCtrl.MaskBagCount == 0 && arCtrl.CycleCount < 2)
		{
			DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.advAirwayBeforeMaskBag, NPCRole.Airway);
			Patient.instance.DecreaseStar(-1); // ETT before mask bag
		}

		arCtrl.ETTCount++;
		arCtrl.StartBreathingAssist();
		cmdCtrl.SetAirwaysBtnInteractable("ETT");

		CurrentLevelEventHandler.CommandExecuted();
	}

	public override void StandardBradyCommand()
	{
		AudioManager.instance.Play(AudioType.Error);
		DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.airwayBradyPatient, NPCRole.Patient);
		Patient.instance.DecreaseStar(-1);
		CurrentLevelEventHandler.CommandExecuted();
	}

	public override void StandardTachyCommand()
	{
		AudioManager.instance.Play(AudioType.Error);
		DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.airwayTachPatient, NPCRole.Patient);
		Patient.instance.DecreaseStar(-1);
		CurrentLevelEventHandler.CommandExecuted();
	}
}
