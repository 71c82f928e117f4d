/*
 * Keeps the 21 team commands in one list, filled once in Awake by the surviving instance, and
 * answers two queries from it: a lookup by callback name and a per-tab copy. Entries stay in the
 * order they are added, so the Add calls below set the menu order within each tab. Grouping by
 * type happens at query time, not in separate lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every command the team can be given, in menu order per tab. CommandTime is the preparation in
/// seconds of game time; 0 runs at once.
/// </summary>
public class CommandsDatabase : MonoBehaviour {
  /// <summary>
  /// Points at the first instance to wake; a later copy destroys its own GameObject and leaves this
  /// field alone.
  /// </summary>
  public static CommandsDatabase instance;

  /// <summary>
  /// Insertion order here is the order GetCommandList returns. Nothing removes entries.
  /// </summary>
  private List<Command> Commands = new List<Command>();

  private void Awake() {
    // Destroy is deferred to the end of the frame, so a duplicate still falls through to
    // BuildDatabase and fills its own list, which instance never exposes.
    if (instance != null && instance != this) {
      Destroy(gameObject);
    } else {
      instance = this;
    }
    // Built in Awake so GetCommand works from other scripts' Start.
    BuildDatabase();
  }

  /// <summary>
  /// Only appends, so each call adds another full set of entries. It is run once per component,
  /// from Awake.
  /// </summary>
  private void BuildDatabase() {
    Commands.Add(new Command("startCPR", "Start CPR", "Chest compressions, 100-120 per minute", Command.CommandTypes.Procedure, 0, "StartCPR"));
    Commands.Add(new Command("stopCPR", "Stop CPR", "Pause chest compressions", Command.CommandTypes.Procedure, 0, "StopCPR"));
    Commands.Add(new Command("switchCom", "Switch Compressor", "The helper takes over compressions", Command.CommandTypes.Procedure, 0, "SwitchCom"));
    Commands.Add(new Command("vagal", "Vagal Maneuver", "Modified Valsalva maneuver", Command.CommandTypes.Procedure, 0, "Vagal"));
    Commands.Add(new Command("defib", "Defibrillation", "Unsynchronized shock, 200J biphasic", Command.CommandTypes.Procedure, 0, "Defib"));
    Commands.Add(new Command("cardioVerse", "Synch. Cardioversion", "Synchronized shock, 50-200J", Command.CommandTypes.Procedure, 0, "CardioVerse"));
    Commands.Add(new Command("pacing", "Transcutaneous Pacing", "External pacing through the pads", Command.CommandTypes.Procedure, 0, "Pacing"));
    Commands.Add(new Command("ivioAccess", "IV/IO Access", "Open a line for medications", Command.CommandTypes.Procedure, 10, "IVIOAccess"));

    Commands.Add(new Command("o2can", "O2 Cannula", "Oxygen through a nasal cannula", Command.CommandTypes.Breathing, 5, "O2can"));
    Commands.Add(new Command("maskBag", "Bag-Mask", "Bag-valve-mask ventilation", Command.CommandTypes.Breathing, 5, "MaskBag"));
    Commands.Add(new Command("LMA", "LMA", "Laryngeal mask airway", Command.CommandTypes.Breathing, 10, "LMA"));
    Commands.Add(new Command("ETT", "Endotracheal Tube", "Intubation with an endotracheal tube", Command.CommandTypes.Breathing, 15, "ETT"));

    Commands.Add(new Command("epi", "Epinephrine", "1 mg IV/IO every 3-5 minutes", Command.CommandTypes.Medication, 7, "Epi"));
    Commands.Add(new Command("amio", "Amiodarone", "300 mg IV/IO, then 150 mg", Command.CommandTypes.Medication, 7, "Amio"));
    Commands.Add(new Command("adeno", "Adenosine", "6 mg rapid IV push, then 12 mg", Command.CommandTypes.Medication, 7, "Adeno"));
    Commands.Add(new Command("betaBlock", "Beta-Blocker", "Standard dose IV", Command.CommandTypes.Medication, 7, "BetaBlocker"));
    Commands.Add(new Command("calBlock", "Ca. Channel Blocker", "Standard dose IV", Command.CommandTypes.Medication, 7, "CalcliumBlock"));
    Commands.Add(new Command("amioInf", "Amiodarone Infusion", "150 mg IV over 10 minutes", Command.CommandTypes.Medication, 10, "AmioInf"));
    Commands.Add(new Command("atropine", "Atropine", "0.5 mg IV every 3-5 minutes", Command.CommandTypes.Medication, 7, "Atropine"));
    Commands.Add(new Command("dopaInf", "Dopamine Infusion", "2-20 mcg/kg per minute", Command.CommandTypes.Medication, 10, "DopaInf"));
    Commands.Add(new Command("epiInf", "Epinephrine Infusion", "2-10 mcg per minute", Command.CommandTypes.Medication, 10, "EpiInf"));
  }

  /// <summary>
  /// Finds a command by its CallbackName; null for any other name, such as a log line's text.
  /// </summary>
  public Command GetCommand(string callbackName) {
    // A linear scan over all entries in insertion order. The first match wins, so if two entries
    // shared a callback name, the later one could never be found.
    foreach (Command command in Commands) {
      // String equality here is ordinal and case-sensitive: if CallbackName holds "Epi", then
      // "epi" does not match it.
      if (command.CallbackName == callbackName) {
        return command;
      }
    }
    return null;
  }

  /// <summary>
  /// One tab's commands, in menu order.
  /// </summary>
  public List<Command> GetCommandList(Command.CommandTypes type) {
    // Builds a fresh list on each call, so a caller may sort or trim it without touching the
    // database, though the Command objects inside are shared. A type with no entries gives an
    // empty list, never null. For example, Breathing yields the four entries added from o2can to
    // ETT, in that order.
    List<Command> list = new List<Command>();
    foreach (Command command in Commands) {
      if (command.CommandType == type) {
        list.Add(command);
      }
    }
    return list;
  }
}
