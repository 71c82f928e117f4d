/*
 * Holds the patient's state as a single scene instance: health, stars, airway mode, IV and
 * infusion flags, plus the Animator and mouth prop that display it. ChangeHealth and ChangeStar
 * apply changes and push them to UIStatus. The level scripts read the airway and IV helpers when
 * judging cycles. Start caches the Animator and the InMouth child, so it must run before
 * OpenMouth, Sit and the other animation calls.
 */
using UnityEngine;
using System.Collections;

public class Patient : MonoBehaviour
{
    public static Patient instance;

    private Animator anim;
    /// <summary>
    /// The child named InMouth; Start throws if it is absent, since it reads .gameObject from the
    /// Find result.
    /// </summary>
    private GameObject inMouth;

    public float Health { get; set; }
    public int Star { get; set; }
    public Respiration RespirationMode { get; set; }
    public Respiration PastRespirationMode { get; set; }
    public bool IsIVOpened { get; set; }

    public bool IsOnAmioInf { get; set; }
    public bool IsOnDopaInf { get; set; }
    public bool IsOnEpiInf { get; set; }
    public bool IsOnPacing { get; set; }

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

    // Use this for initialization
    void Start()
    {
        RespirationMode = Respiration.None;
        PastRespirationMode = Respiration.None;

        anim = GetComponent<Animator>();

        inMouth = transform.Find("InMouth").gameObject;
        inMouth.SetActive(false);
    }

    float newValue;
    /// <summary>
    /// Adds a signed change to health. At 0 or below, health is clamped to 0 and the level is lost.
    /// Each call that leaves it at 0 or below calls Lose again.
    /// </summary>
    public void ChangeHealth(float value, string commandName)
    {
        Health += value;

        if (Health <= 0)
        {
            Health = 0;
            CurrentLevelController.instance.Lose();
        }

        HandleHealthColor();
        PopupTextController.instance.CreatePopupText(value, commandName);
        UIStatus.instance.SetHealthText();
    }

    public string GetHealthText()
    {
        return Mathf.FloorToInt(Health).ToString();
    }

    public void ChangeStar(int num)
    {
        if (num > 0)
        {
            UIStatus.instance.FlyStar("up");
        }
        else
        {
            UIStatus.instance.FlyStar("down");
        }

        // The star fly animation starts at once, while the count changes after a 1 s delay.
        StartCoroutine(DoChangeStar(num));
    }

    IEnumerator DoChangeStar(int num)
    {
        // A realtime wait, so the update still lands while Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1);
        AudioManager.instance.Play(AudioType.Pop);
        Star += num;
        // Capped at FullScore; e.g. with FullScore 3, Star 3 and num 1, Star stays 3.
        if (Star > CurrentLevelController.FullScore)
        {
            Star = CurrentLevelController.FullScore;
        }
        UIStatus.instance.SetStarText();
    }

    /// <summary>
    /// Applies only in physician mode, and does nothing in other modes. num is passed on unchanged,
    /// so a caller must give a negative value to lower stars.
    /// </summary>
    public void DecreaseStar(int num)
    {
        if (OptionsController.currentGameMode == GameMode.physician)
        {
            ChangeStar(num);
        }
    }

    bool IsOnInfusion()
    {
        return IsOnDopaInf || IsOnAmioInf || IsOnEpiInf;
    }

    public void OffAllInf()
    {
        IsOnAmioInf = false;
        IsOnEpiInf = false;
        IsOnDopaInf = false;

        CommandsController.instance.RevertCommandName("AmioInf");
        CommandsController.instance.RevertCommandName("EpiInf");
        CommandsController.instance.RevertCommandName("DopaInf");
    }

    public void SetIVPoleInScene()
    {
        if (IsOnInfusion())
        {
            PropsController.instance.SetIVPole(true);
        }
        else
        {
            PropsController.instance.SetIVPole(false);
        }
    }

    void HandleHealthColor()
    {
        // 15 or less is red, above 15 and below 40 is yellow, and 40 or more is white; e.g. 40 is
        // white and 39.5 is yellow.
        if (Health <= 15)
        {
            UIStatus.instance.SetHealthColor("red");
        }
        else if (Health < 40)
        {
            UIStatus.instance.SetHealthColor("yellow");
        }
        else
        {
            UIStatus.instance.SetHealthColor("white");
        }
    }

    public void SetRespirationMode(Respiration mode)
    {
        // Saves the old mode before overwriting it; setting the same mode twice leaves both
        // properties equal.
        PastRespirationMode = RespirationMode;
        RespirationMode = mode;
    }

    public bool IsOnAdvAir()
    {
        return RespirationMode == Respiration.ETT || RespirationMode == Respiration.LMA;
    }

    public void OpenMouth(bool value)
    {
        anim.SetBool("IsOpened", value);
        inMouth.SetActive(value);
    }

    public void EnableAnim(bool value)
    {
        anim.enabled = value;
    }

    public void Sit(bool value)
    {
        // Standing up also clears CloseEye before IsSitting is turned off.
        if (!value)
        {
            anim.SetBool("CloseEye", false);
        }

        anim.SetBool("IsSitting", value);
        PropsController.instance.BedLift(value);
    }

    public void CloseEye(bool value)
    {
        anim.SetBool("CloseEye", value);
    }

    public void Vagal()
    {
        anim.SetTrigger("Vagal");
    }
}
