/*
 * Treats the dopamine command as a toggle. A press while no infusion runs starts one through a
 * delayed coroutine; a press while pt.IsOnDopaInf is true stops it at once and restores the button
 * name. In arrest and tachy, starting always costs a star, but the infusion is still marked
 * running, so the next press stops it. In brady the outcome depends on the state at press, on
 * prior atropine and on whether an epinephrine infusion runs; a wrong start is switched off again
 * one second later. Brady also keeps DopaInfFirst and EpiInfFirst on the brady controller pointing
 * at whichever infusion began first.
 */
using System.Collections;
using UnityEngine;

public class DopaInf : BaseCommand
{
	/// <summary>
	/// Set by a start press until its delayed outcome lands, so a press in between starts nothing.
	/// </summary>
	bool isStarting;

	void Start()
	{
		UICommandsEventHandler.OnDopaInf += RunEvaluation;
	}

	/// <summary>
	/// Static events outlive the scene, so the handlers leave with this component.
	/// </summary>
	void OnDestroy()
	{
		UICommandsEventHandler.OnDopaInf -= RunEvaluation;
	}

	public override void StandardArrestCommand()
	{
		// Check if the medicine is on or not
		if (!pt.IsOnDopaInf)
		{
			// Drops a second start press while the first outcome is still pending; the stop branch
			// has no such guard.
			if (isStarting)
				return;
			isStarting = true;
			ToastSystem.instance.AddNewToast("Dopamine 2-20 mcg/kg per minute");
			EffectController.instance.PlayEffect("DopaInf");
			AudioManager.instance.Play(AudioType.Magic1);
			StartCoroutine(EffectArrest());
		}
		else
		{
			ToastSystem.instance.AddNewToast("Stop Dopamine Infusion");
			arCtrl.ToggleInfusion("DopaInfEffect");
			pt.IsOnDopaInf = false;
			CommandsController.instance.RevertCommandName("DopaInf");
			pt.SetIVPoleInScene();
			CurrentLevelEventHandler.CommandExecuted();
		}
	}

	IEnumerator EffectArrest()
	{
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
		// Cleared in the same frame that sets pt.IsOnDopaInf below, with no yield between them, so
		// no press can land between the two.
		isStarting = false;

		arCtrl.ToggleInfusion("DopaInfEffect");
		DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.infusion, NPCRole.Med);
		Patient.instance.DecreaseStar(-1); // Decrease a star for doing it wrong
		AudioManager.instance.Play(AudioType.Error);
		// The button now reads as a stop command, which RevertCommandName in the stop branch
		// undoes.
		CommandsController.instance.ChangeCommandName("DopaInf", "Stop Dopamine Infusion");
		pt.IsOnDopaInf = true;
		pt.SetIVPoleInScene();
		CurrentLevelEventHandler.CommandExecuted();
	}

	public override void StandardBradyCommand()
	{
		// Check if the medicine is on or not
		if (!pt.IsOnDopaInf)
		{
			if (isStarting)
				return;
			isStarting = true;
			ToastSystem.instance.AddNewToast("Dopamine 2-20 mcg/kg per minute");
			EffectController.instance.PlayEffect("DopaInf");
			AudioManager.instance.Play(AudioType.Magic1);
			StartCoroutine(EffectBrady());
		}
		else
		{
			ToastSystem.instance.AddNewToast("Stop Dopamine Infusion");
			brCtrl.ToggleInfusion("DopaInfEffect");
			pt.IsOnDopaInf = false;
			// Stopping dopamine clears its first flag; if epinephrine is still running, the flag
			// moves to that infusion.
			brCtrl.DopaInfFirst = false;
			if(pt.IsOnEpiInf)
            {
				brCtrl.EpiInfFirst = true;
            }
			CommandsController.instance.RevertCommandName("DopaInf");
			pt.SetIVPoleInScene();
			CurrentLevelEventHandler.CommandExecuted();
		}
	}

	IEnumerator EffectBrady()
	{
		// State at press time, taken before the first yield.
		GameStates state = CurrentLevelController.CurrentGameState;
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
		isStarting = false;

		CommandsController.instance.ChangeCommandName("DopaInf", "Stop Dopamine Infusion");
		pt.IsOnDopaInf = true;
		// DopaInfFirst is set only when no epinephrine infusion is running yet; otherwise
		// epinephrine keeps that flag.
		if(!pt.IsOnEpiInf)
        {
			brCtrl.DopaInfFirst = true;
		}

		brCtrl.ToggleInfusion("DopaInfEffect");
		pt.SetIVPoleInScene();

		// The infusion is shown running for one real second before it is judged.
		yield return new WaitForSecondsRealtime(1f);

		// Checked in order: stable brady is wrong; then dopamine with no atropine and no
		// epinephrine infusion is wrong; with epinephrine running it is accepted with a remark;
		// otherwise it is accepted. Example: AtropineCount 0 with IsOnEpiInf true skips the second
		// branch and reaches the third, earning the star.
		if (state == GameStates.BradyStable)
		{
			// Dopamine infusion in stable brady is wrong, turn it off again
			DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.waitForEKG, NPCRole.Med);
			Patient.instance.DecreaseStar(-1);
			// Invoke runs on scaled time, so the switch-off waits one game second after the
			// penalty.
			Invoke(nameof(OffInfusion), 1f);
		}
		else if(brCtrl.AtropineCount == 0 && !pt.IsOnEpiInf)
        {
			DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.infBeforeAtro, NPCRole.Med);
			Patient.instance.DecreaseStar(-1);
			Invoke(nameof(OffInfusion), 1f);
		}
		else if(pt.IsOnEpiInf)
        {
			DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.IsOnEpiInf, NPCRole.Med);
			HelperBrady();
		}
		else
        {
			HelperBrady();
        }

		CurrentLevelEventHandler.CommandExecuted();
	}
	private void OffInfusion()
    {
		// If this reaches StandardBradyCommand, pt.IsOnDopaInf is already true there, so the stop
		// branch runs and the wrong infusion ends.
		UICommandsEventHandler.instance.DopaInf();
    }

	private void HelperBrady()
    {
		LogController.instance.AddLog("DopaInf");
		// The star is granted once until gotStar is reset, while the log entry is added on every
		// accepted start.
		if(!gotStar)
        {
			Patient.instance.ChangeStar(1);
			gotStar = true;
        }
    }

	public override void StandardTachyCommand()
	{
		// Check if the medicine is on or not
		if (!pt.IsOnDopaInf)
		{
			if (isStarting)
				return;
			isStarting = true;
			ToastSystem.instance.AddNewToast("Dopamine 2-20 mcg/kg per minute");
			EffectController.instance.PlayEffect("DopaInf");
			AudioManager.instance.Play(AudioType.Magic1);
			StartCoroutine(EffectTachy());
		}
		else
		{
			ToastSystem.instance.AddNewToast("Stop Dopamine Infusion");
			taCtrl.ToggleInfusion("DopaInfEffect");
			pt.IsOnDopaInf = false;
			CommandsController.instance.RevertCommandName("DopaInf");
			pt.SetIVPoleInScene();
			CurrentLevelEventHandler.CommandExecuted();
		}
	}

	IEnumerator EffectTachy()
	{
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
		isStarting = false;

		taCtrl.ToggleInfusion("DopaInfEffect");
		// Doing dopaInf in Tachy cohort is wrong - -1 star
		DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.infusion, NPCRole.Med);
		Patient.instance.DecreaseStar(-1); // Decrease a star for doing it wrong
		AudioManager.instance.Play(AudioType.Error);
		CommandsController.instance.ChangeCommandName("DopaInf", "Stop Dopamine Infusion");
		pt.IsOnDopaInf = true;
		pt.SetIVPoleInScene();
		CurrentLevelEventHandler.CommandExecuted();
	}
}
