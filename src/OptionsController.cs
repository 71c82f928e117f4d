/*
 * Loads the saved sound and game-mode settings at start, applies them to the AudioManager, and
 * shows them on the options panel's toggles and labels. When the player flips a toggle, the
 * matching Set method saves the new state through PlayerPrefsController. It then reads that state
 * back and passes it to the matching Handle method, so audio, text and toggle follow what was
 * stored. The chosen mode is also kept in a static field that other code can read without a
 * reference to this component.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// 게임 옵션과 관련된 모든것을 관리하는 클래스
/// </summary>
public class OptionsController : MonoBehaviour {
    /// <summary>
    /// Static, so it is shared by every instance and is written both by HandleGameMode and by
    /// SetGameMode.
    /// </summary>
    public static GameMode currentGameMode;
    public Toggle sfxToggle;
    public Toggle musicToggle;
    public Toggle gameMode;
    public GameObject panel;
    public Text sfxText;
    public Text musicText;
    public Text gameModeText;
    public Text modeDescText;

    void Start ()
    {
        HandleSFXSetting(PlayerPrefsController.GetSFX());
        HandleMusicSetting(PlayerPrefsController.GetMusic());
        HandleGameMode(PlayerPrefsController.GetGameMode());
    }

    /// <summary>
    /// 게임 옵션창을 열기 위한 함수
    /// </summary>
    public void Show ()
    {
        panel.SetActive(true);
    }
    /// <summary>
    /// 게임 옵션창을 닫기 위한 함수
    /// </summary>
    public void Hide ()
    {
        // The pause menu is touched only outside the StageSelect scene. In that scene, closing
        // just hides the panel.
        if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "StageSelect")
        {
            PauseMenu.instance.TogglePause();
            PauseMenu.instance.TogglePause();
        }

        panel.SetActive(false);
    }

    public void MainMenuHide ()
    {
        // Unlike Hide, this plays the click sound and never calls the pause menu.
        AudioManager.instance.Play(AudioType.Click);
        panel.SetActive(false);
    }
    public void PlaySound ()
    {
        AudioManager.instance.Play(AudioType.Click);
    }
    // 정보관리
    
    /// <summary>
    /// 게임 내 효과음 출력여부에 대한 설정을 핸들링하는 함수
    /// </summary>
    /// <param name="value">True : 출력, False : 출력x</param>
    private void HandleSFXSetting (bool value)
    {
        if(value)
        {
            AudioManager.instance.EnableSFX();
            sfxText.text = "ON";
            sfxToggle.isOn = true;
        }
        else
        {
            AudioManager.instance.DisableSFX();
            sfxText.text = "OFF";
            sfxToggle.isOn = false;
        }
    }
    /// <summary>
    /// 게임 내 배경음악 출력여부에 대한 설장을 핸들링하는 함수
    /// </summary>
    /// <param name="value">True : 출력, False : 출력x</param>
    private void HandleMusicSetting(bool value)
    {
        if (value)
        {
            AudioManager.instance.EnableMusic();
            musicText.text = "ON";
            musicToggle.isOn = true;
        }
        else
        {
            AudioManager.instance.DisableMusic();
            musicText.text = "OFF";
            musicToggle.isOn = false;
        }
    }

    
    /// <summary>
    /// Only 0 (normal, toggle on) and 1 (physician, toggle off) are handled. Any other stored value
    /// leaves currentGameMode, the labels and the toggle as they were.
    /// </summary>
    private void HandleGameMode(int value)
    {
        if(value == 0)
        {
            currentGameMode = GameMode.normal;
            gameModeText.text = "NORMAL";
            modeDescText.text = "- Diagnosis and treatment hints will be given.\n" +
                                "- Can get only a positive score.";
            gameMode.isOn = true;
        }
        else if(value == 1)
        {
            currentGameMode = GameMode.physician;
            gameModeText.text = "PHYSICIAN";
            modeDescText.text = "- No diagnosis and treatment hints.\n" +
                                 "- Can get a positive and negative score.";
            gameMode.isOn = false;
        }
    }
    

    // UI 정보에 대한 조정

    /// <summary>
    /// 사운드 효과에 대한 UI 정보를 조정해주는 함수
    /// </summary>
    public void SetSFX()
    {
        // The saved value is read back on the next call instead of using isOn directly, so the
        // applied state matches what PlayerPrefsController returns.
        if (sfxToggle.isOn)
        {
            PlayerPrefsController.SetSFX(true);
        }
        else
        {
            PlayerPrefsController.SetSFX(false);
        }

        HandleSFXSetting(PlayerPrefsController.GetSFX());
    }
    /// <summary>
    /// 배경음악에 대한 UI 정보를 조정해주는 함수
    /// </summary>
    public void SetMusic()
    {
        if (musicToggle.isOn)
        {
            PlayerPrefsController.SetMusic(true);
        }
        else
        {
            PlayerPrefsController.SetMusic(false);
        }

        HandleMusicSetting(PlayerPrefsController.GetMusic());
    }

    public void SetGameMode()
    {
        // Toggle on maps to stored mode 0 and off maps to 1. currentGameMode is set here and set
        // again by HandleGameMode from the re-read value.
        if (gameMode.isOn)
        {
            PlayerPrefsController.SetGameMode(0);
            currentGameMode = GameMode.normal;
        }
        else
        {
            PlayerPrefsController.SetGameMode(1);
            currentGameMode = GameMode.physician;
        }
        HandleGameMode(PlayerPrefsController.GetGameMode());
    }
}
