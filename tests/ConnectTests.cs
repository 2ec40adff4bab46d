/*
 * Tests the selection ring's connect handle in editor mode, with a rope placed at 300,270 as
 * part:0 before each test. Pressing ControlConnect starts a link drag: the selected part links to
 * a ConnectAnchor object that follows the pointer. The tests then move, hover, release or
 * deselect, and check which object each part's ConnectedObject ends on, the part tint and the
 * handle's sprite.
 */
using UnityEngine;
using Xunit;

public class ConnectTests : SceneTests
{
    static GameObject Anchor => GameObject.Find("ConnectAnchor");
    /// <summary>
    /// The connect handle's sprite name shows whether the handle offers to connect or to
    /// disconnect.
    /// </summary>
    static Sprite Art => Ring.ControlConnect.GetComponent<UI2DSprite>().sprite2D;

    /// <summary>
    /// Runs after the base constructor has rebuilt the scene.
    /// </summary>
    public ConnectTests()
    {
        Run("editor on");
        Place("RopeItem", 300, 270);
    }

    [Fact]
    public void RopeDraggedOntoAnotherRopeLinksToIt()
    {
        Place("RopeItem", 600, 270);
        Assert.Equal("RopeConnect", Art.name);

        // While dragging, the part under the pointer turns yellow. The selected part:1 links to
        // the anchor, which sits at the pointer's world point.
        Run("send ControlConnect OnPress true", "mouse 320 280");
        Assert.Equal(Color.yellow, Part(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal(Anchor, Part(1).ConnectedObject);
        Assert.Equal(new Vector3(-16, 1, 0), Anchor.transform.position);
        // Releasing over part:0 replaces the anchor link with part:0 itself, clears the tint and
        // switches the handle to its disconnect art.
        Run("hover part:0", "send ControlConnect OnPress false");

        Assert.Equal(Part(0).gameObject, Part(1).ConnectedObject);
        Assert.Equal(Color.white, Part(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal("RopeDisconnect", Art.name);
        // Deselecting afterwards keeps the link.
        Run("hover none", "send FeedbackControl Disable");
        Assert.Equal(Part(0).gameObject, Part(1).ConnectedObject);
    }

    [Fact]
    public void DeselectDuringALinkDragEndsIt()
    {
        // Deselecting mid-drag and moving on must not revive the drag.
        Run("send ControlConnect OnPress true", "mouse 400 300", "send FeedbackControl Disable", "mouse 420 300");

        // A UnityEngine.Object converts to false when it is null or destroyed, so this checks that
        // the anchor is gone.
        Assert.False(Anchor);
        Assert.Null(Part(0).ConnectedObject);
    }

    [Fact]
    public void PointerOverNoPartLinksToThePartTheRayMeets()
    {
        Place("RopeItem", 600, 270);

        // The pointer at 150,270 hovers only the surface, yet the release still links to part:0.
        Run("send ControlConnect OnPress true", "mouse 150 270", "hover DragDropSurface", "send ControlConnect OnPress false");

        Assert.Equal(Part(0).gameObject, Part(1).ConnectedObject);
    }

    [Fact]
    public void BeltShownAfterARopeKeepsItsReach()
    {
        // A press and release with no movement leaves the rope unlinked.
        Run("send ControlConnect OnPress true", "send ControlConnect OnPress false");
        Assert.False(Part(0).GetComponent<RopeConnectableObject>().IsConnected);
        Place("BeltItem", 480, 270);

        Run("send ControlConnect OnPress true", "mouse 880 270");

        // The test checks the distance from the belt to the anchor to two decimals.
        Assert.Equal(20.1, Vector3.Distance(Part(1).transform.position, Anchor.transform.position), 2);
    }
}
