/*
 * Keeps the HUD status up to date. Each frame, the time label asks TimeController for its "arrest"
 * or "normal" text, depending on whether the level is in the arrest algorithm. The other methods
 * are called from elsewhere to refresh the health, star and full-score texts, to play the star
 * animation and to recolor the health text.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStatus : MonoBehaviour
{
    public static UIStatus instance;
    public Slider progressSlider;
    public Text time;
    public Text health;
    public Text star;
    public Text fullScore;
    public Animator starFlyAnim;

    /// <summary>
    /// Preset health colors chosen by name in SetHealthColor.
    /// </summary>
    private Color32 white = new Color32(255, 255, 255, 255);
    private Color32 yellow = new Color32(223, 218, 66, 255);
    private Color32 red = new Color32(255, 94, 94, 255);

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

    void Update()
    {
        // Polled every frame, so the time format switches as soon as the level enters or leaves
        // the arrest algorithm.
        if (CurrentLevelController.instance.IsInArrestAlgorithm())
        {
            time.text = TimeController.instance.GetTimeText("arrest");
        }
        else
        {
            time.text = TimeController.instance.GetTimeText("normal");
        }
    }

    public void SetHealthText()
    {
        health.text = Patient.instance.GetHealthText();
    }

    public void SetStarText()
    {
        star.text = Patient.instance.Star.ToString();
    }

    public void PlaySound()
    {
        AudioManager.instance.Play(AudioType.Click);
    }

    public void SetFullScore(int scores)
    {
        // A score of 30 shows as " / 30" beside the star text.
        fullScore.text = " / " + scores.ToString();
    }

    public void FlyStar(string dir)
    {
        // Any value other than "up", null included, plays the downward animation.
        if (dir == "up")
        {
            starFlyAnim.SetTrigger("fly");
        }
        else
        {
            starFlyAnim.SetTrigger("flyDown");
        }
    }

    public void SetHealthColor(string color)
    {
        // The match is case-sensitive, and unknown names leave the current color unchanged.
        switch (color)
        {
            case "white":
                health.color = white;
                break;
            case "yellow":
                health.color = yellow;
                break;
            case "red":
                health.color = red;
                break;
            default:
                break;
        }
    }

}
