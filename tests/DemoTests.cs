/*
 * Drives the demo scenes through Play: scene 0 for the helpers that spawn tooltip wrappers on
 * objects, scene 2 for a timed chicken demo, egg and coop drag and drop, and axis-driven movement.
 * Each test restarts its scene with Play.Start before asserting.
 */
using Poultry;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class DemoTests
{
    [Fact]
    public void SpawnPutsAnInitialisedWrapperOnACopyOfThePrefabAndTheUniqueFormsReuseIt()
    {
        // Rope already owns a wrapper showing "A long rope", so both unique forms must return that
        // same wrapper, add no second one and only retarget its text.
        Play.Start(0);
        var prefab = Resources.Load<GameObject>("Tooltip Wrapper");
        Transform rope = Engine.Find("Rope").transform;
        TooltipWrapper spawned = rope.GetComponentInChildren<TooltipWrapper>();
        Assert.Equal("A long rope", spawned.GetComponentInChildren<Text>().text);
        Assert.Same(spawned, Spawn<TooltipWrapper, string>.UniqueAsChildPrefab("hook_tooltip", prefab, rope));
        Assert.Same(spawned, Spawn<TooltipWrapper, string>.UniqueAsComponent("hook_tooltip", spawned.gameObject));
        Assert.Single(rope.GetComponentsInChildren<TooltipWrapper>());
        Assert.Equal("A rusty hook", spawned.GetComponentInChildren<Text>().text);
        // The plain child form adds another wrapper under Rope, while the unique prefab form makes
        // one with no parent.
        TooltipWrapper child = Spawn<TooltipWrapper, string>.AsChildPrefab("well_tooltip", prefab, rope);
        Assert.Same(rope, child.transform.parent);
        Assert.Equal("A deep well", child.GetComponentInChildren<Text>().text);
        TooltipWrapper copy = Spawn<TooltipWrapper, string>.UniqueAsPrefab("altar_tooltip", prefab);
        Assert.Null(copy.transform.parent);
        Assert.Equal("An altar with a keyhole", copy.GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void TheDemoPlaysItsActionsInOrderAndLoopsItsRunCount()
    {
        string output = Play.Start(2);
        Assert.Equal("(50, 300, 0)", Engine.Find("Chicken").transform.position.ToString());
        // Outputs are added up so the later Contains sees everything logged since the start: 0.9 s
        // in there is no cluck, by 3.6 s there is one, and the chicken has not moved.
        output += Play.Do("wait 0.9");
        Assert.DoesNotContain("Cluck", output);
        output += Play.Do("wait 0.2", "wait 2.5");
        Assert.Contains("Cluck! The chicken is at (50, 300, 0)", output);
        Assert.Equal("(50, 300, 0)", Engine.Find("Chicken").transform.position.ToString());
        Play.Do("wait 0.6", "wait 20");
        Assert.Equal("(100, 300, 0)", Engine.Find("Chicken").transform.position.ToString());
    }

    [Fact]
    public void ADemoOfOneRunStopsAfterOneLoop()
    {
        Play.Start(2);
        // Demo's private run field is overwritten through reflection; with 1, twenty seconds later
        // the chicken is at (50, 300, 0), not the (100, 300, 0) the default count reaches.
        typeof(Demo).GetField("run", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Play.Get<Demo>("Demo"), 1);
        Play.Do("wait 20");
        Assert.Equal("(50, 300, 0)", Engine.Find("Chicken").transform.position.ToString());
    }

    [Fact]
    public void ADroppableDroppedOnATargetRaisesItsEventAndBelongsToIt()
    {
        string output = Play.Start(2, "drag Egg_1 Coop_B");
        Assert.Contains("Egg_1 dropped from Coop_A on Coop_B", output);
        Assert.Same(Play.Get<DragNDropTarget>("Coop_B"), Play.Get<DragNDroppable>("Egg_1").CurrentTarget);
        Assert.Equal("(400, 0, 0)", Engine.Find("Egg_1").transform.position.ToString());
    }

    [Fact]
    public void ADroppableDroppedElsewhereGoesBackAndADropWithNothingDraggedIsIgnored()
    {
        string output = Play.Start(2, "drag Egg_3 Rooster");
        Assert.Equal("(340, 0, 0)", Engine.Find("Egg_3").transform.position.ToString());
        int drops = 0;
        Play.Get<DragNDropTarget>("Coop_A").DragNDropEvent += (dropped, source, destination) => drops++;
        // Calling OnDrop directly with a fresh PointerEventData means nothing is being dragged,
        // and the handler must raise no event.
        Play.Get<DragNDropTarget>("Coop_A").OnDrop(new PointerEventData(EventSystem.current));
        Assert.Equal(0, drops);
        Assert.DoesNotContain("dropped", output);
        Assert.Same(Play.Get<DragNDropTarget>("Coop_B"), Play.Get<DragNDroppable>("Egg_3").CurrentTarget);
    }

    [Fact]
    public void MoveWithAxisMovesItsObjectByTheInputAxes()
    {
        Play.Start(2, "axis Horizontal 1", "axis Vertical -1", "wait 1", "axis Horizontal 0", "axis Vertical 0");
        Vector3 position = Engine.Find("Rooster").transform.position;
        // Ranges, not exact values, after one second of full right and full down input.
        Assert.InRange(position.x, 95f, 110f);
        Assert.InRange(position.y, -410f, -395f);
    }
}
