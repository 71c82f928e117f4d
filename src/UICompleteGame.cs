/*
 * Runs the game-complete screen. On start it restores normal time, hides the fireworks and the
 * next button, then a chain of coroutines reveals the three fireworks at 1, 1.5 and 2 seconds and
 * the next button one second later. FadeInFinalMsg fades in the message background, then the
 * title, then the body text, and finally shows the menu, rate and subscribe buttons. The remaining
 * public methods play a click and then load the Menu scene or open an external page.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UICompleteGame : MonoBehaviour
{
    private string FacebookPageURL = "https://www.facebook.com/resusdays/";
    private string AppStoreURL = "itms-apps://itunes.apple.com/us/app/resus-days/idAPP_STORE_ID";
    private string PlayStoreURL = "market://details?id=com.peltalin.resusdays/";

    public GameObject[] fireworks;
    public GameObject finalMsg;
    private Image finalMsgBG;
    public GameObject btnNext;
    public GameObject btnMenu;
    public GameObject btnRate;
    public GameObject btnSubscribe;
    public Text finalMsgTitle;
    public Text finalMsgText;

    private void Start()
    {
        // WaitForSeconds uses scaled time, so the coroutines below would never advance if a
        // previous scene left timeScale at 0.
        Time.timeScale = 1;

        finalMsgBG = finalMsg.GetComponent<Image>();

        foreach (GameObject item in fireworks)
        {
            item.SetActive(false);
        }

        btnNext.SetActive(false);

        StartCoroutine("Firework1");
    }

    /// <summary>
    /// Assumes fireworks holds at least three entries; each coroutine starts the next by name.
    /// </summary>
    private IEnumerator Firework1()
    {
        yield return new WaitForSeconds(1);
        fireworks[0].SetActive(true);
        StartCoroutine("Firework2");
    }

    private IEnumerator Firework2()
    {
        yield return new WaitForSeconds(0.5f);
        fireworks[1].SetActive(true);
        StartCoroutine("Firework3");
    }

    private IEnumerator Firework3()
    {
        yield return new WaitForSeconds(0.5f);
        fireworks[2].SetActive(true);
        StartCoroutine("ShowBtnNext");
    }

    private IEnumerator ShowBtnNext()
    {
        yield return new WaitForSeconds(1);
        btnNext.SetActive(true);
    }

    public void GoMainMenu()
    {
        AudioManager.instance.Play(AudioType.Click);

        SceneManager.LoadScene("Menu");
    }

    public void GoAppStore()
    {
        AudioManager.instance.Play(AudioType.Click);

        Application.OpenURL(PlayStoreURL);
    }

    public void GoHomepage()
    {
        AudioManager.instance.Play(AudioType.Click);

        Application.OpenURL(FacebookPageURL);
    }

    public void FadeInFinalMsg()
    {
        AudioManager.instance.Play(AudioType.Click);

        finalMsg.SetActive(true);
        // The title fades only after the background fade completes, through OnComplete.
        finalMsgBG.DOFade(1, 0.5f).OnComplete(FadeInText);
    }

    private void FadeInText()
    {
        finalMsgTitle.DOFade(1, 0.5f);

        StartCoroutine("FadeInFinalMsgText");
    }

    private IEnumerator FadeInFinalMsgText()
    {
        yield return new WaitForSeconds(1);
        finalMsgText.DOFade(1, 0.5f);
        StartCoroutine("ShowMainMenuBtn");
    }

    private IEnumerator ShowMainMenuBtn()
    {
        yield return new WaitForSeconds(1);
        btnMenu.SetActive(true);
        btnRate.SetActive(true);
        btnSubscribe.SetActive(true);
    }
}
