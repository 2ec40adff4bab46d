/*
 * Base class for the scene tests. Its constructor rebuilds the scene through Host before each
 * test, so tests share no state. Parallel runs are turned off because every test drives the same
 * static Host. Run feeds input lines in order, and Place drags a toolbox entry onto the board.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from the example's scene and plays it with the host's input lines.
/// </summary>
public abstract class SceneTests
{
    protected SceneTests()
    {
        Host.Build();
    }

    protected static void Run(params string[] lines)
    {
        foreach (var line in lines) Host.Run(line);
    }

    protected static void Place(string item, int x, int y)
    {
        // The hover must come before the mouse move, or the drop lands off the board and makes
        // nothing.
        Run("drag " + item, "hover DragDropSurface", "mouse " + x + " " + y, "drop");
    }

    protected static FeedbackControl Ring => GameObject.Find("FeedbackControl").GetComponent<FeedbackControl>();
    /// <summary>
    /// Parts are looked up by name as part:0, part:1 and so on, in the order they were placed.
    /// </summary>
    protected static BaseObject Part(int index) => Host.Find("part:" + index).GetComponent<BaseObject>();
    protected static ToolBoxItem Entry(string slot) => GameObject.Find(slot).transform.GetChild(0).GetComponent<ToolBoxItem>();
    protected static int PartCount => GameObject.Find("GameZone").transform.childCount;
}
