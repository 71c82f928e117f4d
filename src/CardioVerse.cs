/*
 * Handles the synchronized cardioversion command in all three rhythm algorithms. Each override
 * gives its feedback at once and starts a coroutine that applies the outcome after the effect
 * length plus one real second. In arrest and brady the shock is always penalized. In tachy it is
 * rewarded only when the state at press time is TachyUnstable; otherwise it is penalized and its
 * name is passed to the UI handler's Excrete. RunEvaluation is subscribed to OnCardioVerse in
 * Start and unsubscribed in OnDestroy.
 */
using System.Collections;
using UnityEngine;

public class CardioVerse : BaseCommand
{
	void Start()
	{
		UICommandsEventHandler.OnCardioVerse += RunEvaluation;
	}

	/// <summary>
	/// Static events outlive the scene, so the handlers leave with this component.
	/// </summary>
	void OnDestroy()
	{
		UICommandsEventHandler.OnCardioVerse -= RunEvaluation;
	}

	public override void StandardArrestCommand()
	{
		ToastSystem.instance.AddNewToast("Synchronized Cardioversion 50-200J");
		EffectController.instance.PlayEffect("CardioVerse");
		StartCoroutine(EffectArrest());
	}

	IEnumerator EffectArrest()
	{
		// Real-time wait, so the outcome still lands if Time.timeScale is lowered; the extra
		// second comes on top of the effect's own length.
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);

		Patient.instance.ChangeHealth(-1 * arCtrl.CardioverseDamage, "Synch. Cardiovert");
		Patient.instance.DecreaseStar(-1);
		DialogueSystem.instance.AddNewDialogue(arCtrl.dialogs.cardioverse, NPCRole.Leader);
		// Incremented on this penalized path as well, so electricInCycle counts every
		// cardioversion in the arrest cycle, not just useful ones.
		arCtrl.electricInCycle++;
		CurrentLevelEventHandler.CommandExecuted();
	}

	public override void StandardBradyCommand()
	{
		ToastSystem.instance.AddNewToast("Synchronized Cardioversion 50-200J");
		EffectController.instance.PlayEffect("CardioVerse");
		AudioManager.instance.Play(AudioType.Defib);
		StartCoroutine(EffectBrady());
	}

	IEnumerator EffectBrady()
	{
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);

		Patient.instance.ChangeHealth(-1 * brCtrl.CardioverseDamage, "Synch. Cardiovert");
		Patient.instance.DecreaseStar(-1);
		DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.electricBrady, NPCRole.Patient);
		// Scaled wait, unlike the one above: it stalls while Time.timeScale is zero, which holds
		// back the physician's line until time resumes.
		yield return new WaitForSeconds(1.0f);
		DialogueSystem.instance.AddNewDialogue(brCtrl.dialogs.electricBradyPhysician, NPCRole.Leader);
		AudioManager.instance.Play(AudioType.Error);
		UICommandsEventHandler.instance.Excrete("CardioVerse");
		CurrentLevelEventHandler.CommandExecuted();
		yield return new WaitForSecondsRealtime(4f);
		// The electrical buttons are made interactable only after CommandExecuted and a further
		// four real seconds.
		CommandsController.instance.EnableElecBtnInteractable();
	}

	public override void StandardTachyCommand()
	{
		// The tachy controller supplies the dose text, which is shown as the toast instead of a
		// fixed string.
		string dosage = taCtrl.GetCardiovertDose();
		ToastSystem.instance.AddNewToast(dosage);
		EffectController.instance.PlayEffect("CardioVerse");
		AudioManager.instance.Play(AudioType.Defib);
		// The star is granted at press time, but CardiovertCount only rises when the delayed
		// outcome lands. Example: with the count at 0 and then 1, the first two presses in
		// TachyUnstable each earn a star, and a third, seeing 2, earns none.
		if (taCtrl.CardiovertCount < 2 && CurrentLevelController.CurrentGameState == GameStates.TachyUnstable)
		{
			// Get the star, cardiovert and successfully reverted back to NSR
			Patient.instance.ChangeStar(1);
		}

		StartCoroutine(EffectTachy());
	}

	IEnumerator EffectTachy()
	{
		// Read before the first yield, so this is the state at press; the branches below use it
		// even if the game state changes during the wait.
		GameStates state = CurrentLevelController.CurrentGameState;
		yield return new WaitForSecondsRealtime(EffectController.instance.EffectLength + 1f);

		if (state != GameStates.TachyUnstable)
		{
			Patient.instance.ChangeHealth(-1 * taCtrl.CardioverseDamage, "Synch. Cardiovert");
			Patient.instance.DecreaseStar(-1);
			DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.electricBrady, NPCRole.Patient);
			yield return new WaitForSeconds(1.0f);
			DialogueSystem.instance.AddNewDialogue(taCtrl.dialogs.wrongTimeCardiovert, NPCRole.Med);
			AudioManager.instance.Play(AudioType.Error);
			UICommandsEventHandler.instance.Excrete("CardioVerse");
		}
		else if (state == GameStates.TachyUnstable)
		{
			yield return new WaitForSeconds(1.0f);
			// A positive change here, where the other branch passes a negated damage value.
			Patient.instance.ChangeHealth(taCtrl.CardioversePower, "Synch. Cardiovert");
			taCtrl.CardiovertCount++;
			LogController.instance.AddLog("CardioVerse");
		}

		CurrentLevelEventHandler.CommandExecuted();
		// Wait for some time before enabling the button
		yield return new WaitForSecondsRealtime(4f);
		CommandsController.instance.EnableElecBtnInteractable();
	}
}
