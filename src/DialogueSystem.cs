/*
 * Shows a multi-line dialogue for an NPC and freezes the scene while it is open. AddNewDialogue
 * copies the lines and looks up the NPC by role. CreateDialogue then fills the panel, hides other
 * UI and sets the time scale to 0. Each ContinueDialogue call advances one line; after the last
 * line it closes the panel and restores the animators, the CPR audio and the time scale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DialogueSystem : MonoBehaviour
{
    public static DialogueSystem instance;
    public GameObject dialoguePanel;
    public Button dialogueBackground;
    public Image avatar;
    [HideInInspector]
    public List<string> dialogueLines = new List<string>();
    private NPC thisNPC;
    private Text dialogueText, nameText, roleText;
    private GameObject dialogueObject;
    private int dialogueIndex;
    public bool IsShowing {get; set;}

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
        dialogueText = dialoguePanel.transform.Find("TextContent").GetComponent<Text>();
        roleText = dialoguePanel.transform.Find("Role").GetComponent<Text>();
        nameText = dialoguePanel.transform.Find("Name").GetComponent<Text>();
        // The panel's parent is the object that is shown and hidden, and it starts hidden.
        dialogueObject = dialoguePanel.transform.parent.gameObject;
        dialogueObject.SetActive(false);
    }

    public void AddNewDialogue(string[] lines, NPCRole role)
    {
        dialogueIndex = 0;
        // lines needs at least one entry, because CreateDialogue reads index 0 straight away.
        dialogueLines = new List<string>(lines.Length);
        dialogueLines.AddRange(lines);
        thisNPC = NPCDatabase.instance.GetNPC(role);
        CreateDialogue();
    }

    public void CreateDialogue()
    {
        dialogueText.text = dialogueLines[dialogueIndex];
        roleText.text = thisNPC.job + ", Role: " + thisNPC.roleText;
        nameText.text = thisNPC.name;
        avatar.sprite = Resources.Load<Sprite>("Characters/" + thisNPC.slug);
        UICommands.instance.Hide();
        LogController.instance.Hide();
        dialogueObject.SetActive(true);
        IsShowing = true;
        AudioManager.instance.Play(AudioType.Pop);
        CharacterAnimationController.instance.DisableAllAnimator();
        // Freezing here sets the scale directly instead of going through PauseMenu, so PauseMenu's
        // saved scale is not touched.
        TimeController.instance.SetSpeed(0);
        AudioManager.instance.PauseCPRClip();
    }

    public void ContinueDialogue()
    {
        AudioManager.instance.Play(AudioType.Pop);
        if (dialogueIndex < dialogueLines.Count - 1)
        {
            dialogueIndex++;
            dialogueText.text = dialogueLines[dialogueIndex];
        } else {
            dialogueObject.SetActive(false);
            IsShowing = false;
            CharacterAnimationController.instance.EnableAllAnimator();
            AudioManager.instance.ResumeCPRClip();
            // The restored speed depends on movement: the slow scale while any character moves,
            // otherwise the cycle scale, and not whatever scale was active before the dialogue
            // opened.
            if (CharacterMovement.instance.IsAnyoneMoving()) {
                TimeController.instance.SetSlowSpeed();
            } else {
                TimeController.instance.SetNormalSpeed();
            }
            
        }
    }
}
