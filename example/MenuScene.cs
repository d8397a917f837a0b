// The host's main menu (scene 0): the objects the scene would hold, the prefabs it loads and their animation events.
// Layout: an orthographic InterfaceCamera (size 5) looks at a Canvas scaled 0.01, so the menu's sliding screens move
// in canvas units (MovingScene1 is the title screen, MovingScene2 the packs and level grid); every element below
// them is scaled back to world units. Popups sit in front (z -2), the pack strip's drag area behind (z 5).
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using Types = InterfaceButton.InterfaceButtonTypes;

public static class MenuScene
{
    /// <summary>Registered with Engine.RegisterScene(0, Build).</summary>
    public static void Build()
    {
        // Host.ScreenPoint looks this camera up by the name "InterfaceCamera" to place taps on 2D
        // colliders, so renaming it sends taps through Camera.main instead.
        GameObject cameraObject = new GameObject("InterfaceCamera", typeof(Camera));
        cameraObject.transform.position = new Vector3(0f, 0f, -10f);
        Camera camera = cameraObject.GetComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 5f;

        // MenuScene.Show finds the controller by this exact name, and its AudioSource is the one
        // handed to the back, play, exit and Google Play buttons below.
        GameObject controller = new GameObject("InterfaceController", typeof(AudioSource));
        MainScreenInterface menu = controller.AddComponent<MainScreenInterface>();
        AudioSource audio = controller.GetComponent<AudioSource>();
        new GameObject("BackgroundMusic", typeof(AudioSource), typeof(BackgroundMusic));
        new GameObject("ADController", typeof(ADController));

        Transform canvas = new GameObject("Canvas", typeof(RectTransform)).transform;
        // Make divides by this 0.01, so children given in world units still land at world size: a
        // button at x 7.8 gets localPosition 780 and localScale 100.
        canvas.localScale = Vector3.one * 0.01f;
        RectTransform title = SlidingScreen("MovingScene1", canvas, 0f);
        // anchoredPosition is in canvas units, so the pack screen starts 2032 × 0.01 = 20.32 world
        // units to the right of the title screen.
        RectTransform packs = SlidingScreen("MovingScene2", canvas, 2032f);
        packs.gameObject.AddComponent<BoxCollider2D>();

        // The intro: the splash clip ends, the panels open, the title drops, then the buttons come.
        GameObject top = Make("TopAnimPanel", canvas, 0f, 3f, 1f, typeof(Animator), typeof(MainSceneAnimationEvents));
        // The two events from one ClosePanel parameter are given different delays, 0.5 and 1 game
        // seconds, so the light sound comes before the title text drops.
        top.GetComponent<Animator>().OnParameter("ClosePanel", true, "EnableLightSound", 0.5f);
        top.GetComponent<Animator>().OnParameter("ClosePanel", true, "DropdownMainText", 1f);
        GameObject bottom = Make("BottomAnimPanel", canvas, 0f, -3f, 1f, typeof(Animator));
        GameObject splash = Make("AnimSplashLogo", canvas, 0f, 0f, 0.5f, typeof(Animator), typeof(MainSceneAnimationEvents));
        // The splash event waits 2 game seconds after the Entry state, so it fires only once the
        // engine has run that long.
        splash.GetComponent<Animator>().OnState("Entry", "SplashLogoAnimCompleted", 2f);
        // The SpriteRenderer is what LocPic fills and what MenuScene.Show reads back as the "title
        // picture" line.
        GameObject mainText = Make("AnimMainText", title, 0f, 2.5f, 0f, typeof(Animator), typeof(MainSceneAnimationEvents), typeof(SpriteRenderer));
        LocPic picture = mainText.AddComponent<LocPic>();
        picture.En = GamePrefabs.Picture("MainText_En");
        picture.Ru = GamePrefabs.Picture("MainText_Ru");
        picture.Ge = GamePrefabs.Picture("MainText_Ge");
        mainText.GetComponent<Animator>().OnParameter("DropDownText", true, "EnableAllButtons", 1f);
        // The bottom panel carries no MainSceneAnimationEvents, so only these three forward their
        // animation events to the menu controller.
        foreach (GameObject o in new[] { top, splash, mainText }) o.GetComponent<MainSceneAnimationEvents>().AnimationController = menu;

        // The label id, layer and main object go to Button; the back button's main object is the
        // controller rather than a panel.
        GameObject back = Button("BackButton", canvas, -7.8f, 4.3f, Types.BackButton, controller, "Back", 0);
        back.GetComponent<InterfaceButton>().CurrentAudioSource = audio;
        GameObject options = Button("OptionsButton", canvas, 7.8f, 4.3f, Types.OptionsPanelOpen, controller, "Options", 0);
        GameObject googlePlay = Make("GooglePlusButton", canvas, -7.8f, -4.3f, 0f, typeof(BoxCollider2D), typeof(GPSController), typeof(GPSButton));
        // The collider is 2.6 by 0.8 world units, wider than the 2 by 0.8 that Button gives plain
        // buttons.
        GamePrefabs.Clickable(googlePlay, new Vector2(2.6f, 0.8f));
        GamePrefabs.Text(googlePlay, "GooglePlay");
        GPSButton gps = googlePlay.GetComponent<GPSButton>();
        gps.ParentObject = googlePlay.GetComponent<GPSController>();
        gps.InterfaceCamera = camera;
        gps.CurrentAudioSource = audio;

        GameObject play = Button("PlayButton", title, 0f, 0.5f, Types.PlayButton, controller, "Play", 0);
        play.GetComponent<InterfaceButton>().CurrentAudioSource = audio;
        // OpenExit destroys its MainParentObject (the options panel it sits in); here there is none to close.
        GameObject exit = Button("ExitButton", title, 0f, -0.7f, Types.OpenExit, null, "Exit", 0);
        exit.GetComponent<InterfaceButton>().CurrentAudioSource = audio;
        // Layer 8 and the 10 by 1.8 collider cover the whole hint strip, so a tap anywhere on it
        // reaches TheHint.
        GameObject hint = Make("HintButton", title, 0f, -3f, 0f, typeof(BoxCollider2D), typeof(Animator), typeof(TheHint));
        hint.layer = 8;
        hint.GetComponent<BoxCollider2D>().size = new Vector2(10f, 1.8f);
        GamePrefabs.Text(hint, "Hint");
        hint.GetComponent<Animator>().OnState("Entry", "SetHint");
        // SetHint runs once when the Entry state starts and again 0.5 s after each NewHint.
        hint.GetComponent<Animator>().OnParameter("NewHint", true, "SetHint", 0.5f);
        GameObject hintText = Make("HintText", hint.transform, 0f, -0.5f, 0f);
        // The hint line is looked up in the "Hints" group rather than the default one, and it
        // wraps at 40 characters.
        GamePrefabs.Text(hintText, "Hint_0", "Hints").AddComponent<MultilineText>().MaxLength = 40;
        hint.GetComponent<TheHint>().HintText = hintText;
        // These start inactive, so a tap on one before it is shown is still sent, but Host.Do
        // prints "(NAME is not shown)" first.
        foreach (GameObject o in new[] { options, googlePlay, play, exit, hint }) o.SetActive(false);

        GameObject packTitle = GamePrefabs.Text(Make("PackMainText", packs, 0f, 4.3f, 0f), "SelectPack");
        RectTransform strip = Make("PackContent", packs, 0f, 0.01f, 3.3f, typeof(RectTransform)).GetComponent<RectTransform>();
        GameObject moverObject = Make("PackMover", packs, 0f, 0f, 5f, typeof(RectTransform), typeof(BoxCollider2D));
        // Layer 11 and z 5 put the drag area behind the packs, so taps on a pack collider are not
        // taken by the mover.
        moverObject.layer = 11;
        moverObject.GetComponent<RectTransform>().sizeDelta = new Vector2(17.8f, 3f);
        PackMover mover = moverObject.AddComponent<PackMover>();
        mover.PackContent = strip;
        mover.InterfaceController = menu;
        // Seven entries from i = 0 to 6: Pack0 to Pack5 at x −4.8, −2.3 … 7.7, then GetFull at
        // 10.2 with PackIndex −1 and a GetFullVersion script.
        for (int i = 0; i <= 6; i++)
        {
            GameObject pack = Make(i < 6 ? "Pack" + i : "GetFull", strip, -4.8f + 2.5f * i, 0f, 0f, typeof(BoxCollider2D));
            pack.tag = "MainScreenPack";
            pack.GetComponent<BoxCollider2D>().size = new Vector2(2.2f, 2.2f);
            PackSelect select = pack.AddComponent<PackSelect>();
            select.InterfaceController = menu;
            select.MoverParent = mover;
            select.PackIndex = i < 6 ? i : -1;
            // Pack labels come from the "Packs" group, sit 0.8 below the pack, and wrap at 12
            // characters.
            select.PackLabel = GamePrefabs.Text(Make("PackLabel", pack.transform, 0f, -0.8f, -0.1f), i < 6 ? "Pack" + i : "GetFull", "Packs");
            select.PackLabel.AddComponent<MultilineText>().MaxLength = 12;
            if (i == 6) pack.AddComponent<GetFullVersion>().InterfaceController = menu;
        }
        GameObject freeVersion = Button("FreeVersionPlayed", packs, 0f, -2.5f, Types.FreeVersionPlay, controller, "WasFreePlay", 0);

        // MenuScene.Show reads AnimMainText and PackContent through these fields, so they must be
        // set before any show command.
        menu.TopAnimPanel = top;
        menu.BottomAnimPanel = bottom;
        menu.AnimSplashLogo = splash;
        menu.AnimMainText = mainText;
        menu.HintButton = hint;
        menu.OptionsButton = options;
        menu.GooglePlusButton = googlePlay;
        menu.ExitButton = exit;
        menu.PlayButton = play;
        menu.InterfaceCamera = camera;
        menu.MovingScene1 = title;
        menu.MovingScene2 = packs;
        menu.PackContent = strip;
        menu.PackMainText = packTitle;
        // The title over the level grid when the menu comes back from a level, before any pack is tapped.
        menu.PackTextLangGroup = "UI";
        // With the group set on the line above, this id names the string shown over the level
        // grid.
        menu.PackTextLangID = "SelectPack";
        menu.FreeVersionPlayButton = freeVersion;
    }

    /// <summary>Engine.RegisterPrefab for every prefab path this scene's scripts load.</summary>
    public static void RegisterPrefabs()
    {
        // Each prefab is built fresh by its lambda on every load, under the path string the
        // scripts pass, so the path must match exactly.
        Engine.RegisterPrefab("Panels/OptionsOpenPanel", () =>
        {
            GameObject panel = Panel("OptionsOpenPanel", "Options");
            GameObject sound = Make("SoundButton", panel.transform, 0f, 0.9f, 0f, typeof(BoxCollider2D));
            GamePrefabs.Clickable(sound, new Vector2(3f, 0.8f));
            GamePrefabs.Text(sound, "Sound");
            // Host.Describe prints this sound button as "off" when SoundOffPicture is active and
            // "on" when it is not.
            sound.AddComponent<SoundButton>().SoundOffPicture = Make("SoundOffPicture", sound.transform, 1.8f, 0f, 0f);
            Button("OpenLanguagePanel", panel.transform, 0f, -0.1f, Types.OpenLanguagePanel, panel, "Language", 8);
            // OpenExit and ExitFromScene sit on layer 0 while the other popup buttons use layer 8.
            Button("OpenExit", panel.transform, 0f, -1.1f, Types.OpenExit, panel, "Exit", 0);
            Button("CloseButton", panel.transform, 0f, -2.1f, Types.CloseButton, panel, "Close", 8);
            return Popup(panel);
        });
        Engine.RegisterPrefab("Panels/ChangeLanguagePanel", () =>
        {
            GameObject panel = Panel("ChangeLanguagePanel", "ChooseLanguage");
            ChangeLanguagePanel languages = panel.AddComponent<ChangeLanguagePanel>();
            // Host.Describe names the picked language by indexing NewLocalization into En, Ru, Ge,
            // Ukr, which is the order of these four buttons.
            languages.En_Button = Button("EnLanguage", panel.transform, -3.3f, 0.5f, Types.EnLanguage, panel, "LanguageEn", 8).transform;
            languages.Ru_Button = Button("RuLanguage", panel.transform, -1.1f, 0.5f, Types.RuLanguage, panel, "LanguageRu", 8).transform;
            languages.Ge_Button = Button("GerLanguage", panel.transform, 1.1f, 0.5f, Types.GerLanguage, panel, "LanguageGe", 8).transform;
            languages.Ukr_Button = Button("UkrLanguage", panel.transform, 3.3f, 0.5f, Types.UkrLanguage, panel, "LanguageUkr", 8).transform;
            Button("ApplyLocalization", panel.transform, 0f, -1.5f, Types.ApplyLocalization, panel, "Apply", 8);
            return Popup(panel);
        });
        Engine.RegisterPrefab("Panels/ReallyExitPanel", () =>
        {
            GameObject panel = Panel("ReallyExitPanel", "ReallyExit");
            Button("ExitFromScene", panel.transform, -1.6f, -0.5f, Types.ExitFromScene, panel, "Yes", 0);
            Button("CloseButton", panel.transform, 1.6f, -0.5f, Types.CloseButton, panel, "No", 8);
            return Popup(panel);
        });
        // Each Offer popup is a title, a 40-character wrapped text, an action button at x −1.6 and
        // a CloseButton at 1.6.
        Engine.RegisterPrefab("Panels/WasFreePlayPanel", () => Offer("WasFreePlayPanel", "WasFreePlay", "WasFreePlayText", "UsingWasPlay", Types.UsingWasPlay, "Yes", 0));
        Engine.RegisterPrefab("Panels/RatePanel", () => Offer("RatePanel", "Rate", "RateText", "GoToRate", Types.GoToRate, "Rate", 8));
        Engine.RegisterPrefab("Panels/FaceBookPanel", () => Offer("FaceBookPanel", "Community", "CommunityText", "GotoFacebook", Types.GotoFacebook, "Community", 8));
        Engine.RegisterPrefab("TutorialsHands/ChangeLanguageHere", () =>
        {
            GameObject hand = GamePrefabs.Text(new GameObject("ChangeLanguageHere"), "ChangeLanguageHere");
            // Like Popup, the hand is given in canvas units: 600, 330, −100 with scale 100 becomes
            // 6, 3.3, −1 in world units under the 0.01 Canvas.
            hand.transform.localPosition = new Vector3(600f, 330f, -100f);
            hand.transform.localScale = Vector3.one * 100f;
            return hand;
        });
        Engine.RegisterPrefab("Panels/SelectionLevelsPanel", () =>
        {
            GameObject panel = new GameObject("SelectionLevelsPanel", typeof(RectTransform));
            // The position is in canvas units; the scale of 100 cancels the Canvas's 0.01 so the
            // cells built into it keep world size.
            panel.transform.localPosition = new Vector3(-1891f, -68f, 0f);
            panel.transform.localScale = Vector3.one * 100f;
            return panel;
        });
        Engine.RegisterPrefab("Controls/SelectionLevelCell", () =>
        {
            GameObject cell = new GameObject("SelectionLevelCell", typeof(BoxCollider2D), typeof(Animator));
            cell.GetComponent<BoxCollider2D>().size = new Vector2(1.6f, 1.6f);
            SelectionLevelCell level = cell.AddComponent<SelectionLevelCell>();
            // The content and text sit at z −0.02 and −0.04, just in front of the cell for a
            // camera looking along +z.
            level.LevelCellContent = Make("LevelCellContent", cell.transform, 0f, 0f, -0.02f, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
            level.LevelCellText = Make("LevelCellText", cell.transform, 0f, 0f, -0.04f, typeof(TextMesh)).GetComponent<TextMesh>();
            return cell;
        });
        // MenuScene.Show marks a pack "(stars)" when a child's name starts with "PackStars".
        Engine.RegisterPrefab("Controls/PackStars", () => new GameObject("PackStars"));
        GamePrefabs.Pictures("Controls", "SelectionLevelStar", "SelectionLevelLock", "SelectionLevelSkip");
    }

    /// <summary>A scene-specific typed command; null when the words are not one of this scene's.</summary>
    public static string Command(string[] words)
    {
        int number;
        // Anything other than exactly "cell N" returns null, which makes Host.Do print the command
        // list.
        if (words.Length != 2 || words[0] != "cell" || !int.TryParse(words[1], out number)) return null;
        SelectionLevelCell cell = Cell(number);
        if (cell == null) return "  no level cell " + number + " shown (cell N taps level N of the open pack)\n";
        // The tap gets the same Settle time as Host's own tap, and the empty result lets Host.Do
        // still append what came, went or changed.
        Host.Tap(cell.gameObject);
        Engine.Run(Host.Settle);
        return "";
    }

    /// <summary>Adds this scene's part of the `show` output.</summary>
    public static void Show(StringBuilder sb)
    {
        GameObject controller = GameObject.Find("InterfaceController");
        // GameObject.Find only sees active objects, so with no active controller the scene adds no
        // lines.
        if (controller == null) return;
        MainScreenInterface menu = controller.GetComponent<MainScreenInterface>();
        // Any state other than these three is reported as "sliding".
        string screen = menu.InterfaceState == MainScreenInterface.InterfaceStates.OpenScene ? "title screen"
            : menu.InterfaceState == MainScreenInterface.InterfaceStates.OnePackOpenned ? "levels of Pack" + ResourcesCache.SelectionPackIndex
            : menu.InterfaceState == MainScreenInterface.InterfaceStates.OpenPack_Completed ? "pack list" : "sliding";
        sb.AppendLine("menu: " + menu.InterfaceState + " (" + screen + ")" + (menu.IsPaused ? ", paused" : "") + ", sound " + (ResourcesCache.SoundOn ? "on" : "off")
            + ", language " + ResourcesCache.AppLocalization.currentLanguage + ", Google Play " + (Social.localUser.authenticated ? "signed in" : "not signed in"));
        Sprite picture = menu.AnimMainText.GetComponent<SpriteRenderer>().sprite;
        sb.AppendLine("title picture " + (picture != null ? picture.name : "none"));
        sb.AppendLine("packs at x " + Mathf.RoundToInt(menu.PackContent.localPosition.x) + ":" + string.Concat(menu.PackContent.Cast<Transform>().Select(p => " " + p.name
            + (p.Cast<Transform>().Any(c => c.name.StartsWith("PackStars")) ? " (stars)" : "")).ToArray()));
        // A shown content picture prints as its sprite name with "SelectionLevel" cut and
        // lowercased, so SelectionLevelLock reads "lock"; a hidden one reads "open".
        SelectionLevelCell[] cells = Cells().OrderBy(c => c.LevelNumber).ToArray();
        if (cells.Length > 0)
            sb.AppendLine("cells:" + string.Concat(cells.Select(c => " " + c.LevelNumber + " "
                + (c.LevelCellContent.gameObject.activeSelf ? c.LevelCellContent.sprite.name.Replace("SelectionLevel", "").ToLower() : "open")).ToArray()));
        // Each pack's entries are printed as one run of digits, one group per pack.
        sb.AppendLine("progress:" + string.Concat(ResourcesCache.CurrentGameProgress.Progress.Select(p => " " + string.Concat(p.Pack.Select(s => s.ToString()).ToArray())).ToArray()));
    }

    static SelectionLevelCell[] Cells()
    {
        // AllObjects includes inactive objects, so cells of a hidden panel are found too.
        return Engine.AllObjects().Select(o => o.GetComponent<SelectionLevelCell>()).Where(c => c != null).ToArray();
    }

    /// <summary>The level cell showing level N (1..24) of the open pack; null when there is none.</summary>
    public static SelectionLevelCell Cell(int number)
    {
        // Where several cells show the same level, the first one found wins.
        return Cells().FirstOrDefault(c => c.LevelNumber == number);
    }

    static RectTransform SlidingScreen(string name, Transform canvas, float x)
    {
        RectTransform screen = new GameObject(name, typeof(RectTransform)).GetComponent<RectTransform>();
        // With worldPositionStays false, the screen keeps its local values instead of taking on
        // the 0.01 Canvas scale.
        screen.SetParent(canvas, false);
        screen.anchoredPosition = new Vector2(x, 0f);
        return screen;
    }

    /// <summary>An object placed in world units relative to its parent, whatever the parent's scale.</summary>
    static GameObject Make(string name, Transform parent, float x, float y, float z, params Type[] components)
    {
        GameObject o = new GameObject(name, components);
        o.transform.SetParent(parent, false);
        // Only the x of lossyScale is used, so the parent is taken to be uniformly scaled.
        float scale = parent.lossyScale.x;
        o.transform.localPosition = new Vector3(x, y, z) / scale;
        o.transform.localScale = Vector3.one / scale;
        return o;
    }

    static GameObject Button(string name, Transform parent, float x, float y, Types type, GameObject main, string labelId, int layer)
    {
        GameObject o = Make(name, parent, x, y, 0f);
        o.layer = layer;
        GamePrefabs.Clickable(o, new Vector2(2f, 0.8f));
        // Pressed attaches the InterfaceButton with its type and main object, and Text adds the
        // label on the same object.
        return GamePrefabs.Text(GamePrefabs.Pressed(o, type, main), labelId);
    }

    /// <summary>A popup root: it pauses the screen while it exists; its ClosePanel clip ends in DestroyPanel.</summary>
    static GameObject Panel(string name, string titleId)
    {
        // The InterfacePanel component is what Host.Do looks for when it lists the panels of a
        // newly loaded scene.
        GameObject panel = new GameObject(name, typeof(RectTransform), typeof(InterfacePanel), typeof(Animator));
        panel.GetComponent<Animator>().OnParameter("ClosePanel", true, "DestroyPanel", 0.3f);
        GamePrefabs.Text(Make("Title", panel.transform, 0f, 2f, 0f), titleId);
        return panel;
    }

    /// <summary>Built in world units, then scaled for the 0.01 Canvas it is put under, in front of the screen.</summary>
    static GameObject Popup(GameObject panel)
    {
        // Under the 0.01 Canvas, z −200 and scale 100 give world z −2 and scale 1, in front of the
        // screens at z 0.
        panel.transform.localPosition = new Vector3(0f, 0f, -200f);
        panel.transform.localScale = Vector3.one * 100f;
        return panel;
    }

    public static GameObject Offer(string name, string titleId, string textId, string buttonName, Types type, string labelId, int layer)
    {
        // The body text sits at y 1, between the title at y 2 and the buttons at y −1.
        GameObject panel = Panel(name, titleId);
        GamePrefabs.Text(Make("Text", panel.transform, 0f, 1f, 0f), textId).AddComponent<MultilineText>().MaxLength = 40;
        Button(buttonName, panel.transform, -1.6f, -1f, type, panel, labelId, layer);
        Button("CloseButton", panel.transform, 1.6f, -1f, Types.CloseButton, panel, "Close", 8);
        return Popup(panel);
    }
}
