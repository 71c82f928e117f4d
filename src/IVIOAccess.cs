using UnityEngine;

/// <summary>
/// Places IV/IO access. It always earns a star, shows the medication buttons and then hides itself,
/// so it can run once per level.
/// </summary>
public class IVIOAccess : BaseCommand
{
	// Levels that only show the arrest or brady medications when an IV is placed; all others show every medication
	int[] arrestMedLvl = new int[] { 1, 2 };
	int[] bradyMedLvl = new int[] { 3 };

	void Start()
	{
		UICommandsEventHandler.OnIVIOAccess += RunEvaluation;
	}

	/// <summary>
	/// Static events outlive the scene, so the handlers leave with this component.
	/// </summary>
	void OnDestroy()
	{
		UICommandsEventHandler.OnIVIOAccess -= RunEvaluation;
	}

	public override void RunEvaluation()
	{
		if (CurrentLevelController.instance.IsInArrestAlgorithm())
		{
			StandardCommand();
		}
		else if (CurrentLevelController.instance.IsInBradyAlgorithm())
		{
			StandardCommand();
		}
		else if (CurrentLevelController.instance.IsInTachyAlgorithm())
		{
			StandardCommand();
		}
	}

	private void StandardCommand()
	{
		ToastSystem.instance.AddNewToast("IV/IO placed and working!");
		AudioManager.instance.Play(AudioType.Success);
		Patient.instance.ChangeStar(1);
		// Which medication set appears depends on the level: levels 1 and 2 show arrest
		// medications, level 3 shows brady medications, all others show everything.
		UICommands.instance.ShowMedNoti(true);

		if (System.Array.IndexOf(arrestMedLvl, CurrentLevelController.currentLvl) >= 0)
		{
			cmdCtrl.ShowMeds("arrest");
		}
		else if (System.Array.IndexOf(bradyMedLvl, CurrentLevelController.currentLvl) >= 0)
		{
			cmdCtrl.ShowMeds("brady");
		}
		else
		{
			cmdCtrl.ShowMeds("all");
		}
		cmdCtrl.HideCommand("IVIOAccess");
		Patient.instance.IsIVOpened = true;
		CurrentLevelEventHandler.CommandExecuted();
	}
}
