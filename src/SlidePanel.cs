using UnityEngine;

/// <summary>
/// The toolbox panel; it slides out of view when collapsed.
/// </summary>
public class SlidePanel : MonoBehaviour
{
    public bool IsExpanded = true;
    public Vector3 CollapsedPosition;

    public void Collapse()
    {
        transform.localPosition = CollapsedPosition;
        IsExpanded = false;
    }
}
