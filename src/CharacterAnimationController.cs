using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CharacterAnimationController is is an interface for referencing character components.
/// This interface offers convenient function call of character animation methods, without
/// knowing exactly which character to to call.
/// </summary>
public class CharacterAnimationController : MonoBehaviour
{
	public static CharacterAnimationController instance;
	public GameObject leader;								// Leader Game Object
	public GameObject recorder;								// Recorder Game Object
	public GameObject med;									// Med Game Object
	public GameObject airway;								// Airway Game Object
	public GameObject compressor;							// Compressor Game Object
	public GameObject helper;                               // Helper Game Object
	public GameObject cardiologist;							// Cardiologist Game Object
	public GameObject patient;                              // Patient Game Object

	// Characters
	private Leader leaderScript;
	private Recorder recorderScript;
	private Med medScript;
	private Airway airwayScript;
	private Compressor compressorScript;
	private Helper helperScript;
	private Cardiologist cardiologistScript;
	private Patient patientScript;

	#region UnityMethod

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake()
	{
		if (instance != null && instance != this)			// Destroy self if already has an instance
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;								// Create new instance if null
		}
	}
	/// <summary>
	/// Start is called before the first frame update to create each character script
	/// </summary>
	void Start()
	{
		leaderScript = leader.GetComponent<Leader>();
		recorderScript = recorder.GetComponent<Recorder>();
		medScript = med.GetComponent<Med>();
		airwayScript = airway.GetComponent<Airway>();
		compressorScript = compressor.GetComponent<Compressor>();
		helperScript = helper.GetComponent<Helper>();
		cardiologistScript = cardiologist.GetComponent<Cardiologist>();
		patientScript = patient.GetComponent<Patient>();
	}

	#endregion

	#region CharacterAnimator

	// Enable all character animators
	public void EnableAllAnimator()
	{
		leaderScript.EnableAnim(true);
		recorderScript.EnableAnim(true);
		medScript.EnableAnim(true);
		airwayScript.EnableAnim(true);
		compressorScript.EnableAnim(true);
		helperScript.EnableAnim(true);
		cardiologistScript.EnableAnim(true);
		patientScript.EnableAnim(true);
		PropsController.instance.EnableCrashCartAnim(true);
	}

	// Disable all character animators
	public void DisableAllAnimator()
	{
		leaderScript.EnableAnim(false);
		recorderScript.EnableAnim(false);
		medScript.EnableAnim(false);
		airwayScript.EnableAnim(false);
		compressorScript.EnableAnim(false);
		helperScript.EnableAnim(false);
		cardiologistScript.EnableAnim(false);
		patientScript.EnableAnim(false);
		PropsController.instance.EnableCrashCartAnim(false);
	}

	#endregion

	#region CharacterAnimationMethods

	// Start Compression. Used as an interface for calling compressor and helper
	public void StartCompression()
	{
		// Any other CurrentCPRGuy is treated as the helper.
		if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
			compressorScript.StartCompression();
		else
			helperScript.StartCompression();
	}

	// Stop Compression.
	public void StopCompression()
	{
		if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
			compressorScript.StopCompression();
		else
			helperScript.StopCompression();
	}

	// Switch Compressor.
	public void SwitchCompressor()
	{
		if (Patient.instance.RespirationMode == Respiration.MaskBag)
		{
			StartMaskBag();
		}
	}

	// Start MaskBag usage.
	private void StartMaskBag()
	{
		airwayScript.StartMaskbag();
		PropsController.instance.SetBVM(true);
		// Whoever is not compressing squeezes the bag: the helper when the compressor is on CPR,
		// and the compressor otherwise.
		if (ArrestController.instance.CurrentCPRGuy == NPCRole.Compressor)
			helperScript.StartAmbuSqueeze();
		else
			compressorScript.StartAmbuSqueeze();

		// The 0.5 s delay lets the squeeze animation start before the bag prop animates.
		Invoke("DelayAmbuActive", 0.5f);
	}

	// Delays to active animation on Ambu Bag.
	private void DelayAmbuActive()
	{
		PropsController.instance.SetAmbuActive(true);
	}

	// Stop MaskBag usage.
	public void StopMaskBag()
	{
		PropsController.instance.SetBVM(false);
		// The Ambu prop is only deactivated in mask-bag mode. For an advanced airway it stays
		// active here, and StopAllAirway turns it off instead.
		if (Patient.instance.RespirationMode == Respiration.MaskBag)
		{
			PropsController.instance.SetAmbuActive(false);
		}
		airwayScript.StopMaskbag();
		helperScript.StopAmbuSqueeze();
		compressorScript.StopAmbuSqueeze();
	}

	// Stop all airway.
	public void StopAllAirway()
	{
		// Unlike StopMaskBag, this also shuts the advanced airway's bag and the airway character's
		// squeeze.
		PropsController.instance.SetAmbuActive(false);
		airwayScript.StopAmbuSqueeze();
		StopMaskBag();
	}

	// Handle airway.
	public void HandleAirway()
	{
		if (Patient.instance.RespirationMode == Respiration.MaskBag)
		{
			StartMaskBag();
		}
		// This is a separate if rather than an else, but the modes are exclusive, so at most one
		// branch runs.
		if (Patient.instance.RespirationMode == Respiration.LMA || Patient.instance.RespirationMode == Respiration.ETT)
		{
			PropsController.instance.SetAdvAirway(true);
			Invoke("DelayAmbuActive", 0.5f);
			airwayScript.StartAmbuSqueeze();
		}
	}

	// Prepare airway.
	public void PrepareAirway()
	{
		// Any previous advanced airway is cleared first, so the mouth closes and the prop hides
		// before the new preparation starts.
		FinishRemoveAirway();
		PropsController.instance.RotateCrashCart("airway");
		airwayScript.PrepareAirway();
	}

	// Finish preparing.
	public void FinishPreparing()
	{
		airwayScript.FinishPreparing();
	}

	// Prepare Advance airway.
	public void PrepareAdvAirway()
	{
		PropsController.instance.RotateCrashCart("airway");
		leaderScript.InsertAdvAirway();
		airwayScript.PrepareAdvAirway();
		patientScript.OpenMouth(true);
	}

	// Advance airway is ready.
	public void AdvAirwayReady()
	{
		leaderScript.AdvAirwayReady();
		airwayScript.AdvAirwayReady();
	}

	// Remove Advance airway.
	public void RemoveAdvAirway()
	{
		airwayScript.RemoveAdvAirway();
	}

	// Finish removing airway
	public void FinishRemoveAirway()
	{
		PropsController.instance.SetAdvAirway(false);
		airwayScript.FinishRemoveAirway();
		patientScript.OpenMouth(false);
	}

	// Pause airway for electric.
	// A pause of defib / cardiovert counts as interuption to all airway methods
	public void PauseAirwayForElectric()
	{
		StopAllAirway();
		// The coroutine is started by name, so StopCoroutine("ResumeAirway") can cancel it.
		// Repeated shocks each queue their own resume.
		StartCoroutine("ResumeAirway");
	}

	/// <summary>
	/// Resume Airway after certain amount of time. Electric shock (defib and cardivert) will
	/// cancel airway momentarily.
	/// </summary>
	/// <returns></returns>
	IEnumerator ResumeAirway()
	{
		// Resume maskbag
		yield return new WaitForSecondsRealtime(3f + EffectController.instance.EffectLength);
		HandleAirway();
	}

	// Prepare med
	public void PrepareMed()
	{
		medScript.PrepareMed();
	}

	// Admin med
	public void AdminMed()
	{
		medScript.AdminMed();
	}

	// Iv acess
	public void IVAccess()
	{
		medScript.IVAccess();
	}

	// Finish Iv access
	public void FinishIVAccess()
	{
		medScript.FinishIVAccess();
	}

	// Defib
	public void Defib()
	{
		medScript.Defib();
	}

	// Leader do some action
	public void Evaluate()
	{
		leaderScript.Evaluate();
	}

	// Leader finish some action
	public void FinishEvaluate()
	{
		leaderScript.FinishEvaluate();
	}

	// Recording
	public void Recording()
	{
		recorderScript.Recording();
	}

	// Stop Recording
	public void StopRecording()
	{
		recorderScript.StopRecording();
	}

	#endregion
}
