// The host: does Unity's part for the game's scripts and no more. It builds the scenes and prefabs from the
// project's own components, fires the animation events, turns typed commands into taps and prints what the
// screen shows. Start: MONO_IOMAP=all mono example/bin/Debug/net48/Host.exe [--editor NAME], from the repository root.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using AppodealAds.Unity.Api;
using UnityEngine;

public static class Host
{
    public const int MenuSceneIndex = 0, GameSceneIndex = 1, EditorSceneIndex = 2;
    /// <summary>Game time a tap or key press is given to take effect; a drag holds this long before it moves.</summary>
    public const float Settle = 1f, LongPress = 1f;

    static bool registered;
    static int soundsShown, adsShown, urlsShown, reportsShown, logsShown;

    public static void Main(string[] args)
    {
        if (args.Length == 2 && args[0] == "--editor")
        {
            EditorScene.SelectedLevel = args[1];
            Boot(EditorSceneIndex, null);
        }
        else Boot(MenuSceneIndex, null);
        string line;
        while (!Application.IsQuitting && (line = Console.ReadLine()) != null) Console.Write(Do(line));
    }

    /// <summary>Fresh engine with every scene and prefab registered, then the given scene loaded.
    /// dataPath null keeps Application.persistentDataPath as it is (tests pass a folder of their own).</summary>
    public static void Boot(int scene, string dataPath)
    {
        Engine.Reset();
        Appodeal.Log.Clear();
        ResetStatics();
        soundsShown = adsShown = urlsShown = reportsShown = logsShown = 0;
        if (dataPath != null) Application.persistentDataPath = dataPath;
        if (!registered)
        {
            Engine.RegisterScene(MenuSceneIndex, MenuScene.Build);
            Engine.RegisterScene(GameSceneIndex, GameScene.Build);
            Engine.RegisterScene(EditorSceneIndex, EditorScene.Build);
            MenuScene.RegisterPrefabs();
            GamePrefabs.Register();
            registered = true;
        }
        Engine.LoadScene(scene);
        Engine.Frame();
    }

    /// <summary>The game's statics as a new process has them: each field back to its default, then its initializer rerun.</summary>
    static void ResetStatics()
    {
        foreach (Type type in typeof(ResourcesCache).Assembly.GetTypes())
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsLiteral) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            if (type.TypeInitializer != null) type.TypeInitializer.Invoke(null, null);
        }
    }

    /// <summary>Runs one typed command and returns what it printed.</summary>
    public static string Do(string line)
    {
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        if (words[0] == "show") return "> show\n" + Show();
        int scene = Application.loadedLevel;
        List<GameObject> before = Shown();
        Dictionary<GameObject, string> names = before.ToDictionary(o => o, o => o.name), texts = before.ToDictionary(o => o, TextOf);
        Dictionary<GameObject, GameObject[]> above = before.ToDictionary(o => o, Ancestors);
        int sounds = AudioSource.Played.Count, ads = Appodeal.Log.Count, urls = Application.OpenedURLs.Count, reports = Social.Reported.Count, logs = Engine.Log.Count;
        StringBuilder sb = new StringBuilder("> " + line.Trim() + "\n");
        switch (words[0])
        {
            case "tap":
            case "drag":
                GameObject from = words.Length > 1 ? Find(words[1]) : null, to = words.Length > 2 ? Find(words[2]) : null;
                if (from == null || (words[0] == "drag" && to == null)) return sb + "  no such object\n";
                if (!from.activeInHierarchy) sb.AppendLine("  (" + from.name + " is not shown)");
                if (words[0] == "tap") Tap(from); else Drag(from, to);
                Engine.Run(Settle);
                break;
            case "key":
                KeyCode key;
                if (words.Length < 2 || !Enum.TryParse(words[1], true, out key)) return sb + "  no such key\n";
                Input.PressKey(key);
                Engine.Run(Settle);
                break;
            case "wait":
                float seconds;
                if (words.Length < 2 || !Number(words[1], out seconds)) return sb + "  wait SECONDS\n";
                Engine.Run(seconds);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                string said = scene == MenuSceneIndex ? MenuScene.Command(words) : scene == GameSceneIndex ? GameScene.Command(words) : EditorScene.Command(words);
                if (said == null) return sb + "  commands: tap NAME, drag NAME NAME, key NAME, wait SECONDS, show, quit\n";
                sb.Append(said);
                break;
        }
        if (Application.loadedLevel != scene)
        {
            sb.AppendLine("  scene " + Application.loadedLevel + " loaded");
            Counted(sb, "  + ", Shown().Where(o => o.GetComponent<InterfacePanel>() != null).Select(o => o.name));
        }
        else
        {
            // Only the outermost of what came or went: a panel, not each of its buttons.
            List<GameObject> after = Shown();
            HashSet<GameObject> added = new HashSet<GameObject>(after.Where(o => !names.ContainsKey(o)));
            HashSet<GameObject> gone = new HashSet<GameObject>(before.Except(after));
            Counted(sb, "  + ", after.Where(o => added.Contains(o) && !Ancestors(o).Any(added.Contains)).Select(o => o.name));
            Counted(sb, "  - ", before.Where(o => gone.Contains(o) && !above[o].Any(gone.Contains)).Select(o => names[o]));
            foreach (GameObject o in after.Where(o => names.ContainsKey(o) && TextOf(o) != texts[o])) sb.AppendLine("  ~ " + o.name + " \"" + TextOf(o) + "\"");
        }
        Events(sb, "  ", sounds, ads, urls, reports, logs);
        if (Application.IsQuitting) sb.AppendLine("  application quit");
        return sb.ToString();
    }

    /// <summary>The screen as text: what is shown, what was heard and asked for since the last show, then the scene's part.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder("scene " + Application.loadedLevel + ", " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " s\n");
        foreach (var same in Shown().GroupBy(Entry))
            sb.AppendLine("  " + same.Key + (same.Count() > 1 ? " x" + same.Count() : "")
                + string.Concat(same.Select(TextOf).Where(t => t != "").Select(t => " \"" + t + "\"").ToArray()));
        if (BackgroundMusic.instance != null)
        {
            AudioSource music = BackgroundMusic.instance.GetComponent<AudioSource>();
            sb.AppendLine("music: " + (music.clip != null ? music.clip.name : "none") + (music.isPlaying ? " playing" : " stopped")
                + ", volume " + music.volume.ToString("0.00", CultureInfo.InvariantCulture) + (AudioListener.pause ? ", listener paused" : ""));
        }
        Events(sb, "", soundsShown, adsShown, urlsShown, reportsShown, logsShown);
        soundsShown = AudioSource.Played.Count; adsShown = Appodeal.Log.Count; urlsShown = Application.OpenedURLs.Count; reportsShown = Social.Reported.Count;
        logsShown = Engine.Log.Count;
        if (Application.loadedLevel == MenuSceneIndex) MenuScene.Show(sb);
        else if (Application.loadedLevel == GameSceneIndex) GameScene.Show(sb);
        else EditorScene.Show(sb);
        return sb.ToString();
    }

    /// <summary>Active objects that carry a script or show a text, in creation order.</summary>
    static List<GameObject> Shown()
    {
        return Engine.AllObjects().Where(o => o.activeInHierarchy && (o.GetComponents<MonoBehaviour>().Any(IsScript) || TextOf(o) != "")).ToList();
    }

    static GameObject[] Ancestors(GameObject o)
    {
        List<GameObject> up = new List<GameObject>();
        for (Transform t = o.transform.parent; t != null; t = t.parent) up.Add(t.gameObject);
        return up.ToArray();
    }

    /// <summary>The object's text as one line; "" when it shows none.</summary>
    public static string TextOf(GameObject o)
    {
        TextMesh text = o.GetComponent<TextMesh>();
        return text == null || text.text == null ? "" : text.text.Replace("\n", " ");
    }

    /// <summary>How `show` lists an object: its name and its scripts.</summary>
    static string Entry(GameObject o)
    {
        string scripts = string.Join(", ", o.GetComponents<MonoBehaviour>().Where(IsScript).Select(Describe).ToArray());
        return o.name + (scripts.Length > 0 ? " [" + scripts + "]" : "");
    }

    static bool IsScript(MonoBehaviour c)
    {
        return c != null && c.GetType().Assembly == typeof(ResourcesCache).Assembly;
    }

    static string Describe(MonoBehaviour c)
    {
        if (c is InterfaceButton) return "InterfaceButton " + ((InterfaceButton)c).InterfaceButtonType;
        if (c is SoundButton) return "SoundButton " + (((SoundButton)c).SoundOffPicture.activeSelf ? "off" : "on");
        if (c is ChangeLanguagePanel) return "ChangeLanguagePanel " + new[] { "En", "Ru", "Ge", "Ukr" }[((ChangeLanguagePanel)c).NewLocalization] + " picked";
        return c.GetType().Name;
    }

    static void Counted(StringBuilder sb, string prefix, IEnumerable<string> names)
    {
        foreach (var g in names.GroupBy(n => n))
            sb.AppendLine(prefix + g.Key + (g.Count() > 1 ? " x" + g.Count() : ""));
    }

    static void Events(StringBuilder sb, string indent, int sounds, int ads, int urls, int reports, int logs)
    {
        if (AudioSource.Played.Count > sounds) sb.AppendLine(indent + "sounds: " + string.Join(", ", AudioSource.Played.Skip(sounds).ToArray()));
        if (Appodeal.Log.Count > ads) sb.AppendLine(indent + "ads: " + string.Join(", ", Appodeal.Log.Skip(ads).ToArray()));
        foreach (string url in Application.OpenedURLs.Skip(urls)) sb.AppendLine(indent + "url: " + url);
        foreach (string report in Social.Reported.Skip(reports)) sb.AppendLine(indent + "achievement: " + report);
        foreach (string log in Engine.Log.Skip(logs)) sb.AppendLine(indent + "log: " + log);
    }

    /// <summary>Press and release the mouse over an object's collider.</summary>
    public static void Tap(GameObject target)
    {
        Tap(ScreenPoint(target));
    }

    /// <summary>Press and release a mouse button (0 left, 1 right) at a screen point.</summary>
    public static void Tap(Vector3 screen, int button = 0)
    {
        Input.SetMousePosition(screen);
        Input.SetMouseButton(button, true);
        Engine.Frame();
        Input.SetMouseButton(button, false);
        Engine.Frame();
    }

    /// <summary>Press over one object, hold past the long-press time, move over the other, release.</summary>
    public static void Drag(GameObject from, GameObject to)
    {
        Drag(ScreenPoint(from), ScreenPoint(to));
    }

    /// <summary>Press at screen point a, hold past the long-press time, move to b, release.</summary>
    public static void Drag(Vector3 a, Vector3 b)
    {
        Input.SetMousePosition(a);
        Input.SetMouseButton(0, true);
        Engine.Frame();
        Engine.Run(LongPress);
        Move(a, b);
        Input.SetMouseButton(0, false);
        Engine.Frame();
    }

    /// <summary>The mouse from a to b in ten frames, buttons as they are.</summary>
    public static void Move(Vector3 a, Vector3 b)
    {
        for (int i = 1; i <= 10; i++)
        {
            Input.SetMousePosition(Vector3.Lerp(a, b, i / 10f));
            Engine.Frame();
        }
    }

    /// <summary>Where on the screen the object's collider centre is: 3D colliders through Camera.main,
    /// 2D ones through the InterfaceCamera (Camera.main when there is none).</summary>
    public static Vector3 ScreenPoint(GameObject target)
    {
        BoxCollider box = target.GetComponent<BoxCollider>();
        BoxCollider2D box2D = target.GetComponent<BoxCollider2D>();
        if (box != null && box2D == null) return ScreenPoint(target.transform.TransformPoint(box.center), Camera.main);
        Vector3 world = target.transform.position;
        if (box2D != null) world += Vector3.Scale(box2D.offset, target.transform.lossyScale);
        GameObject ui = GameObject.Find("InterfaceCamera");
        return ScreenPoint(world, ui != null ? ui.GetComponent<Camera>() : Camera.main);
    }

    /// <summary>A world point on the screen as that camera sees it (depth dropped).</summary>
    public static Vector3 ScreenPoint(Vector3 world, Camera camera)
    {
        Vector3 screen = camera.WorldToScreenPoint(world);
        return new Vector3(screen.x, screen.y, 0f);
    }

    /// <summary>A typed number, read the same whatever the culture.</summary>
    public static bool Number(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    /// <summary>The active scene object with that name (GameObject.Find finds active objects only; this finds inactive ones too).
    /// Where several share the name, the newest shown one wins, else the newest hidden one.</summary>
    public static GameObject Find(string name)
    {
        List<GameObject> all = Engine.AllObjects().Where(o => o.name == name).ToList();
        return all.LastOrDefault(o => o.activeInHierarchy) ?? all.LastOrDefault();
    }
}
