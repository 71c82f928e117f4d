/*
 * Shows and hides tutorial slides over a shared overlay through one scene-wide instance. The game
 * is paused through PauseMenu while a slide is up and resumed on hide, and each change plays a
 * sound.
 */
using UnityEngine;

public class TutorialController : MonoBehaviour
{
    public static TutorialController instance;

    public GameObject[] slides;
    public GameObject overlay;

    ArrestController arCtrl;

    private void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
        }
    }

    public void ShowSlide(int id)
    {
        PauseMenu.instance.Pause();

        slides[id].SetActive(true);
        overlay.SetActive(true);
        AudioManager.instance.Play(AudioType.Pop);
    }

    public void HideSlide(int id)
    {
        PauseMenu.instance.Resume();

        slides[id].SetActive(false);
        overlay.SetActive(false);
        AudioManager.instance.Play(AudioType.Click);
    }

    /// <summary>
    /// Turns off every slide in the array, so callers need not know which id was shown. It resumes
    /// and clears the overlay even if nothing was open.
    /// </summary>
    public void HideAllSlides()
    {
        PauseMenu.instance.Resume();

        foreach (GameObject slide in slides)
        {
            slide.SetActive(false);
        }
        overlay.SetActive(false);
        AudioManager.instance.Play(AudioType.Click);
    }
}
