/*
 * Sets up a level from the active scene's name and then tracks its progress. Start takes the
 * arrest, bradycardia and tachycardia controllers from the same GameObject, and Init seeds the
 * game state, diagnosis, full score, patient health and controller targets for levels 1 to 7.
 * UpdateProgress turns the controllers' progress into the UI slider value. Levels 6 and 7 chain a
 * second algorithm into cardiac arrest, so their progress sums two controllers. The statics hold
 * the level, state, diagnosis and score so other code can read them without the instance, and they
 * keep their values across scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CurrentLevelController : MonoBehaviour {

  /// <summary>
  /// Single live copy, assigned in Awake; a duplicate destroys its own GameObject.
  /// </summary>
  public static CurrentLevelController instance;
  public static int FullScore { get; set; }
  public static GameStates CurrentGameState;
  public static DiagnosisItem currentDx;
  public static int currentLvl;

  private ArrestController arCtrl;
  private BradyController brCtrl;
  private TachyController taCtrl;
  private int currentProgress;
  private int totalProgress;

  /// <summary>
  /// The float cast avoids integer division: 2 of 5 steps gives 0.4, not 0. A zero total gives NaN
  /// or infinity rather than an exception.
  /// </summary>
  public float LevelProgress { get { return (float)currentProgress / totalProgress; } }

  private void Awake() {
    if(instance != null && instance != this) {
      Destroy(gameObject);
    } else {
      instance = this;
    }
  }

  /// <summary>
  /// This runs in Start because Init reads DiagnosisDatabase.instance, whose dictionary is built in
  /// its Awake, and Unity runs scene Awakes before any Start. GetComponent returns null when a
  /// controller is missing from this GameObject, and Init would then fail on the call to it.
  /// </summary>
  void Start () {
    arCtrl = GetComponent<ArrestController>();
    brCtrl = GetComponent<BradyController>();
    taCtrl = GetComponent<TachyController>();
    string sceneName = SceneManager.GetActiveScene().name;
    Init(sceneName);
  }

  /// <summary>
  /// Each branch fixes one level: the entry state of its algorithm, the placeholder diagnosis, the
  /// score ceiling, starting health and the driving controller's progress target. Scene names other
  /// than Level01 to Level07 skip setup and only refresh the texts and progress.
  /// </summary>
  void Init(string sceneName) {
    if (sceneName == "Level01") {
      currentLvl = 1;
      UIGameFlow.instance.StartLevel(1);
      CurrentGameState = GameStates.ArrestStart;
      currentDx = DiagnosisDatabase.instance.GetDx(Diagnosis.Unknown);
      UICommands.instance.toggleButtons[1].interactable = false;
      UICommands.instance.toggleButtons[2].interactable = false;
      FullScore = 8;
      UIStatus.instance.SetFullScore(FullScore);
      arCtrl.Init();
      Patient.instance.Health = 80;
      arCtrl.TotalProgress = 5;
      arCtrl.DiseaseDamage = 5;
    } else if (sceneName == "Level02") {
      currentLvl = 2;
      UIGameFlow.instance.StartLevel(2);
      CurrentGameState = GameStates.ArrestStart;
      currentDx = DiagnosisDatabase.instance.GetDx(Diagnosis.Unknown);
      UICommands.instance.toggleButtons[1].interactable = false;
      UICommands.instance.toggleButtons[2].interactable = false;
      FullScore = 16;
      UIStatus.instance.SetFullScore(FullScore);
      arCtrl.Init();
      Patient.instance.Health = 60;
      arCtrl.TotalProgress = 11;
      arCtrl.DiseaseDamage = 11;
    } else if (sceneName == "Level03") {
      currentLvl = 3;
      UIGameFlow.instance.HasNewCommand = true;
      UIGameFlow.instance.StartLevel(3);
      CurrentGameState = GameStates.BradyStable;
      currentDx = DiagnosisDatabase.instance.GetDx(Diagnosis.UnknownBrad);
      FullScore = 4;
      UIStatus.instance.SetFullScore(FullScore);
      brCtrl.Init();
      brCtrl.ContinueToNextAlg = false;
      Patient.instance.Health = 60;
      brCtrl.TotalProgress = 3;
      CommandsController.instance.HideCommand("Vagal");
    } else if (sceneName == "Level04") {
      currentLvl = 4;
      UIGameFlow.instance.HasNewCommand = true;
      UIGameFlow.instance.StartLevel(4);
      CurrentGameState = GameStates.TachyStart;
      currentDx = DiagnosisDatabase.instance.GetDx(Diagnosis.UnknownTach);
      UICommands.instance.toggleButtons[2].interactable = false;
      FullScore = 5;
      UIStatus.instance.SetFullScore(FullScore);
      taCtrl.Init();
      taCtrl.ContinueToNextAlg = false;
      taCtrl.IsNarrow = true;
      Patient.instance.Health = 60;
      taCtrl.TotalProgress = 4;
    } else if (sceneName == "Level05") {
      currentLvl = 5;
      UIGameFlow.instance.StartLevel(5);
      CurrentGameState = GameStates.TachyStart;
      currentDx = DiagnosisDatabase.instance.GetDx(Diagnosis.UnknownTach);
      UICommands.instance.toggleButtons[2].interactable = false;
      FullScore = 5;
      UIStatus.instance.SetFullScore(FullScore);
      taCtrl.Init();
      taCtrl.ContinueToNextAlg = false;
      taCtrl.IsNarrow = false;
      Patient.instance.Health = 50;
      taCtrl.TotalProgress = 4;
    } else if (sceneName == "Level06") {
      currentLvl = 6;
      UIGameFlow.instance.StartLevel(6);
      CurrentGameState = GameStates.BradyStable;
      currentDx = DiagnosisDatabase.instance.GetDx(Diagnosis.UnknownBrad);
      FullScore = 11;
      UIStatus.instance.SetFullScore(FullScore);
      brCtrl.Init();
      // Level 6 starts in bradycardia and continues into arrest, so the arrest controller's
      // target, damage and continuation flag are set here too. Total progress becomes 3 + 4 = 7.
      brCtrl.ContinueToNextAlg = true;
      Patient.instance.Health = 60;
      brCtrl.TotalProgress = 3;
      arCtrl.TotalProgress = 4;
      arCtrl.DiseaseDamage = 11;
      arCtrl.ContFromBrady = true;
    } else if (sceneName == "Level07") {
      currentLvl = 7;
      UIGameFlow.instance.StartLevel(7);
      CurrentGameState = GameStates.TachyStart;
      currentDx = DiagnosisDatabase.instance.GetDx(Diagnosis.UnknownTach);
      UICommands.instance.toggleButtons[2].interactable = false;
      FullScore = 20;
      UIStatus.instance.SetFullScore(FullScore);
      taCtrl.Init();
      // Level 7 follows the same pattern from tachycardia: 4 tachycardia steps plus 11 arrest
      // steps gives 15 in all.
      taCtrl.ContinueToNextAlg = true;
      taCtrl.IsNarrow = false;
      Patient.instance.Health = 50;
      taCtrl.TotalProgress = 4;
      arCtrl.TotalProgress = 11;
      arCtrl.DiseaseDamage = 11;
      arCtrl.ContFromTachy = true;
    }
    // This runs after every branch so the status texts and slider show the values just set.
    UIStatus.instance.SetHealthText();
    UIStatus.instance.SetStarText();
    UpdateProgress();
  }

  /// <summary>
  /// The controllers are chosen by currentLvl rather than by game state, so levels 6 and 7 always
  /// count both phases. For example, in level 6 with 3 of 3 bradycardia steps and 1 of 4 arrest
  /// steps, the slider shows 4 / 7 ≈ 0.57.
  /// </summary>
  public void UpdateProgress() {
    if(currentLvl == 1 || currentLvl == 2) {
      currentProgress = arCtrl.CurrentProgress;
      totalProgress = arCtrl.TotalProgress;
    } else if(currentLvl == 3) {
      currentProgress = brCtrl.CurrentProgress;
      totalProgress = brCtrl.TotalProgress;
    } else if(currentLvl == 4 || currentLvl == 5) {
      currentProgress = taCtrl.CurrentProgress;
      totalProgress = taCtrl.TotalProgress;
    } else if (currentLvl == 6) {
      currentProgress = brCtrl.CurrentProgress + arCtrl.CurrentProgress;
      totalProgress = brCtrl.TotalProgress + arCtrl.TotalProgress;
    } else if (currentLvl == 7) {
      currentProgress = taCtrl.CurrentProgress + arCtrl.CurrentProgress;
      totalProgress = taCtrl.TotalProgress + arCtrl.TotalProgress;
    }
    UIStatus.instance.progressSlider.value = LevelProgress;
  }

  /// <summary>
  /// An unregistered Diagnosis makes the database lookup throw.
  /// </summary>
  public void SetCurrentDx(Diagnosis dx) {
    currentDx = DiagnosisDatabase.instance.GetDx(dx);
  }

  /// <summary>
  /// A timeScale of 0 stops scaled time for the whole game; animators and audio are stopped
  /// separately before the win screen is shown.
  /// </summary>
  public void Win() {
    Time.timeScale = 0;
    CharacterAnimationController.instance.DisableAllAnimator();
    AudioManager.instance.StopAllSound();
    UIGameFlow.instance.Win();
  }

  /// <summary>
  /// Same freeze as Win, ending in the lose screen instead.
  /// </summary>
  public void Lose() {
    Time.timeScale = 0;
    CharacterAnimationController.instance.DisableAllAnimator();
    AudioManager.instance.StopAllSound();
    UIGameFlow.instance.Lose();
  }

  /// <summary>
  /// True only for the three arrest states.
  /// </summary>
  public bool IsInArrestAlgorithm() {
    switch (CurrentGameState) {
      case GameStates.ArrestStart:
      case GameStates.ArrestCycle:
      case GameStates.ArrestROSC:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// True only for the four bradycardia states.
  /// </summary>
  public bool IsInBradyAlgorithm() {
    switch(CurrentGameState) {
      case GameStates.BradyStable:
      case GameStates.BradyUnstable:
      case GameStates.BradyFinish:
      case GameStates.BradyCont:
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// True only for the six tachycardia states.
  /// </summary>
  public bool IsInTachyAlgorithm() {
    switch (CurrentGameState) {
      case GameStates.TachyStart:
      case GameStates.TachyNarrow:
      case GameStates.TachhyWide:
      case GameStates.TachyUnstable:
      case GameStates.TachyFinish:
      case GameStates.TachyCont:
        return true;
      default:
        return false;
    }
  }
}
