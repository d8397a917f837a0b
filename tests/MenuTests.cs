// The main menu's jobs, driven as the program drives them: Host.Boot, then typed commands.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using AppodealAds.Unity.Api;
using UnityEngine;
using Xunit;

public class MenuTests : IDisposable
{
    /// <summary>
    /// A unique temporary folder for each test instance, so no two tests share saved progress.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "menu-tests-" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        // These tests call Host.Do directly, and Host.Do does not check for exceptions, so script
        // exceptions are caught here once the test has finished.
        Assert.Empty(Engine.Exceptions);
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    /// <summary>A fresh start of the program on this test's data, through the intro.</summary>
    void Start()
    {
        Host.Boot(Host.MenuSceneIndex, data);
        // PlayButton stays inactive until the intro has played, as the intro test shows.
        Host.Do("wait 5");
    }

    static string Text(string name)
    {
        return Host.TextOf(Host.Find(name));
    }

    internal static string Loc(string file, string group, string id)
    {
        XmlDocument xml = new XmlDocument();
        xml.Load(Path.Combine(Resources.Root, "Localizations/" + file + ".xml"));
        // Selects the string with the given id inside the group with the given id. If either is
        // missing, SelectSingleNode returns null and InnerText throws.
        return xml.SelectSingleNode("Settings/group[@id='" + group + "']/string[@id='" + id + "']").InnerText;
    }

    static MainScreenInterface Menu
    {
        // Found by name on every access, so it always refers to the controller of the scene
        // currently loaded.
        get { return GameObject.Find("InterfaceController").GetComponent<MainScreenInterface>(); }
    }

    static SelectionLevelCell Cell(int number)
    {
        return MenuScene.Cell(number);
    }

    /// <summary>Progress as the game keeps it, saved where the next start reads it.</summary>
    void SaveProgress(int pack, params int[] states)
    {
        // Overwrites only the first states.Length entries. SaveProgress(1, 2, 3, 0, 1) makes
        // Pack1's levels 0–3 Done, Skipped, Open and Locked, and leaves the rest as they were.
        for (int i = 0; i < states.Length; i++) ResourcesCache.CurrentGameProgress.Progress[pack].Pack[i] = states[i];
        ResourcesCache.SaveProgress();
    }

    /// <summary>Into Pack5's first level (no tutorial there) and back through the game's options and exit.</summary>
    static void VisitLevel()
    {
        // Needs a pack already open; cell 1 is that pack's first level.
        Host.Do("cell 1");
        Assert.Equal(Host.GameSceneIndex, Application.loadedLevel);
        Host.Do("tap ButtonOptions");
        Host.Do("tap OpenExit");
        Host.Do("tap ExitFromScene");
        Host.Do("wait 1");
        Assert.Equal(Host.MenuSceneIndex, Application.loadedLevel);
    }

    [Fact]
    public void FirstStartWritesDefaultProgressAndLaterStartsLoadIt()
    {
        Host.Boot(Host.MenuSceneIndex, data);
        Assert.True(File.Exists(Path.Combine(data, "Prog.bytes")));
        Assert.Equal(6, ResourcesCache.CurrentGameProgress.Progress.Count);
        // Defaults: six packs, each with level 0 open and the other 23 locked.
        Assert.All(ResourcesCache.CurrentGameProgress.Progress, p => Assert.Equal(new[] { 0 }.Concat(Enumerable.Repeat(1, 23)), p.Pack));
        SaveProgress(0, 2, 0);

        Host.Boot(Host.MenuSceneIndex, data);
        // The second boot reads back the two values written above, and level 2 keeps its default
        // of 1.
        Assert.Equal(new[] { 2, 0, 1 }, ResourcesCache.CurrentGameProgress.Progress[0].Pack.Take(3));
    }

    [Fact]
    public void IntroShowsTheButtonsTheLanguageHintOnceAndTheTopBanner()
    {
        Host.Boot(Host.MenuSceneIndex, data);
        Assert.False(Host.Find("PlayButton").activeInHierarchy);
        Host.Do("wait 5");
        foreach (string button in new[] { "PlayButton", "OptionsButton", "ExitButton", "HintButton", "GooglePlusButton" })
            Assert.True(Host.Find(button).activeInHierarchy, button);
        Assert.Equal(Loc("English", "UI", "Play"), Text("PlayButton"));
        // Only the menu's intro sounds are checked, in the order they played.
        Assert.Equal(new[] { "MainScreenPanels", "MainScreenLight", "CreateLevel" }, AudioSource.Played.Where(s => s.StartsWith("MainScreen") || s == "CreateLevel"));
        Assert.Equal(Loc("English", "UI", "ChangeLanguageHere"), Text("ChangeLanguageHint"));
        Assert.Contains("show BANNER_TOP", Appodeal.Log);

        Start();
        // The hint shows on the first start only.
        Assert.Null(GameObject.Find("ChangeLanguageHint"));
    }

    [Fact]
    public void PacksShowTheirLevelStatesAndBackWalksOut()
    {
        Host.Boot(Host.MenuSceneIndex, data);
        SaveProgress(1, 2, 3, 0, 1);
        Start();
        Host.Do("tap PlayButton");
        Assert.Equal(MainScreenInterface.InterfaceStates.OpenPack_Completed, Menu.InterfaceState);
        // Released 125 past the end, the strip snaps back.
        Host.Drag(Host.ScreenPoint(Host.Find("Pack3")), (Host.ScreenPoint(Host.Find("Pack3")) + Host.ScreenPoint(Host.Find("Pack4"))) / 2);
        Host.Do("wait 1");
        // After the release, the strip settles at x = -270.
        Assert.Contains("packs at x -270:", Host.Show());
        Host.Do("drag Pack3 Pack2");
        // Dragging Pack3 onto Pack2 moves the strip to x = -520.
        Assert.Contains("packs at x -520:", Host.Show());
        Host.Do("wait 1");
        Assert.Equal(MainScreenInterface.InterfaceStates.OpenPack_Completed, Menu.InterfaceState);
        Assert.Equal(Loc("English", "Packs", "Pack1"), Host.Find("Pack1").GetComponentInChildren<TextMesh>().text);
        Host.Do("tap Pack1");
        Assert.Equal(Loc("English", "Packs", "Pack1"), Text("PackMainText"));
        Assert.Equal(24, Engine.AllObjects().Count(o => o.GetComponent<SelectionLevelCell>() != null));
        // Each cell shows its level's state: star for Done, skip mark for Skipped, the level
        // number for Open, and a lock with no number for Locked.
        Assert.Equal("SelectionLevelStar", Cell(1).LevelCellContent.sprite.name);
        Assert.True(Cell(1).LevelCellText.gameObject.activeSelf);
        Assert.Equal("SelectionLevelSkip", Cell(2).LevelCellContent.sprite.name);
        Assert.False(Cell(3).LevelCellContent.gameObject.activeSelf);
        Assert.Equal("3", Cell(3).LevelCellText.text);
        Assert.Equal("SelectionLevelLock", Cell(4).LevelCellContent.sprite.name);
        Assert.False(Cell(4).LevelCellText.gameObject.activeSelf);

        // Escape closes the level cells but stays on the pack strip. BackButton is what returns to
        // the opening screen.
        Host.Do("key Escape");
        Assert.DoesNotContain(Engine.AllObjects(), o => o.GetComponent<SelectionLevelCell>() != null);
        Assert.Equal(MainScreenInterface.InterfaceStates.OpenPack_Completed, Menu.InterfaceState);
        Host.Do("tap BackButton");
        Assert.Equal(MainScreenInterface.InterfaceStates.OpenScene, Menu.InterfaceState);
        Host.Do("key Escape");
        // Escape on the opening screen asks whether to exit and pauses the menu.
        Assert.NotNull(GameObject.Find("ReallyExitPanel(Clone)"));
        Assert.True(Menu.IsPaused);
    }

    [Fact]
    public void LevelCellLoadsItsLevelAndAsksForTheGame()
    {
        Start();
        Host.Do("tap PlayButton");
        Host.Do("tap Pack0");
        Host.Do("cell 1");
        // Cell 1 is level 0 of the chosen pack.
        Assert.Equal("Pack0/Level0", ResourcesCache.LoadedLevelName);
        Assert.NotNull(ResourcesCache.CachedLevel);
        Assert.Equal(Host.GameSceneIndex, Application.loadedLevel);
        Assert.Contains("hide BANNER", Appodeal.Log);
    }

    [Fact]
    public void OptionsTurnSoundOffAndOnAndTheChoiceIsKept()
    {
        Start();
        Host.Do("tap OptionsButton");
        Assert.True(Menu.IsPaused);
        Host.Do("tap SoundButton");
        Assert.False(ResourcesCache.SoundOn);
        Assert.True(AudioListener.pause);
        // The default of 1 means reading 0 proves the choice was written.
        Assert.Equal(0, PlayerPrefs.GetInt("SoundOn", 1));
        Assert.False(GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().isPlaying);
        Assert.True(Host.Find("SoundOffPicture").activeSelf);
        Host.Do("tap CloseButton");
        Assert.Null(GameObject.Find("OppenedPanel"));
        Assert.False(Menu.IsPaused);
        // With sound off, a button tap reports no sounds.
        Assert.DoesNotContain("sounds:", Host.Do("tap BackButton"));

        Start();
        // The next start reads the saved choice and stays muted.
        Assert.True(AudioListener.pause);
        Assert.False(GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().isPlaying);
        Host.Do("tap OptionsButton");
        Host.Do("tap SoundButton");
        Assert.True(ResourcesCache.SoundOn);
        Assert.False(AudioListener.pause);
        Assert.True(GameObject.Find("BackgroundMusic").GetComponent<AudioSource>().isPlaying);
        // The default of 0 means reading 1 proves the choice was written.
        Assert.Equal(1, PlayerPrefs.GetInt("SoundOn", 0));
    }

    [Fact]
    public void ChosenLanguageChangesEveryTextAndIsKept()
    {
        Start();
        Host.Do("tap OptionsButton");
        Host.Do("tap OpenLanguagePanel");
        // Opening the language panel closes the options panel.
        Assert.Null(GameObject.Find("OppenedPanel"));
        Host.Do("tap RuLanguage");
        Host.Do("tap ApplyLocalization");
        // Applying a language closes its panel and unpauses the menu.
        Assert.Null(GameObject.Find("ChangeLanguagePanel"));
        Assert.False(Menu.IsPaused);
        Assert.Equal(Loc("Russian", "UI", "Play"), Text("PlayButton"));
        Assert.Equal(Loc("Russian", "UI", "Back"), Text("BackButton"));
        Assert.Equal(Loc("Russian", "Packs", "Pack0"), Host.Find("Pack0").GetComponentInChildren<TextMesh>().text);

        Start();
        // The next start comes up in Russian, read from the saved Localization value.
        Assert.Equal(Loc("Russian", "UI", "Exit"), Text("ExitButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("Localization", 0));
    }

    [Fact]
    public void FirstHintIsHint0AndHintsChangeOnTapAndAfterTenSeconds()
    {
        Start();
        LocText hint = Host.Find("HintText").GetComponent<LocText>();
        Assert.Equal("Hint_0", hint.LangID);
        Assert.Equal(Loc("English", "Hints", "Hint_0"), Text("HintText"));
        Host.Do("tap HintButton");
        // The tap picks another hint. Only its id is compared, since the text depends on the
        // language.
        string tapped = hint.LangID;
        Assert.NotEqual("Hint_0", tapped);
        Host.Do("wait 23");   // two more picks at 10 s each; one alone may draw the same hint again
        Assert.NotEqual(tapped, hint.LangID);
    }

    [Fact]
    public void GooglePlayButtonTriesSignInAndIsNotSignedIn()
    {
        Start();
        string tap = Host.Do("tap GooglePlusButton");
        Assert.Contains("sounds: Click", tap);
        Assert.Contains("log: Google Play Games: not signed in", tap);
    }

    [Fact]
    public void ExitAsksThenQuits()
    {
        Start();
        Host.Do("tap ExitButton");
        // Exit first opens a confirmation panel whose title reads ReallyExit.
        Assert.Equal(Loc("English", "UI", "ReallyExit"), GameObject.Find("OppenedPanel").transform.Find("Title").GetComponent<TextMesh>().text);
        Assert.False(Application.IsQuitting);
        // Only confirming quits the application.
        Assert.Contains("application quit", Host.Do("tap ExitFromScene"));
        Assert.True(Application.IsQuitting);
    }

    [Fact]
    public void ReturnVisitsAskToRateThenToJoinAndGetFullOpensTheStore()
    {
        Start();
        Host.Do("tap PlayButton");
        Host.Do("tap Pack5");
        for (int visit = 1; visit <= 5; visit++)
        {
            VisitLevel();
            // Each return lands on the open pack again.
            Assert.Equal(MainScreenInterface.InterfaceStates.OnePackOpenned, Menu.InterfaceState);
            // The rate panel shows on the second return and the join panel on the fifth; neither
            // shows on any other return.
            Assert.Equal(visit == 2, GameObject.Find("RatePanel(Clone)") != null);
            Assert.Equal(visit == 5, GameObject.Find("FaceBookPanel(Clone)") != null);
            if (visit == 2) Host.Do("tap GoToRate");
            if (visit == 5) Host.Do("tap GotoFacebook");
        }
        // Every one of the five returns to the menu showed an interstitial.
        Assert.Equal(5, Appodeal.Log.Count(a => a == "show INTERSTITIAL"));
        // Opened URLs are recorded in order: the store page from the rate panel first, then the
        // page from the join panel.
        Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier, "https://www.facebook.com/sample-studio-page/" }, Application.OpenedURLs);
        Assert.False(Menu.IsPaused);

        Host.Do("key Escape");
        Host.Do("tap GetFull");
        // GetFull opens a store page whose address differs from the rate link opened first.
        Assert.StartsWith("https://play.google.com/store/apps/details?id=", Application.OpenedURLs.Last());
        Assert.NotEqual(Application.OpenedURLs.First(), Application.OpenedURLs.Last());
    }

    [Fact]
    public void PlayedTheFreeVersionMarksTheFirstTwoPacksDoneForGood()
    {
        Start();
        Host.Do("tap PlayButton");
        Host.Do("tap FreeVersionPlayed");
        Assert.Equal(Loc("English", "UI", "WasFreePlayText"), Text("Text"));
        Host.Do("tap UsingWasPlay");
        // Confirming marks every level of the first two packs Done (2).
        Assert.All(ResourcesCache.CurrentGameProgress.Progress.Take(2), p => Assert.All(p.Pack, s => Assert.Equal(2, s)));
        Assert.NotNull(GameObject.Find("Pack0").transform.Find("PackStars(Clone)"));
        Assert.NotNull(GameObject.Find("Pack1").transform.Find("PackStars(Clone)"));
        Assert.Null(GameObject.Find("Pack2").transform.Find("PackStars(Clone)"));
        Assert.Null(Host.Find("FreeVersionPlayed"));

        Start();
        Host.Do("tap PlayButton");
        // The next start does not offer the button again.
        Assert.Null(Host.Find("FreeVersionPlayed"));
        Assert.NotNull(GameObject.Find("Pack1").transform.Find("PackStars(Clone)"));
    }

    [Fact]
    public void CompletedPackShowsItsStarsAndReportsItsAchievement()
    {
        Host.Boot(Host.MenuSceneIndex, data);
        // The Boot before this loads progress, so there is something to write all 24 Done states
        // into.
        SaveProgress(3, Enumerable.Repeat(2, 24).ToArray());
        Start();
        Host.Do("tap PlayButton");
        Assert.NotNull(GameObject.Find("Pack3").transform.Find("PackStars(Clone)"));
        // A completed pack reports its achievement at 100.
        Assert.Contains("ACHIEVEMENT_PACK3_ID:100", Social.Reported);
    }

    [Fact]
    public void MusicFollowsThePackAndSurvivesTheSceneChange()
    {
        Start();
        BackgroundMusic music = BackgroundMusic.instance;
        Assert.Equal("CoddyMusic_0", music.GetComponent<AudioSource>().clip.name);
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
        Host.Do("tap PlayButton");
        Host.Do("tap Pack1");
        Host.Do("cell 1");
        Assert.Equal(Host.GameSceneIndex, Application.loadedLevel);
        // The same music object carries over into the game scene.
        Assert.Same(music, BackgroundMusic.instance);
        Engine.Frame();
        // One frame after the change, the volume has started to drop below full.
        Assert.True(music.GetComponent<AudioSource>().volume < 1f);
        Host.Do("wait 2");
        // Two seconds later, pack 1's clip is playing at full volume again, within two decimal
        // places.
        Assert.Equal("CoddyMusic_1", music.GetComponent<AudioSource>().clip.name);
        Assert.Equal(1f, music.GetComponent<AudioSource>().volume, 2);
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void PausedMenuAndLockedCellsIgnoreTaps()
    {
        Start();
        Host.Do("tap OptionsButton");
        // While options is open, neither PlayButton nor Escape changes the screen.
        Host.Do("tap PlayButton");
        Host.Do("key Escape");
        Assert.Equal(MainScreenInterface.InterfaceStates.OpenScene, Menu.InterfaceState);
        Assert.Null(GameObject.Find("ReallyExitPanel(Clone)"));
        Host.Do("tap CloseButton");
        Host.Do("tap PlayButton");
        Host.Do("tap Pack0");
        // By default only level 0 is open, so cell 2 is locked; nothing loads and the scene stays
        // on the menu.
        Host.Do("cell 2");
        Assert.Equal(Host.MenuSceneIndex, Application.loadedLevel);
        Assert.Null(ResourcesCache.LoadedLevelName);
    }

    [Fact]
    public void PackWithASkippedLevelEarnsNoStars()
    {
        Host.Boot(Host.MenuSceneIndex, data);
        // 23 Done and a last level Skipped: the pack gets no stars and no achievement.
        SaveProgress(2, Enumerable.Repeat(2, 23).Concat(new[] { 3 }).ToArray());
        Start();
        Host.Do("tap PlayButton");
        Assert.Null(GameObject.Find("Pack2").transform.Find("PackStars(Clone)"));
        Assert.Empty(Social.Reported);
    }

    [Fact]
    public void ClosingOptionsUnderTheLanguagePanelKeepsTheMenuPaused()
    {
        Start();
        Host.Do("tap OptionsButton");
        Host.Do("tap OpenLanguagePanel");
        Assert.NotNull(GameObject.Find("ChangeLanguagePanel"));
        Assert.True(Menu.IsPaused);
        // With the language panel still open, the menu stays paused, so this PlayButton tap
        // changes nothing.
        Host.Do("tap PlayButton");
        Assert.Equal(MainScreenInterface.InterfaceStates.OpenScene, Menu.InterfaceState);
    }
}
