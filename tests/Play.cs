using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is one process-wide world, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as a person would: starts it, clicks, waits and reads the screen. Engine time runs
/// fast (frames of 1/20 s of real time).
/// </summary>
public static class Play
{
    public const float Frame = 0.05f;
    static readonly string[] Closers = { "DialogueNext", "CardClose", "NewCommandClose", "Slide1Close", "Slide2Close", "Slide3Close", "Slide4Close", "Slide5Close", "Slide6Close" };

    /// <summary>Starts the game with fresh saved data.</summary>
    public static void Fresh(string scene)
    {
        Environment.SetEnvironmentVariable("PLAYER_PREFS_PATH", Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt"));
        Restart(scene);
    }

    /// <summary>Starts the game again, keeping what was saved.</summary>
    public static void Restart(string scene)
    {
        Engine.Errors.Clear();
        Engine.Log.Clear();
        UnityEngine.Random.InitState(1);
        Host.Start(scene);
    }

    public static void Click(string name)
    {
        Assert.True(Host.Click(name), "nothing to click: " + name + "\n" + Screen);
        Engine.Step(Frame);
    }

    public static void Wait(float seconds) => Engine.Run(seconds, Frame);

    /// <summary>Runs until the condition holds, reading past dialogue, slides and cards on the way.</summary>
    public static void Until(Func<bool> condition, float maxSeconds = 600f, bool read = true)
    {
        for (float t = 0; t < maxSeconds; t += Frame)
        {
            if (condition()) return;
            if (read) foreach (string closer in Closers) Host.Click(closer);
            Engine.Step(Frame);
        }
        Assert.Fail("timed out\n" + Screen + "\n" + string.Join("\n", Engine.Errors));
    }

    /// <summary>Reads the dialogue and intro panels until the diagnosis card shows, and leaves it open.</summary>
    public static void UntilCard(Func<bool> condition)
    {
        Until(() =>
        {
            Host.Click("DialogueNext");
            Host.Click("NewCommandClose");
            return Engine.Find("DiagnosisCard").activeSelf && condition();
        }, read: false);
    }

    /// <summary>Reads until the screen shows the text.</summary>
    public static void UntilShown(string text, float maxSeconds = 600f) => Until(() => Screen.Contains(text), maxSeconds);

    /// <summary>Opens the command's tab and chooses the command; false if it can't be chosen now.</summary>
    public static bool TryCommand(string callbackName)
    {
        int tab = (int)CommandsDatabase.instance.GetCommand(callbackName).CommandType;
        string toggle = UICommands.instance.toggleButtons[tab].name;
        if (!Host.Click(toggle)) return false;
        Engine.Step(Frame);
        if (Host.Click(callbackName))
        {
            Engine.Step(Frame);
            return true;
        }
        if (UICommands.instance.toggleButtons[tab].isOn) Host.Click(toggle);
        return false;
    }

    public static string Screen => string.Join("\n", Host.Look());

    public static GameObject Find(string name) => Engine.Find(name);

    public static void NoErrors() => Assert.True(Engine.Errors.Count == 0, string.Join("\n", Engine.Errors));
}
