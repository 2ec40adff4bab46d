/*
 * Runs the connect button on the feedback ring. A press drops the selected part's link and links
 * the part to ConnectableTempObject, a temporary end that Update moves with the pointer while
 * _isConnecting is set. A release links the part to a connectable under the pointer or on the line
 * back to the part, or else leaves it unlinked. OnPress calls StartCoonnection and StopConnection,
 * the part is read from FeedbackControl.ActiveObject, and InitSprites refreshes the button icon
 * after each release.
 */
using UnityEngine;

public class FeedbackConnectControl : MonoBehaviour
{
    private void Start()
    {
        // This overrides the field initializer and any Inspector value, so belt ends reach at most
        // 20 world units from the part.
        MaxDistance = 20;
        _feedbackControl = GameObject.Find("FeedbackControl").GetComponent<FeedbackControl>();
        _gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
        _uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
    }

    /// <summary>
    /// A connected part shows the disconnect icon. If a part has both components, the belt icon
    /// wins but the rope flag stays set.
    /// </summary>
    public void InitSprites(BaseObject activeObject)
    {
        var sprite = GetComponent<UI2DSprite>();
        RopeConnectableObject rope = activeObject.GetComponent<RopeConnectableObject>();
        // Set for each part shown, so a belt shown after a rope keeps the reach limit in Update.
        _IsRopeConnection = false;
        if(rope)
        {
            sprite.sprite2D = rope.IsConnected ? RopeDisconnectSprite : RopeConnectSprite;
            _IsRopeConnection = true;
        }
        BeltConnectableObject belt = activeObject.GetComponent<BeltConnectableObject>();
        if (belt)
        {
            sprite.sprite2D = belt.IsConnected ? BeltDisconnectSprite : BeltConnectSprite;
        }
    }

    /// <summary>
    /// While the button is pressed, the ring's other controls are hidden. A release shows them
    /// again, with Turn and Rotate shown only if the part supports them.
    /// </summary>
    public void OnPress( bool isPressed ) 
    {
        // A release with no link drag under way (as Deactivate sends) does nothing.
        if ( _feedbackControl.ActiveObject == null || (!isPressed && !_isConnecting) )
        {
            return;
        }
        if( _feedbackControl.ActiveObject.IsTurnable )
        {
            _feedbackControl.ControlTurn.SetActive( !isPressed );
        }
        if( _feedbackControl.ActiveObject.IsRotatable )
        {
            _feedbackControl.ControlRotate.SetActive( !isPressed );
        }
        if( GameManager.IsEditorMode )
        {
            _feedbackControl.ControlDelete.SetActive( !isPressed );
        }
        _feedbackControl.ControlMove.SetActive( !isPressed );

        // The collider stays off for the whole drag and is turned back on in StopConnection, so
        // the button under the pointer is not what UICamera reports as hovered.
        _feedbackControl.ControlConnect.GetComponent<Collider2D>().enabled = false;
        if(isPressed)
        {
            StartCoonnection();
        }
        else
        {
            StopConnection();
        }      
    }

    /// <summary>
    /// The button's position is saved so StopConnection can put it back. The old link is dropped
    /// before the part is linked to the temporary end.
    /// </summary>
    public void StartCoonnection()
    {
        SetConnectableElementsColor(ConnectableElementsColor);
        _startControlPosition = transform.position;
        _feedbackControl.ActiveObject.Diconnect();
        ConnectableTempObject.SetActive( true );
        // The position goes from UI world to screen to game world, because the button and the part
        // use different cameras; a z of 0 matches Update.
        var screenPos = _uiCamera.WorldToScreenPoint(transform.position);
        var pos = _gameCamera.ScreenToWorldPoint(screenPos);
        ConnectableTempObject.transform.position = new Vector3( pos.x, pos.y, 0.0f );
        _feedbackControl.ActiveObject.Connect(ConnectableTempObject);
        _isConnecting = true;
    }

    /// <summary>
    /// This expects ActiveObject to be set, which OnPress checks. The target is chosen in this
    /// order: the hovered connectable, then the first connectable the ray hits, then none.
    /// </summary>
    public void StopConnection()
    {
        SetConnectableElementsColor(Color.white);
        _isConnecting = false;
        transform.position = _startControlPosition;
        _feedbackControl.ControlConnect.GetComponent<Collider2D>().enabled = true;
        _feedbackControl.ControlConnect.GetComponent<UIButton>().enabled = false;
        _feedbackControl.ControlConnect.GetComponent<UIButton>().enabled = true;
        ConnectableTempObject.SetActive( false );
        if( UICamera.hoveredObject != null ) 
        {    
            var connectableObj = UICamera.hoveredObject.GetComponent<IConnectableObject>();
            if( connectableObj != null )
            {
                _feedbackControl.ActiveObject.Diconnect();
                _feedbackControl.ActiveObject.Connect(connectableObj);
                InitSprites(_feedbackControl.ActiveObject);
                return;
            } else {
                // The ray runs from the pointer towards the part, is as long as their 2D distance,
                // and only finds RayMask layers. Example: pointer (0,0) and part (3,4) give
                // direction (3,4) and length 5.
                Vector3 origin= _gameCamera.ScreenToWorldPoint( Input.mousePosition);
                Vector3 direction = _feedbackControl.ActiveObject.transform.position - origin;
                float distance =  Vector2.Distance( origin, _feedbackControl.ActiveObject.transform.position );
                var hit = Physics2D.Raycast( origin, direction, distance, RayMask );
                Debug.DrawRay( origin, direction * distance, Color.yellow);
                // A hit at exactly the part's position, such as the part's own collider, is
                // skipped.
                if( hit.transform != null && _feedbackControl.ActiveObject.transform.position != hit.transform.position )
                {
                    connectableObj = hit.transform.GetComponent<IConnectableObject>();
                    if( connectableObj != null )
                    {
                        _feedbackControl.ActiveObject.Diconnect();
                        _feedbackControl.ActiveObject.Connect(connectableObj);
                        InitSprites(_feedbackControl.ActiveObject);
                        return;
                    }
                }
            }
        }
        _feedbackControl.ActiveObject.Diconnect();
        InitSprites(_feedbackControl.ActiveObject);
    }

    private void Update()
    {
        if( _isConnecting )
        {
            Vector3 pos = _gameCamera.ScreenToWorldPoint(Input.mousePosition);

            pos = new Vector3(pos.x, pos.y, 0);
            var distance = Vector3.Distance(pos, _feedbackControl.ActiveObject.transform.position);

            // Ropes have no reach limit. Beyond MaxDistance, a belt end is pinned MaxDistance +
            // 0.1 from the part towards the pointer, and the button follows that end through
            // screen space.
            if (_IsRopeConnection || distance < MaxDistance)
            {
                ConnectableTempObject.transform.position = pos;
                transform.position = _uiCamera.ScreenToWorldPoint(Input.mousePosition);
            }
            else
            {
                ConnectableTempObject.transform.position = LerpByDistance(_feedbackControl.ActiveObject.transform.position, pos, MaxDistance+0.1f);
                var screenPos = _gameCamera.WorldToScreenPoint(ConnectableTempObject.transform.position);
                transform.position = _uiCamera.ScreenToWorldPoint(new Vector3(screenPos.x, screenPos.y, 0));
            }     
        }
    }

    /// <summary>
    /// Returns the point x units from A towards B. Example: A (0,0,0), B (30,40,0) and x 20.1 give
    /// the unit vector (0.6,0.8,0) and the result (12.06,16.08,0). If A equals B, the normalized
    /// vector is zero and A is returned.
    /// </summary>
    public Vector3 LerpByDistance(Vector3 A, Vector3 B, float x)
    {
        return x * Vector3.Normalize(B - A) + A;
    }

    /// <summary>
    /// Tints every other part of the selected part's kind, belt or rope, and tints hint objects
    /// only in editor mode. A part of neither kind tints nothing.
    /// </summary>
    private void SetConnectableElementsColor(Color color)
    {
        BaseObject[] elements = new BaseObject[0];

        if (_feedbackControl.ActiveObject is BeltConnectableObject)
        {
            elements = FindObjectsOfType<BeltConnectableObject>();
        }
        else if (_feedbackControl.ActiveObject is RopeConnectableObject)
        {
            elements = FindObjectsOfType<RopeConnectableObject>();
        }

        foreach (var element in elements)
        {
            if (element != _feedbackControl.ActiveObject)
            {
                if (!element.isHintObject || GameManager.IsEditorMode)
                {
                    element.SetSpriteColor(color);
                }
            }
        }
    }

    public GameObject ConnectableTempObject;
    public Color ConnectableElementsColor;

    public LayerMask RayMask;
    public Sprite BeltConnectSprite;
    public Sprite BeltDisconnectSprite;
    public Sprite RopeConnectSprite;
    public Sprite RopeDisconnectSprite;

    public float MaxDistance = 5;
    private FeedbackControl _feedbackControl;
    private bool _isConnecting;
    private Camera _gameCamera;
    private Camera _uiCamera;

    private Vector3 _startControlPosition;
    private bool _IsRopeConnection = false;
}
