/*
 * Plays the game scene end to end through Play: panel and state changes with their fades, flags
 * and click conditions, the inventory with its items, targets, merging and shuffling, the puzzles,
 * audio with subtitles, tooltips and the cursor. Every test first calls Play.Start(0) for a fresh
 * scene, then drives it with "click", "drag", "hover", "wait" and "send Object Method argument"
 * commands. Singletons such as GameManager.Instance are read only after that start, and private
 * fields through Play.Field. Asserts compare positions as strings, check component fields and
 * search the console output Play returns.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Positions are compared as strings from the stub's Vector3.ToString, so two objects count as
    /// in the same place when they agree to two decimals.
    /// </summary>
    static string Position(string name)
    {
        return Engine.Find(name).transform.position.ToString();
    }

    static bool Flag(string key)
    {
        return FlagManager.Instance.CheckFlag(key);
    }

    [Fact]
    public void ChangingPanelFadesTheOldOneOutAndMovesTheCameraOntoTheNewOne()
    {
        Play.Start(0);
        var changes = new List<(Panel, Panel)>();
        GameManager.Instance.PanelChangeEvent.AddListener((from, to) => changes.Add((from, to)));
        // 0.2 s after the click the current panel is already N1S1, while the start panel's alpha
        // is still partway through its fade.
        Play.Do("click Start_Button", "wait 0.2");
        Assert.Equal(Panel.N1S1, GameManager.Instance.CurrentPanel);
        Assert.InRange(Play.Get<CanvasGroup>("Panel_Start").alpha, 0.01f, 0.99f);
        Play.Do("wait 1");
        Assert.False(Engine.Find("Panel_Start").activeSelf);
        Assert.True(Engine.Find("Panel_N1S1").activeSelf);
        Assert.Equal(1f, Play.Get<CanvasGroup>("Panel_N1S1").alpha);
        // One second later the fade is over: the old panel is inactive, the new one fully opaque
        // and the camera at (1000, 0, -10).
        Assert.Equal("(1000, 0, -10)", Position("Main_Camera"));
        // Changing to panel 2 twice records only one change, so a change to the panel already
        // current raises no event.
        Play.Do("send GameManager ChangePanel 2", "send GameManager ChangePanel 2");
        Assert.Equal(new[] { (Panel.Start, Panel.N1S1), (Panel.N1S1, Panel.N2S1) }, changes);
    }

    [Fact]
    public void StateChangeShowsAndHidesTheGraphicWhenTheWhiteIsFull()
    {
        Play.Start(0);
        var bridge = Play.Get<Image>("Bridge");
        Assert.False(bridge.enabled);
        // CurrentState changes at once, but the bridge shows only once the white fade is full: at
        // 0.2 s it is hidden with White_Fade partway, by 0.6 s it is shown.
        Play.Do("send GameManager ChangeState 1", "wait 0.2");
        Assert.Equal(State.CavernRepaired, GameManager.Instance.CurrentState);
        Assert.False(bridge.enabled);
        Assert.InRange(Play.Get<CanvasGroup>("White_Fade").alpha, 0.01f, 0.99f);
        Play.Do("wait 0.4");
        Assert.True(bridge.enabled);
        Play.Do("send GameManager ChangeState 0", "wait 1.2");
        Assert.False(bridge.enabled);
    }

    [Fact]
    public void ClickRunsItsActionOnlyWithItsNeededFlagsAndStates()
    {
        Play.Start(0, "click Lever");
        Assert.True(Flag("lever_pulled"));
        // Lever_Back clears lever_pulled, while Door and Cross_Bridge change nothing because their
        // needed flags or states are not met.
        Play.Do("click Lever_Back", "click Door", "click Cross_Bridge");
        Assert.False(Flag("lever_pulled"));
        Assert.Equal(State.Start, GameManager.Instance.CurrentState);
        Assert.Equal(Panel.Start, GameManager.Instance.CurrentPanel);
        Play.Do("send FlagManager ValidateFlag sequence_solved", "click Door");
        Assert.Equal(State.RuinRepaired, GameManager.Instance.CurrentState);
        // By the end Cross_Bridge has taken the game to panel N3S1, after state 1 (CavernRepaired)
        // was set.
        Play.Do("click Cross_Bridge", "send GameManager ChangeState 1", "click Cross_Bridge");
        Assert.Equal(Panel.N3S1, GameManager.Instance.CurrentPanel);
    }

    [Fact]
    public void FlagsStartUnsetAndCheckFlagsSucceedsOnlyWhenAllAreSet()
    {
        Play.Start(0);
        Assert.False(Flag("lever_pulled") || Flag("dragable_solved") || Flag("sequence_solved"));
        FlagManager.Instance.ValidateFlag("dragable_solved");
        // SetFlag gives true for a known key; the unknown-key test shows false for a key that does
        // not exist.
        Assert.True(FlagManager.Instance.SetFlag("sequence_solved", true));
        Assert.True(Flag("dragable_solved") && Flag("sequence_solved"));
        FlagManager.Instance.UnValidateFlag("dragable_solved");
        Assert.False(Flag("dragable_solved"));
        // Altar Check fails with sequence_solved set and the other two flags clear, then succeeds
        // once Lever is clicked, moving to CavernRepaired.
        Play.Do("send Altar Check");
        Assert.Equal(State.Start, GameManager.Instance.CurrentState);
        Play.Do("click Lever", "send Altar Check");
        Assert.Equal(State.CavernRepaired, GameManager.Instance.CurrentState);
    }

    [Fact]
    public void ItemsAndTargetsTakeTheirDataFromTheirKeys()
    {
        Play.Start(0);
        Assert.Equal("Rope", Play.Get<InventoryItem>("Rope").itemName);
        var altar = Play.Get<ItemTarget>("Altar");
        Assert.Equal("Altar", altar.targetName);
        // The key list is read through Play.Field; Altar takes only old_key.
        Assert.Equal(new[] { "old_key" }, (List<string>)Play.Field(altar, "interactibleItems"));
    }

    [Fact]
    public void ClickingAPickablePutsItsItemIntoTheFirstFreeSlot()
    {
        // Item keys are lower case ("rope") while scene objects are capitalised ("Rope"); after
        // the 1 s wait the item has reached the first slot.
        Play.Start(0, "click Pickable_Rope", "wait 1");
        Assert.Null(Engine.Find("Pickable_Rope"));
        Assert.True(Inventory.Instance.CheckItemPresence("rope"));
        Assert.Equal(Position("Slot_1"), Position("Rope"));
    }

    [Fact]
    public void AFullInventoryLeavesThePickableWhereItIs()
    {
        // The six pickables before Old_Key fill the six slots, so the seventh is refused, logged
        // as "inventory full" and left in the scene.
        string output = Play.Start(0, "click Pickable_Tainted_Glass_1", "click Pickable_Tainted_Glass_2", "click Pickable_Tainted_Glass_3",
            "click Pickable_Tainted_Glass_4", "click Pickable_Rope", "click Pickable_Hook", "click Pickable_Old_Key");
        Assert.Contains("inventory full", output);
        Assert.NotNull(Engine.Find("Pickable_Old_Key"));
        Assert.False(Inventory.Instance.CheckItemPresence("old_key"));
    }

    [Fact]
    public void AnItemDroppedOnATargetThatAcceptsItRunsItsCallback()
    {
        // Rope takes the first slot and Old_Key the second; dropped on the Altar with the lever
        // pulled, the key brings CavernRepaired yet returns to Slot_2.
        Play.Start(0, "click Pickable_Rope", "click Pickable_Old_Key", "click Lever", "wait 1", "drag Old_Key Altar", "wait 1");
        Assert.Equal(State.CavernRepaired, GameManager.Instance.CurrentState);
        Assert.Equal(Position("Slot_2"), Position("Old_Key"));
        // The Well does not accept Old_Key: no sound plays and the key goes back to its slot.
        Play.Do("drag Old_Key Well", "wait 1");
        var sfx = (AudioSource)Play.Field(AudioManager.Instance, "audioSourceSound");
        Assert.Null(sfx.lastPlayed);
        Assert.Equal(Position("Slot_2"), Position("Old_Key"));
        // The Well accepts Rope: it plays splash on the sound source and the rope leaves the
        // inventory and the scene.
        Play.Do("drag Rope Well");
        Assert.Equal("splash", sfx.lastPlayed.name);
        Assert.False(Inventory.Instance.CheckItemPresence("rope"));
        Assert.Null(Engine.Find("Rope"));
    }

    [Fact]
    public void MergingTwoMergeableItemsConsumesTheDraggedOne()
    {
        Play.Start(0, "click Pickable_Rope", "click Pickable_Hook", "click Pickable_Old_Key", "wait 1", "drag Old_Key Hook", "wait 1");
        var hook = Play.Get<InventoryItem>("Hook");
        // Dropping Old_Key on Hook merged nothing, so the name is unchanged.
        Assert.Equal("Hook", hook.itemName);
        Color before = Play.Get<Image>("Hook").color;
        // Rope merges into Hook: the dragged item is consumed and the target takes the name "Hook
        // Rope", becomes non-mergeable and changes colour.
        Play.Do("drag Rope Hook");
        Assert.Equal("Hook Rope", hook.itemName);
        Assert.False(hook.mergeable);
        Assert.NotEqual(before, Play.Get<Image>("Hook").color);
        Assert.False(Inventory.Instance.CheckItemPresence("rope"));
    }

    [Fact]
    public void TheInventorySwapsSnatchesEmptiesAndShowsItsHandle()
    {
        Play.Start(0, "click Pickable_Tainted_Glass_1", "click Pickable_Rope", "wait 1");
        // Swap exchanges slots 0 and 1; after the wait each object sits at its new slot.
        Inventory.Instance.Swap(0, 1);
        Play.Do("wait 1");
        Assert.Equal(Position("Slot_1"), Position("Rope"));
        Assert.Equal(Position("Slot_2"), Position("Tainted_Glass_1"));
        // Snatch hands back the item's component itself and removes its key.
        Assert.Same(Play.Get<InventoryItem>("Rope"), Inventory.Instance.Snatch("rope"));
        Assert.False(Inventory.Instance.CheckItemPresence("rope"));
        // EnterKhadiqMind removes the first tainted glass and adds both memories, the second
        // landing in Slot_2.
        Play.Do("send Inventory EnterKhadiqMind", "wait 1");
        Assert.Null(Engine.Find("Tainted_Glass_1"));
        Assert.True(Inventory.Instance.CheckItemPresence("khadiq_memory_1") && Inventory.Instance.CheckItemPresence("khadiq_memory_2"));
        Assert.Equal(Position("Slot_2"), Position("Khadiq_Memory_2"));
        var handle = Play.Get<CanvasGroup>("Inventory_Handle");
        Assert.False(handle.blocksRaycasts);
        // The handle starts not blocking raycasts; AllowInventoryMove makes it visible and usable,
        // DisableInventoryMove hides it and makes it inert.
        Play.Do("send Inventory AllowInventoryMove");
        Assert.True(handle.alpha == 1 && handle.blocksRaycasts && handle.interactable);
        Play.Do("send Inventory DisableInventoryMove");
        Assert.True(handle.alpha == 0 && !handle.blocksRaycasts && !handle.interactable);
    }

    [Fact]
    public void TheInventoryColourFollowsThePanelAndShuffleKeepsEveryItemInItsSlot()
    {
        Play.Start(0, "click Pickable_Tainted_Glass_1", "click Pickable_Tainted_Glass_2", "click Pickable_Tainted_Glass_3",
            "click Pickable_Tainted_Glass_4", "click Pickable_Rope", "click Pickable_Hook");
        Inventory.Instance.Shuffle();
        // ItemSlots is read once through Play.Field; the later asserts read that same array after
        // the second Shuffle.
        var slots = (InventoryItem[])Play.Field(Inventory.Instance, "ItemSlots");
        Assert.Equal(6, slots.Distinct().Count(item => item != null));
        // Shuffle keeps each item's index equal to its slot number, and Distinct checks no item
        // sits in two slots.
        Assert.All(Enumerable.Range(0, 6), i => Assert.Equal(i, slots[i].index));
        Inventory.Instance.Snatch("rope");
        Inventory.Instance.Shuffle();
        Assert.Equal(5, slots.Distinct().Count(item => item != null));
        Assert.All(Enumerable.Range(0, 6).Where(i => slots[i] != null), i => Assert.Equal(i, slots[i].index));
        var colors = new List<string>();
        // Colours are read after each panel in this order; the strings use the stub's
        // three-decimal Color format, and panels 13 and 9 both give white.
        foreach (int panel in new[] { 1, 3, 5, 8, 13, 9 })
        {
            Play.Do("send GameManager ChangePanel " + panel);
            colors.Add(Play.Get<Image>("Inventory").color.ToString());
        }
        Assert.Equal(new[] { "RGBA(0.118, 0.655, 0.451, 1)", "RGBA(0.537, 0.776, 0.69, 1)", "RGBA(0, 1, 0, 1)",
            "RGBA(0.949, 0.553, 0.318, 1)", "RGBA(1, 1, 1, 1)", "RGBA(1, 1, 1, 1)" }, colors);
    }

    [Fact]
    public void DraggingTheEnabledHandleOntoTheTargetRollsTheCreditsThenQuits()
    {
        // Dragging the handle before AllowInventoryMove does nothing: the inventory is still
        // there.
        Play.Start(0, "send GameManager ChangePanel 13", "wait 1.2", "drag Inventory_Handle Inventory_Target", "wait 0.1");
        Assert.NotNull(Engine.Find("Inventory"));
        GameManager manager = GameManager.Instance;
        // Once allowed, the same drag removes the inventory while GameManager stays the same
        // object.
        Play.Do("send Inventory AllowInventoryMove", "drag Inventory_Handle Inventory_Target", "wait 0.1");
        Assert.Null(Engine.Find("Inventory"));
        Assert.Same(manager, Play.Get<GameManager>("GameManager"));
        float y = Engine.Find("Credits").transform.position.y;
        // Credits rise over the next second; quit has not been called then, but has after 10 s
        // more.
        Play.Do("wait 1");
        Assert.True(Engine.Find("Credits").transform.position.y > y);
        Assert.False(Application.quitCalled);
        Play.Do("wait 10");
        Assert.True(Application.quitCalled);
    }

    [Fact]
    public void SoundsPlayOnTheSourceOfTheirPathAndVoiceLinesShowSubtitles()
    {
        // Each clip goes to the source for its kind: intro to voice, bell to sound, wind to
        // ambiance and theme to music.
        Play.Start(0, "click Narrator", "click Bell", "click Wind", "click Music_Box");
        AudioSource Source(string name) => (AudioSource)Play.Field(AudioManager.Instance, name);
        Assert.Equal(new[] { "intro", "bell", "wind", "theme" },
            new[] { "audioSourceVA", "audioSourceSound", "audioSourceAmbiance", "audioSourceMusic" }.Select(s => Source(s).lastPlayed.name));
        Assert.True(Engine.Find("Subtitles").activeSelf);
        Assert.Equal("Welcome to Khadiq's mind.", Play.Get<Text>("Subtitles_Text").text);
        Play.Do("wait 2.1");
        Assert.False(Engine.Find("Subtitles").activeSelf);
        // A panel change during a voice line hides the subtitle and fades the voice volume; 0.7 s
        // after the change the source has stopped and its volume is back to 1.
        Play.Do("click Narrator", "send GameManager ChangePanel 1", "wait 0.2");
        Assert.False(Engine.Find("Subtitles").activeSelf);
        Assert.InRange(Source("audioSourceVA").volume, 0.01f, 0.99f);
        Play.Do("wait 0.5");
        Assert.False(Source("audioSourceVA").isPlaying);
        Assert.Equal(1f, Source("audioSourceVA").volume);
    }

    [Fact]
    public void ATooltipShowsAfterThePointerRestsOnItsObject()
    {
        // At 0.3 s of hovering the tooltip is still transparent, by 0.7 s it is opaque.
        Play.Start(0, "hover Rope", "wait 0.3");
        var wrapper = Play.Get<Tooltipped>("Rope").GetComponentInChildren<TooltipWrapper>();
        var group = wrapper.GetComponent<CanvasGroup>();
        Assert.Equal(0f, group.alpha);
        Play.Do("wait 0.4");
        Assert.Equal(1f, group.alpha);
        Assert.Equal("A long rope", wrapper.GetComponentInChildren<Text>().text);
        // A hover command with no target hides the tooltip at once.
        Play.Do("hover");
        Assert.Equal(0f, group.alpha);
        Play.Get<Tooltipped>("Rope").ChangeTooltipContent("hook_tooltip");
        Assert.Equal("A rusty hook", wrapper.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void UnknownKeysReadFalsePlayNothingAndShowNoTooltip()
    {
        // Each command names a key that exists nowhere: the flag check logs an error, no source
        // gets a clip and the tooltip stays hidden after a second of hover.
        string output = Play.Start(0, "send FlagManager CheckFlag no_such_flag", "send AudioManager Play no_such_sound",
            "send Rope ChangeTooltipContent no_such_tooltip", "hover Rope", "wait 1");
        Assert.Contains("Error: key check failed, key not present : no_such_flag", output);
        Assert.False(FlagManager.Instance.SetFlag("no_such_flag", true));
        Assert.False(Flag("no_such_flag"));
        Assert.All(new[] { "audioSourceVA", "audioSourceSound", "audioSourceAmbiance", "audioSourceMusic" },
            s => Assert.Null(((AudioSource)Play.Field(AudioManager.Instance, s)).lastPlayed));
        Assert.Equal(0f, Play.Get<Tooltipped>("Rope").GetComponentInChildren<CanvasGroup>().alpha);
    }

    [Fact]
    public void EnteringTheBrokenWindowPanelPlacesTheGlassHeld()
    {
        // Entering panel 8 places each held glass at its numbered anchor and takes it from the
        // inventory, leaving the rope.
        Play.Start(0, "click Pickable_Tainted_Glass_1", "click Pickable_Tainted_Glass_3", "click Pickable_Rope", "send GameManager ChangePanel 8", "wait 1");
        Assert.Equal(Position("Window_Anchor_1"), Position("Tainted_Glass_1"));
        Assert.Equal(Position("Window_Anchor_3"), Position("Tainted_Glass_3"));
        Assert.False(Inventory.Instance.CheckItemPresence("tainted_glass_1") || Inventory.Instance.CheckItemPresence("tainted_glass_3"));
        Assert.True(Inventory.Instance.CheckItemPresence("rope"));
        Assert.Equal("A broken window, two pieces missing", Play.Get<Tooltipped>("Broken_Window").GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void TheVitrailTakesTheGlassHeldEachTimeItIsEnabled()
    {
        // After entering panel 5 holding glass 1 and 2 the sprite is vitrail_2; after glass 4 is
        // picked up and the panel re-entered it is vitrail_3.
        Play.Start(0, "click Pickable_Tainted_Glass_1", "click Pickable_Tainted_Glass_2", "send GameManager ChangePanel 5", "wait 1",
            "send GameManager ChangePanel 1", "wait 1", "send GameManager ChangePanel 5", "wait 1");
        Assert.Equal("vitrail_2", Play.Get<Image>("Vitrail").sprite.name);
        Assert.False(Inventory.Instance.CheckItemPresence("tainted_glass_1") || Inventory.Instance.CheckItemPresence("tainted_glass_2"));
        Play.Do("click Pickable_Tainted_Glass_4", "send GameManager ChangePanel 1", "wait 1", "send GameManager ChangePanel 5", "wait 1");
        Assert.Equal("vitrail_3", Play.Get<Image>("Vitrail").sprite.name);
    }

    [Fact]
    public void TheDragablePuzzleSucceedsAndLocksWhenEveryPieceIsInItsSlot()
    {
        // Two of three pieces placed leave the flag unset; Piece_2 in Slot_C solves it.
        Play.Start(0, "drag Piece_0 Slot_A", "drag Piece_1 Slot_B", "wait 1");
        Assert.False(Flag("dragable_solved"));
        Play.Do("drag Piece_2 Slot_C", "wait 1");
        Assert.True(Flag("dragable_solved"));
        // Once solved, Piece_2 dragged to Slot_A stays at Slot_C.
        Play.Do("drag Piece_2 Slot_A", "wait 1");
        Assert.Equal(Position("Slot_C"), Position("Piece_2"));
    }

    [Fact]
    public void APuzzleSlotTakesOnePieceAndIsFreedWhenItIsDraggedOut()
    {
        // Slot_A already holds Piece_2, so Piece_0 dropped on it is refused.
        Play.Start(0, "drag Piece_2 Slot_A", "wait 1", "drag Piece_0 Slot_A", "wait 1");
        Assert.Same(Play.Get<Dragable>("Piece_2"), Play.Get<DragableSlots>("Slot_A").currentItem);
        Play.Do("drag Piece_2 Slot_C", "wait 1");
        Assert.Null(Play.Get<DragableSlots>("Slot_A").currentItem);
        Play.Do("drag Piece_0 Slot_A", "drag Piece_1 Slot_B", "wait 1");
        Assert.True(Flag("dragable_solved"));
    }

    [Fact]
    public void TheSequencePuzzleSucceedsOnItsSequenceAndDisablesItsToggles()
    {
        Play.Start(0, "click Toggle_1", "click Toggle_2");
        Assert.False(Flag("sequence_solved"));
        // The clicks 1, 2, 2, 3 solve the sequence where 1, 2 alone did not.
        Play.Do("click Toggle_2", "click Toggle_3");
        Assert.True(Flag("sequence_solved"));
        Play.Do("click Toggle_2");
        Assert.False(Play.Get<Toggle>("Toggle_2").isOn);
    }

    [Fact]
    public void TheCursorManagerLocksAndUnlocksTheCursor()
    {
        Play.Start(0, "send CursorManager LockCursor");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Play.Do("send CursorManager UnlockCursor");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
    }
}
