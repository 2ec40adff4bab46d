/*
 * Makes a toolbox icon a drag source, and a drag starts only while the slide panel is expanded.
 * Once the pointer is over the DragDropSurface, a part is made from prefab in GameZone and follows
 * the drag. On release, the icon is hidden and the part is handed to the ring. MoveToToolbox does
 * the reverse, destroying the part and bringing the icon back.
 */
using UnityEngine;

public class ToolBoxItem : UIDragDropItem {
    public GameObject prefab;
    /// <summary>
    /// Looked up on first use and then cached.
    /// </summary>
    public TipsController TipsController
    {
        get
        {
            if(_tipsController == null)
            {
                _tipsController = FindObjectOfType<TipsController>();
            }
            return _tipsController;
        }
    }

    private GameObject _gameElement;
    private Camera _gameCamera;
    private Camera _uiCamera;
    public int ItemsCount;
    private SlidePanel _slidePanel;

    private TipsController _tipsController;

    protected override void Start ()
    {
        base.Start();
        pressAndHoldDelay = 0f;
        _gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
        _uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        _slidePanel = FindObjectOfType<SlidePanel>();
	}

    protected override void OnDragStart()
    {
        if (!_slidePanel.IsExpanded )
        {
            return;
        }
        // In editor mode the icon stays in place and a copy is dragged, and each copy keeps its
        // own part.
        cloneOnDrag = GameManager.IsEditorMode;

        if (!enabled || mTouchID != int.MinValue)
            return;
        // Decremented after the enabled and touch checks, so a drag that does not start leaves
        // the count alone.
        ItemsCount--;

        this.TipsController.OnDragStart();

        // The surface collider is on only during a drag, so it can be hovered; OnDragDropRelease
        // turns it off.
        GameObject dragDropSurface = GameObject.Find("DragDropSurface");
        dragDropSurface.GetComponent<Collider2D>().enabled = true;

        if (restriction != Restriction.None)
        {
            if (restriction == Restriction.Vertical)
            {
                Vector2 totalDelta = UICamera.currentTouch.totalDelta;
                if ((mPressTime + pressAndHoldDelay) > RealTime.time && Mathf.Abs(totalDelta.x) > Mathf.Abs(totalDelta.y))
                {
                    return;
                }
            }
        }
        if (cloneOnDrag)
        {
            GameObject draggedItem = NGUITools.AddChild(transform.parent.gameObject, gameObject);
            draggedItem.transform.localPosition = transform.localPosition;
            draggedItem.transform.localRotation = transform.localRotation;
            draggedItem.transform.localScale = transform.localScale;

            UIButtonColor bc = draggedItem.GetComponent<UIButtonColor>();
            if (bc != null) bc.defaultColor = GetComponent<UIButtonColor>().defaultColor;

            // The copy becomes the touch's dragged object. Its Start is called directly because a
            // new copy has not run it yet, and its cameras would otherwise be unset.
            UICamera.currentTouch.dragged = draggedItem;
            ToolBoxItem drag = draggedItem.GetComponent<ToolBoxItem>();
            drag.Start();
            drag.OnDragDropStart();
        }
        else
        {
            OnDragDropStart();
        }
    }

    protected override void OnDragDropMove(Vector3 delta)
    {
        // A part is made once per drag, the first time the hovered object is the DragDropSurface.
        if( _gameElement == null && UICamera.hoveredObject != null ) {
            DragDropSurface surface = UICamera.hoveredObject.GetComponent<DragDropSurface>();
            if( surface != null ) {
                GameObject gameZone = GameObject.Find( "GameZone" );
                // Each new part gets a slightly lower z: -1 minus 0.0001 for each child already in
                // GameZone, so 3 children give -1.0003.
                float deviation = gameZone.transform.childCount * 0.0001f; 
                _gameElement = NGUITools.AddChild( gameZone, prefab );
                _gameElement.transform.localScale = prefab.transform.localScale;
                _gameElement.layer = prefab.layer;
                _gameElement.transform.position = _gameCamera.ScreenToWorldPoint( Input.mousePosition );
                _gameElement.transform.localPosition = new Vector3( _gameElement.transform.localPosition.x, 
                    _gameElement.transform.localPosition.y, -1f - deviation );
                GetComponent<UI2DSprite>().enabled = false;
                _gameElement.GetComponent<BaseObject>().Press( true, true );
                // The part keeps a link back to this icon so Delete can return it to the toolbox.
                _gameElement.GetComponent<BaseObject>().ToolBoxItem = this;
            }
        }
        base.OnDragDropMove(delta);
    }

    protected override void OnDragDropRelease(GameObject surface)
    {
        GameObject dragDropSurface = GameObject.Find("DragDropSurface");
        dragDropSurface.GetComponent<Collider2D>().enabled = false;

        // This runs only when a part was placed: the icon object is hidden, the ring is moved to
        // the part and the press is released.
        if( _gameElement != null ) {
            gameObject.SetActive( false );
            _gameElement.GetComponent<BaseObject>().SetFeedbackControlPosition();
            _gameElement.GetComponent<BaseObject>().OnPress( false );
        }

        this.TipsController.OnDragEnd(_gameElement != null);

        base.OnDragDropRelease(surface);
    }

    public void MoveToToolbox( GameObject element )
    {
        AudioManager.Instance.PlaySound("sfx_element_delete");

        _gameElement = element;
        gameObject.SetActive(true);
        GetComponent<UI2DSprite>().enabled = true;
        _gameElement.GetComponent<BaseObject>().FeedbackCntrol.Disable();
        // Once the part is destroyed, Unity's null check treats _gameElement as null, so a later
        // drag from this icon makes a new part. The base release with no surface puts the icon
        // back.
        NGUITools.Destroy( _gameElement );
        base.OnDragDropRelease(null);
    }
}
