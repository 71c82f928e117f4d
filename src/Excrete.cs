/*
 * Announces that a command was undone. For a given command name it builds a message from the
 * command database entry and shows it once no dialogue is on screen. Medications read as drawn
 * out; every other command type reads as never done.
 */
using System.Collections;
using UnityEngine;

public class Excrete : BaseCommand
{
	void Start()
	{
		UICommandsEventHandler.OnExcrete += RunEvaluation;
	}

	/// <summary>
	/// Static events outlive the scene, so the handlers leave with this component.
	/// </summary>
	void OnDestroy()
	{
		UICommandsEventHandler.OnExcrete -= RunEvaluation;
	}

	/// <summary>
	/// All three algorithms take the same path; outside all of them, nothing is shown.
	/// </summary>
	public virtual void RunEvaluation(string commandName)
	{
		if (CurrentLevelController.instance.IsInArrestAlgorithm())
		{
			StandardCommand(commandName);
		}
		else if (CurrentLevelController.instance.IsInBradyAlgorithm())
		{
			StandardCommand(commandName);
		}
		else if (CurrentLevelController.instance.IsInTachyAlgorithm())
		{
			StandardCommand(commandName);
		}
	}

	public void StandardCommand(string commandName)
    {
		Command command = CommandsDatabase.instance.GetCommand(commandName);
		string resString = string.Empty;
        if (command.CommandType == Command.CommandTypes.Medication)
        {
			resString = command.CommandName + " has been drawn out.";
		}
        else
        {
			resString = "Suppose we never did that " + command.CommandName + ".";
		}
		StartCoroutine(FireToast(resString));
	}

	IEnumerator FireToast(string finalString)
    {
		// Polls once per scaled second, then waits 1.5 real seconds so the toast appears after the
		// dialogue has closed.
		while (DialogueSystem.instance.IsShowing)
        {
			yield return new WaitForSeconds(1.0f);
		}
		yield return new WaitForSecondsRealtime(1.5f);
		ToastSystem.instance.AddNewToast(finalString);
		EffectController.instance.PlayEffect("Excrete");
		AudioManager.instance.Play(AudioType.Excrete);
	}
}
