/*
 * Handles laryngeal mask placement. In arrest it works like the endotracheal command, with an
 * extra reward case; in brady and tachy it is always a wrong airway.
 */
using UnityEngine;

public class LMA : BaseCommand
{
	void Start()
	{
		UICommandsEventHandler.OnLMA += RunEvaluation;
	}

	/// <summary>
	/// Static events outlive the scene, so the handlers leave with this component.
	/// </summary>
	void OnDestroy()
	{
		UICommandsEventHandler.OnLMA -= RunEvaluation;
	}

	public override void StandardArrestCommand()
	{
		ToastSystem.instance.AddNewToast("LMA ventilation");
		AudioManager.instance.Play(AudioType.Success);
		GameStates state = CurrentLevelController.CurrentGameState;

		if (state == GameStates.ArrestCycle && !gotStar && arCtrl.MaskBagCount != 0 && arCtrl.CycleCount >= 2)
		{
			// A first advanced airway earns the star, and so does a first LMA when the arrest
			// continued from tachy with at least two ETT placements already counted. Example:
			// ContFromTachy true, ETTCount 2 and LMACount 0 gives the star.
			if (arCtrl.ETTCount == 0 && arCtrl.LMACount == 0)
			{
				Patient.instance.ChangeStar(1);
				gotStar = true;
			}
			else if (arCtrl.ContFromTachy && arCtrl.ETTCount >= 2 && arCtrl.LMACount == 0)
            {
				Patient.instance.ChangeStar(1);
				gotStar = true;
			}
		}
		else if (arCtrl.MaskBagCount == 0 && arCtrl.CycleCount < 2)
		{
			DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.advAirwayBeforeMaskBag, NPCRole.Airway);
			Patient.instance.DecreaseStar(-1); // LMA before mask bag
		}

		// Counted, with breathing assist started, whether the placement was rewarded, penalized or
		// neither.
		arCtrl.LMACount++;
		arCtrl.StartBreathingAssist();
		cmdCtrl.SetAirwaysBtnInteractable("LMA");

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
