/*
 * Tests the selection ring (FeedbackControl) around a part placed without editor mode. It covers
 * the ring's scale and diagonal handles, following a dragged part, panning the camera near the
 * screen edge, and hiding handles and tinting red over another part. It also covers the rotate and
 * turn handles, refusing deselection on a forbidden spot, and the order of sound names written to
 * the console. Each test places parts through Place, then drives the handles by sending OnPress
 * messages and mouse lines.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class RingTests : SceneTests
{
    [Fact]
    public void SelectedPartGetsScaledRingWithHandlesOnDiagonalsThatFollowsIt()
    {
        Place("PartItem", 480, 300);

        // Placing a part selects it.
        Assert.Equal(Part(0), Ring.ActiveObject);
        Assert.Equal(1.271, Ring.transform.localScale.x, 3);
        // Both handles lie about 100 units from the centre, on the upper diagonals.
        Assert.Equal(new Vector3(-70.7f, 70.7f), Ring.ControlRotate.transform.localPosition, new Near());
        Assert.Equal(new Vector3(70.7f, 70.7f), Ring.ControlTurn.transform.localPosition, new Near());
        // Without editor mode, the connect, delete and cart handles stay hidden for a plain part.
        Assert.False(Ring.ControlConnect.activeSelf || Ring.ControlDelete.activeSelf || Ring.ControlEditorCart.activeSelf);
        // Dragging the part itself moves the ring with it.
        Run("send part:0 OnPress true", "mouse 520 300");
        Assert.Equal(new Vector3(40, 30, -2), Ring.transform.position, new Near());
    }

    [Fact]
    public void RingNearTheScreenEdgePansTheGameCamera()
    {
        Place("PartItem", 30, 270);

        // A drop at x=30 is close to the left edge, so the camera shifts left.
        Assert.Equal(-12.89, GameObject.Find("GameCamera").transform.position.x, 2);
        Assert.Equal(-321.1, Ring.transform.position.x, 1);
    }

    [Fact]
    public void MovingOntoAnotherPartHidesHandlesWhileHeldThenTintsForbidden()
    {
        Place("PartItem", 300, 270);
        Place("RopeItem", 600, 270);

        // Part(1), the rope placed last, is the active part. It is moved onto part:0, and its
        // connect handle hides while the press is held.
        Run("send ControlMove OnPress true", "mouse 310 270");
        Assert.False(Ring.ControlConnect.activeSelf);
        Run("send ControlMove OnPress false");

        // On release, the rope stays in the forbidden spot, its handles return, and both the rope
        // and the move handle turn red.
        Assert.True(Part(1).ForbiddenPosition && Ring.IsForbiddenPosition);
        Assert.True(Ring.ControlConnect.activeSelf);
        Assert.Equal(Color.red, Part(1).GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.red, Ring.ControlMove.GetComponent<UI2DSprite>().color);
    }

    [Fact]
    public void RotateHandleTurnsPartAndRingThenRingGoesBack()
    {
        Place("PartItem", 480, 270);

        // The pointer starts 100 px above the centre and ends 100 px to its right, a quarter turn
        // clockwise.
        Run("mouse 480 370", "send ControlRotate OnPress true", "mouse 580 270");
        Assert.Equal(-90, Ring.transform.eulerAngles.z, 2);
        Assert.Equal(-90, Part(0).transform.eulerAngles.z, 2);
        // On release, the ring returns to 0 while the part keeps its rotation.
        Run("send ControlRotate OnPress false");

        Assert.Equal(0, Ring.transform.eulerAngles.z, 2);
        Assert.Equal(-90, Part(0).transform.eulerAngles.z, 2);
    }

    [Fact]
    public void TurnFlipsThePartAndMirrorsItsRotation()
    {
        Place("PartItem", 480, 270);

        // Turn flips the part 180 degrees about y. After that, the same drag gives the part +90,
        // mirroring the ring's -90, and a second Turn restores y to 0.
        Run("send FeedbackControl Turn");
        Assert.Equal(180, Part(0).transform.eulerAngles.y);
        Run("mouse 480 370", "send ControlRotate OnPress true", "mouse 580 270");
        Assert.Equal(-90, Ring.transform.eulerAngles.z, 2);
        Assert.Equal(90, Part(0).transform.eulerAngles.z, 2);
        Run("send ControlRotate OnPress false", "send FeedbackControl Turn");
        Assert.Equal(0, Part(0).transform.eulerAngles.y);
    }

    [Fact]
    public void DeselectIsRefusedInForbiddenSpotAndParksRingOtherwise()
    {
        Place("PartItem", 300, 270);
        Place("RopeItem", 310, 270);

        // The rope at 310 overlaps the part at 300, so deselection is refused and the ring stays
        // active.
        Run("send FeedbackControl Disable");
        Assert.True(Ring.IsActive);
        // After the rope moves clear, deselection succeeds and the ring is parked at x=10000 with
        // no active object.
        Run("send ControlMove OnPress true", "mouse 600 270", "send ControlMove OnPress false", "send FeedbackControl Disable");

        Assert.False(Ring.IsActive);
        Assert.Null(Ring.ActiveObject);
        Assert.Equal(10000, Ring.transform.position.x);
    }

    [Fact]
    public void EachStepPlaysItsSound()
    {
        // Console output is captured so the logged sound names can be matched.
        var log = new StringWriter();
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            Place("PartItem", 480, 270);
            Run("send ControlMove OnPress true", "send ControlMove OnPress false", "send ControlRotate OnPress true", "send FeedbackControl Delete");
        }
        finally
        {
            // Restoring Console.Out in finally keeps later tests from writing into this log, even
            // if a step throws.
            Console.SetOut(console);
        }

        // The (.|\n)* gaps let any lines fall between the names, so only their order is checked.
        Assert.Matches("put(.|\n)*start_move(.|\n)*put(.|\n)*start_rotate(.|\n)*delete", log.ToString());
    }
}

/// <summary>Vectors equal to a tenth.</summary>
class Near : System.Collections.Generic.IEqualityComparer<Vector3>
{
    /// <summary>
    /// Two vectors count as equal when they are less than 0.1 apart.
    /// </summary>
    public bool Equals(Vector3 a, Vector3 b) => Vector3.Distance(a, b) < 0.1f;
    /// <summary>
    /// A constant hash puts every vector in one bucket, so near vectors are never split by hashing
    /// before Equals is reached.
    /// </summary>
    public int GetHashCode(Vector3 v) => 0;
}
