using UnityEngine;
using System.Linq;

/// <summary>
/// Holds the mode (play or level editor) and tells the toolbox about hint parts.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static bool IsEditorMode;
    public static GameManager Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Raises or lowers by one the count of the toolbox entry whose prefab the part was made from.
    /// </summary>
    public void UpdateToolBox(BaseObject element, bool isAdded)
    {
        foreach (ToolBoxItem item in FindObjectsOfType<ToolBoxItem>().Where(t => t.prefab.name == element.name))
        {
            item.ItemsCount += isAdded ? 1 : -1;
        }
    }
}
