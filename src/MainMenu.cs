/*
 * Handles the main menu's buttons. Start resets the time scale and fades the background in. The
 * other methods load scenes, toggle the about panel and reset modal, open external pages, or clear
 * saved stars, most of them after a click sound.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class MainMenu : MonoBehaviour 
{
    public GameObject aboutPanel;
    public GameObject resetModal;
    public Image BGImage;

    void Start()
    {
        // Time.timeScale persists across scene loads, so this undoes any pause or slow-down set
        // before reaching the menu.
        Time.timeScale = 1;
        FadeInBGImage();
    }

    public void FadeInBGImage()
    {
        // DOTween fades the image's alpha to 1 over 1 second, starting from whatever alpha it has.
        BGImage.DOFade(1, 1);
    }

    public void LoadLevel(string levelName)
    {
        AudioManager.instance.Play(AudioType.Click);
        SceneManager.LoadScene(levelName);
    }

    public void ShowAbout()
    {
        AudioManager.instance.Play(AudioType.Click);
        aboutPanel.SetActive(true);
    }

    public void HideAbout()
    {
        AudioManager.instance.Play(AudioType.Click);
        aboutPanel.SetActive(false);
    }

    public void ShowModal() 
    {
        resetModal.SetActive(true);
    }

    public void HideModal()
    {
        AudioManager.instance.Play(AudioType.Click);
        resetModal.SetActive(false);
    }

    public void GoToFacebookPage()
    {
        Application.OpenURL("https://www.facebook.com/examplegamepage/");
    }

    public void GoToGameHomepage()
    {
        AudioManager.instance.Play(AudioType.Click);
        Application.OpenURL("https://game.example");
    }

    public void GoToLinkedIn()
    {
        AudioManager.instance.Play(AudioType.Click);
        Application.OpenURL("https://www.linkedin.com/in/example-developer/");
    }

    public void ResetAllStars()
    {
        // The index is 0-based, so level numbers 1 through 7 are written as 0 stars.
        for (int i = 0; i < 7; i++)
        {
            PlayerPrefsController.SetLvlStar(i + 1, 0);
        }
    }
}
