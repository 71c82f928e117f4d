/*
 * Plays a short full-screen effect when a command is used. PlayEffect maps the command name to an
 * effect kind and saves the current time scale. It then freezes time, animation and CPR audio,
 * hides the command panel, and shows an icon with a canvas animation, a particle, or both. The
 * StopEffect coroutine later undoes all of this and restores the saved speed. The effect kind,
 * animator trigger and spawned particle are kept in fields between the two steps.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class EffectController : MonoBehaviour {

  public static EffectController instance;
  public float EffectLength { get; set; }
  public GameObject[] particles;
  public GameObject overlay;
  public GameObject canvasEffect;
  public GameObject patient;
  public Image icon;

  /// <summary>
  /// Exact, case-sensitive command names that select each effect kind.
  /// </summary>
  private string[] electricCommand = { "Defib", "CardioVerse", "Pacing" };
  private string[] tachyCommand = { "Adeno", "BetaBlocker", "CalcliumBlock", "AmioInf" };
  private string[] bradyCommand = { "Atropine", "DopaInf", "EpiInf" };

  private Animator canvasAnim;
  private string canvasAnimTrigger = string.Empty;
  private Image canvasSprite;

  private GameObject currentParticle;
  private EffectType currentEffect;
  private Command command;

  private float currentSpeed;
  private int index;
  private string type;

  private void Awake() {
    if (instance != null && instance != this) {
      Destroy(gameObject);
    } else {
      instance = this;
    }
  }

  void Start () {
    canvasEffect.SetActive(false);
    EffectLength = 2;
    canvasAnim = canvasEffect.GetComponent<Animator>();
    canvasSprite = canvasEffect.GetComponent<Image>();
  }

  public void PlayEffect(string commandName) {
    SetCurrentEffect(commandName);
    type = GetEffectType(currentEffect);

    // Saved before the freeze so StopEffect can restore the speed that was in force when the
    // effect began.
    currentSpeed = Time.timeScale;
    if(currentEffect != EffectType.Excrete) { 
      overlay.SetActive(true);
    }
    CameraController.instance.InhibitCameraMove(true);
    UICommands.instance.HidePanel();
    // Hiding the log calls PauseMenu.Resume, which restores the old timeScale and animators; the
    // freeze below must come after it.
    LogController.instance.Hide();
    TimeController.instance.SetSpeed(0);
    CharacterAnimationController.instance.DisableAllAnimator();
    AudioManager.instance.PauseCPRClip();

    // There are three paths. Canvas (electric) shows the icon and canvas animation. Particle shows
    // the icon, a particle and the canvas. Worldspace (excrete) only spawns a particle on the
    // patient.
    if (type != "worldspace") {
      SetIcon(commandName);
      if (type == "particle") {
        PlayParticleEffect();
      }
      PlayCanvasEffect();
    } else {
      PlayParticleEffect();
    }

    StartCoroutine(StopEffect());
  }

  /// <summary>
  /// The checks are independent, with no else. A name in none of the lists leaves currentEffect,
  /// and canvasAnimTrigger, as the previous call set them. Only electric commands set a canvas
  /// sprite and animator trigger.
  /// </summary>
  private void SetCurrentEffect(string commandName) {
    // electric
    if (System.Array.IndexOf(electricCommand, commandName) >= 0) {
      currentEffect = EffectType.Electric;
      canvasSprite.sprite = Resources.Load<Sprite>("UI/Commands/Lightning");
      canvasAnimTrigger = "IsElectric";
    }
    // epi
    if(commandName == "Epi") {
      currentEffect = EffectType.Epi;
    }
    // amio
    if (commandName == "Amio") {
      currentEffect = EffectType.Amio;
    }
    // tachy
    if (System.Array.IndexOf(tachyCommand, commandName) >= 0) {
      currentEffect = EffectType.Tachy;
    }
    // brady
    if (System.Array.IndexOf(bradyCommand, commandName) >= 0) {
      currentEffect = EffectType.Brady;
    }
    // excrete
    if (commandName == "Excrete") {
      currentEffect = EffectType.Excrete;
    }
  }

  private string GetEffectType(EffectType effect) {
    switch(effect) {
      case EffectType.Electric:
        return "canvas";
      case EffectType.Excrete:
        return "worldspace";
      default:
        return "particle";
    }
  }

  private void SetIcon(string commandName) {
    command = CommandsDatabase.instance.GetCommand(commandName);
    icon.sprite = Resources.Load<Sprite>("UI/Commands/" + command.CommandSlug);
  }

  private void PlayParticleEffect() {
    index = GetParticleIndex(currentEffect);

    if (type == "particle") {
      // Parented to this object; worldspace particles are parented to the patient instead.
      currentParticle = Instantiate(particles[index], transform.position, Quaternion.identity);
      currentParticle.transform.parent = transform;
    }
    if (type == "worldspace") {
      currentParticle = Instantiate(particles[index], patient.transform.position, Quaternion.identity);
      currentParticle.transform.parent = patient.transform;
    }
  }

  /// <summary>
  /// Index into the particles array. -1 comes back only for Electric, which never reaches
  /// PlayParticleEffect.
  /// </summary>
  private int GetParticleIndex(EffectType effect) {
    switch(effect) {
      case EffectType.Epi:
        return 0;
      case EffectType.Amio:
        return 1;
      case EffectType.Tachy:
        return 2;
      case EffectType.Brady:
        return 3;
      case EffectType.Excrete:
        return 4;
      default:
        return -1;
    }
  }

  private void PlayCanvasEffect() {
    canvasEffect.SetActive(true);
    if(canvasAnimTrigger != string.Empty) {
      canvasAnim.SetBool(canvasAnimTrigger, true);
    }
  }

  /// <summary>
  /// Waits in real time because timeScale is 0 during the effect, so a scaled wait would never end.
  /// The wait is 1 second for excrete and EffectLength (2, set in Start) otherwise.
  /// </summary>
  private IEnumerator StopEffect() {
    if (currentEffect == EffectType.Excrete) {
      yield return new WaitForSecondsRealtime(1.0f);
    } else {  
      yield return new WaitForSecondsRealtime(EffectLength);
    }

    if (type != "worldspace") {
      if (type == "particle") {
        StopParticleEffect();
      }
      StopCanvasEffect();
    }

    CharacterAnimationController.instance.EnableAllAnimator();
    TimeController.instance.SetSpeed(currentSpeed);
    if (overlay.activeSelf) {
      overlay.SetActive(false);
    }
    CameraController.instance.InhibitCameraMove(false);
    UICommands.instance.ShowPanel();
    AudioManager.instance.ResumeCPRClip();
  }

  private void StopParticleEffect() {
    Destroy(currentParticle);
  }

  private void StopCanvasEffect() {
    ResetCanvasAnim();
    canvasEffect.SetActive(false);
  }

  /// <summary>
  /// Clearing the trigger stops a later canvas effect from setting the electric animator bool
  /// again.
  /// </summary>
  private void ResetCanvasAnim() {
    canvasSprite.sprite = null;
    if (canvasAnimTrigger != string.Empty) {
      canvasAnim.SetBool(canvasAnimTrigger, false);
    }
    canvasAnimTrigger = string.Empty;
  }
}
