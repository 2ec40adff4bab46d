/*
 * Tests dragging toolbox entries onto the board. It covers where the new part lands, its
 * selection, and how the slot grid closes and reopens the gap. Drops off the board or onto a
 * collapsed panel make nothing, and the panel collapses once all three entries are used. Editor
 * mode drags copies, Delete returns or destroys parts, and AddToCart toggles the hint mark and the
 * entry's count.
 */
using UnityEngine;
using Xunit;

public class ToolBoxTests : SceneTests
{
    [Fact]
    public void DroppedEntryMakesPartUnderPointerAndGridClosesUp()
    {
        // The part follows the pointer before the drop: 480,300 maps to (0,3,-1), and 20 px to the
        // right gives (2,3,-1).
        Run("drag PartItem", "hover DragDropSurface", "mouse 480 300");
        Assert.Equal(new Vector3(0, 3, -1), Part(0).transform.position);
        Run("mouse 500 300", "drop");

        Assert.Equal(new Vector3(2, 3, -1), Part(0).transform.position);
        Assert.Equal(Part(0), Ring.ActiveObject);
        // The used entry hides, and the remaining slots close up: SlotRope moves from 100 to 0 and
        // SlotBelt takes 100.
        Assert.False(Entry("SlotPart").gameObject.activeSelf);
        Assert.Equal(0, GameObject.Find("SlotRope").transform.localPosition.x);
        Assert.Equal(100, GameObject.Find("SlotBelt").transform.localPosition.x);
    }

    [Fact]
    public void DropOffTheBoardMakesNothingAndEntryGoesBack()
    {
        // GameObject.Find returns only active objects, so a null result shows that Tip is hidden
        // during the drag.
        Run("drag RopeItem", "hover none", "mouse 480 300");
        Assert.False(GameObject.Find("Tip"));
        // A drop off the board leaves no part, returns the entry to its slot origin and shows Tip
        // again.
        Run("drop");

        Assert.Equal(0, PartCount);
        Assert.Equal(Vector3.zero, Entry("SlotRope").transform.localPosition);
        Assert.True(GameObject.Find("Tip"));
    }

    [Fact]
    public void CollapsedPanelRefusesDrags()
    {
        // While collapsed, Place makes no part and the entry stays visible.
        Run("send SlidePanel Collapse");
        Place("PartItem", 480, 300);

        Assert.Equal(0, PartCount);
        Assert.True(Entry("SlotPart").gameObject.activeSelf);
        Assert.True(GameObject.Find("Tip"));
    }

    [Fact]
    public void PanelCollapsesOnceEveryEntryIsPlaced()
    {
        // The panel stays expanded with one entry left, and collapses only after the third drop.
        Place("PartItem", 200, 270);
        Place("RopeItem", 480, 270);
        Assert.True(GameObject.Find("SlidePanel").GetComponent<SlidePanel>().IsExpanded);
        Place("BeltItem", 760, 270);

        Assert.False(GameObject.Find("SlidePanel").GetComponent<SlidePanel>().IsExpanded);
    }

    [Fact]
    public void EditorDragsACopyAndTheEntryStays()
    {
        // In the editor, the entry stays at its slot origin while a copy is dragged. Exactly one
        // PartItem entry exists afterwards.
        Run("editor on", "drag PartItem", "hover DragDropSurface", "mouse 480 300");
        Assert.Equal(Vector3.zero, Entry("SlotPart").transform.localPosition);
        Run("drop");

        Assert.Equal(1, PartCount);
        Assert.True(Entry("SlotPart").gameObject.activeSelf);
        Assert.Single(Object.FindObjectsOfType<ToolBoxItem>(), t => t.name == "PartItem");
    }

    [Fact]
    public void DeleteGivesThePartBackInPlayAndDestroysItInTheEditor()
    {
        // Without editor mode, Delete removes the part, shows its entry again and puts SlotRope
        // back at 100.
        Place("PartItem", 480, 300);
        Run("send FeedbackControl Delete");

        Assert.Equal(0, PartCount);
        Assert.True(Entry("SlotPart").gameObject.activeSelf);
        Assert.Equal(100, GameObject.Find("SlotRope").transform.localPosition.x);
        Assert.False(Ring.IsActive);

        // In the editor, the rope dropped on the part is forbidden, and Delete destroys only the
        // rope. The rope entry stays visible and the ring clears its active and forbidden state.
        Run("editor on");
        Place("PartItem", 480, 300);
        Place("RopeItem", 480, 300);
        Assert.True(Ring.IsForbiddenPosition);
        Run("send FeedbackControl Delete");
        Assert.Equal(1, PartCount);
        Assert.True(Entry("SlotRope").gameObject.activeSelf);
        Assert.False(Ring.IsActive || Ring.IsForbiddenPosition);
    }

    [Fact]
    public void HintMarkingTintsThePartAndCountsItsEntry()
    {
        Run("editor on");
        Place("PartItem", 480, 300);
        // The count is read before marking, so the assertions are relative to it.
        int count = Entry("SlotPart").ItemsCount;

        Run("send FeedbackControl AddToCart");
        Assert.True(Part(0).isHintObject);
        Assert.Equal(Color.green, Part(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal(count + 1, Entry("SlotPart").ItemsCount);
        // A second AddToCart undoes the mark: the tint returns to white and the count goes back.
        Run("send FeedbackControl AddToCart");
        Assert.Equal(Color.white, Part(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal(count, Entry("SlotPart").ItemsCount);
    }
}
