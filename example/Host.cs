// The host's part, which the engine would do from a scene file: builds in code the objects the
// game's scripts look up, runs the player loop, and reads the player's input as text lines.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Layer 8 goes on GameZone and on every part prefab, and the connect handle's ray mask is 1
    /// &lt;&lt; 8 = 256, so its ray cast sees only colliders on this layer; NGUITools.AddChild
    /// gives a copy its parent's layer.
    /// </summary>
    public const int PartLayer = 8;

    static void Main()
    {
        Build();
        string line;
        // Runs until standard input ends, when ReadLine returns null; each line is handled and
        // followed by one frame.
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
        }
    }

    public static void Build()
    {
        // Marks every object of an earlier build destroyed and empties the scene list, so a second
        // Build starts from nothing.
        PlayerLoop.Clear();
        Screen.width = 960;
        Screen.height = 540;
        Screen.dpi = 200;
        Input.mousePosition = new Vector3(480, 270);
        GameManager.IsEditorMode = false;
        UICamera.hoveredObject = null;
        UICamera.currentTouch = new UICamera.MouseOrTouch();

        var gameCamera = new GameObject("GameCamera", typeof(Camera), typeof(CameraMovement));
        // Half-height 27 world units over 540 pixels gives 2 × 27 / 540 = 0.1 units per pixel, so
        // the screen shows 96 by 54 world units, the same size as the drop surface's box.
        gameCamera.GetComponent<Camera>().orthographicSize = 27;
        gameCamera.transform.position = new Vector3(0, 0, -10);
        new GameObject("UICamera", typeof(Camera), typeof(UICamera)).GetComponent<Camera>().orthographicSize = 270;
        new GameObject("GameManager", typeof(GameManager));
        // PlaySound picks a clip with First, which throws when no name matches, so every sound the
        // game plays must be one of these four names.
        new GameObject("AudioManager", typeof(AudioSource), typeof(AudioManager)).GetComponent<AudioManager>().Sounds =
            new[] { "sfx_element_put", "sfx_element_start_move", "sfx_element_start_rotate", "sfx_element_delete" }.Select(n => new AudioClip { name = n }).ToArray();

        // Placed parts become children of GameZone; part:N labels and PrintState number them by
        // child order.
        new GameObject("GameZone").layer = PartLayer;
        // Its collider is disabled, and IsTouching and Raycast both skip disabled colliders.
        Box(new GameObject("DragDropSurface", typeof(DragDropSurface)), 96, 54).enabled = false;
        var anchor = new GameObject("ConnectAnchor");
        anchor.SetActive(false);

        var ring = new GameObject("FeedbackControl");
        Box(ring, 250, 250);
        var control = (FeedbackControl)ring.AddComponent(typeof(FeedbackControl));
        // The ring starts at x 10000; PrintState reports this spot while no part is active.
        ring.transform.position = new Vector3(10000, 0, 0);
        control.ForbiddenPositionColor = Color.red;
        control.ControlMove = Handle(ring, "ControlMove", typeof(FeedbackMoveControl));
        control.ControlRotate = Handle(ring, "ControlRotate", typeof(FeedbackRotateControl));
        control.ControlConnect = Handle(ring, "ControlConnect", typeof(FeedbackConnectControl));
        control.ControlTurn = Handle(ring, "ControlTurn");
        control.ControlDelete = Handle(ring, "ControlDelete");
        // Only the delete handle is moved off the ring's origin, 100 units up.
        control.ControlDelete.transform.localPosition = new Vector3(0, 100);
        control.ControlEditorCart = Handle(ring, "ControlEditorCart");
        var connect = control.ControlConnect.GetComponent<FeedbackConnectControl>();
        connect.ConnectableTempObject = anchor;
        connect.ConnectableElementsColor = Color.yellow;
        connect.RayMask = 1 << PartLayer;
        connect.BeltConnectSprite = new Sprite { name = "BeltConnect" };
        connect.BeltDisconnectSprite = new Sprite { name = "BeltDisconnect" };
        connect.RopeConnectSprite = new Sprite { name = "RopeConnect" };
        connect.RopeDisconnectSprite = new Sprite { name = "RopeDisconnect" };

        var panel = new GameObject("SlidePanel", typeof(SlidePanel));
        panel.transform.position = new Vector3(-100, 220);
        panel.GetComponent<SlidePanel>().CollapsedPosition = new Vector3(-100, 400);
        control.TopPanel = panel.GetComponent<SlidePanel>();
        var grid = Child(panel, "ToolBoxGrid", typeof(ToolBoxGrid));
        var prefabs = new GameObject("Prefabs");
        // Inactive, so the prefabs under it are skipped by FindObjectsOfType, GameObject.Find and
        // Frame; a copy made by Instantiate has no parent and keeps the prefab's own active flag,
        // so it is live.
        prefabs.SetActive(false);
        // Flags are given as connectable, rotatable, turnable: the plain part rotates and turns,
        // the rope only connects, the belt connects and rotates.
        Slot(grid, Part(prefabs, "Part", typeof(BaseObject), false, true, true));
        Slot(grid, Part(prefabs, "Rope", typeof(RopeConnectableObject), true, false, false));
        Slot(grid, Part(prefabs, "Belt", typeof(BeltConnectableObject), true, true, false));

        var tip = new GameObject("Tip");
        new GameObject("TipsController", typeof(TipsController)).GetComponent<TipsController>().Tip = tip;
        // Runs Awake and Start on every active behaviour built above before any input line is
        // read.
        PlayerLoop.Frame();
    }

    static GameObject Child(GameObject parent, string name, params Type[] types)
    {
        var child = new GameObject(name, types);
        child.transform.parent = parent.transform;
        return child;
    }

    static BoxCollider2D Box(GameObject go, float width, float height)
    {
        var box = (BoxCollider2D)go.AddComponent(typeof(BoxCollider2D));
        box.size = new Vector2(width, height);
        return box;
    }

    static GameObject Handle(GameObject ring, string name, params Type[] script)
    {
        // UIButton and UI2DSprite come first, so every handle answers GetComponent<UI2DSprite>,
        // which PrintState needs.
        var handle = Child(ring, name, new[] { typeof(UIButton), typeof(UI2DSprite) }.Concat(script).ToArray());
        Box(handle, 40, 40);
        return handle;
    }

    static GameObject Part(GameObject prefabs, string name, Type type, bool connectable, bool rotatable, bool turnable)
    {
        var part = Child(prefabs, name, typeof(SpriteRenderer), type);
        part.layer = PartLayer;
        // A 4 by 4 box is 40 by 40 screen pixels at the game camera's 0.1 units per pixel.
        Box(part, 4, 4);
        // Finds the Rope and Belt scripts as well, since both derive from BaseObject.
        var baseObject = part.GetComponent<BaseObject>();
        baseObject.IsConnectable = connectable;
        baseObject.IsRotatable = rotatable;
        baseObject.IsTurnable = turnable;
        return part;
    }

    static void Slot(GameObject grid, GameObject prefab)
    {
        // The slot is named after the prefab, e.g. SlotRope holding RopeItem; PrintState takes
        // each slot's first child as its item.
        var slot = Child(grid, "Slot" + prefab.name, typeof(ToolBoxItemContainer));
        var item = Child(slot, prefab.name + "Item", typeof(UI2DSprite), typeof(ToolBoxItem)).GetComponent<ToolBoxItem>();
        item.prefab = prefab;
        item.ItemsCount = 1;
    }

    /// <summary>An object by name, or part:N for the N-th part on the board.</summary>
    public static GameObject Find(string name)
    {
        if (name.StartsWith("part:"))
        {
            // For part:2, Substring(5) gives 2 and the third child of GameZone is returned; a
            // non-number or an index past the last child throws.
            return GameObject.Find("GameZone").transform.GetChild(int.Parse(name.Substring(5))).gameObject;
        }
        return GameObject.Find(name);
    }

    /// <summary>Runs one input line, then one frame.</summary>
    public static void Run(string line)
    {
        // An empty or all-space line yields no words, so FirstOrDefault is null and the line only
        // runs a frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Read before the switch: drag replaces UICamera.currentTouch, and a later drop acts on
        // that new touch.
        var touch = UICamera.currentTouch;
        switch (words.FirstOrDefault())
        {
            case "mouse":
                // Invariant culture makes a dot the decimal point whatever the machine's locale.
                var pos = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                // The move in screen pixels: from (480, 270) to (500, 260) the delta is (20, -10).
                Vector2 delta = pos - Input.mousePosition;
                Input.mousePosition = pos;
                // As the library's UICamera does, a drag under way is handed the move.
                if (touch.dragged)
                {
                    touch.totalDelta = new Vector2(touch.totalDelta.x + delta.x, touch.totalDelta.y + delta.y);
                    touch.dragged.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
                }
                break;
            case "hover":
                UICamera.hoveredObject = words[1] == "none" ? null : Find(words[1]);
                break;
            case "send":
                // For send part:0 OnPress true the method gets true; with no fourth word null is
                // passed, which reflection turns into false for a bool parameter; a missing
                // receiver is logged.
                Find(words[1]).SendMessage(words[2], words.Length > 3 ? (object)bool.Parse(words[3]) : null);
                break;
            case "drag":
                UICamera.currentTouch = new UICamera.MouseOrTouch { dragged = Find(words[1]) };
                UICamera.currentTouch.dragged.SendMessage("OnDragStart");
                break;
            case "drop":
                if (touch.dragged) touch.dragged.SendMessage("OnDragEnd", null, SendMessageOptions.DontRequireReceiver);
                // Cleared so later mouse lines no longer move the released object.
                touch.dragged = null;
                break;
            case "editor":
                GameManager.IsEditorMode = words[1] == "on";
                break;
            case "state":
                PrintState();
                break;
            case null:
                break;
            default:
                Console.WriteLine("unknown input: " + line);
                break;
        }
        // Every line, even an unknown one, is followed by one frame, so a pressed part follows the
        // new pointer position in this frame's Update.
        PlayerLoop.Frame();
    }

    static string Label(GameObject go)
    {
        var zone = GameObject.Find("GameZone").transform;
        // GameZone children are labelled part:N by their index; First always matches because the
        // object's parent is the zone.
        return go.transform.parent == zone ? "part:" + Enumerable.Range(0, zone.childCount).First(i => zone.GetChild(i) == go.transform) : go.name;
    }

    public static void PrintState()
    {
        var control = GameObject.Find("FeedbackControl").GetComponent<FeedbackControl>();
        if (control.ActiveObject == null)
        {
            Console.WriteLine("ring: off at " + control.transform.position);
        }
        else
        {
            Console.WriteLine("ring: on " + Label(control.ActiveObject.gameObject) + " at " + control.transform.position + " scale " + control.transform.localScale.x.ToString("F2", CultureInfo.InvariantCulture)
                + " angles " + control.transform.eulerAngles + " tint " + control.ControlMove.GetComponent<UI2DSprite>().color + (control.IsForbiddenPosition ? " forbidden" : ""));
            // Skip(1) drops the ring's own transform, which is listed first; inactive handles are
            // left out, since an inactive object yields no components.
            foreach (Transform handle in control.GetComponentsInChildren<Transform>().Skip(1))
            {
                var art = handle.GetComponent<UI2DSprite>().sprite2D;
                Console.WriteLine("  " + handle.name + " at " + handle.localPosition + (art ? " art " + art.name : ""));
            }
        }
        var zone = GameObject.Find("GameZone").transform;
        for (int i = 0; i < zone.childCount; i++)
        {
            var part = zone.GetChild(i).GetComponent<BaseObject>();
            Console.WriteLine("part:" + i + " " + part.name + " at " + part.transform.position + " angles " + part.transform.eulerAngles + " color " + part.GetComponent<SpriteRenderer>().color
                + " link " + (part.ConnectedObject ? Label(part.ConnectedObject) : "none") + (part.ForbiddenPosition ? " forbidden" : "") + (part.isHintObject ? " hint" : ""));
        }
        var panel = GameObject.Find("SlidePanel");
        var grid = GameObject.Find("ToolBoxGrid").transform;
        for (int i = 0; i < grid.childCount; i++)
        {
            var slot = grid.GetChild(i);
            var item = slot.GetChild(0).GetComponent<ToolBoxItem>();
            Console.WriteLine("toolbox: " + slot.name + " at " + slot.localPosition + " " + item.name + (item.gameObject.activeSelf ? " shown" : " hidden") + " count " + item.ItemsCount);
        }
        Console.WriteLine("panel: " + (panel.GetComponent<SlidePanel>().IsExpanded ? "expanded" : "collapsed") + " at " + panel.transform.position);
        // Find sees active objects only, so a tip turned off by TipsController reads as hidden.
        Console.WriteLine("tip: " + (GameObject.Find("Tip") ? "shown" : "hidden"));
        Console.WriteLine("camera: " + GameObject.Find("GameCamera").transform.position);
    }
}
