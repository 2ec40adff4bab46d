using UnityEngine;

/// <summary>
/// A part that a rope or belt can be linked to.
/// </summary>
public interface IConnectableObject
{
    GameObject gameObject { get; }
}
