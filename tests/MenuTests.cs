/*
 * These tests drive the menu, day-select, options, store and win scenes through the Play helpers.
 * Each test starts a scene with Fresh, which uses new saved data, or with Restart, which keeps it.
 * It then clicks named objects, advances engine time with Wait, and checks the screen text, the
 * active scene, the saved stars or unlock flag, audio sources and the engine log.
 */
using System.Linq;
using Billing;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>The menus, the day select, the options, the store and the win screen.</summary>
public class MenuTests
{
    /// <summary>
    /// First throws when no sound of that type is registered, so a missing sound fails the test
    /// here.
    /// </summary>
    static AudioSource Source(AudioType type) =>
        AudioManager.instance.sounds.First(s => s.type == type).source;

    [Fact]
    public void MainMenuFadesInPlaysThemeShowsAboutResetsStarsAndOpensLinks()
    {
        Fresh("Menu");
        // Days 1 to 7 are given stars first so the reset further down has values to clear back to
        // 0.
        for (int day = 1; day <= 7; day++) PlayerPrefsController.SetLvlStar(day, 3);
        // At 0.05 s per frame, 1.1 s is 22 frames, enough for the fade to reach full alpha to two
        // decimals.
        Wait(1.1f);
        Assert.Equal(1f, Find("Background").GetComponent<Image>().color.a, 2);
        Assert.True(Source(AudioType.Theme2).isPlaying);
        Click("AboutButton");
        Assert.Contains("AboutText", Screen);
        // Host.Click returns false instead of failing, showing that the open about panel leaves
        // the options button unclickable.
        Assert.False(Host.Click("OptionsButton"));
        Click("AboutClose");
        Assert.DoesNotContain("AboutText", Screen);
        Click("ResetButton");
        Click("ResetYes");
        Assert.All(Enumerable.Range(1, 7), day => Assert.Equal(0, PlayerPrefsController.GetLvlStar(day)));
        Assert.False(Find("ResetModal").activeSelf);
        Click("FacebookButton");
        Click("HomepageButton");
        Click("LinkedInButton");
        // Each of the three link buttons must log exactly one OpenURL line.
        Assert.Equal(3, Engine.Log.Count(l => l.StartsWith("OpenURL: https://")));
    }

    [Fact]
    public void DaySelectShowsSavedStarsLocksDaysAndLoadsADay()
    {
        Fresh("Menu");
        PlayerPrefsController.SetLvlStar(1, 2);
        Click("PlayButton");
        Assert.Equal("StageSelect", Engine.ActiveScene);
        // Two saved stars on day 1 show a second star entry but no third.
        Assert.Contains("Day1Star2: *", Screen);
        Assert.DoesNotContain("Day1Star3", Screen);
        Assert.True(Find("Day2Locked").activeSelf);
        // With fresh data day 2 is locked, so clicking it does nothing.
        Assert.False(Host.Click("Day2"));
        Click("Day1");
        Assert.Equal("Level01", Engine.ActiveScene);
    }

    static string Text(string name) => Find(name).GetComponent<Text>().text;

    [Fact]
    public void OptionsAreSavedShownAndAppliedAcrossARestart()
    {
        Fresh("StageSelect");
        Click("OptionsButton");
        Assert.Equal("ON", Text("SFXText"));
        Assert.Equal("NORMAL", Text("GameModeText"));
        Click("SFXToggle");
        Click("MusicToggle");
        Click("GameModeToggle");
        // Restart keeps the saved file, so the three toggled options must come back from saved
        // data, including the mutes on the audio sources.
        Restart("StageSelect");
        Click("OptionsButton");
        Assert.Equal("OFF", Text("SFXText"));
        Assert.Equal("OFF", Text("MusicText"));
        Assert.Equal("PHYSICIAN", Text("GameModeText"));
        Assert.StartsWith("- No diagnosis and treatment hints.", Text("ModeDescText"));
        Assert.Equal(GameMode.physician, OptionsController.currentGameMode);
        Assert.True(Source(AudioType.Click).mute);
        Assert.True(Source(AudioType.Theme2).mute);
        Assert.True(Source(AudioType.Grunt).mute);
        Click("OptionsClose");
        Assert.DoesNotContain("SFXText", Screen);
    }

    [Fact]
    public void StorePurchaseIsDeclinedUnlessTheTestPays()
    {
        Fresh("Store");
        Assert.Contains("UnlockButtonLabel: Fetching...", Screen);
        // The price label only fills in after 0.1 s, which is two frames.
        Wait(0.1f);
        Assert.Contains("UnlockButtonLabel: $2.99", Screen);
        Click("UnlockButton");
        Assert.Contains("ErrorMessage: The payment was declined.", Screen);
        Assert.True(Find("UnlockButton").GetComponent<Button>().IsInteractable());
        // While the error message is open, neither the unlock nor the menu button can be clicked.
        Assert.False(Host.Click("UnlockButton"));
        Assert.False(Host.Click("MenuButton"));
        Click("ErrorClose");
        Click("MenuButton");
        Click("PlayButton");
        Assert.True(Find("Day2Locked").activeSelf);

        Restart("Store");
        Wait(0.1f);
        // PayNextPurchase must come before the click so that this purchase succeeds.
        AppStore.PayNextPurchase();
        Click("UnlockButton");
        Assert.True(PlayerPrefsController.GetUnlock());
        Assert.Contains("ThanksMessageTitle", Screen);
        Assert.Contains("UnlockButtonLabel: UNLOCKED", Screen);
        Assert.Contains(Engine.Log, l => l.StartsWith("FB.LogPurchase 2.99 USD"));
        Click("ThanksClose");
        Click("MenuButton");
        Click("PlayButton");
        // Once unlocked, no lock marker shows, and the last day loads its level.
        Assert.DoesNotContain("Locked", Screen);
        Click("Day7");
        Assert.Equal("Level07", Engine.ActiveScene);
    }

    [Fact]
    public void WinScreenShowsFireworksThenTheFinalMessageAndItsButtons()
    {
        Fresh("Win");
        // The fireworks turn on in sequence, roughly 1.1 s apart.
        Assert.False(Find("Firework1").activeSelf);
        Wait(1.1f);
        Assert.True(Find("Firework1").activeSelf);
        Assert.False(Find("Firework3").activeSelf);
        Wait(1.1f);
        Assert.True(Find("Firework3").activeSelf);
        Wait(1f);
        Click("NextButton");
        Assert.DoesNotContain("FinalText", Screen);
        // The final text appears only after about 2.2 s following Next.
        Wait(2.2f);
        Assert.Contains("FinalText: You led the team", Screen);
        Wait(1f);
        Click("RateButton");
        Click("HomepageButton");
        Assert.Equal(2, Engine.Log.Count(l => l.StartsWith("OpenURL:")));
        Click("MenuButton");
        Assert.Equal("Menu", Engine.ActiveScene);
    }
}
