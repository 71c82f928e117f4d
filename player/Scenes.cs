/*
 * Maps scene names and prefab paths to builder methods and registers them with Engine; Host.Start
 * calls Register before booting a scene. Each builder makes its objects with the Build helpers,
 * fills the scripts' inspector fields and wires buttons to methods by name. Menu, StageSelect,
 * Store and Win build the non-level screens, while every "Level0N" name builds a day through Level
 * in the other part of this class. The prefab builders make the items that scripts load by path.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Build;

/// <summary>
/// Each scene the scripts load, built in code with its objects, inspector fields and wiring. The
/// order objects are made in stands for the project's script execution order.
/// </summary>
public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Menu", Menu);
        Engine.RegisterScene("StageSelect", StageSelect);
        Engine.RegisterScene("Store", Store);
        Engine.RegisterScene("Win", Win);
        // Days 1 to 7 become "Level01" to "Level07"; e.g. "Level03" builds Level(3).
        for (int day = 1; day <= 7; day++)
        {
            // A for loop's variable is one shared variable, so the lambda must capture this
            // per-iteration copy; capturing day directly would make every entry call Level(8).
            int d = day;
            Engine.RegisterScene("Level0" + d, () => Level(d));
        }
        Engine.RegisterPrefab("UI/UICommandItem", CommandItemPrefab);
        Engine.RegisterPrefab("UI/LogItem", LogItemPrefab);
        Engine.RegisterPrefab("UI/PopupText", PopupTextPrefab);
        // A foreach variable is fresh on each iteration, so each lambda keeps its own effect name
        // and builds e.g. "EpiParticles".
        foreach (string effect in new[] { "Epi", "Amio", "Tachy", "Brady", "Excrete" })
            Engine.RegisterPrefab("Effects/" + effect, () => Obj(effect + "Particles"));
    }

    // ---- shared parts ----

    static void Audio()
    {
        var manager = Add<AudioManager>("AudioManager");
        // One Sound per AudioType value, in the enum's order, each with a blank clip named after
        // its type at full volume.
        var types = (AudioType[])Enum.GetValues(typeof(AudioType));
        manager.sounds = new Sound[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            AudioType t = types[i];
            manager.sounds[i] = new Sound
            {
                type = t,
                clip = new AudioClip { name = t.ToString() },
                volume = 1f,
                loop = t == AudioType.Theme || t == AudioType.Theme2 || t == AudioType.Grunt
            };
        }
    }

    /// <summary>The options panel with its toggles; closeMethod is the close button's handler.</summary>
    static OptionsController Options(Transform parent, string closeMethod)
    {
        // The options object stays active while its panel starts hidden, so Show has a live
        // component to call.
        var options = Add<OptionsController>("Options", parent);
        GameObject panel = Panel("OptionsPanel", options.transform, "Options");
        options.panel = panel;
        BlockClicks(panel);
        options.sfxToggle = Toggle("SFXToggle", panel.transform, "Sound effects", options, "SetSFX");
        options.sfxText = Label("SFXText", panel.transform);
        options.musicToggle = Toggle("MusicToggle", panel.transform, "Music", options, "SetMusic");
        options.musicText = Label("MusicText", panel.transform);
        options.gameMode = Toggle("GameModeToggle", panel.transform, "Game mode", options, "SetGameMode");
        options.gameModeText = Label("GameModeText", panel.transform);
        options.modeDescText = Label("ModeDescText", panel.transform);
        // The close handler is a parameter because callers differ: "Hide" in the level and stage
        // select, "MainMenuHide" on the main menu.
        Button("OptionsClose", panel.transform, "Close", options, closeMethod);
        return options;
    }

    // ---- menus ----

    static void Menu()
    {
        Audio();
        var menu = Add<MainMenu>("MainMenu");
        Transform ui = menu.transform;
        // The background Image starts fully transparent (alpha 0).
        menu.BGImage = Image("Background", ui, 0f);
        Label("Title", ui, "A week of resuscitation");
        // The string "StageSelect" is passed to LoadLevel, matching the registered scene name.
        Button("PlayButton", ui, "Play", menu, "LoadLevel", "StageSelect");
        Button("AboutButton", ui, "About", menu, "ShowAbout");
        Button("ResetButton", ui, "Reset stars", menu, "ShowModal");
        Button("FacebookButton", ui, "Facebook", menu, "GoToFacebookPage");
        Button("HomepageButton", ui, "Homepage", menu, "GoToGameHomepage");
        Button("LinkedInButton", ui, "LinkedIn", menu, "GoToLinkedIn");
        menu.aboutPanel = Panel("AboutPanel", ui, "About");
        Label("AboutText", menu.aboutPanel.transform, "Lead a hospital team through seven days of resuscitation cases.");
        Button("AboutClose", menu.aboutPanel.transform, "Close", menu, "HideAbout");
        menu.resetModal = Panel("ResetModal", ui, "Reset all stars?");
        // Yes first runs ResetAllStars, then HideModal, in the order the listeners were added.
        Button resetYes = Button("ResetYes", menu.resetModal.transform, "Yes", menu, "ResetAllStars");
        resetYes.onClick.AddPersistentListener(menu, "HideModal");
        Button("ResetNo", menu.resetModal.transform, "No", menu, "HideModal");
        OptionsController options = Options(ui, "MainMenuHide");
        Button("OptionsButton", ui, "Options", options, "Show");
        BlockClicks(menu.aboutPanel, menu.resetModal);
        // Reordered in this order, so the options object ends up last and is drawn above both
        // panels.
        ToFront(menu.aboutPanel, menu.resetModal, options.gameObject);
    }

    static void StageSelect()
    {
        Audio();
        var select = Add<UISelectLevel>("StageSelect");
        Transform ui = select.transform;
        select.BGImage = Image("Background", ui, 0f);
        var tiles = new SelectLevelItem[7];
        // Each tile is itself the button: its click passes "Level0N" to LoadLevel, e.g. tile i = 6
        // passes "Level07", matching the names Register uses.
        for (int i = 0; i < 7; i++)
        {
            GameObject tile = Obj("Day" + (i + 1), ui);
            tile.AddComponent<Image>();
            var item = tiles[i] = tile.AddComponent<SelectLevelItem>();
            tile.AddComponent<Button>().onClick.AddPersistentListener(item, "LoadLevel", "Level0" + (i + 1));
            // Tile stars start inactive, unlike the win screen's.
            GameObject[] stars = Stars("Day" + (i + 1) + "Star", tile.transform, false);
            item.star1 = stars[0]; item.star2 = stars[1]; item.star3 = stars[2];
            item.levelNum = Label("Day" + (i + 1) + "Num", tile.transform);
            item.levelDesc = Label("Day" + (i + 1) + "Desc", tile.transform);
            // The under-development and lock panels start hidden and are not click blockers.
            item.underDevPanel = Panel("Day" + (i + 1) + "UnderDev", tile.transform, "Coming soon");
            item.levelLockPanel = Panel("Day" + (i + 1) + "Locked", tile.transform, "Locked");
        }
        select.level01 = tiles[0]; select.level02 = tiles[1]; select.level03 = tiles[2]; select.level04 = tiles[3];
        select.level05 = tiles[4]; select.level06 = tiles[5]; select.level07 = tiles[6];
        Button("BackButton", ui, "Back", select, "LoadLevel", "Menu");
        OptionsController options = Options(ui, "Hide");
        Button("OptionsButton", ui, "Options", options, "Show");
        ToFront(options.gameObject);
    }

    static void Store()
    {
        Audio();
        var store = Add<UIStore>("Store");
        Transform ui = store.transform;
        var controller = store.gameObject.AddComponent<StoreController>();
        controller.uiStore = store;
        store.store = controller;
        store.priceText = Label("PriceText", ui, "Unlock days 2 to 7");
        // The button's label starts empty; the next line finds that label by the child name Button
        // gives it, "UnlockButtonLabel", so renaming the button makes Find return null.
        store.unlockBtn = Button("UnlockButton", ui, "", store, "UnlockStart");
        store.unlockBtnText = store.unlockBtn.transform.Find("UnlockButtonLabel").GetComponent<Text>();
        store.restore = Button("RestoreButton", ui, "Restore purchases", store, "RestorePurchase").gameObject;
        // The restore button starts hidden.
        store.restore.SetActive(false);
        Button("MenuButton", ui, "Menu", store, "MainMenu");
        store.overlay = Obj("Overlay", ui, false);
        store.thanksMsg = Panel("ThanksMessage", ui, "Thank you! Every day is open now.");
        Button("ThanksClose", store.thanksMsg.transform, "OK", store, "HideThankMsg");
        store.errorPanel = Panel("ErrorPanel", ui, "Purchase failed");
        store.errorMsg = Label("ErrorMessage", store.errorPanel.transform);
        Button("ErrorClose", store.errorPanel.transform, "OK", store, "HideErrorMsg");
        // The overlay, thanks panel and error panel block clicks under them while shown.
        BlockClicks(store.overlay, store.thanksMsg, store.errorPanel);
    }

    static void Win()
    {
        Audio();
        var complete = Add<UICompleteGame>("CompleteGame");
        Transform ui = complete.transform;
        // The win screen has three fireworks, active from the start.
        complete.fireworks = Many("Firework", 3, ui, true);
        complete.btnNext = Button("NextButton", ui, "Next", complete, "FadeInFinalMsg").gameObject;
        complete.finalMsg = Obj("FinalMessage", ui, false);
        // The final message's Image and both labels start at alpha 0, and Host.Look skips texts
        // with alpha 0 or less, so nothing here is listed until faded in; the message object also
        // starts inactive.
        complete.finalMsg.AddComponent<Image>().color = new Color(1, 1, 1, 0);
        complete.finalMsgTitle = Label("FinalTitle", complete.finalMsg.transform, "Congratulations!", 0f);
        complete.finalMsgText = Label("FinalText", complete.finalMsg.transform, "You led the team through all seven days.", 0f);
        complete.btnMenu = Button("MenuButton", ui, "Menu", complete, "GoMainMenu").gameObject;
        complete.btnRate = Button("RateButton", ui, "Rate", complete, "GoAppStore").gameObject;
        complete.btnSubscribe = Button("HomepageButton", ui, "Homepage", complete, "GoHomepage").gameObject;
        // Menu, Rate and Homepage start hidden; only Next is clickable at first.
        foreach (GameObject button in new[] { complete.btnMenu, complete.btnRate, complete.btnSubscribe }) button.SetActive(false);
    }

    // ---- prefabs ----

    static GameObject CommandItemPrefab()
    {
        // Host.AnswersTo lets a click name reach this item by its command's CallbackName, not only
        // by "UICommandItem".
        var item = Add<UICommandItem>("UICommandItem");
        item.gameObject.AddComponent<Image>();
        // Clicking the item's Button calls OnSelectCommandButton on the item itself.
        item.gameObject.AddComponent<Button>().onClick.AddPersistentListener(item, "OnSelectCommandButton");
        Transform content = Obj("Content", item.transform).transform;
        item.CommandName = Label("Name", content);
        item.CommandDesc = Label("Info", content);
        item.CommandImage = Image("Icon", content);
        item.CommandTime = Label("Time", content);
        return item.gameObject;
    }

    static GameObject LogItemPrefab()
    {
        // A log entry: time, icon and full command name as direct children.
        var item = Add<LogItem>("LogItem");
        item.time = Label("LogTime", item.transform);
        item.commandImage = Image("LogIcon", item.transform);
        item.commandFullName = Label("LogName", item.transform);
        return item.gameObject;
    }

    static GameObject PopupTextPrefab()
    {
        // A popup holds two TextMeshPro texts, the cause and the amount.
        var popup = Add<PopupText>("PopupText");
        popup.causeText = Tmp("Cause", popup.transform);
        popup.damageText = Tmp("Amount", popup.transform);
        return popup.gameObject;
    }
}
