/*
 * Pauses and resumes the game and handles the level-exit buttons. Pause saves the current time
 * scale and sets it to 0, and Resume restores the saved value, so the two calls are meant to be
 * paired. The pause button also opens a panel with the current diagnosis. Restart, main menu and
 * next level first reset the static event handlers and stop the CPR clip from resuming, then load
 * a scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour {
    public static PauseMenu instance;
    /// <summary>
    /// This flag is static and outlives scene loads, so Start resets it each time a scene loads.
    /// </summary>
    public static bool gameIsPause = false;
    public GameObject panel;
    public Text diagnosis;
    public Text description;
    public TextMeshProUGUI TxIcons;
    public Animator ekgAnim;
    float currentTimeScale;

    void Awake()
    {
        if(instance != null && instance != this) 
        {
            Destroy(gameObject);
        } else {
            instance = this;
        }
    }

    void Start()
    {
        currentTimeScale = Time.timeScale;
        gameIsPause = false;
    }

    public void TogglePause() {
        if (gameIsPause)
        {
            ResumeBtnClicked();
        }
        else
        {           
            PauseBtnClicked();
        }
    }

    public void PlaySound() {
        AudioManager.instance.Play(AudioType.Click);
    }

    public void Pause () {
        gameIsPause = true;
        // Saving the scale here keeps TimeController's value, such as 4, so that Resume returns to
        // it and not to 1.
        currentTimeScale = Time.timeScale;
        Time.timeScale = 0f;
        CharacterAnimationController.instance.DisableAllAnimator();
        AudioManager.instance.PauseCPRClip();
    }

    public void PauseBtnClicked ()
    {
        panel.SetActive(true);
        SetEvaluationData();
        Pause();
    }

    private void SetEvaluationData() {
        // Physician mode hides the diagnosis name and the treatment icons and shows only the
        // description.
        if (OptionsController.currentGameMode == GameMode.physician) {
            diagnosis.text = "N/A in Physician mode";
            TxIcons.text = "N/A in Physician mode";
            description.text = CurrentLevelController.currentDx.desc;
        } else {
            diagnosis.text = CurrentLevelController.currentDx.fullName;
            TxIcons.text = CurrentLevelController.currentDx.iconsScript;
            description.text = CurrentLevelController.currentDx.desc;
        }   
        ekgAnim.SetInteger("EKGType", CurrentLevelController.currentDx.ekgID);
    }

    public void Resume () {
        gameIsPause = false;
        Time.timeScale = currentTimeScale;
        CharacterAnimationController.instance.EnableAllAnimator();
        AudioManager.instance.ResumeCPRClip();
    }

    public void ResumeBtnClicked ()
    {
        // The EKG animation is reset only when the panel was open, because Pause alone never sets
        // it.
        if(panel.activeSelf) {
            ekgAnim.SetInteger("EKGType", -1);
        }
        Resume();
        panel.SetActive(false);
    }

    public void RestartLevel ()
    {
        this.ResetEvents();
        AudioManager.instance.StopAllSound();
        AudioManager.instance.ForceNoCPRclipResume();
        UIGameFlow.instance.FadeInBG();
        ResumeBtnClicked();
        StartCoroutine(DoReloadScene());
    }

    IEnumerator DoReloadScene ()
    {
        // This is a half-second real-time wait, so it still passes whatever the time scale is.
        yield return new WaitForSecondsRealtime(0.5f);
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    public void GoMainMenu ()
    {
        this.ResetEvents();
        AudioManager.instance.ForceNoCPRclipResume();
        SceneManager.LoadScene("Menu");
    }

    public void GoNextLevel () 
    {
        this.ResetEvents();
        AudioManager.instance.ForceNoCPRclipResume();
        // Level 1 advances only when the unlock is reported; otherwise it shows a modal and loads
        // no scene. After level 7 the Win scene loads, and any other level number does nothing.
        switch (CurrentLevelController.currentLvl)
        {
            case 1:
                if (!PlayerPrefsController.GetUnlock()) {
                    Level01UI.instance.ShowModal();  
                }
                else {
                    SceneManager.LoadScene("Level02");
                }
            break;
            case 2:
                SceneManager.LoadScene("Level03");
            break;
            case 3:
                SceneManager.LoadScene("Level04");
            break;
            case 4:
                SceneManager.LoadScene("Level05");
            break;
            case 5:
                SceneManager.LoadScene("Level06");
            break;
            case 6:
                SceneManager.LoadScene("Level07");
            break;
            case 7:
                SceneManager.LoadScene("Win");
            break;
            default:
            break;
        }
    }

    public void Quit ()
    {
        Application.Quit();
    }

    /// <summary>
    /// Every scene change in this class calls this first.
    /// </summary>
    void ResetEvents() {
        UICommandsEventHandler.Reset();
        CharacterMoveEventHandler.Reset();
        CurrentLevelEventHandler.Reset();
    }
}
