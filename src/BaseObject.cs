using UnityEngine;
using System.Linq;

/// <summary>
/// A part on the board. While pressed it follows the pointer in game space; when let go its spot is
/// checked against the other parts and it is selected.
/// </summary>
public class BaseObject : MonoBehaviour
{
    public bool IsConnectable;
    public bool IsRotatable;
    public bool IsTurnable;
    public bool isHintObject;
    public ToolBoxItem ToolBoxItem;
    public bool ForbiddenPosition { get; private set; }
    public GameObject ConnectedObject { get; private set; }

    public FeedbackControl FeedbackCntrol
    {
        get { return GameObject.Find("FeedbackControl").GetComponent<FeedbackControl>(); }
    }

    private Camera _gameCamera;
    private bool _isPressed;
    private Vector3 _pressOffset;

    void Awake()
    {
        _gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
    }

    public void SetSpriteColor(Color color)
    {
        GetComponent<SpriteRenderer>().color = color;
    }

    /// <summary>
    /// Flips the part about Y; a Y angle of 180 is what the rotate handle reads as flipped.
    /// </summary>
    public void Turn()
    {
        Vector3 rot = transform.eulerAngles;
        rot.y = rot.y > 100f ? 0f : 180f;
        transform.eulerAngles = rot;
    }

    public void OnPress(bool isPressed)
    {
        Press(isPressed, false);
    }

    /// <summary>
    /// Starts or ends following the pointer. A part just made from the toolbox sits centred under
    /// the pointer; a part picked up keeps its offset from it.
    /// </summary>
    public void Press(bool isPressed, bool centerOnPointer)
    {
        if (isPressed)
        {
            _pressOffset = centerOnPointer ? Vector3.zero : transform.position - PointerPosition();
            _isPressed = true;
        }
        else if (_isPressed)
        {
            _isPressed = false;
            Collider2D ownCollider = GetComponent<Collider2D>();
            ForbiddenPosition = FindObjectsOfType<BaseObject>().Any(o => o != this && ownCollider.IsTouching(o.GetComponent<Collider2D>()));
            SetFeedbackControlPosition();
        }
    }

    void Update()
    {
        if (_isPressed)
        {
            Vector3 pos = PointerPosition() + _pressOffset;
            transform.position = new Vector3(pos.x, pos.y, transform.position.z);
        }
    }

    private Vector3 PointerPosition()
    {
        return _gameCamera.ScreenToWorldPoint(Input.mousePosition);
    }

    public void SetFeedbackControlPosition()
    {
        FeedbackCntrol.SetActiveGameObject(this);
        FeedbackCntrol.MoveToCenter();
    }

    public void Connect(GameObject target)
    {
        ConnectedObject = target;
    }

    public void Connect(IConnectableObject target)
    {
        Connect(target.gameObject);
    }

    public void Diconnect()
    {
        ConnectedObject = null;
    }
}
