/*
 * Handles the ring's rotate control. A press hides the other controls and records a starting
 * rotation and vector for both the ring and the selected part. Each Update then turns both to
 * follow the pointer, the ring in UI camera space and the part in game camera space. On release,
 * rotation stops and only the ring snaps back to its starting rotation, so the part keeps its new
 * angle.
 */
using UnityEngine;

public partial class FeedbackRotateControl : MonoBehaviour
{
	void Start ()
    {
        _feedbackControl = GameObject.Find( "FeedbackControl" ).GetComponent<FeedbackControl>();
        _gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
        _uiCamera = GameObject.Find("UICamera").GetComponent<Camera>();
	}

    public void OnPress( bool isPressed )
    {
        if( _feedbackControl.ActiveObject != null ) {
            if (_feedbackControl.ActiveObject.IsConnectable)
            {
                _feedbackControl.ControlConnect.SetActive(!isPressed);
            }
            if (_feedbackControl.ActiveObject.IsTurnable)
            {
                _feedbackControl.ControlTurn.SetActive(!isPressed);
            }
            _feedbackControl.ControlMove.SetActive( !isPressed );
            if( GameManager.IsEditorMode ) {
                _feedbackControl.ControlDelete.SetActive( !isPressed );
            }
            if (!isPressed)
            {
                AudioManager.Instance.PlaySound("sfx_element_put");
            }
        }
        // The else branch also runs on a press with no part, which only stops rotation and resets
        // the ring.
        if ( _feedbackControl.ActiveObject != null && isPressed )
        {
            AudioManager.Instance.PlaySound("sfx_element_start_rotate");
            _isRotating = true;
            Vector3 controlStartMousePos = _uiCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector3 elementStartMousePos = _gameCamera.ScreenToWorldPoint( Input.mousePosition );

            // The starting fields are passed by ref to StartRotation and are the reference that
            // Rotate measures against for the rest of the drag.
            StartRotation(controlStartMousePos, _feedbackControl.transform, ref _startingContorlRot, ref _startingControlRotVector);
            StartRotation( elementStartMousePos, _feedbackControl.ActiveObject.transform, ref _startingElementRot, ref _startingElementRotVector );
        }
        else{
            _isRotating = false;
            _feedbackControl.transform.eulerAngles = _startingContorlRot;
        }
    }

    private void Update()
    {
        Rotate();
    }

    private void Rotate()
    {
        if (_isRotating)
        {
            // The pointer is converted with both cameras, because the ring and the part live in
            // different camera spaces.
            Vector3 controlPos = _uiCamera.ScreenToWorldPoint(Input.mousePosition);
            Vector3 elementPos = _gameCamera.ScreenToWorldPoint( Input.mousePosition );
            RotateTransform(controlPos, _feedbackControl.transform, _startingContorlRot, _startingControlRotVector);
            if (_feedbackControl.ActiveObject != null)
            {
                RotateTransform( elementPos, _feedbackControl.ActiveObject.transform, _startingElementRot, _startingControlRotVector );
            }
        }
    }

    /// <summary>
    /// Works like FeedbackControl's method: the unsigned angle from startingVector to the pointer
    /// direction is added to startingRot.z, or subtracted when the cross product's z is negative. A
    /// y Euler angle above 100 reverses it.
    /// </summary>
    private void RotateTransform(Vector3 inputPos, Transform rotationTransform, Vector3 startingRot, Vector2 startingVector)
    {
        var relative = new Vector2( inputPos.x - rotationTransform.position.x, inputPos.y - rotationTransform.position.y );
        relative.Normalize();
        Vector3 eulerRot = rotationTransform.eulerAngles;
        float angle = Vector3.Angle(startingVector, relative);
        if (rotationTransform.eulerAngles.y > 100f)
        {
            angle = -angle;
        }
        if (Vector3.Cross(startingVector, relative).z < 0f)
        {
            eulerRot.z = startingRot.z - angle;
        }
        else
        {
            eulerRot.z = startingRot.z + angle;
        }
        rotationTransform.eulerAngles = eulerRot;
    }

    private FeedbackControl _feedbackControl;
    private Vector3 _startingContorlRot;
    private Vector2 _startingControlRotVector;
    private Vector3 _startingElementRot;
    private Vector2 _startingElementRotVector;
    private bool _isRotating;

    private Camera _gameCamera;
    private Camera _uiCamera;
}
