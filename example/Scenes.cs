// The scenes of the start, built in code as their scene files would hold them: 0 the game, 1 the credits,
// 2 the Poultry demo; with the "Tooltip Wrapper" prefab and blank placeholders for the art and sound.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Poultry;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// The builders are indexed by scene number and only run when Engine loads that scene.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene(0, Game);
        Engine.RegisterScene(1, Credits);
        Engine.RegisterScene(2, Demo);
        // Blank mono clips at 44100 Hz, seconds * 44100 samples long, each named by its last path
        // part: the theme clip is "theme" with 60 * 44100 = 2,646,000 samples.
        foreach (var (path, seconds) in new[] { ("Audio/VA/intro", 2), ("Audio/SFX/bell", 1), ("Audio/SFX/splash", 1), ("Audio/Music/theme", 60), ("Audio/Ambiance/wind", 30) })
        {
            Resources.Register(path, AudioClip.Create(path.Split('/').Last(), seconds * 44100, 1, 44100, false));
        }
        // Register runs inside Build, so the prefab is marked as an asset before its pending
        // components wake. Wake skips assets, so the prefab itself never gets Awake.
        Engine.Build(() =>
        {
            // A root at (0, 60), 200 by 40, with no Image of its own.
            GameObject wrapper = Ui("Tooltip Wrapper", null, 0, 60, 200, 40);
            // Starts invisible, and lets clicks pass through to what lies below.
            Add<CanvasGroup>(wrapper, ("alpha", 0f), ("blocksRaycasts", false), ("interactable", false));
            // Background is the only part with an Image. Label sits inside it.
            Add<Text>(Ui("Label", Ui("Background", wrapper.transform, 0, 0, 200, 40, true).transform, 0, 0, 0, 0));
            wrapper.AddComponent<TooltipWrapper>();
            Resources.Register("Tooltip Wrapper", wrapper);
        });
    }

    /// <summary>
    /// Scene 0. Engine runs this inside Build, so no Awake or OnEnable runs before the whole scene
    /// exists. That is why fields can still be set with Set after Add, as they are for the audio
    /// manager, the game manager and the sequence puzzle.
    /// </summary>
    static void Game()
    {
        var gameManager = Add<GameManager>(new GameObject("GameManager"));
        var flagManager = Add<FlagManager>(new GameObject("FlagManager"));
        Add<ItemManager>(new GameObject("ItemManager"));
        Add<TooltipManager>(new GameObject("TooltipManager"));
        Add<CursorManager>(new GameObject("CursorManager"));
        // The canvas is a zero-sized root at y -1000 that holds the subtitles, the inventory and
        // the white fade.
        Transform canvas = Ui("Canvas", null, 0, -1000, 0, 0).transform;
        GameObject subtitles = Ui("Subtitles", canvas, 0, 400, 0, 0);
        Add<Text>(Ui("Subtitles_Text", Ui("Subtitles_Box", subtitles.transform, 0, 0, 0, 0).transform, 0, 0, 0, 0));
        var audio = new GameObject("AudioManager");
        var audioManager = audio.AddComponent<AudioManager>();
        // audioSourceSound takes whatever AudioSource GetComponent finds on the object at this
        // point. The VA, music and ambiance sources are new ones.
        Set(audioManager, ("audioSourceSound", audio.GetComponent<AudioSource>()), ("audioSourceVA", audio.AddComponent<AudioSource>()),
            ("audioSourceMusic", audio.AddComponent<AudioSource>()), ("audioSourceAmbiance", audio.AddComponent<AudioSource>()), ("subtitles", subtitles));

        GameObject inventory = Ui("Inventory", canvas, 0, 0, 700, 100, true);
        // Slot_i sits at x = -350 + 100 * i, so the six slots run from -250 to 250 in steps of
        // 100.
        Transform[] slots = Enumerable.Range(1, 6).Select(i => Ui("Slot_" + i, inventory.transform, -350 + 100 * i, 0, 0, 0).transform).ToArray();
        GameObject handle = Ui("Inventory_Handle", inventory.transform, 400, 0, 80, 80, true);
        Add<InventoryHandle>(handle, ("targetAnchor", inventory.transform));
        // The two memory items live under the inventory, inactive, and reach Inventory only
        // through finalItems.
        var finalItems = new List<GameObject> { Item("Khadiq_Memory_1", "khadiq_memory_1", inventory.transform, false), Item("Khadiq_Memory_2", "khadiq_memory_2", inventory.transform, false) };
        finalItems.ForEach(item => item.SetActive(false));
        // The names must match the fields' exact spelling and case, because Set finds them by
        // reflection.
        Add<Inventory>(inventory, ("InventorySize", 6), ("ItemAnchor", slots), ("inventoryAnchor", inventory.transform),
            ("InventoryHandle", handle.AddComponent<CanvasGroup>()), ("finalItems", finalItems));
        GameObject white = Ui("White_Fade", canvas, 0, 0, 10000, 10000, true);
        var whitePanel = Add<CanvasGroup>(white, ("alpha", 0f), ("blocksRaycasts", false));
        var camera = new GameObject("Main_Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        // Both pairs of curves go from 1 to 0 or from 0 to 1 over half a second (see Curve).
        Add<PanelCamera>(camera, ("fadeOut", Curve(1, 0)), ("fadeIn", Curve(0, 1)), ("WhitefadeOut", Curve(1, 0)), ("WHitefadeIn", Curve(0, 1)), ("whitePanel", whitePanel));

        var panels = new Dictionary<Panel, Transform>();
        var linked = new List<GameManager.LinkedPanel>();
        // Each Panel value gets its own root at x = 1000 * its number, for example x = 3000 for
        // value 3. Its CanvasGroup is handed to GameManager through the linked list.
        foreach (Panel panel in Enum.GetValues<Panel>())
        {
            GameObject go = Ui("Panel_" + panel, null, 1000 * (int)panel, 0, 800, 600, true);
            linked.Add(new GameManager.LinkedPanel { panel = panel, canvasGroup = go.AddComponent<CanvasGroup>() });
            panels[panel] = go.transform;
        }
        Set(gameManager, ("panels", linked));

        // Clicker places buttons left to right by how many children the panel already has: on
        // N1S1, Lever, Lever_Back, Bell and Narrator land at x -300, -180, -60 and 60.
        Clicker("Start_Button", panels[Panel.Start], ("onClick", Clickable.ClickAction.ChangePanel), ("panel", Panel.N1S1));
        Clicker("Lever", panels[Panel.N1S1], ("onClick", Clickable.ClickAction.SetFlag), ("flagKey", "lever_pulled"));
        // Lever and Lever_Back work on the same flag: one validates it, the other unvalidates it.
        Clicker("Lever_Back", panels[Panel.N1S1], ("onClick", Clickable.ClickAction.SetFlag), ("flagKey", "lever_pulled"), ("flagAction", Clickable.FlagAction.Unvalidate));
        Clicker("Bell", panels[Panel.N1S1], ("onClick", Clickable.ClickAction.PlaySound), ("soundKey", "sfx_bell"));
        Clicker("Narrator", panels[Panel.N1S1], ("onClick", Clickable.ClickAction.PlaySound), ("soundKey", "va_intro"));
        Clicker("Wind", panels[Panel.N2S2], ("onClick", Clickable.ClickAction.PlaySound), ("soundKey", "amb_wind"));
        Clicker("Music_Box", panels[Panel.N3S1], ("onClick", Clickable.ClickAction.PlaySound), ("soundKey", "music_theme"));
        // The crossing needs CavernRepaired, the state the altar sets and that shows Bridge.
        Clicker("Cross_Bridge", panels[Panel.N2S2], ("onClick", Clickable.ClickAction.ChangePanel), ("panel", Panel.N3S1), ("neededStates", new List<State> { State.CavernRepaired }));
        // The door needs sequence_solved, the flag the sequence puzzle validates.
        Clicker("Door", panels[Panel.N2S3], ("onClick", Clickable.ClickAction.ChangeState), ("state", State.RuinRepaired), ("neededFlags", new List<string> { "sequence_solved" }));
        Add<ShowHideByState>(Ui("Bridge", panels[Panel.N2S2], 0, -200, 300, 50, true), ("shownStates", new List<State> { State.CavernRepaired }), ("hiddenStates", new List<State> { State.Start }));

        // Pickables keep counting from the clickers: Tainted_Glass_1 and Rope follow the four N1S1
        // buttons at x 180 and 300.
        Pickable("Tainted_Glass_1", "tainted_glass_1", panels[Panel.N1S1], false);
        Pickable("Rope", "rope", panels[Panel.N1S1], true);
        Pickable("Tainted_Glass_2", "tainted_glass_2", panels[Panel.N2S1], false);
        Pickable("Hook", "hook", panels[Panel.N2S1], true);
        Pickable("Tainted_Glass_3", "tainted_glass_3", panels[Panel.N2S2], false);
        Pickable("Tainted_Glass_4", "tainted_glass_4", panels[Panel.N2S3], false);
        Pickable("Old_Key", "old_key", panels[Panel.N2S3], false);

        GameObject altar = Ui("Altar", panels[Panel.N2S1], -300, 200, 150, 150, true);
        Add<Tooltipped>(altar, ("key", "altar_tooltip"), ("apparitionTime", 0.5f));
        // When every flag in the list, here only lever_pulled, passes the check, the success event
        // sets state CavernRepaired as an int.
        var check = Add<CheckFlags>(altar, ("flags", new List<string> { "lever_pulled" }), ("HandleSuccess", Event(() => gameManager.ChangeState((int)State.CavernRepaired))));
        // Using an item on the altar calls check.Check directly.
        Add<ItemTarget>(altar, ("targetKey", "altar"), ("CallDirect", Event(check.Check)));
        GameObject well = Ui("Well", panels[Panel.N1S1], -300, 200, 150, 150, true);
        Add<Tooltipped>(well, ("key", "well_tooltip"), ("apparitionTime", 0.5f));
        // Flagged to consume the item. Its event plays the splash.
        Add<ItemTarget>(well, ("targetKey", "well"), ("consume", true), ("CallDirect", Event(() => audioManager.Play("sfx_splash"))));

        GameObject vitrail = Ui("Vitrail", panels[Panel.N3S1], 0, 100, 300, 300, true);
        // Five placeholder sprites, named vitrail_0 to vitrail_4.
        Add<Vitrail>(vitrail, ("backgroundSprites", Enumerable.Range(0, 5).Select(i => new Sprite { name = "vitrail_" + i }).ToList()));

        var puzzle = new GameObject("Dragable_Puzzle");
        puzzle.transform.SetParent(panels[Panel.N4S1], false);
        // Slots A, B and C sit at x -200, 0 and 200, above the pieces.
        var pieceSlots = new[] { "Slot_A", "Slot_B", "Slot_C" }.Select((name, i) => Ui(name, panels[Panel.N4S1], -200 + 200 * i, 100, 100, 100, true).AddComponent<DragableSlots>()).ToArray();
        Add<DragablePuzzle>(puzzle, ("Slots", pieceSlots), ("OnSuccess", Event(() => flagManager.ValidateFlag("dragable_solved"))));
        for (int i = 0; i < 3; i++)
        {
            // Piece i, worth i, sits at x = 200 - 200 * i, so pieces 0, 1 and 2 are at 200, 0 and
            // -200, in the reverse order of the slots.
            Add<Dragable>(Ui("Piece_" + i, panels[Panel.N4S1], 200 - 200 * i, -150, 80, 80, true), ("value", i));
        }

        // The sequence is created before its toggles so that each toggle's listener can point to
        // sequence.Check.
        var sequence = Add<SequencePuzzle>(new GameObject("Sequence_Puzzle"), ("sequence", new[] { true, false, true }), ("OnSuccess", Event(() => flagManager.ValidateFlag("sequence_solved"))));
        sequence.transform.SetParent(panels[Panel.N4S2], false);
        Set(sequence, ("Toggles", Enumerable.Range(1, 3).Select(i =>
        {
            // Toggle_i sits at x = -200 + 100 * i, giving -100, 0 and 100. Each change of a toggle
            // passes its new bool to Check.
            var toggle = Ui("Toggle_" + i, panels[Panel.N4S2], -200 + 100 * i, 0, 80, 80, true).AddComponent<Toggle>();
            toggle.onValueChanged.AddListener(sequence.Check);
            return toggle;
        }).ToArray()));

        GameObject window = Ui("Broken_Window", panels[Panel.N4S3], 0, 0, 400, 400, true);
        // Anchors 1 to 4 go to the corners (-100, 100), (100, 100), (-100, -100) and (100, -100):
        // even numbers go right, and numbers above 2 go down.
        var anchors = Enumerable.Range(1, 4).Select(i => Ui("Window_Anchor_" + i, window.transform, i % 2 == 0 ? 100 : -100, i > 2 ? -100 : 100, 0, 0).transform).ToArray();
        // The window's Tooltipped is added here and handed to BrokenWindow as its tooltip.
        Add<BrokenWindow>(window, ("firstAnchor", anchors[0]), ("secondAnchor", anchors[1]), ("thirdAnchor", anchors[2]), ("fourthAnchor", anchors[3]),
            ("tooltip", Add<Tooltipped>(window, ("key", "tainted_glass_completion_0_tooltip"), ("apparitionTime", 0.5f))));

        Ui("Inventory_Target", panels[Panel.NFS5], 0, 0, 300, 300, true).AddComponent<InventoryTarget>();
    }

    /// <summary>
    /// Scene 1: a text block starting at y -300, with speed 100 and limit 500 for TextMoveCredits.
    /// </summary>
    static void Credits()
    {
        GameObject credits = Ui("Credits", Ui("Canvas", null, 0, 0, 0, 0).transform, 0, -300, 600, 200);
        Add<Text>(credits, ("text", "Khadiq's Mind\nThanks for playing"));
        Add<TextMoveCredits>(credits, ("speed", 100f), ("limit", 500f));
    }

    /// <summary>
    /// Scene 2: a chicken on a schedule, eggs to drag between two coops, and a rooster driven by an
    /// axis.
    /// </summary>
    static void Demo()
    {
        GameObject chicken = Ui("Chicken", null, 0, 300, 50, 50, true);
        // Two actions, each with a delay of 1: the first moves the chicken 50 units right, the
        // second logs its position.
        var actions = new List<Poultry.Demo.ScheduledAction>
        {
            Scheduled(data => chicken.transform.Translate(50, 0, 0), 1),
            Scheduled(data => Debug.Log("Cluck! The chicken is at " + chicken.transform.position), 1),
        };
        Add<Poultry.Demo>(new GameObject("Demo"), ("actions", actions), ("loopCooldown", 2f), ("run", 2));

        GameObject farm = Ui("Farm", null, 0, 0, 0, 0);
        farm.AddComponent<DropLogger>();
        GameObject coopA = Ui("Coop_A", farm.transform, -400, 0, 300, 300, true);
        GameObject coopB = Ui("Coop_B", farm.transform, 400, 0, 300, 300, true);
        foreach (var (egg, coop) in new[] { ("Egg_1", coopA), ("Egg_2", coopA), ("Egg_3", coopB) })
        {
            // Egg_1 and Egg_2 sit in coop A at x -60 and 60. Egg_3 sits in coop B at -60.
            Ui(egg, coop.transform, egg == "Egg_2" ? 60 : -60, 0, 50, 50, true).AddComponent<DragNDroppable>();
        }
        coopA.AddComponent<DragNDropTarget>();
        coopB.AddComponent<DragNDropTarget>();

        GameObject rooster = Ui("Rooster", null, 0, -300, 50, 50, true);
        // Sets speed on the Movement that GetComponent finds on the rooster: 100 units a second in
        // place of Movement's 5.
        rooster.AddComponent<MoveWithAxis>();
        Set(rooster.GetComponent<Movement>(), ("speed", 100f));
    }

    /// <summary>The demo scene's own script: logs every drop on its targets.</summary>
    class DropLogger : MonoBehaviour
    {
        void Start()
        {
            // Subscribes in Start, after every Awake in the scene, to each target under the farm
            // and to the farm itself if it has one. A drop with no source prints "nowhere".
            foreach (DragNDropTarget target in GetComponentsInChildren<DragNDropTarget>())
            {
                target.DragNDropEvent += (dropped, source, destination) =>
                    Debug.Log(dropped.name + " dropped from " + (source ? source.name : "nowhere") + " on " + destination.name);
            }
        }
    }

    /// <summary>
    /// The listener receives the BaseEventData the trigger is invoked with. Both demo actions
    /// ignore it.
    /// </summary>
    static Poultry.Demo.ScheduledAction Scheduled(UnityAction<BaseEventData> call, float delay)
    {
        var action = new EventTrigger.TriggerEvent();
        action.AddListener(call);
        return new Poultry.Demo.ScheduledAction { action = action, delay = delay };
    }

    static void Clicker(string name, Transform panel, params (string, object)[] fields)
    {
        // x = -300 + 120 * childCount is read before Ui adds the new child, so the first button on
        // an empty panel lands at -300.
        Add<Clickable>(Ui(name, panel, -300 + 120 * panel.childCount, -250, 80, 80, true), fields);
    }

    static void Pickable(string name, string key, Transform panel, bool mergeable)
    {
        // Shares Clicker's left-to-right spacing, but on the middle row (y 0).
        GameObject pickable = Ui("Pickable_" + name, panel, -300 + 120 * panel.childCount, 0, 60, 60, true);
        // The item is a child of its pickable, so it does not count toward the panel's spacing.
        Add<PickableItem>(pickable, ("item", Item(name, key, pickable.transform, mergeable).GetComponent<InventoryItem>()));
    }

    static GameObject Item(string name, string key, Transform parent, bool mergeable)
    {
        GameObject item = Ui(name, parent, 0, 0, 60, 60, true);
        // The Image is the one Ui just added, and the tooltip key is the item key plus "_tooltip".
        Add<InventoryItem>(item, ("itemKey", key), ("mergeable", mergeable), ("image", item.GetComponent<Image>()),
            ("tooltip", Add<Tooltipped>(item, ("key", key + "_tooltip"), ("apparitionTime", 0.5f))));
        return item;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float width, float height, bool image = false)
    {
        var go = new GameObject(name);
        var rect = go.AddComponent<RectTransform>();
        // SetParent with false keeps the local values set next. A null parent makes a root.
        rect.SetParent(parent, false);
        rect.localPosition = new Vector3(x, y);
        rect.sizeDelta = new Vector2(width, height);
        if (image)
        {
            go.AddComponent<Image>();
        }
        return go;
    }

    static AnimationCurve Curve(float from, float to)
    {
        // Keys at 0 and 0.5 seconds.
        return new AnimationCurve(new Keyframe(0, from), new Keyframe(0.5f, to));
    }

    static UnityEvent Event(UnityAction call)
    {
        var unityEvent = new UnityEvent();
        unityEvent.AddListener(call);
        return unityEvent;
    }

    static T Add<T>(GameObject go, params (string, object)[] fields) where T : Component
    {
        return Set(go.AddComponent<T>(), fields);
    }

    /// <summary>Sets serialized fields as the inspector does.</summary>
    static T Set<T>(T component, params (string name, object value)[] fields)
    {
        // Values are stored as given, with no conversion, so each must already have the field's
        // type: 0f for a float and 6 for an int.
        foreach (var (name, value) in fields)
        {
            FieldInfo field = null;
            // Walks up the base types because GetField without DeclaredOnly does not return
            // private fields declared on a base class. A misspelt name walks past object and ends
            // in an exception.
            for (Type type = component.GetType(); field == null; type = type.BaseType)
            {
                field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            field.SetValue(component, value);
        }
        return component;
    }
}
