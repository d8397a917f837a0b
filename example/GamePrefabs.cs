// The prefabs scene 1's scripts load: robots, level blocks and props, the
// action tiles, the control windows and panels, the level-completed and skip panels and the tutorial.
// Art-only paths (CoddySelection, CompilationPicture, AlgorithmBackground, ...) are left to placeholders.
// UI prefabs are laid out in units of Unit canvas units, the way the scripts place tiles and buttons.
using System;
using UnityEngine;

public static class GamePrefabs
{
    /// <summary>Canvas units per unit of the tiles, buttons, windows and panels.</summary>
    public const float Unit = 80f;
    /// <summary>Where a control window holds its grid and its routine tabs (window units): the scripts park a window at
    /// (-390, -537) canvas units when shown and at x = 600 when hidden, so its content sits up and right of that, off screen when hidden.</summary>
    public static readonly Vector3 LayoutAt = new Vector3(3.7f, 8.6f, 0), TabsAt = new Vector3(3.7f, 10.1f, 0);
    /// <summary>The control window's drop area (window units): the grid, five rows of four.</summary>
    public static readonly Rect DropArea = new Rect(LayoutAt.x - 0.55f, LayoutAt.y - 7.3f, 6.2f, 7.2f);

    public static void Register()
    {
        foreach (string colour in new[] { "Blue", "Red", "Green" })
        {
            string c = colour;
            Engine.RegisterPrefab(c + "Coddy", () => Robot(c));
            Engine.RegisterPrefab("Controls/" + c + "_ControlWindow", () => Window(c + "_ControlWindow"));
            Engine.RegisterPrefab("LevelBlocks/" + c + "Teleport", () => Block(c + "Teleport", typeof(Animator)));
            Engine.RegisterPrefab("LevelBlocks/" + c + "FinishBlock", () => Block(c + "FinishBlock", typeof(Animator)));
            Engine.RegisterPrefab("LevelBlocks/" + c + "DoorBlock", () => Block(c + "DoorBlock", typeof(Animator)));
            Engine.RegisterPrefab("LevelBlocks/" + c + "DoorButtonBlock", () => Block(c + "DoorButtonBlock", typeof(Animator)));
            Engine.RegisterPrefab("LevelBlocks/" + c + "DoorPanel", () => Touched(Block(c + "DoorPanel", typeof(DoorPanelBlock), typeof(Animator)), c + "DoorPanel"));
        }
        foreach (string name in new[] { "SimpleBlock", "SimpleBlock2", "PathlessBlock", "PathlessBlock2", "PathlessBlock3", "PathlessBlock4",
            "PathlessBlock5", "SpikesBlock", "A_IFBlock", "B_IFBlock", "MyCreatedBlock" })
        {
            string n = name;
            Engine.RegisterPrefab("LevelBlocks/" + n, () => Block(n));
        }
        Engine.RegisterPrefab("LevelBlocks/ElectroBlock", () =>
        {
            GameObject o = Touched(Block("ElectroBlock"), null);
            ParticleSystem sparks = Child(o, "Sparks", Vector3.up, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            sparks.playOnAwake = false;
            o.AddComponent<ElectroBlock>().CurrentElectro = sparks;
            return o;
        });
        Engine.RegisterPrefab("LevelBlocks/BridgeBlock", () => Touched(Block("BridgeBlock", typeof(BridgeBlock), typeof(Animator)), "BridgeBlock"));
        Engine.RegisterPrefab("LevelBlocks/BreakPointBlock", () =>
        {
            GameObject o = Block("BreakPointBlock");
            o.tag = "BreakPoint";
            GameObject face = Child(o, "BreakPointFace", new Vector3(0, 0.91f, 0), typeof(MeshRenderer));
            face.AddComponent<AnimateTiledTexture>().enabled = false;
            face.GetComponent<AnimateTiledTexture>().Loop = true;
            o.AddComponent<BreakPointBlock>().ChangeTextureObject = face;
            return o;
        });
        Engine.RegisterPrefab("TheStar", () => Taken(new GameObject("TheStar", typeof(Star)), "StarTaken", "DestroyStar"));
        Engine.RegisterPrefab("BlockToCreate", () => Taken(new GameObject("BlockToCreate", typeof(BlockToCreation)), "BlockTaken", "DestroyBlock"));
        Engine.RegisterPrefab("CollisionFlare", () =>
        {
            GameObject o = new GameObject("CollisionFlare", typeof(ParticleSystem), typeof(AutoDestroyParticle));
            o.GetComponent<ParticleSystem>().loop = false;
            o.GetComponent<ParticleSystem>().duration = 1.5f;
            return o;
        });

        foreach (string name in new[] { "MoveForward", "TurnLeft", "TurnRight", "Sleep", "Jump", "PickUp", "Use", "CreateBlock",
            "Algorithm_Main", "Algorithm_Proc1", "Algorithm_Proc2", "Algorithm_Proc3", "Algorithm_IF", "Algorithm_For" })
            Tile(name);
        Engine.RegisterPrefab("Actions/CicleFor", () => Ordered(Button("CicleFor", new Vector2(1.2f, 1.3f), typeof(CicleFor))));
        Engine.RegisterPrefab("Actions/IF_A", () => Ordered(Button("IF_A", new Vector2(1.2f, 1.3f), typeof(StartIfButton))));
        Engine.RegisterPrefab("Actions/IF_B", () => Ordered(Button("IF_B", new Vector2(1.2f, 1.3f), typeof(StartIfButton))));
        Engine.RegisterPrefab("Actions/InsertHighLight", () => new GameObject("InsertHighLight", typeof(Animation), typeof(TransformOrder)));
        Engine.RegisterPrefab("Controls/ExecutingObject", () => new GameObject("ExecutingObject", typeof(Animation), typeof(TransformOrder)));
        Engine.RegisterPrefab("Actions/CreateBlockCount", () =>
        {
            GameObject o = new GameObject("CreateBlockCount");
            o.AddComponent<CreatedBlockCount>().CountText = Child(o, "Count", Vector3.zero, typeof(TextMesh)).GetComponent<TextMesh>();
            return o;
        });
        Pictures("Actions", "CompileButton", "DebugButton", "ErrorButton", "StackErrorButton", "NormalSpeed", "FastSpeed",
            "For_1", "For_2", "For_3", "For_4", "For_5");

        Engine.RegisterPrefab("Panels/ActionPanel", () => Panel("ActionPanel", new Vector3(-250, 360, 0)));
        Engine.RegisterPrefab("Panels/FunctionsPanel", () => { GameObject o = new GameObject("FunctionsPanel", typeof(RectTransform)); o.transform.position = TabsAt; return o; });
        Engine.RegisterPrefab("Panels/AlgorithmLayoutPanel", () => { GameObject o = new GameObject("AlgorithmLayoutPanel", typeof(RectTransform)); o.transform.position = LayoutAt; return o; });
        Engine.RegisterPrefab("Controls/LevelCompleted", () =>
        {
            GameObject o = Panel("LevelCompleted", new Vector3(0, 0, -300), typeof(Animator));
            Text(Child(o, "LevelCompletedText", new Vector3(0, 1.5f, 0)), "LevelCompleted");
            PanelButton(o, "PlayNextLevel", "Next", new Vector3(0, -1, -1), InterfaceButton.InterfaceButtonTypes.PlayNextLevel, null);
            return o;
        });
        Engine.RegisterPrefab("Panels/SkipLevelPanel", () => MenuScene.Offer("SkipLevelPanel", "SkipLevel", "SkipLevelText", "SkipLevelOK",
            InterfaceButton.InterfaceButtonTypes.SkipLevelOK, "Ok", 8));
        Engine.RegisterPrefab("TutorialObject", () =>
        {
            GameObject o = new GameObject("TutorialObject", typeof(RectTransform));
            o.transform.position = new Vector3(0, -60, -450);
            ((RectTransform)o.transform).sizeDelta = new Vector2(1200, 700);
            o.AddComponent<BoxCollider2D>();
            o.AddComponent<Animator>().OnParameter("NextTutorial", true, "NextTutorialClip", 0.1f);
            Tutorial tutorial = o.AddComponent<Tutorial>();
            tutorial.TutorialPic1 = Child(o, "TutorialPic1", new Vector3(-330, 0, 0), typeof(SpriteRenderer));
            tutorial.TutorialPic2 = Child(o, "TutorialPic2", new Vector3(330, 0, 0), typeof(SpriteRenderer));
            tutorial.TutorialText = Child(o, "TutorialText", new Vector3(0, 250, 0), typeof(TextMesh));
            tutorial.TutorialText.AddComponent<LocText>().LangGroup = "";
            tutorial.TutorialText.AddComponent<MultilineText>().MaxLength = 40;
            GameObject skip = Text(Child(o, "SkipTutorialButton", new Vector3(480, -290, -10), typeof(SkipTutorialButton)), "Skip");
            skip.AddComponent<BoxCollider2D>().size = new Vector2(200, 90);
            skip.GetComponent<SkipTutorialButton>().MainTutorialObject = o;
            return o;
        });
        foreach (string hand in new[] { "Hand1", "Hand2", "Hand3", "Hand4", "Hand5", "Hand6", "Hand7", "Hand8", "Hand9", "Hand10",
            "Hand11", "Hand12", "Hand13", "ActionHand1", "ActionHand2" })
        {
            string h = hand;
            Engine.RegisterPrefab("TutorialsHands/" + h, () => new GameObject(h, typeof(Animator)));
        }
    }

    /// <summary>A robot: Coddy with its colour and selection root, a body box that taps hit, and a trigger box under it
    /// (tagged Coddy, out of the way of taps on layer 2) that reaches into the block it stands on.</summary>
    static GameObject Robot(string colour)
    {
        GameObject o = new GameObject(colour + "Coddy", typeof(Animator), typeof(AudioSource));
        o.GetComponent<Animator>().OnState("Entry", "SetStayAnim", 2f);
        o.GetComponent<Animator>().OnParameter("Selected", true, "Unselect", 0.5f);
        Coddy coddy = o.AddComponent<Coddy>();
        coddy.CoddyType = (Coddy.CoddyTypes)Enum.Parse(typeof(Coddy.CoddyTypes), colour);
        coddy.SelectionRootObject = Child(o, "SelectionRoot", Vector3.zero);
        o.AddComponent<BoxCollider>().size = new Vector3(2, 3, 2);
        GameObject detector = Child(o, "CollisionDetector", new Vector3(0, -1.2f, 0), typeof(CollisionDetector));
        detector.tag = "Coddy";
        detector.layer = 2;
        detector.GetComponent<CollisionDetector>().MainCoddy = o;
        BoxCollider trigger = detector.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(1.4f, 1, 1.4f);
        return o;
    }

    static GameObject Block(string name, params Type[] parts)
    {
        GameObject o = new GameObject(name, parts);
        o.AddComponent<GameBlock>();
        return o;
    }

    /// <summary>A block robots touch (electro, bridge, door panel): a box the size of its cell, on layer 2 so taps pass it.</summary>
    static GameObject Touched(GameObject block, string tag)
    {
        if (tag != null) block.tag = tag;
        block.layer = 2;
        block.AddComponent<BoxCollider>().size = new Vector3(3.4f, 1.8f, 3.4f);
        return block;
    }

    static GameObject Taken(GameObject prop, string parameter, string method)
    {
        prop.AddComponent<Animator>().OnParameter(parameter, true, method, 0.3f);
        return prop;
    }

    /// <summary>An action tile or routine tab: ActionButton of the type it is named after, collider, order and the Deleted clip's event.</summary>
    static void Tile(string name)
    {
        ActionButton.ActionTypes type = (ActionButton.ActionTypes)Enum.Parse(typeof(ActionButton.ActionTypes), name);
        Engine.RegisterPrefab("Actions/" + name, () =>
        {
            GameObject o = Ordered(Button(name, new Vector2(1.4f, 1.3f), typeof(ActionButton)));
            o.GetComponent<ActionButton>().ActionType = type;
            o.GetComponent<Animator>().OnParameter("Deleted", true, "DeleteObject", 0.1f);
            return o;
        });
    }

    static GameObject Ordered(GameObject o)
    {
        o.AddComponent<TransformOrder>();
        return o;
    }

    /// <summary>A tappable picture: sprite, box collider and the Clicked clip that releases itself.</summary>
    public static GameObject Button(string name, Vector2 size, params Type[] parts)
    {
        GameObject o = new GameObject(name, typeof(SpriteRenderer));
        o.GetComponent<SpriteRenderer>().sprite = Picture(name);
        Clickable(o, size);
        foreach (Type part in parts) o.AddComponent(part);
        return o;
    }

    /// <summary>A box collider of that size and the Clicked clip, whose event clears the flag again.</summary>
    public static void Clickable(GameObject o, Vector2 size)
    {
        (o.GetComponent<BoxCollider2D>() ?? o.AddComponent<BoxCollider2D>()).size = size;
        (o.GetComponent<Animator>() ?? o.AddComponent<Animator>()).OnParameter("Clicked", true, "ClickedRelease", 0.1f);
    }

    /// <summary>Prefabs that only hold a picture: FOLDER/NAME, a sprite named NAME.</summary>
    public static void Pictures(string folder, params string[] names)
    {
        foreach (string name in names)
        {
            string n = name;
            Engine.RegisterPrefab(folder + "/" + n, () => { GameObject o = new GameObject(n); o.AddComponent<SpriteRenderer>().sprite = Picture(n); return o; });
        }
    }

    public static Sprite Picture(string name)
    {
        return Resources.Load<Sprite>("Sprites/" + name);
    }

    /// <summary>A panel of the canvas, its content in units.</summary>
    static GameObject Panel(string name, Vector3 at, params Type[] parts)
    {
        GameObject o = new GameObject(name, typeof(RectTransform));
        o.transform.position = at;
        o.transform.localScale = Vector3.one * Unit;
        foreach (Type part in parts) o.AddComponent(part);
        return o;
    }

    /// <summary>A labelled button of a panel, on layer 8 with the panels.</summary>
    static void PanelButton(GameObject panel, string name, string text, Vector3 at, InterfaceButton.InterfaceButtonTypes type, GameObject parent)
    {
        Place(Text(Pressed(Button(name, new Vector2(2.4f, 1.2f)), type, parent), text), panel, at, 8);
    }

    /// <summary>Makes the object an InterfaceButton of that type; parent is its MainParentObject (null: it finds GameFlow by name).</summary>
    public static GameObject Pressed(GameObject button, InterfaceButton.InterfaceButtonTypes type, GameObject parent)
    {
        InterfaceButton pressed = button.AddComponent<InterfaceButton>();
        pressed.InterfaceButtonType = type;
        pressed.MainParentObject = parent;
        return button;
    }

    static GameObject Window(string name)
    {
        GameObject o = new GameObject(name, typeof(RectTransform), typeof(ControlWindow));
        o.GetComponent<ControlWindow>().SelectedActionLayout = ActionButton.ActionTypes.Null;
        o.transform.localScale = Vector3.one * Unit;
        BoxCollider2D box = o.AddComponent<BoxCollider2D>();
        box.size = DropArea.size;
        box.offset = DropArea.center;
        return o;
    }

    /// <summary>A text of the localizations: that id of that group (UI unless given).</summary>
    public static GameObject Text(GameObject o, string id, string group = "UI")
    {
        if (o.GetComponent<TextMesh>() == null) o.AddComponent<TextMesh>();
        LocText text = o.AddComponent<LocText>();
        text.LangGroup = group;
        text.LangID = id;
        return o;
    }

    public static GameObject Child(GameObject parent, string name, Vector3 at, params Type[] parts)
    {
        return Place(new GameObject(name, parts), parent, at, 0);
    }

    public static GameObject Place(GameObject o, GameObject parent, Vector3 at, int layer)
    {
        o.transform.SetParent(parent.transform, false);
        o.transform.localPosition = at;
        o.layer = layer;
        return o;
    }
}
