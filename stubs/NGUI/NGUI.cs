// Small replacement for the NGUI library, written from the game's calls (not NGUI's code): drag and
// drop of UI items, a grid that lays its children out in one row, buttons, 2D sprites, and the UI
// camera's pointer state, which the host program sets.
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

public class BetterList<T> : List<T> { }

public static class RealTime
{
    static readonly Stopwatch watch = Stopwatch.StartNew();
    public static float time => (float)watch.Elapsed.TotalSeconds;
}

public static class NGUITools
{
    /// <summary>A copy of prefab under parent, at the parent's origin, unit scale and on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        go.transform.parent = parent.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    public static bool GetActive(GameObject go) => go && go.activeInHierarchy;
    public static void Destroy(Object obj) => Object.Destroy(obj);
}

public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 totalDelta;
        public GameObject dragged;
    }

    public static GameObject hoveredObject;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
}

public class UIButtonColor : MonoBehaviour
{
    public Color defaultColor = Color.white;
}

public class UIButton : UIButtonColor { }

public class UI2DSprite : MonoBehaviour
{
    public Color color = Color.white;
    public Sprite sprite2D;
}

/// <summary>
/// A UI item dragged by the pointer: it moves with the drag; on release a copy is destroyed, and an
/// original goes back where the drag began and the grid above it lays out again.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
    public enum Restriction { None, Horizontal, Vertical, PressAndHold }

    public Restriction restriction = Restriction.None;
    public bool cloneOnDrag;
    public float pressAndHoldDelay = 1f;
    protected int mTouchID = int.MinValue;
    protected float mPressTime;
    Vector3 mStartPos;

    protected virtual void Start() { }

    protected virtual void OnDragStart()
    {
        if (enabled && mTouchID == int.MinValue) OnDragDropStart();
    }

    protected virtual void OnDragDropStart()
    {
        mTouchID = -1;
        mStartPos = transform.localPosition;
    }

    void OnDrag(Vector2 delta)
    {
        if (mTouchID != int.MinValue) OnDragDropMove(delta);
    }

    void OnDragEnd()
    {
        if (mTouchID != int.MinValue) OnDragDropRelease(UICamera.hoveredObject);
    }

    protected virtual void OnDragDropMove(Vector3 delta)
    {
        transform.localPosition += delta;
    }

    protected virtual void OnDragDropRelease(GameObject surface)
    {
        mTouchID = int.MinValue;
        if (cloneOnDrag)
        {
            NGUITools.Destroy(gameObject);
            return;
        }
        transform.localPosition = mStartPos;
        for (var t = transform.parent; t != null; t = t.parent)
        {
            var grid = t.GetComponent<UIGrid>();
            if (grid) { grid.Reposition(); return; }
        }
    }
}

/// <summary>Lays its children out in one row of cells, in GetChildList's order.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public float cellWidth = 100f;
    public System.Comparison<Transform> onCustomSort;

    public static int SortByName(Transform a, Transform b) => string.CompareOrdinal(a.name, b.name);
    public static int SortHorizontal(Transform a, Transform b) => a.localPosition.x.CompareTo(b.localPosition.x);
    public static int SortVertical(Transform a, Transform b) => b.localPosition.y.CompareTo(a.localPosition.y);

    protected virtual void Start()
    {
        Reposition();
    }

    public virtual BetterList<Transform> GetChildList()
    {
        var list = new BetterList<Transform>();
        for (int i = 0; i < transform.childCount; ++i)
        {
            if (!hideInactive || NGUITools.GetActive(transform.GetChild(i).gameObject)) list.Add(transform.GetChild(i));
        }
        return list;
    }

    protected virtual void Sort(BetterList<Transform> list)
    {
        list.Sort(SortByName);
    }

    public void Reposition()
    {
        var list = GetChildList();
        for (int i = 0; i < list.Count; ++i)
        {
            list[i].localPosition = new Vector3(i * cellWidth, 0, 0);
        }
    }
}
