using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Bradycardia Engine. This engine controlled the logical flow of the whole game
/// from beginning to the end. This is the biggest engine that consist of multiple states / phrase.
/// There are a lot of references to CharacterMovement and CharacterAnimationController, as the
/// player's action will dictate the progression of the level.
/// </summary>
public class BradyController : MonoBehaviour
{
	public float DiseaseDamage { get; set; }			// Values for health attacks
	public float DiseaseDmgInterval { get; set; }
	public float O2canPower { get; set; }
	public float BreathingInterval { get; set; }
	public float DefibDamange { get; set; }
	public float CardioverseDamage { get; set; }
	public float PacingPower { get; set; }				// Magnitude of health gain
	public float PacingInterval { get; set; }			// Pacing Recovery interval
	public float VagalDamage { get; set; }
	public float EpiDamage { get; set; }
	public float AmioDamage { get; set; }
	public float AVBlockDamage { get; set; }
	public float AmioInfDamage { get; set; }
	public float AtropinePower { get; set; }
	public float AtropineOvDose { get; set; }
	public float DopaInfPower { get; set; }
	public float EpiInfPower { get; set; }
	public float InfusionInterval { get; set; }			// Infusion Recovery interval

	/// <summary>
	/// Delay in seconds before FirstDialog runs after Init.
	/// </summary>
	private float timeBeforeCaseStart = 3f;		// hyphotetical time before leader enters the room
	public int CurrentProgress { get; set; }			// points
	public int TotalProgress { get; set; }				// total points
	public bool ContinueToNextAlg { get; set; }			// Indicates whether to continue to next algorithm, 
														// i.e if player could not bring heart rate up when patient is having second degree av block
	public int AtropineCount { get; set; }				// Number of times Atropine is administered
	/// <summary>
	/// Used by the infusion effects so that only the first-started of dopamine and epinephrine
	/// heals while both are on.
	/// </summary>
	public bool DopaInfFirst { get; set; }				// Indicate first administration is dopamine? -> not to stack epi and dopa infusion together
	public bool EpiInfFirst { get; set; }				// Indicate first administration is epinephrine? 
	public ArrestDialogue dialogs = new ArrestDialogue();       // ArrrestDialogue class, containing all dialogues to be added

	public static BradyController instance;				// Singleton BradyController object

	#region Unity Method

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake()
	{
		if (instance != null && instance != this)           // Destroy self if already instios another BradyController
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;								// Create new instance
		}
	}

	#endregion

	/// <summary>
	/// Initialise all values to be loaded into the engine
	/// </summary>
	public void Init()
	{
		DiseaseDamage = 5f;
		DiseaseDmgInterval = 10f;
		O2canPower = 2f;
		BreathingInterval = 20f;
		DefibDamange = 30f;
		CardioverseDamage = 20f;
		PacingPower = 4f;
		PacingInterval = 15f;
		VagalDamage = 2f;
		EpiDamage = 5f;
		AmioDamage = 5f;
		AVBlockDamage = 2f;
		AmioInfDamage = 2f;
		AtropinePower = 10; 
		AtropineOvDose = 5f;
		DopaInfPower = 3f;
		EpiInfPower = 3f;
		InfusionInterval = 10f;

		Patient.instance.Sit(true);		// Patient sits in the exam bed instead of standing
		// FirstState is subscribed below and runs when the leader arrives. It unsubscribes itself
		// so it runs only once per Init.
		Invoke("FirstDialog", timeBeforeCaseStart);
		UICommands.instance.HidePanel();

		// Hook method to delegate when character finish walking
		CharacterMoveEventHandler.OnLeaderArrive += FirstState;
	}

	/// <summary>
	/// Characters are standing in the middle of the room, then start a dialog to explain the scenario
	/// </summary>
	private void FirstDialog()
	{
		// All characters are in the middle of room when start
		DialogueSystem.instance.AddNewDialogue(dialogs.bradyStart, NPCRole.Airway);
		TimeController.instance.StartCountLevelTime(); 
		CharacterMovement.instance.MoveLeaderToDefaultPos();        // default position is just in front of bed / exam area
		CharacterMovement.instance.MoveAirwayToDefaultPos();
		CharacterMovement.instance.MoveMedToDefaultPos();
		StartCoroutine(AirwayDelayLook());
	}

	/// <summary>
	/// Airway look at patient after two seconds.
	/// </summary>
	/// <returns></returns>
	IEnumerator AirwayDelayLook()
	{
		yield return new WaitForSeconds(2f);
		CharacterMovement.instance.AirwayLookAtPatient();
	}

	/// <summary>
	/// First game state. Player needs to open IV and Oxygen treatment for the patient
	/// </summary>
	private void FirstState()
	{
		UIModalEvaluation.instance.Show(true);
		UICommands.instance.ShowPanel();
		UICommands.instance.ShowProcedureNoti(true);
		UICommands.instance.ShowAirwayNoti(true);
		UICommands.instance.ShowMedNoti(true);

		// Unhook method to delegate when character finish walking
		CharacterMoveEventHandler.OnLeaderArrive -= FirstState;             

		StartCoroutine(EndOfFirstState());
	}

	/// <summary>
	/// Increment progress by 1
	/// </summary>
	private void StandardProgress()
	{
		UICommands.instance.Hide();
		UICommands.instance.HidePanel();

		// Each completed stage adds exactly 1 point. The three coroutines below each call this
		// once.
		++CurrentProgress;
		CurrentLevelController.instance.UpdateProgress();
	}

	/// <summary>
	/// Checks if both iv and o2can is opened, for first game phrase to terminate
	/// </summary>
	/// <returns></returns>
	private bool CheckIVandO2()
	{
		return Patient.instance.IsIVOpened && Patient.instance.RespirationMode == Respiration.O2can;
	}

	/// <summary>
	/// Continue to condition monitoring after IV and Oxygen is opened successfully
	/// </summary>
	/// <returns></returns>
	IEnumerator EndOfFirstState()
	{
		// WaitUntil waits until predicate is true
		yield return new WaitUntil(CheckIVandO2);           
		StandardProgress();
		yield return new WaitForSeconds(2f);

		Patient.instance.CloseEye(true);
		DialogueSystem.instance.AddNewDialogue(dialogs.patientWorsen, NPCRole.Patient);
		yield return new WaitForSeconds(0.5f);
		DialogueSystem.instance.AddNewDialogue(dialogs.physicianCommentBrady, NPCRole.Leader);
		yield return new WaitForSeconds(0.5f);
		PropsController.instance.SetCrashCart(true);
		PropsController.instance.SetPadSitPos(true);
		CommandsController.instance.ShowAllACLSTools();
		CommandsController.instance.HideCommand("Vagal");
		DialogueSystem.instance.AddNewDialogue(dialogs.crashCartArriveBrad, NPCRole.Med);
		yield return new WaitForSeconds(0.5f);
		DialogueSystem.instance.AddNewDialogue(dialogs.consultedBrad, NPCRole.Leader);
		UICommands.instance.ShowAirwayNoti(true);
		UICommands.instance.ShowProcedureNoti(true);

		// ContinueToNextAlg picks the third-degree block path, which ends in arrest, over the
		// second-degree path, which ends in a win.
		if (ContinueToNextAlg)
		{
			CurrentLevelController.instance.SetCurrentDx(Diagnosis.TrdAVblock);
		}
		else
		{
			CurrentLevelController.instance.SetCurrentDx(Diagnosis.SecAVBlock);
		}

		CurrentLevelController.CurrentGameState = GameStates.BradyUnstable;
		UIModalEvaluation.instance.Show(true);
		yield return new WaitForSeconds(1f);

		UnstableBradyState();
	}

	/// <summary>
	/// Health decreases gradually simulating condition monitoring.
	/// </summary>
	private void UnstableBradyState()
	{
		// The first hit lands 10 s after this call, then one hit every DiseaseDmgInterval seconds.
		// With the Init values that is -5 health every 10 s until LastState cancels it.
		InvokeRepeating("DiseaseAttack", 10f, DiseaseDmgInterval);
		DialogueSystem.instance.AddNewDialogue(dialogs.bradStartDamage, NPCRole.Leader);
		UICommands.instance.ShowPanel();

		StartCoroutine(EvaluateUnstableBrady());
	}

	/// <summary>
	/// Checks if player has give atropine at least once
	/// </summary>
	/// <returns></returns>
	private bool CheckAtropine()
	{
		if (AtropineCount > 0)
			return true;
		return false;
	}

	/// <summary>
	/// Second game state. After condition monitoring, Atropine is required. Player
	/// state ends after atropine is administered at least once.
	/// </summary>
	/// <returns></returns>
	IEnumerator EvaluateUnstableBrady()
	{
		// WaitUntil waits until predicate is true
		yield return new WaitUntil(CheckAtropine);		
		StandardProgress();
		yield return new WaitForSeconds(5f);

		DialogueSystem.instance.AddNewDialogue(dialogs.afterAtropine, NPCRole.Leader);
		if (ContinueToNextAlg)
		{
			CurrentLevelController.instance.SetCurrentDx(Diagnosis.TrdAVblockAtr);
		}
		else
		{
			CurrentLevelController.instance.SetCurrentDx(Diagnosis.SecAVBlockAtr);
		}
		UIModalEvaluation.instance.Show(true);
		yield return new WaitForSeconds(1f);

		UnstableBradyState2();
	}

	/// <summary>
	/// Third game state. After atropine, player has to use pacing and dopamine / epinephrine infusion to recover the
	/// patient's condition
	/// </summary>
	private void UnstableBradyState2()
	{
		UICommands.instance.ShowPanel();
		StartCoroutine(EndOfUnstableBrady2());
	}

	/// <summary>
	/// Checks if all required treatment, i.e atropine, pacing, dopa infusion or epi infusion is taken.
	/// </summary>
	/// <returns></returns>
	private bool CheckPacingAndInf()
	{
		// Atropine plus at least one of pacing, dopamine infusion or epinephrine infusion is
		// enough. Not all three are needed.
		if (AtropineCount > 0 && (Patient.instance.IsOnPacing || Patient.instance.IsOnDopaInf || Patient.instance.IsOnEpiInf))
			return true;
		return false;
	}

	/// <summary>
	/// End of third game state. Wait until patient is treated with atropine, pacing and dopamine/epi infusion
	/// </summary>
	/// <returns></returns>
	IEnumerator EndOfUnstableBrady2()
	{
		yield return new WaitUntil(CheckPacingAndInf);
		StandardProgress();
		yield return new WaitForSeconds(10f);

		DialogueSystem.instance.AddNewDialogue(dialogs.afterAtropine, NPCRole.Leader);
		if (ContinueToNextAlg)
		{
			CurrentLevelController.instance.SetCurrentDx(Diagnosis.TrdAVblockFin);
			CurrentLevelController.CurrentGameState = GameStates.BradyCont;
			UIModalEvaluation.instance.Show(true);
		}
		else
		{
			CurrentLevelController.instance.SetCurrentDx(Diagnosis.NSRBrad);
			CurrentLevelController.CurrentGameState = GameStates.BradyFinish;
			UIModalEvaluation.instance.Show(true);
		}

		yield return new WaitForSeconds(1f);
		LastState();
	}

	/// <summary>
	/// Last state in bradycardia engine. If continue to next algorithm, the patient deteriorates and
	/// the level transitions to the arrest engine. Otherwise, the cardiologist arrives and player wins.
	/// </summary>
	private void LastState()
	{
		// Stop all current process
		AudioManager.instance.Stop(AudioType.Theme2);
		// CancelInvoke with no arguments stops every repeating effect on this object: disease
		// damage, O2 heal, pacing and infusions. It also stops the pending EnableAtropine.
		CancelInvoke();
		// Stops the stage coroutines. LastState is itself called from within one of them, which
		// ends as soon as it yields again.
		StopAllCoroutines();
		TimeController.instance.SetSlowSpeed();

		if (ContinueToNextAlg)
		{
			DialogueSystem.instance.AddNewDialogue(dialogs.bradPrepareArrest, NPCRole.Leader);
			StartCoroutine(PrepareForArrest());
		}
		else
		{
			// The cardiologist walks in during these 10 s, and LastDialog fires once they have
			// arrived.
			Invoke("LastDialog", 10f);
			CharacterMovement.instance.MoveCardiologistToDefaultPos();
		}
	}

	/// <summary>
	/// Leader turns to the cardiologist, who gives the closing words before the stage finishes
	/// </summary>
	private void LastDialog()
	{
		CharacterMovement.instance.LeaderLookAtCardiologist();
		CameraController.instance.MoveToPosition(NPCRole.Leader);
		DialogueSystem.instance.AddNewDialogue(dialogs.cardiologistWord(), NPCRole.Cardiologist);

		// refer to FinishStage() below to see win process
		Invoke("FinishStage", 8f);
	}

	/// <summary>
	/// Player wins Bradycardia engine
	/// </summary>
	private void FinishStage()
	{
		CurrentLevelController.instance.Win();
	}

	/// <summary>
	/// Coroutine PrepareForArrest. When this method is called, patient is transitioning to
	/// instable state, character animation, dialog and movement is played sequentially 
	/// to lead up to the start of the arrest engine
	/// </summary>
	/// <returns></returns>
	IEnumerator PrepareForArrest()
	{
		yield return new WaitForSeconds(2f);

		Patient.instance.CloseEye(false);
		Patient.instance.Sit(false);
		PropsController.instance.SetPadSitPos(false);

		yield return new WaitForSeconds(2f);
		DialogueSystem.instance.AddNewDialogue(dialogs.bradArrestEvaluate, NPCRole.Leader);
		CharacterMovement.instance.MoveLeaderToExamPos();

		yield return new WaitForSeconds(2f);
		CharacterAnimationController.instance.Evaluate();

		yield return new WaitForSeconds(4f);
		DialogueSystem.instance.AddNewDialogue(dialogs.bradArrest, NPCRole.Leader);

		CharacterAnimationController.instance.FinishEvaluate();
		CharacterMovement.instance.MoveLeaderToDefaultPos();

		yield return new WaitForSeconds(2f);
		// The treatments are turned off before the handover, so the brady engine's effects don't
		// carry into the arrest engine.
		OffInfAndPacing();
		CharacterMovement.instance.MoveToStartPosition();
		CameraController.instance.MoveToPosition(NPCRole.Patient);
		AudioManager.instance.ChangeTheme(AudioType.Theme);

		yield return new WaitForSeconds(6f);

		// The game state is set before ArrestController.Init, so any state checks inside the
		// arrest engine see ArrestStart.
		CurrentLevelController.CurrentGameState = GameStates.ArrestStart;
		ArrestController.instance.Init();
		ArrestController.instance.FirstState();
		ArrestController.instance.StartBreathingAssist();
        ArrestController.instance.IsWrongActionInPEA = false;
        UICommands.instance.ShowPanel();
		UICommands.instance.HideAllNoti();

	}

	/// <summary>
	/// Start timer after player administers atropine once.
	/// </summary>
	public void StartAtropineTime()
	{
		// Only consider 30mins (180xspeed multiplier)
		CommandsController.instance.SetButtonInteractable("Atropine", false, 5);
		// 180 s of game time stands for 30 minutes. The comment above gives it as 180 × the speed
		// multiplier.
		Invoke("EnableAtropine", 180f);
	}

	/// <summary>
	/// Allow player to administer atropine again after 30 mins.
	/// </summary>
	private void EnableAtropine()
	{
		CommandsController.instance.SetButtonInteractable("Atropine", true, -1);
		DialogueSystem.instance.AddNewDialogue(dialogs.AtropineAvailable, NPCRole.Med);
	}

	/// <summary>
	/// Health damage in brady engine
	/// </summary>
	private void DiseaseAttack()
	{
		Patient.instance.ChangeHealth(-DiseaseDamage, "Disease");
	}

	/// <summary>
	/// Recover when O2 is taken
	/// </summary>
	private void VentilationHeal()
	{
		Patient.instance.ChangeHealth(O2canPower, "Oxygen");
	}

	/// <summary>
	/// Breathing assist from O2, start respiration
	/// </summary>
	public void StartBreathingAssist()
	{
		// The guard prevents a second repeating schedule, which would double the healing rate.
		if(IsInvoking("VentilationHeal") == false)
			InvokeRepeating("VentilationHeal", 0f, BreathingInterval);
	}

	/// <summary>
	/// Recover pacing
	/// </summary>
	private void PacingInEffect()
	{
		Patient.instance.ChangeHealth(PacingPower, "T. Pacing");
	}

	/// <summary>
	/// Toggle pacing on or off based on bool value
	/// </summary>
	/// <param name="value"></param>
	public void TogglePacing(bool value)
	{
		// Calling this with true twice stacks two schedules, and a single
		// CancelInvoke("PacingInEffect") removes both.
		if (value)
			InvokeRepeating("PacingInEffect", 0f, PacingInterval);
		else
			CancelInvoke("PacingInEffect");
	}



	/// <summary>
	/// Amiodarone Infusion Health damage
	/// </summary>
	private void AmioInfEffect()
	{
		Patient.instance.ChangeHealth(-AmioInfDamage, "Amiodarone Infusion");
	}

	/// <summary>
	/// Dopamine infusion. Has a stacking effect check with epinephrine infusion
	/// </summary>
	private void DopaInfEffect()
	{
		// Ignore dopa inf effect when epi inf is on first
		if (EpiInfFirst && Patient.instance.IsOnEpiInf)
			Patient.instance.ChangeHealth(0f, "Dopamine Infusion");
		else
			Patient.instance.ChangeHealth(DopaInfPower, "Dopamine Infusion");
	}

	/// <summary>
	/// Epinephrine infusion. Has a stacking effect check with dopamine infusion
	/// </summary>
	private void EpiInfEffect()
	{
		// Ignore epi inf effect when dopa inf is on first
		if (DopaInfFirst && Patient.instance.IsOnDopaInf)
			Patient.instance.ChangeHealth(0f, "Epinephrine Infusion");
		else
			Patient.instance.ChangeHealth(EpiInfPower, "Epinephrine Infusion");
	}

	/// <summary>
	/// Toggle different on or off with a method name in string format
	/// </summary>
	/// <param name="methodName"></param>
	public void ToggleInfusion(string methodName)
	{
		// The method name must match an effect method on this class, such as DopaInfEffect,
		// EpiInfEffect or AmioInfEffect. Calling this toggles that effect: it cancels it if it is
		// running and starts it immediately otherwise.
		if (IsInvoking(methodName))
			CancelInvoke(methodName);
		else
			InvokeRepeating(methodName, 0f, InfusionInterval);
	}

	/// <summary>
	/// Debug shortcut, skip to last state
	/// </summary>
	private void SkipToLastState()
	{
		UICommands.instance.HidePanel();
		PropsController.instance.SetCrashCart(true);
		CommandsController.instance.ShowAllACLSTools();
		CommandsController.instance.HideCommand("Vagal");
		// Progress is forced to full so the end screen shows completion even though the skipped
		// stages never ran.
		CurrentProgress = TotalProgress;
		LastState();
	}

	/// <summary>
	/// Stop different infusions and pacings before transition to arrest engine
	/// </summary>
	private void OffInfAndPacing()
	{
		ToastSystem.instance.AddNewToast("Bradycardia treatments have stopped");
		Patient.instance.OffAllInf();
		Patient.instance.IsOnPacing = false;
		CommandsController.instance.RevertCommandName("Pacing");
		CommandsController.instance.SetButtonInteractable("Atropine", true, -1);
		Patient.instance.SetIVPoleInScene();	
		LogController.instance.ClearLog();
	}
}
