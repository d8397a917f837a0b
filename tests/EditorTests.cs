// The level editor's jobs (scene 2), driven as the program drives them: Host.Boot on the editor scene, then typed commands.
// Each test works in a folder of its own holding Assets/Resources, which is the current directory while it runs,
// because Editor.SaveLevel writes Assets\Resources\Levels\NAME.bytes relative to it.
using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;
using static GameTests;

/// <summary>
/// xUnit builds a new instance for each test and calls Dispose after it, so every test gets its own
/// copy of the resources and leaves the process's current directory and Resources.Root as it found
/// them.
/// </summary>
public class EditorTests : IDisposable
{
    /// <summary>
    /// A fresh GUID in the folder name keeps the levels saved by one test out of every other test.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "editor-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// Field initializers run before the constructor body changes the directory and the root, so
    /// these hold the values Dispose has to restore.
    /// </summary>
    readonly string cwd = Directory.GetCurrentDirectory(), root = Resources.Root;

    public EditorTests()
    {
        string resources = Path.Combine(dir, "Assets/Resources");
        CopyResources(resources, "Pack0");
        // Both are set: the current directory decides where the editor writes a level, and Root
        // decides where Resources reads it, so a level saved here is the one read back.
        Directory.SetCurrentDirectory(dir);
        Resources.Root = resources;
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(cwd);
        Resources.Root = root;
        Directory.Delete(dir, true);
        // Checked last, after cleanup, so a test that ran every assert still fails if any script
        // threw during it, and a failure here still leaves the folder deleted.
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>`Host.exe --editor NAME`: the editor scene on that level.</summary>
    string Open(string name)
    {
        // Set before Boot so that the editor scene which Boot starts opens this level.
        EditorScene.SelectedLevel = name;
        Host.Boot(Host.EditorSceneIndex, Path.Combine(dir, "data"));
        return Host.Show();
    }

    string LevelFile(string name)
    {
        return Path.Combine(dir, "Assets/Resources/Levels/" + name + ".bytes");
    }

    /// <summary>The level as the game reads it from the file.</summary>
    Level Saved(string name)
    {
        // The same BinaryFormatter format the last test uses to write a level file directly.
        using (Stream file = File.OpenRead(LevelFile(name))) return (Level)new BinaryFormatter().Deserialize(file);
    }

    /// <summary>Row j of layer k in `show`, e.g. "  j2:  -1   0   0 ...".</summary>
    static string Row(string screen, int k, int j)
    {
        // Cutting at the layer's header makes First find row j of this layer and not the same
        // label in an earlier one; a layer printed as vacant has no rows, so the match would then
        // come from a later layer, and a missing header makes Substring throw.
        string layer = screen.Substring(screen.IndexOf(" layer k=" + k));
        return layer.Split('\n').First(l => l.StartsWith("  j" + j + ":"));
    }

    const string Save = "gui СОХРАНИТЬ УРОВЕНЬ";

    /// <summary>Three floor blocks, the blue exit, the blue robot facing +i with Main 3 and FOR 1, Forward and Left allowed.</summary>
    static void Design()
    {
        // Block 0 is selected at start, so the first three taps store 0 at 2,2, 3,2 and 4,2; the
        // exit at 4,3 is stored as 100, and one Rotate turns the robot from 0 to 90, as the later
        // tests read back.
        Do("cell 2 2 0", "cell 3 2 0", "cell 4 2 0", "gui Синий финиш", "cell 4 3 0",
            "gui Синий Coddy", "cell 2 2 0", "gui Синий Coddy Rotate", "type MAIN Max16 3", "type FOR 1",
            "gui Метод прямо (-)", "gui Метод налево (-)");
    }

    [Fact]
    public void ANewLevelIsEditedByTapsAndButtons()
    {
        string screen = Open("Mine");
        Assert.Contains("editor: level Mine (new), selected block 0", screen);
        // A new level is an 8 by 8 floor of -1 cells with nothing above, hence the 64 empty
        // blocks.
        for (int j = 0; j < 8; j++) Assert.Equal("  j" + j + ":" + string.Concat(Enumerable.Repeat("  -1", 8)), Row(screen, 0, j));
        Assert.Contains(" layer k=1: vacant", screen);
        Assert.Contains("EmptyBlock(Clone) [EditingBlock] x64", screen);

        // The press reports the code under the cursor before it changes; afterwards 1,1 holds
        // block 0, as row j1 shows.
        Assert.Contains("left press over cell 1,1,0 (-1)", Do("cell 1 1 0"));
        // The block chosen next stores code 1, which shows at 2,1; the block put at 6,6 is taken
        // away again by the right press, leaving row j6 all -1.
        Do("gui Колья", "cell 2 1 0", "cell 6 6 0", "cell 6 6 0 right");
        Do("gui Синий Coddy", "cell 1 1 0", "gui Синий Coddy Rotate", "gui Синий Coddy Rotate");
        // Each Rotate adds 90 from 0: two give the blue robot 180, and three give the green one
        // 270.
        Do("gui Зеленый Coddy", "cell 5 5 0", "gui Зеленый Coddy Rotate", "gui Зеленый Coddy Rotate", "gui Зеленый Coddy Rotate");
        Do("gui Красный Coddy", "cell 4 4 0", "cell 4 5 0 right");   // a right press anywhere takes the red robot away
        // The named fields land in the blue robot's limits, and the field named by its position
        // gives the green robot Main 7, although the red robot was chosen last.
        Do("type MAIN Max16 6", "type Proc1 2", "type IF-A 3", "type IF-B 4", "type FOR 5", "type 1150,530 7");
        // The right press takes away the star at 2,3, so only 2,4 is listed.
        Do("gui STAR", "cell 2 3 0", "cell 2 4 0", "cell 2 3 0 right");
        Do("gui cr_Block", "cell 3 3 0", "gui Позиция камеры", "cell 3 1 0");
        // A method button reads (-) while the method is off and (+) once it is on, so the second
        // method is turned on and off again and only Forward ends allowed.
        Do("gui Метод прямо (-)", "gui Метод поднять (-)", "gui Метод поднять (+)");

        screen = Host.Show();
        Assert.Equal("  j1:  -1   0   1  -1  -1  -1  -1  -1", Row(screen, 0, 1));
        Assert.Equal("  j6:  -1  -1  -1  -1  -1  -1  -1  -1", Row(screen, 0, 6));
        Assert.Contains("blue robot: at 1,1,0 rotate 180; Main 6 Proc1 2 Proc2 0 Proc3 0 IF-A 3 IF-B 4 FOR 5", screen);
        Assert.Contains("red robot: none;", screen);
        Assert.Contains("green robot: at 5,5,0 rotate 270; Main 7", screen);
        Assert.Contains("stars: 2,4,0\n", screen);
        Assert.Contains("blocks to create: 3,3,0\n", screen);
        Assert.Contains("camera look: -7.200001 -1.860003 -14.2,", screen);
        Assert.Contains("allowed: Forward True, Left False, Right False, Sleep False, Jump False, Use False, PickUp False, Create False", screen);
        Assert.Contains("| Метод прямо (+) |", screen);
        // Compared to three decimals, since the angle read back from the quaternion is not exactly
        // 180.
        Assert.Equal(0f, GameObject.Find("BlueCoddyStart").transform.rotation.eulerAngles.y - 180f, 3);
        Assert.Null(GameObject.Find("RedCoddyStart"));
        Assert.NotNull(GameObject.Find("CameraStartPos"));
    }

    [Fact]
    public void BSaveWritesTheLevelWithTheForAndIfOffsets()
    {
        Open("Pack0/Level7");
        Design();
        Do("type IF-A 2");
        Assert.Contains("log: SAVED!!!!", Do(Save));

        Level level = Saved("Pack0/Level7");
        Assert.Equal(new[] { 0, 0, 0, 100 }, new[] { level.Map[2, 2, 0], level.Map[3, 2, 0], level.Map[4, 2, 0], level.Map[4, 3, 0] });
        Assert.Equal(-1, level.Map[0, 0, 0]);
        // An upper cell with nothing in it is stored as -2, and a floor cell without a block as
        // -1.
        Assert.Equal(-2, level.Map[2, 2, 1]);
        Assert.True(level.BlueCoddy);
        Assert.Equal(new[] { 2, 2, 0 }, new[] { level.BlueCoddyPosition.i, level.BlueCoddyPosition.j, level.BlueCoddyPosition.k });
        Assert.Equal(90, level.BlueCoddy_Rotate);
        Assert.Equal(3, level.BlueCoddy_Main);
        Assert.Equal(2, level.BlueCoddy_FOR);      // shown + 1: the loop header takes a slot
        // IF-A, typed as 2, is stored as 3, and IF-B, left at 0, as 1: each IF count is also saved
        // one above what is shown.
        Assert.Equal(3, level.BlueCoddy_IF_A);
        Assert.Equal(1, level.BlueCoddy_IF_B);
        Assert.False(level.RedCoddy);
        Assert.True(level.AllowMethod_Forward && level.AllowMethod_Left && !level.AllowMethod_Right);
        Assert.Contains("FOR 1", Host.Show());       // the panel keeps what was typed
    }

    [Fact]
    public void CAnExistingLevelOpensWithItsValuesAndSavesUnchanged()
    {
        Open("Pack0/Level5");
        Design();
        Do("gui STAR", "cell 3 2 0", "gui cr_Block", "cell 4 2 0", Save);
        // Kept so that reopening and saving without edits can be compared byte for byte, which
        // only holds if loading takes back the offsets added on save.
        byte[] first = File.ReadAllBytes(LevelFile("Pack0/Level5"));

        string screen = Open("Pack0/Level5");
        Assert.Contains("editor: level Pack0/Level5, selected block 0", screen);
        Assert.Equal("  j2:  -1  -1   0   0   0  -1  -1  -1", Row(screen, 0, 2));
        Assert.Equal("  j3:  -1  -1  -1  -1 100  -1  -1  -1", Row(screen, 0, 3));
        // Shown as FOR 1, although the file holds 2.
        Assert.Contains("blue robot: at 2,2,0 rotate 90; Main 3 Proc1 0 Proc2 0 Proc3 0 IF-A 0 IF-B 0 FOR 1", screen);
        Assert.Contains("stars: 3,2,0\n", screen);
        Assert.Contains("blocks to create: 4,2,0\n", screen);
        Assert.Contains("allowed: Forward True, Left True, Right False", screen);
        Assert.Contains("BlueCoddyStart [Coddy]", screen);
        Assert.Contains("TheStar(Clone) [Star]", screen);

        Do(Save);
        Assert.Equal(first, File.ReadAllBytes(LevelFile("Pack0/Level5")));
    }

    [Fact]
    public void DASavedLevelPlaysInTheGameAsDesigned()
    {
        Open("Pack0/Level0");
        Design();
        Do(Save);

        // The player's way in: the menu, pack 0, its first level (now the one just saved).
        Host.Boot(Host.MenuSceneIndex, Path.Combine(dir, "data"));
        Do("wait 5", "tap PlayButton", "tap Pack0", "cell 1", "wait 3", "tap SkipTutorialButton");
        string screen = Host.Show();
        Assert.Contains("level Pack0/Level0: idle;", screen);
        Assert.Contains("Blue robot at 2,2,0 facing 90", screen);
        // Three Main slots and, from the stored FOR 2, one loop slot after the header.
        Assert.Contains("Main [_ _ _] For x1 [_]", screen);
        Assert.Contains("SimpleBlock(Clone) [GameBlock] x3", screen);

        // The loop repeats Forward twice, taking the robot from 2,2 to 4,2 along +i; the turn and
        // one more step bring it to the exit at 4,3.
        Do("tap For_Blue", "loop 2", "action MoveForward", "tap Main_Blue", "drop For", "action TurnLeft", "action MoveForward");
        Assert.Contains("Main [For Left Move] For x2 [Move]", Host.Show());
        string said = Do("tap CompileButton", "wait 15");
        Assert.Contains("+ LevelCompletedText", said);
        Assert.Contains("Blue robot at 4,3,0", Host.Show());
    }

    [Fact]
    public void EColumnsStackToFourAndAnEmptiedFloorStaysClickable()
    {
        Open("Mine");
        // The two taps with block 0 fill layers 0 and 1, and the two with the next block fill
        // layers 2 and 3 with code 1.
        Do("cell 0 0 0", "cell 0 0 0", "gui Колья", "cell 0 0 0", "cell 0 0 0");
        Assert.Contains("left press over cell 0,0,3 (1)", Do("cell 0 0 3"));   // the column is full: nothing is added
        string screen = Host.Show();
        // Substring(5, 4) skips the five characters of "  j0:" and takes the four-character field
        // of cell i = 0.
        Assert.Equal(new[] { "   0", "   0", "   1", "   1" }, Enumerable.Range(0, 4).Select(k => Row(screen, k, 0).Substring(5, 4)).ToArray());

        // Right presses take the topmost block whatever block type is chosen; the last one leaves an empty floor cell.
        Do("cell 0 0 3 right", "gui Простой", "cell 0 0 2 right", "cell 0 0 1 right", "cell 0 0 0 right");
        screen = Host.Show();
        Assert.Equal("  j0:  -1  -1  -1  -1  -1  -1  -1  -1", Row(screen, 0, 0));
        Assert.Contains(" layer k=1: vacant", screen);
        // The block added here is removed by the first right press; the second press, on the empty
        // floor, changes nothing, so all 64 empty blocks remain.
        Assert.Contains("left press over cell 0,0,0 (-1)", Do("cell 0 0 0", "cell 0 0 0 right", "cell 0 0 0 right"));
        Assert.Contains("EmptyBlock(Clone) [EditingBlock] x64", Host.Show());
    }

    [Fact]
    public void FARemovedRobotIsSavedAbsentAndSavingAgainKeepsTheLimits()
    {
        Open("Mine");
        Design();
        Do("gui Красный Coddy", "cell 5 5 0", "type 1350,420 2", "type MAIN Max16 3x");   // not a number: Main stays 3
        Do("cell 0 0 0 right");   // with the red robot chosen, a right press anywhere removes it
        Assert.Contains("red robot: none; Main 0 Proc1 0 Proc2 0 Proc3 0 IF-A 0 IF-B 0 FOR 2", Host.Show());
        Do(Save, Save);

        Level level = Saved("Mine");
        Assert.False(level.RedCoddy);
        Assert.Equal(2, level.RedCoddy_FOR);
        // Saving twice gives 2, not 3: the offset is added to the shown FOR 1 each time, and
        // reopening still shows FOR 1.
        Assert.Equal(2, level.BlueCoddy_FOR);
        Assert.Contains("blue robot: at 2,2,0 rotate 90; Main 3 Proc1 0 Proc2 0 Proc3 0 IF-A 0 IF-B 0 FOR 1", Open("Mine"));
    }

    [Fact]
    public void GACodeTheEditorDoesNotKnowOpensAsAnErrorBlockAndIsKept()
    {
        Level level = new Level();
        // Floor cells get -1 and upper cells -2, the same codes the editor writes for cells with
        // nothing in them.
        for (int i = 0; i < 8; i++) for (int j = 0; j < 8; j++) for (int k = 0; k < 4; k++) level.Map[i, j, k] = k == 0 ? -1 : -2;
        level.Map[3, 3, 0] = 99;
        using (Stream file = File.Create(LevelFile("Odd"))) new BinaryFormatter().Serialize(file, level);

        string screen = Open("Odd");
        Assert.Contains("editor: level Odd, selected block 0", screen);
        Assert.Equal("  j3:  -1  -1  -1  99  -1  -1  -1  -1", Row(screen, 0, 3));
        Assert.Contains("ErrorBlock(Clone) [EditingBlock]", screen);
        Assert.Contains("left press over cell 3,3,0 (99)", Do("cell 3 3 0"));   // it stays a cell: a block goes on top
        Do(Save);
        // The unknown code 99 survives the save, and the tapped block is stored on top of it as 0
        // in layer 1.
        Assert.Equal(new[] { 99, 0 }, new[] { Saved("Odd").Map[3, 3, 0], Saved("Odd").Map[3, 3, 1] });
    }
}
