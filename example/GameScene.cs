// The host's game (scene 1): the objects the scene would hold, the prefabs it loads and their animation events.
// Layout (canvas units, the screen is 1778 x 1000 of them around the centre, as in the menu): restart/skip/replay/options
// top left, compile/speed/pause/step down the left edge, the action panel along the top right with the robot's control
// window below it; the field fills the screen behind them, its level seen on the left.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds scene 1 and drives it from typed commands. Build creates the GameFlow object, an
/// orthographic interface camera, a 3D camera on a pivot and a canvas holding the field, the left
/// button column, the top row and the animated background panels, and hands each piece to GameFlow
/// or the component that uses it. Command and Show find that GameFlow again by its object name,
/// read its active control window and the tiles drawn under it, press them through Host taps and
/// drags, then let the engine settle. Show prints the level, each robot and its program slots, the
/// tutorial hand and the drawn labels.
/// </summary>
public static class GameScene
{
    /// <summary>Registered with Engine.RegisterScene(1, Build).</summary>
    public static void Build()
    {
        // The object must keep the name GameFlow: Flow() finds it with GameObject.Find, and panel
        // buttons given a null parent look it up by that name too.
        GameObject flowObject = new GameObject("GameFlow", typeof(AudioSource));
        GameFlow flow = flowObject.AddComponent<GameFlow>();
        // Serialized false in the scene: with the default true, FixedUpdate would build a level before the
        // opening clip's StartLoading has set one.
        flow.LevelIsRestarting = false;
        flow.TimeToCreateMethodDuplicate = 0.4f;

        // Orthographic size 5 makes the view 10 world units tall, which is what the canvas below
        // needs: 1000 canvas units at scale 0.01 also come to 10 units, so the layout fills the
        // screen height.
        GameObject ui = new GameObject("InterfaceCamera", typeof(Camera));
        ui.transform.position = new Vector3(0, 0, -10);
        flow.InterfaceCamera = ui.GetComponent<Camera>();
        flow.InterfaceCamera.orthographic = true;
        flow.InterfaceCamera.orthographicSize = 5f;
        // CameraLook is the pivot the camera turns around; CameraControl and GameFlow move it, and
        // Show reports its yaw and pitch, so the starting pitch of 350 shows as "pitch 350".
        GameObject look = new GameObject("CameraLook");
        look.transform.rotation = Quaternion.Euler(350, 0, 0);
        // The eye sits 30 up and 40 back from the pivot in the pivot's own frame, so turning the
        // pivot swings it around the level.
        GameObject eye = GamePrefabs.Child(look, "Main3dCamera", new Vector3(0, 30, -40), typeof(Camera));
        eye.transform.localRotation = Quaternion.Euler(37, 40, 0);
        eye.tag = "MainCamera";
        flow.CameraLook = look.transform;
        flow.Main3dCamera = eye.GetComponent<Camera>();

        GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
        canvas.transform.localScale = Vector3.one * 0.01f;
        flow.InterfaceCanvas = canvas.GetComponent<Canvas>();
        // The field spans the whole 1778 x 1000 screen at z 500, behind the buttons at z -100, so
        // taps that miss a button land on it; CameraScaller gets the 3D camera and CameraControl
        // the interface camera.
        GameObject field = Ui(canvas, "CameraControlLayout", new Vector3(0, 0, 500), 1, typeof(BoxCollider2D), typeof(CameraScaller), typeof(CameraControl));
        ((RectTransform)field.transform).sizeDelta = new Vector2(1778, 1000);
        field.layer = 11;
        field.GetComponent<CameraScaller>().CurrentCamera = eye;
        field.GetComponent<CameraScaller>().MainFlow = flow;
        field.GetComponent<CameraControl>().CameraLook = look;
        field.GetComponent<CameraControl>().CurrentCamera = flow.InterfaceCamera;
        field.GetComponent<CameraControl>().MainFlow = flow;

        // x -889 is the left edge of the 1778-wide screen. At scale Unit (80) the buttons'
        // positions are in units, e.g. compile at x 1.016 sits 81.28 canvas units inside the edge.
        GameObject column = Ui(canvas, "ControlButtons", new Vector3(-889, 130, -100), GamePrefabs.Unit);
        GameObject compile = Button(column, "CompileButton", new Vector3(1.016f, 1.5f, 0), typeof(CompileButton));
        compile.GetComponent<CompileButton>().MainFlow = flow;
        flow.MainCompileButton = compile.GetComponent<CompileButton>();
        GameObject speed = Button(column, "SpeedButton", new Vector3(-0.93f, 0, 0), typeof(IncreseTimeButton));
        // GamePrefabs.Button picks the sprite named after the object, here "SpeedButton", so it is
        // replaced with the NormalSpeed picture.
        speed.GetComponent<SpriteRenderer>().sprite = GamePrefabs.Picture("NormalSpeed");
        speed.GetComponent<IncreseTimeButton>().MainFlow = flow;
        flow.MainIncreseTimeButton = speed.GetComponent<IncreseTimeButton>();
        // Pause and step are OpenTracertyButton objects that are also InterfaceButtons of the
        // coroutine pause and step types, with the GameFlow object as their parent.
        flow.MainTracertyPause = Button(column, "PauseButton", new Vector3(-0.93f, -3.5f, 0), typeof(OpenTracertyButton));
        GamePrefabs.Pressed(flow.MainTracertyPause, InterfaceButton.InterfaceButtonTypes.CourutinePause, flowObject);
        flow.MainTracertyStep = Button(column, "StepButton", new Vector3(-0.93f, -5f, 0), typeof(OpenTracertyButton));
        GamePrefabs.Pressed(flow.MainTracertyStep, InterfaceButton.InterfaceButtonTypes.CourutineStep, flowObject);

        // y 480 is 20 canvas units below the top edge; the buttons at -0.88 units land at 480 -
        // 70.4 = 409.6.
        GameObject top = Ui(canvas, "TopButtons", new Vector3(-889, 480, -100), GamePrefabs.Unit);
        GamePrefabs.Text(GamePrefabs.Pressed(Button(top, "RestartButton", new Vector3(1, -0.88f, 0)), InterfaceButton.InterfaceButtonTypes.FullRestart, null), "Restart");
        flow.SkipButton = GamePrefabs.Text(GamePrefabs.Pressed(Button(top, "SkipButton", new Vector3(2.489f, -0.88f, 0)),
            InterfaceButton.InterfaceButtonTypes.SkipLevelOpenPanel, flowObject), "SkipLevel");
        flow.ReplayTutorialButton = GamePrefabs.Text(GamePrefabs.Pressed(Button(top, "ReplayTutorialButton", new Vector3(3.959f, -0.88f, 0), typeof(RectTransform)),
            InterfaceButton.InterfaceButtonTypes.ReplayTutorial, null), "Replay");
        // Skip and replay start hidden; GameFlow holds both references.
        flow.SkipButton.SetActive(false);
        flow.ReplayTutorialButton.SetActive(false);
        GamePrefabs.Text(GamePrefabs.Pressed(Button(top, "ButtonOptions", new Vector3(5.4f, -0.88f, 0)), InterfaceButton.InterfaceButtonTypes.OptionsPanelOpen, flowObject), "Options");

        flow.TracertyText = Ui(canvas, "TracertyText", new Vector3(0, 300, -100), 1, typeof(Animation));
        flow.TracertyText.SetActive(false);
        // The background panels' animator drives the scene's start and exit.
        flow.BackgroundPanels = Ui(canvas, "BackgroundPanels", Vector3.zero, 1, typeof(Animator), typeof(GameScenePanels));
        flow.BackgroundPanels.GetComponent<GameScenePanels>().MainFlow = flow;
        // On entry it plays the opening sound and calls StartLoading 0.5 later, the call that sets
        // the level before LevelIsRestarting matters.
        flow.BackgroundPanels.GetComponent<Animator>().OnState("Entry", "PlaySoundOpen");
        flow.BackgroundPanels.GetComponent<Animator>().OnState("Entry", "StartLoading", 0.5f);
        // Setting BacktoMainScene plays the same sound, then calls LoadMainScene 0.5 later.
        flow.BackgroundPanels.GetComponent<Animator>().OnParameter("BacktoMainScene", true, "PlaySoundOpen");
        flow.BackgroundPanels.GetComponent<Animator>().OnParameter("BacktoMainScene", true, "LoadMainScene", 0.5f);

        // Both are containers; Show reports their child counts as stars left and blocks still to
        // pick.
        flow.AllStars = new GameObject("AllStars");
        flow.AllBlockToCreate = new GameObject("AllBlockToCreate");
        new GameObject("ElectroSoundSource", typeof(AudioSource));
        new GameObject("FPS", typeof(PrintFPS));
    }

    static GameObject Ui(GameObject parent, string name, Vector3 at, float scale, params Type[] parts)
    {
        // RectTransform is put first so every UI child has one whatever parts are asked for; Child
        // parents it without keeping world position and puts it on layer 0.
        GameObject o = GamePrefabs.Child(parent, name, at, new[] { typeof(RectTransform) }.Concat(parts).ToArray());
        o.transform.localScale = Vector3.one * scale;
        return o;
    }

    static GameObject Button(GameObject parent, string name, Vector3 at, params Type[] parts)
    {
        // Same 1.4 x 1.3 unit collider as the action tiles, on layer 0.
        return GamePrefabs.Place(GamePrefabs.Button(name, new Vector2(1.4f, 1.3f), parts), parent, at, 0);
    }

    /// <summary>The scene's GameFlow; null when scene 1 is not loaded.</summary>
    public static GameFlow Flow()
    {
        // Null when no active object of that name exists, e.g. while another scene is loaded.
        GameObject o = GameObject.Find("GameFlow");
        return o != null ? o.GetComponent<GameFlow>() : null;
    }

    const string Usage = "  scene 1: action TYPE | slot [A|B] N | drop TYPE [before|after [A|B] N | A | B] | loop N | tutorial"
        + " | turn DX DY | wheel V | pinch PIXELS\n";

    /// <summary>A scene-specific typed command; null when the words are not one of this scene's.</summary>
    public static string Command(string[] words)
    {
        GameFlow flow = Flow();
        // With no GameFlow there is no window either, and each command below then reports that
        // nothing matches.
        ControlWindow window = flow != null ? flow.ActiveControlWindow : null;
        ActionButton.ActionTypes type;
        int n;
        switch (words[0])
        {
            case "action":
                // Needs exactly one word after "action"; an unknown type or a button that cannot
                // be found gives the same error.
                GameObject button = words.Length == 2 && TypeOf(words[1], out type) ? Source(flow, window, type) : null;
                if (button == null) return "  no such command button\n";
                Host.Tap(button);
                break;
            case "slot":
                // "slot 3" looks for Algo_3; "slot A 3" looks for Algo_If_A_3.
                GameObject tile = Slot(window, words, 1);
                if (tile == null) return "  no such slot\n";
                Host.Tap(tile);
                break;
            case "drop":
                GameObject from = words.Length >= 2 && TypeOf(words[1], out type) ? Source(flow, window, type) : null;
                // A drop needs a window as well, because every target is looked up under it.
                if (from == null || window == null) return "  no such command button\n";
                Vector3 to;
                if (words.Length == 2)
                {
                    // The free slot's background cell, the window's cells in the order they were drawn.
                    int free = Math.Max(0, window.SelectedAlgorithmList.IndexOf(-1));
                    GameObject cell = Engine.AllObjects().Where(o => o.activeInHierarchy && o.name == "AlgorithmBackground(Clone)"
                        && o.transform.IsChildOf(window.transform)).ElementAtOrDefault(free);
                    if (cell == null) return "  no free slot shown\n";
                    to = cell.transform.position;
                }
                else if (words.Length == 3)
                {
                    // "drop TYPE a" aims at the marker named Start-A.
                    GameObject marker = Under(window, o => o.name == "Start-" + words[2].ToUpperInvariant());
                    if (marker == null) return "  no IF branch " + words[2] + " shown\n";
                    to = marker.transform.position;
                }
                else
                {
                    // "drop TYPE after 2" has four words, so Slot reads no branch and aims at
                    // Algo_2; "drop TYPE before A 2" has five and aims at Algo_If_A_2.
                    GameObject at = Slot(window, words, 3);
                    if (at == null || (words[2] != "before" && words[2] != "after")) return "  no such slot\n";
                    // The drop lands 0.4 of the tile's world width to the left for before or to
                    // the right for after.
                    to = at.transform.position + Vector3.right * (words[2] == "before" ? -0.4f : 0.4f) * at.transform.lossyScale.x;
                }
                // The end point is converted through the interface camera, which is the one that
                // sees the canvas.
                Host.Drag(Host.ScreenPoint(from), Host.ScreenPoint(to, flow.InterfaceCamera));
                break;
            case "loop":
                GameObject loop = window != null ? Under(window, o => o.GetComponent<CicleFor>() != null) : null;
                // Only 1 to 5 are accepted, and only while a CicleFor is shown under the window.
                if (loop == null || words.Length != 2 || !int.TryParse(words[1], out n) || n < 1 || n > 5) return "  loop 1..5, with the For routine shown\n";
                // At most five taps: if SetCicle never reaches n, the loop still ends.
                for (int i = 0; i < 5 && loop.GetComponent<CicleFor>().SetCicle != n; i++) Host.Tap(loop);
                break;
            case "tutorial":
                if (flow == null || flow.ActiveTutorial == null) return "  no tutorial shown\n";
                Host.Tap(flow.ActiveTutorial);
                break;
            case "turn":
                float dx, dy;
                if (words.Length != 3 || !Host.Number(words[1], out dx) || !Host.Number(words[2], out dy)) return Usage;
                // The drag starts at screen pixel (960, 420) and moves by DX, DY with the left
                // button held, then releases and runs one frame.
                Vector3 a = new Vector3(960, 420, 0), b = a + new Vector3(dx, dy, 0);
                Input.SetMousePosition(a);
                Input.SetMouseButton(0, true);
                Host.Move(a, b);
                Input.SetMouseButton(0, false);
                Engine.Frame();
                break;
            case "wheel":
                float v;
                if (words.Length != 2 || !Host.Number(words[1], out v)) return Usage;
                Input.SetAxis("Mouse ScrollWheel", v);
                Engine.Frame();
                break;
            case "pinch":
                float spread;
                if (words.Length != 2 || !Host.Number(words[1], out spread)) return Usage;
                // The fingers end 80 + spread apart after each moved spread/2 outward this frame.
                // With spread 100 they are at 550 and 730, having come from 600 and 680; a
                // negative spread brings them closer.
                Input.SetTouches(Finger(0, 600 - spread / 2, -spread / 2), Finger(1, 680 + spread / 2, spread / 2));
                Engine.Frame();
                // Clearing the touches after a single frame makes the pinch one step.
                Input.SetTouches();
                break;
            default:
                return null;
        }
        // Only commands that succeed reach this point; every error returns earlier without
        // settling.
        Engine.Run(Host.Settle);
        return "";
    }

    static Touch Finger(int id, float x, float dx)
    {
        return new Touch { fingerId = id, position = new Vector2(x, 360), deltaPosition = new Vector2(dx, 0), phase = TouchPhase.Moved };
    }

    /// <summary>Command types by their ActionTypes name, routines also without "Algorithm_" (Proc1, For, IF).</summary>
    static bool TypeOf(string word, out ActionButton.ActionTypes type)
    {
        // Both tries ignore case, so "for" fails the first and matches Algorithm_For on the
        // second.
        return Enum.TryParse(word, true, out type) || Enum.TryParse("Algorithm_" + word, true, out type);
    }

    /// <summary>Where a command comes from: the action panel's button, or for a routine call the window's routine tab.</summary>
    static GameObject Source(GameFlow flow, ControlWindow window, ActionButton.ActionTypes type)
    {
        if (flow == null || flow.ActionPanel == null) return null;
        // The action panel's own buttons come first; a routine tab under the window is used only
        // when no panel child has that type.
        foreach (Transform child in flow.ActionPanel.transform)
            if (child.GetComponent<ActionButton>() != null && child.GetComponent<ActionButton>().ActionType == type) return child.gameObject;
        return window == null ? null : Under(window, o => o.GetComponent<ActionButton>() != null && o.GetComponent<ActionButton>().ActionType == type
            && o.GetComponent<ActionButton>().ActionState == ActionButton.ActionStates.WindowSelection);
    }

    /// <summary>The placed command at slot N (words[i]), of IF branch A or B when words[i] names one.</summary>
    static GameObject Slot(ControlWindow window, string[] words, int i)
    {
        // A branch is read only when exactly one word follows words[i], so in "slot A 3" the A
        // becomes If_A_.
        string branch = words.Length == i + 2 ? "If_" + words[i].ToUpperInvariant() + "_" : "";
        int n;
        // The slot number is always the last word.
        if (window == null || words.Length <= i || !int.TryParse(words[words.Length - 1], out n)) return null;
        return Under(window, o => o.name == "Algo_" + branch + n && o.GetComponent<ActionButton>() != null);
    }

    static GameObject Under(Component root, Func<GameObject, bool> match)
    {
        // IsChildOf also accepts the root itself. LastOrDefault takes the latest match in
        // AllObjects' order.
        return Engine.AllObjects().LastOrDefault(o => o.activeInHierarchy && match(o) && o.transform.IsChildOf(root.transform));
    }

    /// <summary>
    /// Indexed by a slot's stored value: 1 is Move, up to 13 for IF. Routine prints -1 as "_" and
    /// prints 0 or anything past the end as a number.
    /// </summary>
    static readonly string[] Commands = { "_", "Move", "Left", "Right", "Sleep", "Jump", "PickUp", "Use", "Create", "Proc1", "Proc2", "Proc3", "For", "IF" };

    /// <summary>Adds this scene's part of the `show` output: the level's state, the robots, their programs as the
    /// windows show them (*executing, !faulty), the hand and the on-screen labels.</summary>
    public static void Show(StringBuilder sb)
    {
        GameFlow flow = Flow();
        if (flow == null || flow.CurrentLevel == null) return;
        // GameFlowState indexes the array, so 0 is idle, 1 running and 2 stopped.
        sb.AppendLine("level " + flow.SelectedLevel + ": " + new[] { "idle", "running", "stopped" }[flow.GameFlowState]
            + (flow.IsSpeed ? ", fast" : "") + (flow.TracertyStart ? ", step mode" : "") + (flow.IsPaused ? ", paused" : "")
            + (flow.LevelIsCompleted ? ", completed" : "") + "; compile button " + flow.MainCompileButton.GetComponent<SpriteRenderer>().sprite.name
            + "; camera fov " + flow.Main3dCamera.fieldOfView.ToString("0.#", CultureInfo.InvariantCulture)
            + ", yaw " + Mathf.RoundToInt(flow.CameraLook.eulerAngles.y) + ", pitch " + Mathf.RoundToInt(flow.CameraLook.eulerAngles.x));
        sb.AppendLine("stars left " + flow.AllStars.transform.childCount + ", blocks to pick " + flow.AllBlockToCreate.transform.childCount
            + ", blocks carried " + flow.BlockToCreateCount);
        GameObject[] windows = { flow.Blue_ControlWindow, flow.Red_ControlWindow, flow.Green_ControlWindow };
        foreach (GameObject robot in new[] { flow.BlueCoddy, flow.RedCoddy, flow.GreenCoddy })
        {
            if (robot == null) continue;
            Coddy c = robot.GetComponent<Coddy>();
            MapCoords at = c.CurrentCoddyPosition;
            // RoundToInt of a yaw just under 360 gives 360, and the % 360 maps it back to 0.
            sb.AppendLine(c.CoddyType + " robot at " + at.i + "," + at.j + "," + at.k + " facing " + Mathf.RoundToInt(robot.transform.eulerAngles.y) % 360
                + (c.IsWin ? ", won" : "") + (c.FallDown ? ", fell" : "") + (c.IsDead ? ", dead" : "") + (c.CoddyCollision ? ", collided" : ""));
            // The array is in Blue, Red, Green order, so casting CoddyType to an index has to
            // yield each colour's own window.
            ControlWindow window = windows[(int)c.CoddyType] != null ? windows[(int)c.CoddyType].GetComponent<ControlWindow>() : null;
            if (window == null) continue;
            // Only the active window has tiles on screen, so only its program gets tile marks and
            // the name of its selected routine.
            bool shown = window == flow.ActiveControlWindow;
            sb.Append("  program" + (shown ? " (window shown, " + Name(window.SelectedActionLayout) + ")" : "") + ":");
            Routine(sb, window, shown, ActionButton.ActionTypes.Algorithm_Main, "", c.MainAlgorithm, 0);
            Routine(sb, window, shown, ActionButton.ActionTypes.Algorithm_Proc1, "", c.Proc1Algorithm, 0);
            Routine(sb, window, shown, ActionButton.ActionTypes.Algorithm_Proc2, "", c.Proc2Algorithm, 0);
            Routine(sb, window, shown, ActionButton.ActionTypes.Algorithm_Proc3, "", c.Proc3Algorithm, 0);
            // The For routine and the IF branches start printing at index 1; for For, slot 0 is
            // the repeat count printed as "x".
            Routine(sb, window, shown, ActionButton.ActionTypes.Algorithm_For, "", c.ForAlgorithm, 1);
            Routine(sb, window, shown, ActionButton.ActionTypes.Algorithm_IF, "If_A_", c.IF_A_Algorithm, 1);
            Routine(sb, window, shown, ActionButton.ActionTypes.Algorithm_IF, "If_B_", c.IF_B_Algorithm, 1);
            // A routine tab that carries an Animation child is reported as the one executing.
            GameObject running = Under(window, o => o.GetComponent<ActionButton>() != null && o.GetComponent<ActionButton>().ActionState
                == ActionButton.ActionStates.WindowSelection && o.GetComponentInChildren<Animation>() != null);
            sb.AppendLine(running != null ? "; executing " + Name(running.GetComponent<ActionButton>().ActionType) : "");
        }
        if (flow.TutorialHand != null && flow.TutorialHand.activeInHierarchy)
            sb.AppendLine("hand " + flow.TutorialHand.name + (flow.TutorialHand.GetComponent<Animator>().GetBool("NextClip") ? " (next clip)" : "")
                + " clip " + flow.TutorialHand.GetComponent<Animator>().GetInteger("ClipNumber"));
        // Labels are trimmed so surrounding spaces or line breaks do not show inside the quotes.
        foreach (GUI.Item item in GUI.Drawn)
            if (item.Kind == "Label") sb.AppendLine("label \"" + item.Text.Trim() + "\"");
    }

    static string Name(ActionButton.ActionTypes type)
    {
        // Algorithm_Proc1 becomes Proc1; action types without the prefix are unchanged.
        return type.ToString().Replace("Algorithm_", "");
    }

    /// <summary>One routine's slots; for the routine on screen, * marks the highlighted (executing) tile and ! a red one.</summary>
    static void Routine(StringBuilder sb, ControlWindow window, bool shown, ActionButton.ActionTypes type, string branch, List<int> slots, int first)
    {
        // An empty routine prints nothing at all, not even its name.
        if (slots.Count == 0) return;
        // branch[3] is the letter of "If_A_" or "If_B_". A For count stored as 93 prints as x3.
        sb.Append(" " + (branch == "" ? Name(type) : "IF " + branch[3]) + (type == ActionButton.ActionTypes.Algorithm_For ? " x" + (slots[0] - 90) : "") + " [");
        for (int i = first; i < slots.Count; i++)
        {
            // Tiles are looked up only when this routine is the one selected in the window shown;
            // otherwise no marks are printed.
            GameObject tile = shown && window.SelectedActionLayout == type ? Under(window, o => o.name == "Algo_" + branch + i) : null;
            // A tile counts as red when its sprite's green channel is below 0.1.
            bool red = tile != null && tile.GetComponent<SpriteRenderer>().color.g < 0.1f;
            bool lit = tile != null && tile.GetComponentInChildren<Animation>() != null;
            // Marks come before the command name, as in "*!Move".
            sb.Append((i > first ? " " : "") + (lit ? "*" : "") + (red ? "!" : "") + (slots[i] == -1 ? "_" : slots[i] > 0 && slots[i] < Commands.Length ? Commands[slots[i]] : slots[i].ToString()));
        }
        sb.Append("]");
    }
}
