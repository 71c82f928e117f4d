/*
 * Drives the per-role progress and energy bars shown above the team characters. Start wraps each
 * role's panel in a CharacterUI, and the public calls look that wrapper up by role. Timed commands
 * show the panel, load the command icon and run a coroutine that fills the bar, then hide and
 * reset it. The compressor and helper bars instead take energy values and colours pushed in from
 * outside.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CharacterUIController : MonoBehaviour {

    /// <summary>
    /// Caches the child UI pieces of one role's panel; the panel's parent is the canvas that gets
    /// shown and hidden.
    /// </summary>
    public class CharacterUI
    {
        public GameObject go;
        public GameObject canvas;
        public Image progress;
        public Image commandIcon;
        public Text percentage;

        public CharacterUI(GameObject _go, string UItype)
        {
            go = _go;
            canvas = go.transform.parent.gameObject;
            progress = go.transform.Find("Progress").GetComponent<Image>();
            // Only "progress" panels get an icon and percentage text; on "energy" panels these
            // stay null, and UpdateFill writes to the percentage text.
            if (UItype == "progress") {
                commandIcon = go.transform.Find("Mask").Find("Image").GetComponent<Image>();
                percentage = go.transform.Find("Percentage").GetComponent<Text>();
            }
        }
    }

    public static CharacterUIController instance;
    public GameObject leaderPanel, medPanel, airwayPanel, compressorPanel, helperPanel;
    Dictionary<NPCRole, CharacterUI> charList = new Dictionary<NPCRole, CharacterUI>();
    Color green = new Color32(117, 254, 49, 255);
    Color yellow = new Color32(229, 224, 52, 255);
    Color red = new Color32(201, 55, 22, 255);

    void Awake()
    {
        // Keeps a single instance: a later copy destroys its own GameObject, so instance keeps
        // pointing to the first.
        if(instance != null && instance != this) 
        {
            Destroy(gameObject);
        } else {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()     
    {
        charList.Add(NPCRole.Leader, new CharacterUI(leaderPanel, "progress"));
        charList.Add(NPCRole.Med, new CharacterUI(medPanel, "progress"));
        charList.Add(NPCRole.Airway, new CharacterUI(airwayPanel, "progress"));
        charList.Add(NPCRole.Compressor, new CharacterUI(compressorPanel, "energy"));
        charList.Add(NPCRole.Helper, new CharacterUI(helperPanel, "energy"));
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Each fixed step adds 1/(time*50), so at the default 50 fixed steps per second the bar fills
    /// in about time seconds of scaled time; e.g. time 4 adds 0.005 per step, which takes 200
    /// steps. Once the bar is full, the coroutine hides the canvas and resets the bar and text for
    /// the next command.
    /// </summary>
    IEnumerator UpdateFill(CharacterUI selectedChar, float time) {
        while (selectedChar.progress.fillAmount < 1) {
            selectedChar.progress.fillAmount += 1f / (time * 50);
            int percent = Mathf.FloorToInt(selectedChar.progress.fillAmount * 100);
            selectedChar.percentage.text = percent.ToString() + "%";
            yield return new WaitForFixedUpdate();
        }
        selectedChar.canvas.SetActive(false);
        selectedChar.progress.fillAmount = 0;
        selectedChar.percentage.text = "0%";
    }

    void GeneralFillTask(CharacterUI selectedChar, string commandName) {
        Command thisCommand = CommandsDatabase.instance.GetCommand(commandName);
        // CommandTime is an int, so durations from the database are whole seconds.
        int time = thisCommand.CommandTime;
        selectedChar.commandIcon.sprite = Resources.Load<Sprite>("UI/Commands/" + thisCommand.CommandSlug);
        selectedChar.canvas.SetActive(true);
        // Calling this for a role whose bar is still filling starts a second coroutine, and both
        // then add to the same bar.
        StartCoroutine(this.UpdateFill(selectedChar, time));
    }

    public void Airway(string commandName) {
        CharacterUI selectedChar = charList[NPCRole.Airway];
        GeneralFillTask(selectedChar, commandName);
    }

    /// <summary>
    /// Unlike the other tasks, the duration is passed in and the icon follows the patient's
    /// respiration mode; in any other mode the previous icon stays.
    /// </summary>
    public void RemoveAdvAirway(float time) {
        CharacterUI selectedChar = charList[NPCRole.Airway];
        if (Patient.instance.RespirationMode == Respiration.LMA) {
            selectedChar.commandIcon.sprite = Resources.Load<Sprite>("UI/Commands/LMA");
        } else if (Patient.instance.RespirationMode == Respiration.ETT) {
            selectedChar.commandIcon.sprite = Resources.Load<Sprite>("UI/Commands/ETT");
        }
        selectedChar.canvas.SetActive(true);
        StartCoroutine(this.UpdateFill(selectedChar, time));
    }

    public void Leader(string commandName) {
        CharacterUI selectedChar = charList[NPCRole.Leader];
        GeneralFillTask(selectedChar, commandName);
    }

    public void Med(string commandName) {
        CharacterUI selectedChar = charList[NPCRole.Med];
        GeneralFillTask(selectedChar, commandName);
    }

    public void HideEnergy() {
        charList[NPCRole.Compressor].canvas.SetActive(false);
        charList[NPCRole.Helper].canvas.SetActive(false);
    }

    public void UpdateEnergy(NPCRole role, float energy) {
        // The energy canvas is revealed only once CPR has started; energy goes straight into
        // fillAmount, which Image clamps to 0..1.
        if (ArrestController.instance.IsStartedCPR && !charList[role].canvas.activeSelf) {
            charList[role].canvas.SetActive(true);
        }
        if (role == NPCRole.Compressor) {
            charList[NPCRole.Compressor].progress.fillAmount = energy;
        }
        else if (role == NPCRole.Helper) {
            charList[NPCRole.Helper].progress.fillAmount = energy;
        }
    }

    public void UpdateEnergyColor(NPCRole role, string color) {
        // Unknown colour names reach the default case and leave the colour unchanged.
        switch (color)
        {
            case "red":
                charList[role].progress.color = red;
            break;
            case "yellow":
                charList[role].progress.color = yellow;
            break;
            case "green":
                charList[role].progress.color = green;
            break;
            default:
            break;
        }
    }
}
