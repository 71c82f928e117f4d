/*
 * Treats the epinephrine infusion command as a toggle. A press with no infusion running starts one
 * through a delayed coroutine; a press while pt.IsOnEpiInf is true stops it immediately and
 * restores the button name. Arrest and tachy starts always cost a star, yet the infusion is still
 * marked running until the next press. In brady the result depends on the state at press, on prior
 * atropine and on whether dopamine is running; a wrong start is turned off again after one scaled
 * second. Brady also keeps EpiInfFirst and DopaInfFirst on the brady controller marking whichever
 * infusion began first.
 */
using System.Collections;
using UnityEngine;

public class EpiInf : BaseCommand
{
	/// <summary>
	/// Set by a start press until its delayed outcome lands, so a press in between starts nothing.
	/// </summary>
	bool isStarting;

	void Start()
	{
		UICommandsEventHandler.OnEpiInf += RunEvaluation;
	}

	/// <summary>
	/// Static events outlive the scene, so the handlers leave with this component.
	/// </summary>
	void OnDestroy()
	{
		UICommandsEventHandler.OnEpiInf -= RunEvaluation;
	}

	public override void StandardArrestCommand()
	{
		// Check if the medicine is on or not
		if (!pt.IsOnEpiInf)
		{
			// A start press arriving while an earlier start is still pending is ignored; stopping
			// has no such guard.
			if (isStarting)
				return;
			isStarting = true;
			ToastSystem.instance.AddNewToast("Epinephrine 2-10 mcg per minute");
			EffectController.instance.PlayEffect("EpiInf");
			AudioManager.instance.Play(AudioType.Magic1);
			StartCoroutine(EffectArrest());
		}
		else
		{
			ToastSystem.instance.AddNewToast("Stop Epinephrine Infusion");
			arCtrl.ToggleInfusion("EpiInfEffect");
			pt.IsOnEpiInf = false;
			CommandsController.instance.RevertCommandName("EpiInf");
			pt.SetIVPoleInScene();
			CurrentLevelEventHandler.CommandExecuted();
		}
	}

	IEnumerator EffectArrest()
	{
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
		// Cleared in the same frame that sets pt.IsOnEpiInf, with no yield in between, so no press
		// can land between them.
		isStarting = false;

		arCtrl.ToggleInfusion("EpiInfEffect");
		DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.infusion, NPCRole.Med);
		Patient.instance.DecreaseStar(-1); // Decrease a star for doing it wrong
		AudioManager.instance.Play(AudioType.Error);
		CommandsController.instance.ChangeCommandName("EpiInf", "Stop Epinephrine Infusion");
		pt.IsOnEpiInf = true;
		pt.SetIVPoleInScene();
		CurrentLevelEventHandler.CommandExecuted();
	}

	public override void StandardBradyCommand()
	{
		// Check if the medicine is on or not
		if (!pt.IsOnEpiInf)
		{
			if (isStarting)
				return;
			isStarting = true;
			ToastSystem.instance.AddNewToast("Epinephrine 2-10 mcg per minute");
			EffectController.instance.PlayEffect("EpiInf");
			AudioManager.instance.Play(AudioType.Magic1);
			StartCoroutine(EffectBrady());
		}
		else
		{
			ToastSystem.instance.AddNewToast("Stop Epinephrine Infusion");
			brCtrl.ToggleInfusion("EpiInfEffect");
			pt.IsOnEpiInf = false;
			// Stopping epinephrine clears its first flag, and the flag passes to dopamine if that
			// infusion is still running.
			brCtrl.EpiInfFirst = false;
			if (pt.IsOnDopaInf)
			{
				brCtrl.DopaInfFirst = true;
			}
			CommandsController.instance.RevertCommandName("EpiInf");
			pt.SetIVPoleInScene();
			CurrentLevelEventHandler.CommandExecuted();
		}
	}

	IEnumerator EffectBrady()
	{
		// Captured before the first yield, so this is the state at the moment of the press.
		GameStates state = CurrentLevelController.CurrentGameState;
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
		isStarting = false;

		CommandsController.instance.ChangeCommandName("EpiInf", "Stop Epinephrine Infusion");
		pt.IsOnEpiInf = true;
		// EpiInfFirst is claimed only when dopamine is not already running.
		if (!pt.IsOnDopaInf)
		{
			brCtrl.EpiInfFirst = true;
		}

		brCtrl.ToggleInfusion("EpiInfEffect");
		pt.SetIVPoleInScene();
		// The running infusion stays visible for one real second before the judgement.
		yield return new WaitForSecondsRealtime(1f);

		// Checked in order: stable brady is wrong; then an infusion with no atropine and no
		// dopamine running is wrong; with dopamine running it is accepted with a remark; otherwise
		// it is accepted. Example: AtropineCount 0 with IsOnDopaInf true reaches the third branch
		// and can earn the star.
		if (state == GameStates.BradyStable)
		{
			// Epinephrine infusion in stable brady is wrong, turn it off again
			DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.waitForEKG, NPCRole.Med);
			Patient.instance.DecreaseStar(-1);
			// Invoke counts scaled time, so the switch-off follows one game second after the
			// penalty.
			Invoke(nameof(OffInfusion), 1f);
		}
		else if (brCtrl.AtropineCount == 0 && !pt.IsOnDopaInf)
		{
			DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.infBeforeAtro, NPCRole.Med);
			Patient.instance.DecreaseStar(-1);
			Invoke(nameof(OffInfusion), 1f);
		}
		else if (pt.IsOnDopaInf)
		{
			DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.IsOnDopaInf, NPCRole.Med);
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
		// If this reaches StandardBradyCommand, pt.IsOnEpiInf is already true there, so the stop
		// branch ends the wrong infusion.
		UICommandsEventHandler.instance.EpiInf();
	}

	private void HelperBrady()
	{
		LogController.instance.AddLog("EpiInf");
		// At most one star until gotStar is reset, while every accepted start adds a log entry.
		if (!gotStar)
		{
			Patient.instance.ChangeStar(1);
			gotStar = true;
		}
	}

	public override void StandardTachyCommand()
	{
		// Check if the medicine is on or not
		if (!pt.IsOnEpiInf)
		{
			if (isStarting)
				return;
			isStarting = true;
			ToastSystem.instance.AddNewToast("Epinephrine 2-10 mcg per minute");
			EffectController.instance.PlayEffect("EpiInf");
			AudioManager.instance.Play(AudioType.Magic1);
			StartCoroutine(EffectTachy());
		}
		else
		{
			ToastSystem.instance.AddNewToast("Stop Epinephrine Infusion");
			taCtrl.ToggleInfusion("EpiInfEffect");
			pt.IsOnEpiInf = false;
			CommandsController.instance.RevertCommandName("EpiInf");
			pt.SetIVPoleInScene();
			CurrentLevelEventHandler.CommandExecuted();
		}
	}

	IEnumerator EffectTachy()
	{
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);
		isStarting = false;

		taCtrl.ToggleInfusion("EpiInfEffect");
		DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.infusion, NPCRole.Med);
		Patient.instance.DecreaseStar(-1); // Decrease a star for doing it wrong
		AudioManager.instance.Play(AudioType.Error);
		CommandsController.instance.ChangeCommandName("EpiInf", "Stop Epinephrine Infusion");
		pt.IsOnEpiInf = true;
		pt.SetIVPoleInScene();
		CurrentLevelEventHandler.CommandExecuted();
	}
}
