using UnityEngine;

/// <summary>
/// Marks the board as the place where toolbox entries are dropped to make parts.
/// </summary>
public class DragDropSurface : MonoBehaviour
{
}
