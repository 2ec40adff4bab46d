using UnityEngine;

/// <summary>
/// Hides the tip while a toolbox entry is dragged and shows it again when nothing was placed.
/// </summary>
public class TipsController : MonoBehaviour
{
    public GameObject Tip;

    public void OnDragStart()
    {
        Tip.SetActive(false);
    }

    public void OnDragEnd(bool placed)
    {
        Tip.SetActive(!placed);
    }
}
