/*
 * Runs the day intro and the win and loss screens. StartLevel sets game speed to zero, fades in
 * the day number and description, and FinishIntro fades them out again before restoring normal
 * speed; when HasNewCommand is set it first waits for the new-command panel to be closed. Win
 * reads the patient's star score and the level's full score, turns their ratio into one to three
 * stars and saves a better result. Once the background has faded in, it counts the score up and
 * then reveals stars and fireworks at half-second steps. The tweens and timed waits use unscaled
 * time because game speed is zero on these screens.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIGameFlow : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later copy destroys its own GameObject, so the first instance loaded stays.
    /// </summary>
    public static UIGameFlow instance;

    public GameObject gameFlowPanel;
    public GameObject background;
    public GameObject levelPanel;
    public GameObject winPanel;
    public GameObject losePanel;
    public GameObject newCommandPanel;
    public GameObject overlay;
    public Text levelNum;
    public Text levelDesc;
    public GameObject[] stars;
    public Text scoreText;
    public Text fullScoreText;
    public GameObject[] fireworks;

    private int score;
    private int fullScore;
    private int totalStar;
    /// <summary>
    /// Value shown during the count-up; it is zeroed only in Start, and CountingNumber leaves it
    /// one past the target.
    /// </summary>
    private int tempScore;
    private Image bgImg;

    /// <summary>
    /// When true, FinishIntro opens the new-command panel and holds normal speed back until the
    /// panel is closed.
    /// </summary>
    public bool HasNewCommand { get; set; }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    void Start()
    {
        // Cached because both FinishIntro and FadeInBG fade this Image's alpha.
        bgImg = background.GetComponent<Image>();

        //disable all stars and fireworks
        foreach (GameObject star in stars)
        {
            star.SetActive(false);
        }

        foreach (GameObject fw in fireworks)
        {
            fw.SetActive(false);
        }
        tempScore = 0;
    }

    public void StartLevel(int num)
    {
        // Freezes play for the intro; FinishIntro calls SetNormalSpeed to restore it on both
        // paths.
        TimeController.instance.SetSpeed(0f);
        levelNum.text = "Day " + num.ToString();
        // GetDescription gives an empty string for any number outside 1 to 7.
        levelDesc.text = GetDescription(num);
        background.SetActive(true);
        levelPanel.SetActive(true);
        // Zero-length fades snap the texts to transparent so the following half-second fades
        // always start from invisible. The intro's fades run on unscaled time, as speed is zero.
        levelNum.DOFade(0f, 0f).SetUpdate(true);
        levelDesc.DOFade(0f, 0f).SetUpdate(true);
        levelNum.DOFade(1f, 0.5f).SetUpdate(true);
        levelDesc.DOFade(1f, 0.5f).SetUpdate(true);
        StartCoroutine(FinishIntro());
    }

    private IEnumerator FinishIntro()
    {
        // Timeline: the texts stay visible for two seconds, the background fades from second 2 to
        // 3, and the texts fade from second 2.5 to 3.5.
        yield return new WaitForSecondsRealtime(2f);
        bgImg.DOFade(0f, 1f).SetUpdate(true);
        yield return new WaitForSecondsRealtime(0.5f);
        levelNum.DOFade(0f, 1f).SetUpdate(true);
        levelDesc.DOFade(0f, 1f).SetUpdate(true);

        if (HasNewCommand)
        {
            yield return new WaitForSecondsRealtime(1f);
            ShowNewCommand();
            // Checked every frame; HideNewCommand deactivates the panel, which releases this wait.
            yield return new WaitUntil(() => !newCommandPanel.activeSelf);
            DisableStartUI();
            TimeController.instance.SetNormalSpeed();
        }
        else
        {
            // The panel goes only once the texts' one-second fade-out has played.
            yield return new WaitForSecondsRealtime(1f);
            DisableStartUI();
            TimeController.instance.SetNormalSpeed();
        }
    }

    private void DisableStartUI()
    {
        background.SetActive(false);
        levelPanel.SetActive(false);
    }

    /// <summary>
    /// Runs on unscaled time: a win, a loss or the pause menu has set game speed to zero.
    /// </summary>
    public void FadeInBG()
    {
        background.SetActive(true);
        bgImg.DOFade(1f, 0.25f).SetUpdate(true);
    }

    /// <summary>
    /// The callback runs once the quarter-second fade is done, so Win and Lose open their panels
    /// only after the background covers the screen.
    /// </summary>
    public void FadeInBG(TweenCallback action)
    {
        background.SetActive(true);
        bgImg.DOFade(1f, 0.25f).SetUpdate(true).OnComplete(action);
    }

    public void ShowNewCommand()
    {
        overlay.SetActive(true);
        AudioManager.instance.Play(AudioType.Pop2);
        newCommandPanel.SetActive(true);
    }

    public void HideNewCommand()
    {
        overlay.SetActive(false);
        AudioManager.instance.Play(AudioType.Click);
        newCommandPanel.SetActive(false);
    }

    public void Win()
    {
        FadeInBG(DisplayWinPanel);

        // The patient's star total is the score compared against the level's full score.
        score = Patient.instance.Star;
        fullScore = CurrentLevelController.FullScore;

        // Shows the start of the count-up, which is 0 on the first win.
        scoreText.text = tempScore.ToString();
        fullScoreText.text = "/ " + fullScore.ToString();

        // This runs at once, while DisplayWinPanel waits for the fade, so totalStar is set before
        // the save check and before CountingNumber reads it.
        SetNumberOfStars();
        

        // The best result is kept, so replaying with fewer stars never lowers the saved count.
        if (totalStar > PlayerPrefsController.GetLvlStar(CurrentLevelController.currentLvl))
        {
            PlayerPrefsController.SetLvlStar(CurrentLevelController.currentLvl, totalStar);
        }
    }
    private void DisplayWinPanel()
    {
        winPanel.SetActive(true);
        StartCoroutine(CountingNumber(score));
        fireworks[0].SetActive(true);
    }

    public void Lose()
    {
        FadeInBG(DisplayLosePanel);
    }
    private void DisplayLosePanel()
    {
        losePanel.SetActive(true);
    }

    private IEnumerator CountingNumber(int target)
    {
        // The target is included: a score of 5 shows 0 through 5 in six steps of 0.02 seconds.
        while(tempScore <= target)
        {
            scoreText.text = tempScore.ToString();
            tempScore += 1;
            yield return new WaitForSecondsRealtime(0.02f);
        }

        // The first star always appears; Star2 and Star3 follow half a second apart only while
        // totalStar allows them.
        StartCoroutine(Firework2());
        stars[0].SetActive(true);
        if(totalStar > 1)
        {
            StartCoroutine(Star2());
        }
    }

    private IEnumerator Firework2()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        fireworks[1].SetActive(true);
    }

    private IEnumerator Star2()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        stars[1].SetActive(true);
        if (totalStar > 2)
        {
            StartCoroutine(Star3());
        }
    }

    private IEnumerator Star3()
    {
        yield return new WaitForSecondsRealtime(0.5f);
        stars[2].SetActive(true);
    }

    private void SetNumberOfStars()
    {
        // Both tests are strict: 27 of 30 is exactly 0.9 and gets 2 stars, 28 of 30 gets 3, and 18
        // of 30 gets 1. With fullScore 0, a positive score divides to infinity and gets 3 stars,
        // while 0/0 is NaN, fails both tests and gets 1.
        if ((float)score / fullScore > 0.9f)
        {
            totalStar = 3;
        }
        else if ((float)score / fullScore > 0.6f)
        {
            totalStar = 2;
        }
        else
        {
            totalStar = 1;
        }
    }

    /// <summary>
    /// The titles match the level-select labels without their line breaks.
    /// </summary>
    private string GetDescription(int num)
    {
        switch (num)
        {
            case 1:
                return "Beginning Day";
            case 2:
                return "Cardiac Arrest";
            case 3:
                return "Unstable Bradycardia";
            case 4:
                return "Stable Tachycardia";
            case 5:
                return "Unstable Tachycardia";
            case 6:
                return "Megacode 1";
            case 7:
                return "Megacode 2";
            default:
                return string.Empty;
        }
    }
}
