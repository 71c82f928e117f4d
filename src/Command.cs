/*
 * Holds one command's data: a slug, a display name, a description, a category from CommandTypes,
 * an integer time and a callback name, all set in the constructor and all left settable.
 */
using UnityEngine;
using UnityEngine.Events;

public class Command {
    public enum CommandTypes {Procedure, Breathing, Medication}

    public Command(string _commandSlug, string _commandName, string _commandDesc, CommandTypes _commandType, int _commandTime, string _callbackName) {
        CommandSlug = _commandSlug;
        CommandName = _commandName;
        CommandDesc = _commandDesc;
        CommandType = _commandType;
        CommandTime = _commandTime;
        CallbackName = _callbackName;
    }

    public string CommandSlug { get; set; }
    public string CommandName { get; set; }
    public string CommandDesc { get; set; }
    public CommandTypes CommandType { get; set; }
    public int CommandTime { get; set; }
    /// <summary>
    /// Only the method name is stored as a string; nothing in this class calls it.
    /// </summary>
    public string CallbackName { get; set; }
}
