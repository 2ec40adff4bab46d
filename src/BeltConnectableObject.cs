/// <summary>
/// A belt part; it links to another part through the connect handle.
/// </summary>
public class BeltConnectableObject : BaseObject, IConnectableObject
{
    public bool IsConnected
    {
        get { return ConnectedObject != null; }
    }
}
