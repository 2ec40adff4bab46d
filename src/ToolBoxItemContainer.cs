using UnityEngine;

/// <summary>
/// A toolbox slot; it is empty while no entry below it is shown.
/// </summary>
public class ToolBoxItemContainer : MonoBehaviour
{
    public bool IsEmpty
    {
        get { return GetComponentInChildren<ToolBoxItem>() == null; }
    }
}
