/*
 * Runs the ring of controls shown around the selected part. SetActiveGameObject makes a part
 * active, shows the controls it supports and lays them out on a circle. LateUpdate then keeps the
 * ring over the part by taking the part's position through the game camera to the screen and back
 * out through the UI camera. Deactivate ends any drag on the controls, clears the part and moves
 * the ring away, and Disable does the same unless the part is on a forbidden spot. The ring's
 * controls read ActiveObject from here.
 */
using UnityEngine;
using System.Linq;


public class FeedbackControl : UIDragDropItem
{
    public BaseObject ActiveObject { get; private set; }
    public bool IsActive { get; private set; }

    public GameObject ControlDelete;
    public GameObject ControlMove;
    public GameObject ControlRotate;
    public GameObject ControlConnect;
    public GameObject ControlTurn;
    public GameObject ControlEditorCart;

    public bool IsForbiddenPosition;
    public Color ForbiddenPositionColor;

    public int RightBound = 100;
    public int LeftBound = 100;
    public int TopBound = 100;
    public int BottomBound = 100;
    public int Radius = 100;

    private Camera _gameCamera;
    private Camera _uiCamera;
    public BoxCollider2D ScreenBounds;
    public SlidePanel TopPanel;
    private float _physicalSizeCoef;

    protected override void Start()
    {
        base.Start();

        _gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
        _uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();

        // The scale is 7 divided by the screen diagonal in inches, clamped to 1.2..1.8. Example:
        // 1920x1080 at 440 dpi is about 2203 px, or 5.0 in, which gives 1.4. If dpi reads 0, the
        // diagonal is infinite, 7 over it is 0, and the clamp gives 1.2.
        var diag = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height);
        _physicalSizeCoef = diag / Screen.dpi;
        _physicalSizeCoef = Mathf.Clamp(7 / _physicalSizeCoef, 1.2f, 1.8f);

        Debug.Log(_physicalSizeCoef);
        transform.localScale = new Vector3(_physicalSizeCoef, _physicalSizeCoef, _physicalSizeCoef);
    }

    /// <summary>
    /// Places a visible control on a circle of Radius. Angle 0 is straight up and angles grow
    /// clockwise, because x uses sin and y uses cos. Only active controls take a slot and advance
    /// ang by 360/controlsCount; with a count of 4 and a start of -45, the slots are -45, 45, 135
    /// and 225 degrees.
    /// </summary>
    private void SetControlPosition(ref float ang, float controlsCount,GameObject control)
    {
        if( control.activeInHierarchy ) {
            Vector3 offset;
            offset.x = Radius * Mathf.Sin(ang * Mathf.Deg2Rad);
            offset.y = Radius * Mathf.Cos(ang * Mathf.Deg2Rad);
            offset.z = 0;
            control.transform.localPosition = offset;
            ang += 360.0f / controlsCount;
        }
    }

    public void SetActiveGameObject( BaseObject activeObject )
    {
        if (TopPanel.IsExpanded)
        {
            bool anyItemShown = TopPanel.GetComponentsInChildren<ToolBoxItem>().Any(t => t.gameObject.activeSelf);
            if (!anyItemShown)
            {
               TopPanel.Collapse();
            }  
        }

        ActiveObject = activeObject;
        float startAng = -45;
        int controlCount = 4;
        ControlDelete.SetActive( GameManager.IsEditorMode );
        ControlConnect.SetActive( activeObject.IsConnectable );
        ControlRotate.SetActive( activeObject.IsRotatable );
        ControlTurn.SetActive( activeObject.IsTurnable );
        ControlEditorCart.SetActive( GameManager.IsEditorMode );

        if (activeObject.IsConnectable)
        {
            ControlConnect.GetComponent<FeedbackConnectControl>().InitSprites(activeObject);
        }

        SetControlPosition( ref startAng, controlCount, ControlRotate);
        SetControlPosition( ref startAng, controlCount, ControlConnect);
        SetControlPosition( ref startAng, controlCount, ControlTurn);
        SetControlPosition(ref startAng, controlCount, ControlEditorCart);
        IsActive = true;
        ForbiddenPosition(ActiveObject.ForbiddenPosition);
        AudioManager.Instance.PlaySound("sfx_element_put");
    }
        
    public void MoveToCenter()
    {
        CorrectPosition();
        CheckOutBoundsPosition();
    }

    /// <summary>
    /// Passes the ring collider's corners in UI screen coordinates, plus its extents, to the game
    /// camera's CameraMovement, and keeps the result in Forbidden.
    /// </summary>
    public void CheckOutBoundsPosition()
    {
        if (ActiveObject != null )
        {
            Vector3 maxScreenSize = _uiCamera.WorldToScreenPoint(GetComponent<Collider2D>().bounds.max);
            Vector3 minScreenSize = _uiCamera.WorldToScreenPoint(GetComponent<Collider2D>().bounds.min);
            Forbidden = _gameCamera.GetComponent<CameraMovement>().MoveCameraInBounds(maxScreenSize, minScreenSize, GetComponent<Collider2D>().bounds.extents);
        }
    }

    /// <summary>
    /// OnPress(false) goes to each control while ActiveObject is still set, because their handlers
    /// read it to end a drag and show the controls again. Once ActiveObject is null, LateUpdate no
    /// longer pulls the ring back from where it is moved.
    /// </summary>
    public void Deactivate()
    {
        ControlMove.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        ControlRotate.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        ControlTurn.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        ControlConnect.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        ForbiddenPosition(false);

        ActiveObject = null;
        transform.position = new Vector3( 10000, 0, 0 );
        IsActive = false;
    }

    /// <summary>
    /// Disable is refused while the part is on a forbidden spot, so the ring stays on the part.
    /// </summary>
    public void Disable()
    {
        if (IsForbiddenPosition)
        {
            return;
        }
        Deactivate( );
        MoveToCenter();
    }

    /// <summary>
    /// Tints the controls, and outside editor mode the part itself, with ForbiddenPositionColor, or
    /// with white when the flag is cleared.
    /// </summary>
    public void ForbiddenPosition( bool forbidden ) {
        IsForbiddenPosition = forbidden;
        if( IsForbiddenPosition ) {
            SetColor( ForbiddenPositionColor );
        }
        else {
            SetColor( Color.white );
        }
        if (ActiveObject != null && !GameManager.IsEditorMode)
        {
            ActiveObject.SetSpriteColor((IsForbiddenPosition) ? ForbiddenPositionColor : Color.white);
        }
    }

    private void SetColor(Color color){
        ControlDelete.GetComponent<UIButton>().defaultColor = color;
        ControlMove.GetComponent<UIButton>().defaultColor = color;
        ControlRotate.GetComponent<UIButton>().defaultColor = color;
        ControlConnect.GetComponent<UIButton>().defaultColor = color;
        ControlTurn.GetComponent<UIButton>().defaultColor = color;
        ControlDelete.GetComponent<UI2DSprite>().color = color;
        ControlMove.GetComponent<UI2DSprite>().color = color;
        ControlRotate.GetComponent<UI2DSprite>().color = color;
        ControlConnect.GetComponent<UI2DSprite>().color = color;
        ControlTurn.GetComponent<UI2DSprite>().color = color;
    }

    void LateUpdate(){
        CorrectPosition();
    }

    /// <summary>
    /// Setting the position from a Vector2 puts world z at 0, and local z is then set to -2.
    /// </summary>
    public void CorrectPosition()
    {
        if( ActiveObject != null )
        {
            var gameCamPos =  _gameCamera.WorldToScreenPoint( ActiveObject.transform.position );
            var uicamPos = _uiCamera.ScreenToWorldPoint(gameCamPos);
            transform.position = new Vector2(uicamPos.x, uicamPos.y);
            transform.localPosition = new Vector3( transform.localPosition.x, transform.localPosition.y, -2 );
        }
    }

    public void Delete()
    {
        if (GameManager.IsEditorMode)
        {
            // Editor deletion destroys the part at once; its forbidden flag goes with it, so
            // Disable is not refused.
            DestroyImmediate( ActiveObject.gameObject );
            ForbiddenPosition(false);
            Disable( );
        }
        else
        {
            // Only parts dragged out of the toolbox, which hold their ToolBoxItem, can be
            // returned; other parts are left in place. MoveToToolbox calls Disable, which is
            // refused while the spot is forbidden, so the flag is cleared and Disable is called
            // again here.
            if( ActiveObject != null && ActiveObject.ToolBoxItem != null )
            {
                ActiveObject.ToolBoxItem.MoveToToolbox(ActiveObject.gameObject);
                ForbiddenPosition(false);
                Disable();
            }

        }
    }

    /// <summary>
    /// Works in editor mode only. It toggles whether the part is a hint object, tints it green when
    /// it becomes one and white when it stops, and tells GameManager which way the toolbox changes.
    /// </summary>
    public void AddToCart()
    {
        if( GameManager.IsEditorMode )
        {
            if(ActiveObject.isHintObject)
            {
                ActiveObject.isHintObject = false;
                ActiveObject.SetSpriteColor(Color.white);
                GameManager.Instance.UpdateToolBox(ActiveObject, false);
            }
            else
            {
                ActiveObject.isHintObject = true;
                ActiveObject.SetSpriteColor(Color.green );
                GameManager.Instance.UpdateToolBox(ActiveObject, true);
            }
        }
    }

    public void Turn()
    {
        if( ActiveObject != null )
        {
            ActiveObject.Turn();
        }
    }

    /// <summary>
    /// Turns the transform about z so it follows the pointer from startingVector. The angle is
    /// unsigned, from 0 to 180. The sign of the cross product's z picks the direction, and a y
    /// Euler angle above 100 reverses it. Example: start (1,0) and pointer direction (0,1) give
    /// angle 90 and cross z 1, so z becomes startingRot.z + 90.
    /// </summary>
    private void RotateTransform( Vector3 inputPos, Transform rotationTransform, Vector3 startingRot, Vector2 startingVector )
    {
        var relative = new Vector2( inputPos.x - rotationTransform.position.x, inputPos.y - rotationTransform.position.y );
        relative.Normalize();
        Vector3 eulerRot = rotationTransform.eulerAngles;
        float angle = Vector3.Angle( startingVector, relative );
        if( rotationTransform.eulerAngles.y > 100f )
        {
            angle = -angle;
        }
        if( Vector3.Cross( startingVector, relative ).z < 0f )
        {
            eulerRot.z = startingRot.z - angle;
        }
        else
        {
            eulerRot.z = startingRot.z + angle;
        }
        rotationTransform.eulerAngles = eulerRot;
    }

    public bool Forbidden;
}
