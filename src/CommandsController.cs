/*
 * Maps game-phase command groups to named UI buttons and forwards every show, hide, rename and
 * interactable change to UICommands.instance, so callers address commands by name only. One
 * instance is kept through the static field. Start hides every medication and tool button plus
 * StopCPR and SwitchCom, so each phase shows only its own set. Disabling a button always carries a
 * reason text picked by an integer code, while enabling passes an empty reason. The level number
 * from CurrentLevelController chooses which tool group appears.
 */
using System.Collections.Generic;
using UnityEngine;

public class CommandsController : MonoBehaviour
{
    /// <summary>
    /// Shared access point used by command classes such as Pacing and Vagal; assigned in Awake.
    /// </summary>
    public static CommandsController instance;

    /// <summary>
    /// Fallback reason returned by GetUnavailableReason for any code outside 0 to 7.
    /// </summary>
    string defaultUnavailText = "Temporary Unavailable";

    // Command categories group by game phase (machine states)
    List<string> arrestMedList = new List<string>{"Epi", "Amio"};
    List<string> BradyMedList = new List<string>{"Epi", "Amio", "Atropine", "DopaInf", "EpiInf"};
    /// <summary>
    /// Contains every entry of arrestMedList and BradyMedList, so HideAllMeds clears whichever set
    /// ShowMeds revealed.
    /// </summary>
    List<string> medicationsList = new List<string>{"Epi", "Amio", "Adeno", "BetaBlocker", "CalcliumBlock", "AmioInf", "Atropine", "DopaInf", "EpiInf"};
    List<string> arrestToolsList = new List<string>{"MaskBag", "Defib", "LMA", "ETT"};
    List<string> bradyToolsList = new List<string>{"MaskBag", "Defib", "Pacing", "LMA", "ETT"};
    /// <summary>
    /// Contains every entry of arrestToolsList and bradyToolsList, so HideAllACLSTools clears
    /// either tool set; O2can is only in airwaysList and is not hidden by it.
    /// </summary>
    List<string> ACLSToolsList = new List<string>{"MaskBag", "Defib", "CardioVerse", "Pacing", "LMA", "ETT"};
    List<string> airwaysList = new List<string>{"O2can", "MaskBag", "LMA", "ETT"};
    List<string> electricityList = new List<string>{"Defib", "CardioVerse", "Pacing"};
	/// <summary>
	/// Enabled as a group by EnableAVBlockBtnInteractable; no method here disables it as a group.
	/// </summary>
	List<string> AVNodalBlock = new List<string>{"Adeno", "BetaBlocker", "CalcliumBlock"};

    /// <summary>
    /// Level numbers checked by ShowAllACLSTools: levels 1 and 2 get arrestToolsList, level 3 gets
    /// bradyToolsList, and any other level gets the full ACLSToolsList.
    /// </summary>
    int[] arrestMedLvl = new int[]{1, 2};
    int[] bradyMedLvl = new int[]{3};
    public bool IsIVOpened
    {
        get;
        set;
    }

    void Awake()
    {
        // A second copy destroys its whole GameObject and leaves the first instance in place.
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
        // Any component's Awake has run by Start, so UICommands.instance can be assigned by now;
        // buttons start hidden until a phase shows them.
        HideAllMeds();
        HideAllACLSTools();
        HideCommand("StopCPR");
        HideCommand("SwitchCom");
    }

    public void HideCommand(string commandName)
    {
        UICommands.instance.HideUICommandItem(commandName);
    }

    public void ShowCommand(string commandName)
    {
        UICommands.instance.ShowUICommandItem(commandName);
    }

    public void ChangeCommandName(string commandName, string newName)
    {
        UICommands.instance.ChangeCommandName(commandName, newName);
    }

    public void SetButtonInteractable(string commandName, bool interactable)
    {
        // Disabling through this overload uses code 0, which gives the "until the next evaluation"
        // reason.
        SetButtonInteractable(commandName, interactable, 0);
    }

    public void SetButtonInteractable(string commandName, bool interactable, int code)
    {
        // Enabled buttons get an empty reason and only disabled ones look up text, so the code is
        // ignored when interactable is true; Vagal relies on this when it passes -1 with true.
        if (interactable)
        {
            UICommands.instance.SetButtonInteractable(commandName, interactable, string.Empty);
        }
        else
        {
            UICommands.instance.SetButtonInteractable(commandName, interactable, GetUnavailableReason(code));
        }
    }

    public void RevertCommandName(string commandName)
    {
        UICommands.instance.RevertCommandName(commandName);
    }

    public void HideAllMeds()
    {
        foreach(var commandItem in medicationsList)
        {
            UICommands.instance.HideUICommandItem(commandItem);
        }
    }

    public void HideAllACLSTools()
    {
        foreach(var commandItem in ACLSToolsList)
        {
            UICommands.instance.HideUICommandItem(commandItem);
        }
    }

    /*
    Name:Show Medication Commands
    Type:Function
    Description:Show the Medication Commands
    Paramters:type selects the medication set ("arrest", "brady" or all)
    */
    public void ShowMeds(string type)
    {
        // Null or any unmatched type falls to the default and shows all nine medications; for
        // example, ShowMeds("tachy") shows the full list.
        switch (type)
        {
            case "arrest":
                foreach(var commandItem in arrestMedList)
                {
                    UICommands.instance.ShowUICommandItem(commandItem);
                }
                break;
            case "brady":
                foreach(var commandItem in BradyMedList)
                {
                    UICommands.instance.ShowUICommandItem(commandItem);
                }
                break;
            default:
                foreach(var commandItem in medicationsList)
            {
                UICommands.instance.ShowUICommandItem(commandItem);
            }   
            break;
        }
        
    }
    
    /*
    Name:Show All ACLS Tools Commands
    Type:Function
    Description:Show the ACLS Tools Commands for the current level
    Paramters:None
    */
    public void ShowAllACLSTools()
    {
        // Array.IndexOf returns -1 when the level is absent. For example, currentLvl 3 misses
        // arrestMedLvl, matches bradyMedLvl, and shows the five brady tools, including Pacing.
        if (System.Array.IndexOf(arrestMedLvl, CurrentLevelController.currentLvl) >= 0)
        {
            foreach (var commandItem in arrestToolsList)
            {
                UICommands.instance.ShowUICommandItem(commandItem);
            }
        }
        else if (System.Array.IndexOf(bradyMedLvl, CurrentLevelController.currentLvl) >= 0)
        {
            foreach (var commandItem in bradyToolsList)
            {
                UICommands.instance.ShowUICommandItem(commandItem);
            }
        }
        else
        {
            foreach (var commandItem in ACLSToolsList)
            {
                UICommands.instance.ShowUICommandItem(commandItem);
            }
        }
    }

    /// <summary>
    /// Same result as DisableAllAirways(0).
    /// </summary>
    public void DisableAllAirways()
    {
        foreach(var commandItem in airwaysList)
        {
            UICommands.instance.SetButtonInteractable(commandItem, false, GetUnavailableReason(0));
        }
    }

    public void DisableAllAirways(int code)
    {
        foreach(var commandItem in airwaysList)
        {
            UICommands.instance.SetButtonInteractable(commandItem, false, GetUnavailableReason(code));
        }
    }

    public void SetAirwaysBtnInteractable(string commandName)
    {
        // Enables every airway first and then disables the chosen one with code 4 ("Command is
        // executing"). Reversing the order would let the loop re-enable it. Passing "O2can" leaves
        // MaskBag, LMA and ETT usable.
        foreach(var commandItem in airwaysList)
        {
            UICommands.instance.SetButtonInteractable(commandItem, true, string.Empty);
        }
        UICommands.instance.SetButtonInteractable(commandName, false, GetUnavailableReason(4));
    }

    public void DisableElecBtnInteractable()
    {
        // Defib, CardioVerse and Pacing are disabled together with code 0.
        foreach(var commandItem in electricityList)
        {
            UICommands.instance.SetButtonInteractable(commandItem, false, GetUnavailableReason(0));
        }
    }

    public void DisableElecBtnInteractable(int code)
    {
        foreach(var commandItem in electricityList)
        {
            UICommands.instance.SetButtonInteractable(commandItem, false, GetUnavailableReason(code));
        }
    }

    public void EnableElecBtnInteractable()
    {
        foreach(var commandItem in electricityList)
        {
            UICommands.instance.SetButtonInteractable(commandItem, true, string.Empty);
        }
    }

	public void EnableAVBlockBtnInteractable()
    {
        foreach(var commandItem in AVNodalBlock)
        {
            UICommands.instance.SetButtonInteractable(commandItem, true, string.Empty);
        }
    }
    /*
    Name:Get Unavailable Reason
    Type:Function
    Description:Gets the text which explains why the command is unavailable
    Paramters:Num rerpesents the code which explains why the command is unavailable
    Returns:The reason the command is unavailable
    Dependencies:defaultUnavailText
    */
    private string GetUnavailableReason(int num)
    {
        // Codes 0 to 7 have fixed texts; negative codes and anything above 7 return
        // defaultUnavailText.
        switch (num)
        {
            case 0:
                return "Unavailable until the next evaluation";
            case 1:
                return "Waiting for airway procedure";
            case 2:
                return "Waiting for medicine administration";
            case 3:
                return "Waiting for IV/IO accessing";
            case 4:
                return "Command is executing";
            case 5:
                return "Unavailable for 3 minutes";
            case 6:
                return "Available soon";
            case 7:
                return "Switching";
            default:
                return defaultUnavailText;
        }
    }
}
