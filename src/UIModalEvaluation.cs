/*
 * Shows a modal with the current diagnosis taken from CurrentLevelController.currentDx, and waits
 * if a dialogue is open until it closes. Showing hides the command and log UI, disables character
 * animators, pauses the CPR clip, starts the EKG animation and can stop time. Hide undoes each of
 * these and resumes slow or normal speed, depending on whether anyone is moving. IsShowing tracks
 * whether the modal is open.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIModalEvaluation : MonoBehaviour
{
    public static UIModalEvaluation instance;
    public GameObject modal;
    public Image modalBackground;
    public Text diagnosis;
    public Text description;
    public TextMeshProUGUI TxIcons;
    public Animator ekgAnim;
    public bool IsShowing { get; set; }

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

    public void Hide()
    {
        modalBackground.enabled = false;
        // Moves the EKG parameter off the ekgID value that PerformShowing set.
        ekgAnim.SetInteger("EKGType", -1);
        modal.SetActive(false);
        IsShowing = false;
        CharacterAnimationController.instance.EnableAllAnimator();
        AudioManager.instance.ResumeCPRClip();
        // The speed restored here is not simply the one before Show: it is slow while any
        // character moves and normal otherwise.
        if (CharacterMovement.instance.IsAnyoneMoving())
        {
            TimeController.instance.SetSlowSpeed();
        }
        else
        {
            TimeController.instance.SetNormalSpeed();
        }
    }

    /// <summary>
    /// timeStop defaults to true; passing false leaves game speed as it is while the modal shows.
    /// </summary>
    public void Show(bool timeStop = true)
    {
        // Physician mode hides the diagnosis name and icon text but still shows the description.
        if (OptionsController.currentGameMode == GameMode.physician)
        {
            diagnosis.text = "N/A in Physician mode";
            TxIcons.text = "N/A in Physician mode";
            description.text = CurrentLevelController.currentDx.desc;
        }
            else
        {
            diagnosis.text = CurrentLevelController.currentDx.fullName;
            TxIcons.text = CurrentLevelController.currentDx.iconsScript;
            description.text = CurrentLevelController.currentDx.desc;
        }

        // The texts are filled in at once even when the display waits for the dialogue.
        if (DialogueSystem.instance.IsShowing)
        {
            StartCoroutine(ModalShowCoroutine(timeStop));
        }
        else
        {
            PerformShowing(timeStop);
        }
    }

    private System.Collections.IEnumerator ModalShowCoroutine(bool timeStop)
    {
        // Checks once per frame and shows the modal on the first frame the dialogue is gone.
        while (DialogueSystem.instance.IsShowing)
        {
            yield return null;
        }

        PerformShowing(timeStop);
    }

    private void PerformShowing(bool timeStop)
    {
        // The command and log panels are hidden, not restored, by Hide.
        UICommands.instance.Hide();
        LogController.instance.Hide();
        //disable all character animator
        CharacterAnimationController.instance.DisableAllAnimator();

        AudioManager.instance.PauseCPRClip();
        modalBackground.enabled = true;
        modal.SetActive(true);

        //start ekg anim here
        ekgAnim.SetInteger("EKGType", CurrentLevelController.currentDx.ekgID);

        IsShowing = true;
        AudioManager.instance.Play(AudioType.Pop2);
        // Speed zero freezes play until Hide sets a speed again.
        if (timeStop)
        {
            TimeController.instance.SetSpeed(0f);
        }
    }

    public void PlaySound()
    {
        AudioManager.instance.Play(AudioType.Click);
    }
}
