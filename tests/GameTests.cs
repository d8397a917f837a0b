// The game's jobs (scene 1), driven as the program drives them: Host.Boot on the menu, then typed commands.
// Levels are the shipped ones, played with their intended programs.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the game scene end to end the way a player would. Each test boots the menu on its own
/// temporary data folder, goes into a level with Play, enters robot programs with Enter or Solve,
/// starts them with Run, and then checks the text that Host.Show prints or the live GameFlow, Coddy
/// and ResourcesCache state. Every command goes through Do, which fails the test as soon as
/// Engine.Exceptions holds anything. Progress is read from Prog.bytes at boot, so SaveProgress must
/// come before Play whenever a test needs locked levels. HeadOnLevel points the static
/// Resources.Root at a built copy, and Dispose points it back and deletes the folder.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// The GUID makes the folder name unique, and xUnit builds a new instance for each test, so no
    /// two tests share progress or prefs files.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Captured when the test is built, before any test can repoint the static root. Dispose and
    /// the error table restore it from here.
    /// </summary>
    readonly string shipped = Resources.Root;

    public void Dispose()
    {
        // The root is restored before the folder is deleted, so a later test never resolves levels
        // under a path that no longer exists.
        Resources.Root = shipped;
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    /// <summary>Pack5/Level0 of a copy of the Resources folder: two robots face each other across one free cell.</summary>
    void HeadOnLevel()
    {
        // Both robots are enabled, start two cells apart on row j=2 at (2,2,0) and (4,2,0), and
        // are rotated 90 and 270. One MoveForward each brings both into (3,2,0), which is the
        // collision the tests expect.
        Level level = new Level { BlueCoddy = true, RedCoddy = true, AllowMethod_Forward = true, BlueCoddy_Main = 1, RedCoddy_Main = 1,
            BlueCoddyPosition = new MapCoords(2, 2, 0), RedCoddyPosition = new MapCoords(4, 2, 0), BlueCoddy_Rotate = 90, RedCoddy_Rotate = 270 };
        // Covers all 8×8×4 = 256 cells with one counter. For example, i=37 gives [37/32, 37/4%8,
        // 37%4] = [1, 1, 1].
        for (int i = 0; i < 256; i++) level.Map[i / 32, i / 4 % 8, i % 4] = -2;
        // Only these three cells on the robots' row get 0: the two start cells and the one between
        // them.
        level.Map[2, 2, 0] = level.Map[3, 2, 0] = level.Map[4, 2, 0] = 0;
        level.Map[2, 3, 0] = 100;
        level.Map[4, 3, 0] = 101;
        string root = Path.Combine(data, "Resources");
        // Must run while Resources.Root still holds the shipped path, because CopyResources reads
        // the localizations from there. Switching the root first would copy from the empty new
        // folder.
        CopyResources(root, "Pack5");
        // Written as Level0 of Pack5 in the copy, which is what Play(5, 0) opens once the root has
        // been switched.
        using (Stream file = File.Create(Path.Combine(root, "Levels/Pack5/Level0.bytes"))) new BinaryFormatter().Serialize(file, level);
        Resources.Root = root;
    }

    /// <summary>A Resources folder at root with the shipped localizations and an empty Levels/PACK folder.</summary>
    internal static void CopyResources(string root, string pack)
    {
        // The pack folder stays empty, so the copy holds only the levels a test writes into it
        // afterwards.
        Directory.CreateDirectory(Path.Combine(root, "Levels/" + pack));
        Directory.CreateDirectory(Path.Combine(root, "Localizations"));
        foreach (string file in Directory.GetFiles(Path.Combine(Resources.Root, "Localizations")))
            File.Copy(file, Path.Combine(root, "Localizations", Path.GetFileName(file)));
    }

    /// <summary>Progress with the levels before lockedFrom open in every pack, saved where the first start reads it.</summary>
    void SaveProgress(int lockedFrom = 24)
    {
        // Builds the stored layout: six packs of 24 ints, each int matching a ProgressState value.
        GameProgress progress = new GameProgress();
        for (int p = 0; p < 6; p++)
        {
            PackProgress pack = new PackProgress();
            // Entries below lockedFrom are 0 (Open) and the rest are 1 (Locked). SaveProgress(1)
            // gives [0,1,1,…] in every pack, and the default of 24 leaves every level open.
            for (int l = 0; l < 24; l++) pack.Pack.Add(l < lockedFrom ? 0 : 1);
            progress.Progress.Add(pack);
        }
        // File.Create does not create missing folders, and this can run before the first boot has
        // made the data folder.
        Directory.CreateDirectory(data);
        using (Stream file = File.Create(Path.Combine(data, "Prog.bytes"))) new BinaryFormatter().Serialize(file, progress);
    }

    /// <summary>A fresh start and the menu's way into a level: Play, the pack, its cell. Tutorials are skipped unless kept.</summary>
    void Play(int pack, int level, bool keepTutorial = false)
    {
        // Only writes when no file exists, so progress saved earlier or wins recorded by an
        // earlier Play in the same test survive the next boot.
        if (!File.Exists(Path.Combine(data, "Prog.bytes"))) SaveProgress();
        Host.Boot(Host.MenuSceneIndex, data);
        // Cells are numbered from 1 and levels from 0, so Play(4, 6) taps "cell 7". The waits let
        // the intro and the scene load finish.
        Do("wait 5", "tap PlayButton", "tap Pack" + pack, "cell " + (level + 1), "wait 3");
        // Only skips when a tutorial actually opened. keepTutorial leaves it open for the tests
        // that walk through it.
        if (!keepTutorial && Flow.ActiveTutorial != null) Do("tap SkipTutorialButton");
    }

    /// <summary>Typed commands and what they printed; the game's scripts must not throw on the way.</summary>
    internal static string Do(params string[] lines)
    {
        // Runs each line through Host.Do in order and joins what they printed. Exceptions are
        // checked once, after the last line, so a failing line does not stop the lines after it in
        // the same call.
        string said = string.Concat(lines.Select(Host.Do).ToArray());
        Assert.Empty(Engine.Exceptions);
        return said;
    }

    static GameFlow Flow { get { return GameScene.Flow(); } }

    static Coddy Robot(string colour) { return GameObject.Find(colour + "Coddy").GetComponent<Coddy>(); }

    static bool ShowsTutorialText(int step)
    {
        // Compares against the Tutorial_N string of Pack0_Level0 in the current language, so it
        // still holds after a language change.
        return ResourcesCache.AppLocalization.GetLocTest("Pack0_Level0", "Tutorial_" + step) == Host.TextOf(Host.Find("TutorialText"));
    }

    /// <summary>As a player types a routine in: robot, tab, loop count, then commands tapped (calls dragged from their tabs,
    /// IF branches dropped on A or B).</summary>
    static void Enter(string colour, string routine, string commands, int repeats = 0)
    {
        // Taps the robot only when the open control window belongs to a different robot. For
        // example, Enter("Red", …) while blue's window is shown taps RedCoddy first.
        if (Flow.ActiveControlWindow.CoddyControl.CoddyType.ToString() != colour) Do("tap " + colour + "Coddy");
        // "IF A" and "IF B" share a single tab, so both open If_Blue. Other routines open a tab
        // named after themselves, such as Main_Blue.
        string tab = routine.StartsWith("IF") ? "If" : routine;
        Do("tap " + tab + "_" + colour);
        // Only For routines get a loop count; every other routine is passed 0 here.
        if (repeats > 0) Do("loop " + repeats);
        foreach (string command in commands.Split(' '))
        {
            // Calls (Proc1–3, For, IF) are dragged in rather than tapped. Inside an IF routine
            // every command is dropped on its branch letter instead.
            bool call = command.StartsWith("Proc") || command == "For" || command == "IF";
            // Examples: routine "IF B" with TurnLeft gives "drop TurnLeft B"; Main with For gives
            // "drop For"; Main with MoveForward gives "action MoveForward".
            Do(routine.StartsWith("IF") ? "drop " + command + " " + routine.Substring(3) : call ? "drop " + command : "action " + command);
        }
    }

    /// <summary>
    /// Indexed by the numeric codes used in program strings: 1 is MoveForward and 13 is IF. Index 0
    /// has no command.
    /// </summary>
    static readonly string[] Codes = { "", "MoveForward", "TurnLeft", "TurnRight", "Sleep", "Jump", "PickUp", "Use", "CreateBlock", "Proc1", "Proc2", "Proc3", "For", "IF" };

    /// <summary>Enters a program written as in solutions.md, e.g. "Blue Main=[12] For=[93,1]; Red Main=[1,1]".</summary>
    static void Solve(string program)
    {
        foreach (string robot in program.Split(';'))
        {
            // Splitting " Red Main=[1,1]" after Trim gives ["Red", "Main=[1,1]"]. The first word
            // names the robot and each later word is one routine.
            string[] parts = robot.Trim().Split(' ');
            foreach (string routine in parts.Skip(1))
            {
                string name = routine.Substring(0, routine.IndexOf('='));
                // Skips the name and "=[", then drops the closing bracket. "For=[93,1]" becomes
                // [93, 1].
                int[] codes = routine.Substring(name.Length + 2).TrimEnd(']').Split(',').Select(int.Parse).ToArray();
                // A For list starts with 90 plus its loop count, so 93 means three repeats.
                int repeats = name == "For" ? codes[0] - 90 : 0;
                // The leading value of For and IF lists is removed and never entered as a command.
                // For IF lists, that value is not used anywhere else either.
                if (name == "For" || name.StartsWith("IF")) codes = codes.Skip(1).ToArray();
                // "IF_A" becomes the routine "IF A". The codes map through Codes, so [1,3] is
                // entered as "MoveForward TurnRight".
                Enter(parts[0], name.Replace('_', ' '), string.Join(" ", codes.Select(c => Codes[c]).ToArray()), repeats);
            }
        }
    }

    /// <summary>
    /// Returns what the tap and the wait printed, including the sounds and ads lines that several
    /// tests search.
    /// </summary>
    static string Run(float seconds) { return Do("tap CompileButton", "wait " + seconds); }

    /// <summary>
    /// Reads the in-memory progress, not the file. Pack and level are both counted from 0.
    /// </summary>
    static ProgressState State(int pack, int level) { return (ProgressState)ResourcesCache.CurrentGameProgress.Progress[pack].Pack[level]; }

    /// <summary>
    /// The order must stay as it is: the stored ints 0–3 are cast straight to these values.
    /// </summary>
    enum ProgressState { Open, Locked, Done, Skipped }

    [Fact]
    public void ALevelIsBuiltFromItsFile()
    {
        Play(4, 6);
        string screen = Host.Show();

        foreach (string shown in new[] { "SimpleBlock(Clone) [GameBlock] x2", "BridgeBlock(Clone) [BridgeBlock, GameBlock]", "BlueFinishBlock [GameBlock]",
            "level Pack4/Level6: idle;", "stars left 1, blocks to pick 1, blocks carried 0", "Blue robot at 3,2,0 facing 0",
            "program (window shown, Main): Main [_ _ _ _ _ _ _ _ _ _]", "SkipButton [InterfaceButton SkipLevelOpenPanel, LocText]" })
            Assert.Contains(shown, screen);
        // Lists only active buttons (includeInactive is false), in hierarchy order, so the buttons
        // the level allows are checked in their panel order.
        Assert.Equal(new[] { "MoveForward(Clone)", "TurnLeft(Clone)", "TurnRight(Clone)", "PickUp(Clone)", "CreateBlock(Clone)" },
            Flow.ActionPanel.GetComponentsInChildren<ActionButton>(false).Select(b => b.name).ToArray());
        Assert.Equal(new Vector3(-5.45f, -1.860003f, -7.2f), Flow.CameraLook.localPosition);
        Assert.Equal("Green_SkyBox", RenderSettings.skybox.name);
    }

    [Fact]
    public void BProgramsAreEditedByTapsAndDrags()
    {
        Play(5, 23);
        Enter("Blue", "Proc1", "MoveForward TurnRight");
        // Tapping a filled slot removes its command and closes the gap: Proc1 [Move Right] becomes
        // [Right _].
        Do("slot 0");
        Assert.Contains("Main [_] Proc1 [Right _]", Host.Show());
        // Inserts at slot 0 and shifts Right along, giving [Move Right]. The next line then
        // removes Right and drops Left after slot 0.
        Do("drop MoveForward before 0");
        Assert.Contains("Proc1 [Move Right]", Host.Show());
        Do("slot 1", "drop TurnLeft after 0");
        Assert.Contains("Proc1 [Move Left]", Host.Show());

        Enter("Blue", "For", "Proc1", 4);
        Enter("Blue", "IF A", "TurnRight");
        Enter("Blue", "IF B", "TurnLeft");
        Enter("Blue", "Main", "For");
        Assert.Contains("program (window shown, Main): Main [For] Proc1 [Move Left] For x4 [Proc1] IF A [Right] IF B [Left]", Host.Show());

        Do("tap RedCoddy", "action MoveForward");
        // Red's single command is padded to its four slots with -1. Blue's Main holds code 12, the
        // For call entered above.
        Assert.Equal(new[] { 1, -1, -1, -1 }, Robot("Red").MainAlgorithm);
        Assert.Equal(new[] { 12 }, Robot("Blue").MainAlgorithm);
    }

    [Fact]
    public void CTheCompileButtonRunsEveryRobotsProgram()
    {
        Play(5, 9);
        Solve("Blue Main=[1,6,8,5,5,6,3,1]");
        // A second tap on the running compile button stops the run and puts blue back on its start
        // cell.
        Do("tap CompileButton");
        string running = Host.Show();
        Assert.Contains("level Pack5/Level9: running; compile button DebugButton", running);
        Assert.Contains("Main [Move PickUp *Create Jump Jump PickUp Right Move]", running);
        Do("tap CompileButton");
        Assert.Contains("level Pack5/Level9: idle; compile button CompileButton", Host.Show());
        Assert.Contains("Blue robot at 3,2,0 facing 0\n", Host.Show());
        Run(4);
        Assert.True(Flow.LevelIsCompleted);

        foreach (string level in new[] {
            "5 23 Blue Main=[12] Proc1=[1,13] For=[95,9] IF_A=[101,3] IF_B=[102,2]; Red Main=[1,12,1,1] For=[93,4]; Green Main=[1,4,1,1,7,1]",
            "5 21 Blue Main=[1,6,1,1,7,8,1,1,7,1,1]",
            "5 20 Blue Main=[1,1,7,1]; Red Main=[1,12,1,1] For=[93,4]",
            "5 13 Blue Main=[1,1,1]; Red Main=[4,1,1,1]",
            "0 22 Blue Main=[11,11] Proc1=[1,1] Proc2=[5,9] Proc3=[10,3]" })
        {
            // The count of 3 keeps the whole program, spaces and all, in words[2].
            string[] words = level.Split(new[] { ' ' }, 3);
            Play(int.Parse(words[0]), int.Parse(words[1]));
            Solve(words[2]);
            Run(6);
            Assert.True(Flow.LevelIsCompleted, level + "\n" + Host.Show());
        }

        // Red's window never opened and red has run no command when blue builds beside it.
        Play(5, 16);
        Solve("Blue Main=[1,6,3,8,2,1,1]");
        Run(8);
        Assert.True(Robot("Blue").IsWin);
    }

    [Fact]
    public void DAFallStopsTheRunWithTheErrorUntilReset()
    {
        Play(4, 4);
        // Turns left and then walks off the map, so the run stops on the first Move.
        Solve("Blue Main=[2,1,1]");
        Assert.Contains("sounds: Compile, Walk, Error", Run(2));
        string screen = Host.Show();
        Assert.Contains("level Pack4/Level4: stopped; compile button ErrorButton", screen);
        Assert.Contains("Blue robot at 2,2,0 facing 270, fell", screen);
        Assert.Contains("Main [Left *!Move Move _ _ _ _]", screen);

        // Resetting keeps the ! on the slot that failed.
        Do("tap CompileButton");
        screen = Host.Show();
        Assert.Contains("level Pack4/Level4: idle; compile button CompileButton", screen);
        Assert.Contains("Blue robot at 3,2,0 facing 0\n", screen);
        Assert.Contains("Main [Left !Move Move _ _ _ _]", screen);
        // Tapping slot 2 removes the second Move, and the ! mark is gone from the list as well.
        Do("slot 2");
        Assert.Contains("Main [Left Move _ _ _ _ _]", Host.Show());
    }

    [Fact]
    public void EAWinSavesProgressAdvertisesAndNextPlaysOn()
    {
        // Only level 0 of each pack is open, so every win below is what opens the next level.
        SaveProgress(1);
        Play(0, 0);
        string[] programs = { "[1,1]", "[1,1,3,1,1]", "[1,1,2,1,1]", "[1,5,1]", "[1,1,3,1]" };
        for (int level = 0; level < 5; level++)
        {
            Assert.Equal(ProgressState.Locked, State(0, level + 1));
            Solve("Blue Main=" + programs[level]);
            string won = Run(3);
            Assert.Contains("LevelCompleted", won);
            // The first four wins show a banner and the fifth shows an interstitial.
            Assert.Contains("ads: show " + (level < 4 ? "BANNER_BOTTOM" : "INTERSTITIAL"), won);
            Assert.Contains("PlayNextLevel [InterfaceButton PlayNextLevel, LocText] \"Next\"", Host.Show());
            Assert.Equal(ProgressState.Done, State(0, level));
            Assert.Equal(ProgressState.Open, State(0, level + 1));
            Assert.Contains("ads: hide BANNER", Do("tap PlayNextLevel", "wait 3"));
            if (Flow.ActiveTutorial != null) Do("tap SkipTutorialButton");
            Assert.Contains("level Pack0/Level" + (level + 1) + ": idle", Host.Show());
        }
        // Reloads from disk to show the wins were saved: five Done, level 5 Open, level 6 still
        // Locked.
        ResourcesCache.LoadProgress();
        Assert.Equal(new[] { 2, 2, 2, 2, 2, 0, 1 }, ResourcesCache.CurrentGameProgress.Progress[0].Pack.Take(7));

        // Reopens every level, so pack 3's last level can be played. Next from there leads back to
        // scene 0.
        SaveProgress();
        Play(3, 23);
        Solve("Blue Main=[1,7,1,1,1]; Red Main=[1,12,1,1] For=[94,4]");
        Run(4);
        string back = Do("tap PlayNextLevel", "wait 2");
        Assert.Contains("scene 0 loaded", back);
        Assert.Contains("ads: show INTERSTITIAL", back);
        Assert.Equal(ProgressState.Done, State(3, 23));
    }

    [Fact]
    public void FPauseStepsOneCommandPerTap()
    {
        Play(0, 4);
        Solve("Blue Main=[1,1,3,1]");
        // Pausing before the run puts it into step mode, where the robot waits for StepButton.
        Do("tap PauseButton");
        Assert.True(Flow.TracertyText.activeSelf);
        Run(2);
        Assert.Contains("running, step mode", Host.Show());
        Do("tap StepButton");
        // One step moves blue from its start at 3,2,1 by a single MoveForward.
        Assert.Contains("Blue robot at 3,3,1 facing 0", Host.Show());
        Do("tap StepButton");
        Assert.Contains("Blue robot at 3,4,0 facing 0", Host.Show());
        // Pausing again leaves step mode, and the rest of the program runs on its own.
        Do("tap PauseButton", "wait 2");
        Assert.True(Flow.LevelIsCompleted);
        Assert.DoesNotContain("step mode", Host.Show());
    }

    [Fact]
    public void GTheSpeedButtonDoublesThePaceWhileIdle()
    {
        Play(0, 4);
        Solve("Blue Main=[1,1,3,1]");
        Do("tap SpeedButton");
        Assert.Contains("level Pack0/Level4: idle, fast", Host.Show());
        Assert.Equal("FastSpeed", Flow.MainIncreseTimeButton.GetComponent<SpriteRenderer>().sprite.name);
        Do("tap SpeedButton");
        Assert.Equal("NormalSpeed", Flow.MainIncreseTimeButton.GetComponent<SpriteRenderer>().sprite.name);
        // With speed on, the level finishes within the compile tap itself, with no wait.
        Do("tap SpeedButton", "tap CompileButton");
        Assert.True(Flow.LevelIsCompleted);

        Play(0, 4);
        Solve("Blue Main=[1,1,3,1]");
        Do("tap CompileButton");
        Assert.False(Flow.LevelIsCompleted);
        // Turning speed on during a normal-speed run finishes the level at once and leaves IsSpeed
        // off.
        Do("tap SpeedButton");
        Assert.True(Flow.LevelIsCompleted && !Flow.IsSpeed);
    }

    [Fact]
    public void HRestartSkipAndBackToTheMenu()
    {
        Play(0, 4);
        Solve("Blue Main=[1,1]");
        // Restart reloads the level with an empty Main and blue back on its start cell.
        Do("tap CompileButton", "tap RestartButton", "wait 3");
        string screen = Host.Show();
        Assert.Contains("level Pack0/Level4: idle;", screen);
        Assert.Contains("Blue robot at 3,2,1 facing 0", screen);
        Assert.Contains("Main [_ _ _ _]", screen);

        Do("action MoveForward", "tap CompileButton", "tap SkipButton");
        Assert.Contains("SkipLevelOK [InterfaceButton SkipLevelOK, LocText] \"OK\"", Host.Show());
        Do("tap SkipLevelOK", "wait 3");
        Assert.Contains("level Pack0/Level5: idle;", Host.Show());
        // Skipping saves 3 for the level and stores today's date under LastSkipUse in dd.MM.yyyy
        // form.
        Assert.Equal(ProgressState.Skipped, State(0, 4));
        Assert.Equal(DateTime.Now.ToString("dd.MM.yyyy"), PlayerPrefs.GetString("LastSkipUse"));
        // Once used, SkipButton is not shown on the next level.
        Assert.DoesNotContain("SkipButton", Host.Show());
        Do("action MoveForward");
        Run(1);
        Assert.Contains("Blue robot at 4,3,0", Host.Show());

        Do("tap ButtonOptions", "tap OpenExit");
        string back = Do("tap ExitFromScene", "wait 1");
        Assert.Contains("scene 0 loaded", back);
        Assert.True(ResourcesCache.MainScenePreload);
        Assert.Contains("ads: show INTERSTITIAL", back);
    }

    [Fact]
    public void ITutorialsShowOnceWhilePausedAndReplay()
    {
        Play(0, 0, true);
        Assert.True(Flow.IsPaused && ShowsTutorialText(0));
        // The MoveForward tap made during the tutorial adds nothing to Main, which stays [-1, -1].
        Do("action MoveForward", "tutorial", "tutorial");
        Assert.Equal(new[] { -1, -1 }, Robot("Blue").MainAlgorithm);
        Assert.True(ShowsTutorialText(2));
        Assert.Contains("hand Hand1(Clone)", Host.Show());
        Do("tutorial");
        Assert.Contains("hand Hand2(Clone)", Host.Show());
        // Six more steps bring the total to nine "tutorial" commands, which ends the tutorial and
        // unpauses.
        for (int step = 3; step < 9; step++) Do("tutorial");
        Assert.True(Flow.ActiveTutorial == null && !Flow.IsPaused);
        Assert.Contains("hand ActionHand1(Clone)", Host.Show());
        Assert.Contains("ReplayTutorialButton [InterfaceButton ReplayTutorial, LocText]", Host.Show());

        Do("tap ReplayTutorialButton");
        Assert.True(Flow.IsPaused && ShowsTutorialText(0));
        Do("tap SkipTutorialButton");
        Assert.True(Flow.ActiveTutorial == null && !Flow.IsPaused);

        // Starting the level again does not open the tutorial; only the replay button is offered.
        Play(0, 0, true);
        Assert.True(Flow.ActiveTutorial == null);
        Assert.Contains("ReplayTutorialButton", Host.Show());
    }

    [Fact]
    public void JTheCameraTurnsAndZoomsAndTheOptionsWorkHere()
    {
        Play(0, 4);
        Do("turn 150 -400");
        Assert.NotEqual(0, Mathf.RoundToInt(Flow.CameraLook.eulerAngles.y));
        Assert.Equal(359f, Flow.CameraLook.eulerAngles.x, 1);
        Do("wheel 1");
        Assert.Equal(47.25f, Flow.Main3dCamera.fieldOfView);
        Do("wheel 1");
        Assert.Equal(42f, Flow.Main3dCamera.fieldOfView);
        Do("wheel -5");
        Assert.Equal(80f, Flow.Main3dCamera.fieldOfView);
        Do("pinch 50");
        Assert.Equal(70f, Flow.Main3dCamera.fieldOfView);

        // Escape opens the options panel, which the output reports as a new OppenedPanel object.
        Assert.Contains("+ OppenedPanel", Do("key Escape"));
        Assert.True(Flow.IsPaused);
        Do("tap SoundButton");
        Assert.False(ResourcesCache.SoundOn);
        Assert.Contains("stopped, volume", Host.Show());
        Do("tap SoundButton");
        Assert.True(ResourcesCache.SoundOn);
        string english = Host.TextOf(Host.Find("RestartButton"));
        Do("tap OpenLanguagePanel", "tap RuLanguage", "tap ApplyLocalization", "wait 1");
        Assert.NotEqual(english, Host.TextOf(Host.Find("RestartButton")));
        Assert.Equal(MenuTests.Loc("Russian", "UI", "Restart"), Host.TextOf(Host.Find("RestartButton")));
        // Russian is stored as 1, the value MenuTests checks too.
        Assert.Equal(1, PlayerPrefs.GetInt("Localization"));
        Assert.Null(GameObject.Find("OppenedPanel"));
        Assert.False(Flow.IsPaused);
    }

    [Fact]
    public void KTheBreakpointFlareAndFpsCounterRun()
    {
        Play(4, 8);
        Solve("Blue Main=[1,1]");
        AnimateTiledTexture face = Host.Find("BreakPointFace").GetComponent<AnimateTiledTexture>();
        Assert.False(face.enabled);
        Run(3);
        Assert.True(Flow.LevelIsCompleted);
        // The breakpoint face starts animating only once the level is won.
        Assert.True(face.enabled);
        Vector2 frame = face.GetComponent<Renderer>().material.GetTextureOffset("_MainTex");
        // 0.15 s is long enough for the tiled texture to move to another frame offset.
        Do("wait 0.15");
        Assert.NotEqual(frame, face.GetComponent<Renderer>().material.GetTextureOffset("_MainTex"));
        Assert.Contains("label \"60.00\"", Host.Show());

        // Must come before Play, so the boot reads the built Pack5/Level0. The copied root stays
        // in place until Dispose.
        HeadOnLevel();
        Play(5, 0);
        Solve("Blue Main=[1]; Red Main=[1]");
        string run = Do("tap CompileButton");
        Assert.Contains("+ CollisionFlare(Clone)", run);
        Assert.Contains("- CollisionFlare(Clone)", Do("wait 1"));
    }

    [Fact]
    public void ErrorsStopTheRunAndMarkTheSlotThatFailed()
    {
        // level, program, seconds to run (fast for the 1000-call overflow), a tap after, what the screen shows
        foreach (string[] run in new[] {
            new[] { "4 4", "Blue Main=[1]", "1", "wait 0", "ErrorButton", "Blue robot at 3,3,0 facing 0, dead" },
            new[] { "0 7", "Blue Main=[1,1]", "1", "wait 0", "ErrorButton", "Blue robot at 3,3,0 facing 0, collided" },
            new[] { "3 10", "Blue Main=[1,1,4,4]; Red Main=[1,4,1]", "2", "tap BlueCoddy", "ErrorButton", "Blue robot at 1,4,0 facing 0, dead", "Main [Move Move *!Sleep Sleep]" },
            new[] { "5 0", "Blue Main=[1]; Red Main=[1]", "1", "wait 0", "ErrorButton", "Blue robot at 3,2,0 facing 90, collided", "Red robot at 3,2,0 facing 270, collided" },
            new[] { "0 17", "Blue Main=[9] Proc1=[9,1,1]", "1", "tap Proc1_Blue", "StackErrorButton", "Proc1 [*!Proc1 Move Move]" },
            new[] { "0 17", "Blue Main=[9] Proc1=[10,1,1] Proc2=[9,1,1]", "1", "tap Proc1_Blue", "StackErrorButton", "Proc1 [*!Proc2 Move Move]" },
            new[] { "0 17", "Blue Main=[9] Proc1=[3,9]", "240", "wait 0", "StackErrorButton", "Proc1 [*!Right Proc1 _]" } })
        {
            // Only the head-on row needs the built level; every other row plays shipped levels.
            if (run[0] == "5 0") HeadOnLevel();
            Play(int.Parse(run[0].Split(' ')[0]), int.Parse(run[0].Split(' ')[1]));
            // The level is already loaded, so the shipped root is put back at once. Later rows
            // then read shipped files while the built copy stays on disk until Dispose.
            Resources.Root = shipped;
            Solve(run[1]);
            // Only the overflow row turns speed on, so its long run finishes within the 240 s it
            // is given.
            if (run[2] == "240") Do("tap SpeedButton");
            Run(float.Parse(run[2]));
            // The command in the fourth column runs after the run. Tapping BlueCoddy or Proc1_Blue
            // opens the routine whose failed slot the later columns check.
            Do(run[3]);
            Assert.Contains("; compile button " + run[4], Host.Show());
            foreach (string shown in run.Skip(5)) Assert.Contains(shown, Host.Show());
        }
        // The overflow, last above, is reset like the others, though the level has no stars to hold the finish check back.
        Do("tap CompileButton");
        // The level here is the last one played in the loop, the overflow row on Pack0/Level16.
        Assert.Contains("; compile button CompileButton", Host.Show());
    }

    [Fact]
    public void TapsInTheIfLayoutFollowTheBranchLastEdited()
    {
        Play(2, 6);
        // After the drops into A, the tap on TurnLeft also lands in A, because A was the branch
        // last edited.
        Do("tap If_Blue", "drop TurnRight A", "drop MoveForward before A 1", "action TurnLeft");
        Assert.Contains("IF A [Move Right Left] IF B [_ _ _]", Host.Show());
        // With A's three slots full, the TurnRight tap lands in B. After the drop into B, the
        // TurnLeft tap follows B too.
        Do("action TurnRight", "drop MoveForward after B 1", "action TurnLeft");
        Assert.Contains("IF A [Move Right Left] IF B [Right Move Left]", Host.Show());
    }

    [Fact]
    public void AnEmptySlotEndsARoutineAndItsCallerGoesOn()
    {
        Play(0, 16);
        MapCoords start = Robot("Blue").CurrentCoddyPosition;
        // Main calls Proc1 three times. Proc1's second slot is empty, which ends it after one Move
        // each time.
        Solve("Blue Main=[9,9,9] Proc1=[1]");
        Run(6);
        MapCoords end = Robot("Blue").CurrentCoddyPosition;
        // The city-block distance of 3 between start and end shows that each of the three calls
        // moved the robot once.
        Assert.Equal(3, Math.Abs(end.i - start.i) + Math.Abs(end.j - start.j));
        Assert.False(Flow.LevelIsCompleted);
    }

    [Fact]
    public void StepModeTakesOneTapPerCommandInsideProcedures()
    {
        Play(0, 17);
        // Main calls Proc2, and Proc2 is Move, Proc1, Move, with Proc1 being Move and Right.
        Solve("Blue Main=[10] Proc1=[1,3] Proc2=[1,9,1]");
        // Three steps cover Proc2's Move, Proc1's Move and Proc1's Right, so entering Proc1 costs
        // no tap of its own.
        Do("tap PauseButton", "tap CompileButton", "tap StepButton", "tap StepButton", "tap StepButton");
        Assert.Contains("Blue robot at 2,3,0 facing 90", Host.Show());
        Do("tap StepButton");
        // The fourth step is Proc2's last Move, taken after returning from Proc1.
        Assert.Contains("Blue robot at 3,3,0 facing 90", Host.Show());
    }

    [Fact]
    public void TheActionHandsFollowTheProgramAndHideWhileRunning()
    {
        Play(0, 13, true);
        // Seven tutorial steps finish this level's tutorial and leave the action hand showing.
        for (int step = 0; step < 7; step++) Do("tutorial");
        Do("tap Proc1_Blue", "tap Main_Blue");
        Assert.Contains("hand ActionHand2(Clone) clip 0", Host.Show());
        Enter("Blue", "Proc1", "MoveForward TurnRight MoveForward TurnLeft");
        // The hand's clip number changes as routines are filled: 0 when empty, 3 after Proc1, 4
        // after Main.
        Assert.Contains("hand ActionHand2(Clone) clip 3", Host.Show());
        Enter("Blue", "Main", "Proc1 Proc1 Proc1");
        Assert.Contains("hand ActionHand2(Clone) clip 4", Host.Show());
        Do("tap CompileButton");
        // The hand is hidden while running and comes back with the same clip once the run is
        // stopped.
        Assert.DoesNotContain("hand ActionHand2", Host.Show());
        Do("tap CompileButton");
        Assert.Contains("hand ActionHand2(Clone) clip 4", Host.Show());
    }
}
