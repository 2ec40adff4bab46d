/// <summary>
/// A rope part; it links to another part through the connect handle.
/// </summary>
public class RopeConnectableObject : BaseObject, IConnectableObject
{
    public bool IsConnected
    {
        get { return ConnectedObject != null; }
    }
}
