/*
 * Fills the seven level-select entries with number, title and saved star count read from
 * PlayerPrefsController. Levels 2 to 7 are locked unless the unlock flag is saved, and the
 * background image then fades in. LoadLevel plays a click and loads the scene named by its
 * argument.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UISelectLevel : MonoBehaviour
{
    public SelectLevelItem level01;
    public SelectLevelItem level02;
    public SelectLevelItem level03;
    public SelectLevelItem level04;
    public SelectLevelItem level05;
    public SelectLevelItem level06;
    public SelectLevelItem level07;

    public Image BGImage;

    /// <summary>
    /// Index i holds level i + 1's stars, so the seven slots line up with level01 to level07.
    /// </summary>
    private int[] lvlStars = new int[7];

    private void Start()
    {
        for (int i = 0 ; i < lvlStars.Length ; i++)
        {
            lvlStars[i] = PlayerPrefsController.GetLvlStar(i + 1);
        }

        level01.Init(1, "Beginning Day", lvlStars[0]);
        level02.Init(2, "Cardiac Arrest", lvlStars[1]);
        level03.Init(3, "Unstable\nBradycardia", lvlStars[2]);
        level04.Init(4, "Stable\nTachycardia", lvlStars[3]);
        level05.Init(5, "Unstable\nTachycardia", lvlStars[4]);
        level06.Init(6, "Megacode 1", lvlStars[5]);
        level07.Init(7, "Megacode 2", lvlStars[6]);
        LockLevel();
        FadeInBGImage();
    }

    private void LockLevel()
    {
        // Level 1 stays open in both cases; only levels 2 to 7 depend on the unlock flag.
        if (!PlayerPrefsController.GetUnlock())
        {
            level02.LockLevel();
            level03.LockLevel();
            level04.LockLevel();
            level05.LockLevel();
            level06.LockLevel();
            level07.LockLevel();
        }
    }

    public void FadeInBGImage()
    {
        // Fades the Image's alpha from its current value to 1 over one second.
        BGImage.DOFade(1f, 1f);
    }

    public void LoadLevel(string levelName)
    {
        AudioManager.instance.Play(AudioType.Click);
        // Single-mode LoadScene replaces the current scene, so this object is unloaded.
        SceneManager.LoadScene(levelName);
    }
}
