/*
 * Runs the in-game command menu, which has three category toggles: procedure, breathing and
 * medication. Index i ties toggleButtons[i], contents[i] and contentsRect[i] together. Start
 * builds one UICommandItem per database command under its category's content and keys it by
 * CallbackName in two dictionaries. Other methods use that key to hide, enable or rename items.
 * Opening a category slows time, and closing the last toggle calls Hide, which picks the speed
 * from character movement. Each category also has a notification badge that is cleared when its
 * toggle is used.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UICommands : MonoBehaviour
{
    public static UICommands instance;

    public GameObject panelInGame;
    public GameObject scrollViews;
    public ToggleGroup toggleGroup;
    public Toggle[] toggleButtons;
    public GameObject[] contents;
    public Image panelBackground;

    /// <summary>
    /// Start fills one slot per contents entry, so contents may hold at most three panels.
    /// </summary>
    private RectTransform[] contentsRect = new RectTransform[3];
    private UICommandItem UICommandItemContainer;

    /// <summary>
    /// Both dictionaries are keyed by CallbackName. Dictionary.Add throws on a duplicate key, so
    /// each callback name must be unique across all three categories.
    /// </summary>
    private Dictionary<string, GameObject> UICommandList = new Dictionary<string, GameObject>();
    private Dictionary<string, Button> UICommandButtonList = new Dictionary<string, Button>();
    public bool IsShowing { get; set; }

    private GameObject procedureNoti, airwayNoti, medNoti;

    /// <summary>
    /// World position of the first content panel at Start; any category panel that is shown is
    /// moved back to this spot.
    /// </summary>
    private Vector3 orignalPosition;

    private RectTransform canvas;
    private CanvasGroup canvasGr;
    private GameObject go;
    private Button tmpBtn;
    private Text currentName;
    private Text descText;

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

    void Start()
    {
        // GetComponentInParent checks panelInGame itself first, so this is its own RectTransform
        // when it has one. Its rect height sets how far hidden panels are pushed.
        canvas = panelInGame.GetComponentInParent<RectTransform>();

        for (int i = 0; i < contents.Length; i++)
        {
            contentsRect[i] = contents[i].GetComponent<RectTransform>();
        }

        orignalPosition = contents[0].transform.position;

        canvasGr = GetComponent<CanvasGroup>();

        // Each toggle needs a child named Noti. Toggle order must match SetupCommandList: 0
        // procedure, 1 airway, 2 medication.
        procedureNoti = toggleButtons[0].gameObject.transform.Find("Noti").gameObject;
        procedureNoti.SetActive(false);
        airwayNoti = toggleButtons[1].gameObject.transform.Find("Noti").gameObject;
        airwayNoti.SetActive(false);
        medNoti = toggleButtons[2].gameObject.transform.Find("Noti").gameObject;
        medNoti.SetActive(false);

        // Runs before the items are built. Since no toggle is on yet, every panel starts moved
        // out.
        Hide();

        // The prefab must be loaded before SetupCommandList instantiates it for each command.
        UICommandItemContainer = Resources.Load<UICommandItem>("UI/UICommandItem");

        SetupCommandList();
    }

    /// <summary>
    /// Turns all toggles off, so RefreshPanel moves every panel out. Time stays slow while any
    /// character is still moving, otherwise it returns to normal.
    /// </summary>
    public void Hide()
    {
        panelBackground.raycastTarget = false;
        toggleGroup.SetAllTogglesOff();
        IsShowing = false;

        RefreshPanel();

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
    /// Only alpha and interactable change; panel positions and toggle states are left as they are.
    /// </summary>
    public void ShowPanel()
    {
        canvasGr.alpha = 1.0f;
        canvasGr.interactable = true;
    }

    public void HidePanel()
    {
        canvasGr.alpha = 0.0f;
        canvasGr.interactable = false;
    }

    /// <summary>
    /// Handler for a category toggle change. Time is slowed on every call, even one that ends in
    /// closing the menu. Hide then sets the speed again.
    /// </summary>
    public void CategorySelected(Toggle toggle)
    {
        TimeController.instance.SetSlowSpeed();
        panelBackground.raycastTarget = true;
        IsShowing = true;

        // Panels are repositioned only when a toggle turns on. A toggle turning off is handled by
        // the closing check below.
        if (toggle.isOn)
        {
            RefreshPanel();
        }

        // Badges are matched by the toggle object's name, so renaming a toggle in the scene stops
        // its badge from clearing.
        if (toggle.name == "ToggleProcedure" && procedureNoti.activeSelf)
        {
            procedureNoti.SetActive(false);
        }

        if (toggle.name == "ToggleBreathing" && airwayNoti.activeSelf)
        {
            airwayNoti.SetActive(false);
        }

        if (toggle.name == "ToggleMedication" && medNoti.activeSelf)
        {
            medNoti.SetActive(false);
        }

        //if close the panel
        if (!toggleGroup.AnyTogglesOn())
        {
            AudioManager.instance.Play(AudioType.Back);
            Hide();
        }
    }

    /// <summary>
    /// The panel of the toggle that is on goes to orignalPosition and the others move out. A click
    /// plays once for each toggle that is on.
    /// </summary>
    void RefreshPanel()
    {
        for (int i = 0; i < toggleButtons.Length; i++)
        {
            HideItems(contentsRect[i], !toggleButtons[i].isOn);

            if (toggleButtons[i].isOn)
            {
                AudioManager.instance.Play(AudioType.Click);
            }
        }
    }

    /// <summary>
    /// Moving out sets the world position to (0, minus canvas height, 0), so a height of 1080 gives
    /// (0, -1080, 0), below the view.
    /// </summary>
    void HideItems(RectTransform rt, bool moveOut)
    {
        if (moveOut)
        {
            rt.transform.position = new Vector3(0, -canvas.rect.height, 0);
        }
        else
        {
            rt.transform.position = orignalPosition;
        }
    }

    void SetupCommandList()
    {
        List<Command> procedureCommands = CommandsDatabase.instance.GetCommandList(Command.CommandTypes.Procedure);
        List<Command> breathingCommands = CommandsDatabase.instance.GetCommandList(Command.CommandTypes.Breathing);
        List<Command> medicationCommands = CommandsDatabase.instance.GetCommandList(Command.CommandTypes.Medication);

        SetupCommandListForType(0, procedureCommands);
        SetupCommandListForType(1, breathingCommands);
        SetupCommandListForType(2, medicationCommands);
    }

    void SetupCommandListForType(int i, List<Command> commandList)
    {
        foreach (Command command in commandList)
        {
            UICommandItem tempCommandItem = Instantiate(UICommandItemContainer);
            tempCommandItem.SetItem(command);

            UICommandList.Add(command.CallbackName, tempCommandItem.transform.gameObject);
            UICommandButtonList.Add(command.CallbackName, tempCommandItem.transform.gameObject.GetComponent<Button>());

            // Passing false keeps the prefab's local layout values instead of its world position.
            tempCommandItem.transform.SetParent(contents[i].transform, false);
            // CallbackName doubles as a type name here. It must name a Component class that
            // Type.GetType can find.
            tempCommandItem.gameObject.AddComponent(System.Type.GetType(command.CallbackName));
        }
    }

    /// <summary>
    /// Badges are set by outside callers. They are cleared here, by HideAllNoti, or when their
    /// category toggle is used.
    /// </summary>
    public void ShowProcedureNoti(bool show)
    {
        if (show)
        {
            procedureNoti.SetActive(true);
        }
        else
        {
            procedureNoti.SetActive(false);
        }
    }

    public void ShowAirwayNoti(bool show)
    {
        if (show)
        {
            airwayNoti.SetActive(true);
        }
        else
        {
            airwayNoti.SetActive(false);
        }
    }

    public void ShowMedNoti(bool show)
    {
        if (show)
        {
            medNoti.SetActive(true);
        }
        else
        {
            medNoti.SetActive(false);
        }
    }

    public void HideAllNoti()
    {
        ShowProcedureNoti(false);
        ShowAirwayNoti(false);
        ShowMedNoti(false);
    }

    /// <summary>
    /// The dictionary indexer throws for a name that SetupCommandList never added. The null check
    /// only catches an item whose object has been destroyed.
    /// </summary>
    public void HideUICommandItem(string commandName)
    {
        go = UICommandList[commandName];
        if (go != null)
        {
            UICommandList[commandName].SetActive(false);
        }
    }

    public void ShowUICommandItem(string commandName)
    {
        go = UICommandList[commandName];
        if (go != null)
        {
            UICommandList[commandName].SetActive(true);
        }
    }

    /// <summary>
    /// Disabling swaps the Info text for the reason only while the button is still interactable, so
    /// a repeated disable keeps the first reason. Enabling restores the database description. Info
    /// is looked up under the button's first child before the null check.
    /// </summary>
    public void SetButtonInteractable(string commandName, bool interactable, string reason)
    {
        tmpBtn = UICommandButtonList[commandName];
        descText = tmpBtn.gameObject.transform.GetChild(0).Find("Info").GetComponent<Text>();

        if (tmpBtn != null)
        {
            if (interactable)
            {
                descText.text = CommandsDatabase.instance.GetCommand(commandName).CommandDesc;
            }
            else if (tmpBtn.interactable)
            {
                descText.text = reason;
            }

            tmpBtn.interactable = interactable;
        }
    }

    /// <summary>
    /// Changes the Name text under the item's first child. RevertCommandName restores the database
    /// name for certain commands.
    /// </summary>
    public void ChangeCommandName(string commandName, string newName)
    {
        go = UICommandList[commandName];
        currentName = go.transform.GetChild(0).Find("Name").GetComponent<Text>();
        if (currentName != null)
        {
            currentName.text = newName;
        }
    }

    /// <summary>
    /// Only the six listed callback names are restored, each with the same lookup; any other name
    /// is ignored.
    /// </summary>
    public void RevertCommandName(string commandName)
    {
        switch (commandName)
        {
            case "Pacing":
                go = UICommandList[commandName];
                currentName = go.transform.GetChild(0).Find("Name").GetComponent<Text>();
                if (currentName != null)
                {
                    currentName.text = CommandsDatabase.instance.GetCommand(commandName).CommandName;
                }
                break;
            case "SwitchCom":
                go = UICommandList[commandName];
                currentName = go.transform.GetChild(0).Find("Name").GetComponent<Text>();
                if (currentName != null)
                {
                    currentName.text = CommandsDatabase.instance.GetCommand(commandName).CommandName;
                }
                break;
            case "AmioInf":
                go = UICommandList[commandName];
                currentName = go.transform.GetChild(0).Find("Name").GetComponent<Text>();
                if (currentName != null)
                {
                    currentName.text = CommandsDatabase.instance.GetCommand(commandName).CommandName;
                }
                break;
            case "Atropine":
                go = UICommandList[commandName];
                currentName = go.transform.GetChild(0).Find("Name").GetComponent<Text>();
                if (currentName != null)
                {
                    currentName.text = CommandsDatabase.instance.GetCommand(commandName).CommandName;
                }
                break;
            case "DopaInf":
                go = UICommandList[commandName];
                currentName = go.transform.GetChild(0).Find("Name").GetComponent<Text>();
                if (currentName != null)
                {
                    currentName.text = CommandsDatabase.instance.GetCommand(commandName).CommandName;
                }
                break;
            case "EpiInf":
                go = UICommandList[commandName];
                currentName = go.transform.GetChild(0).Find("Name").GetComponent<Text>();
                if (currentName != null)
                {
                    currentName.text = CommandsDatabase.instance.GetCommand(commandName).CommandName;
                }
                break;
        }
    }
}
