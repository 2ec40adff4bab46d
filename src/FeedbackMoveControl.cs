/*
 * Handles the ring's move control. While it is pressed, the other controls are hidden, and each
 * press and release is passed to the selected part with a matching sound.
 */
using UnityEngine;

public class FeedbackMoveControl : MonoBehaviour {
    void Start ()
    {
        _feedbackControl = GameObject.Find( "FeedbackControl" ).GetComponent<FeedbackControl>();
    }

    public void OnPress( bool isPressed )
    {
        if (_feedbackControl.ActiveObject == null ) {
            return;
        }
        if (_feedbackControl.ActiveObject.IsConnectable)
        {
            _feedbackControl.ControlConnect.SetActive(!isPressed);
        }
        if (_feedbackControl.ActiveObject.IsTurnable)
        {
            _feedbackControl.ControlTurn.SetActive(!isPressed);
        }
        if ( _feedbackControl.ActiveObject.IsRotatable )
        {
            _feedbackControl.ControlRotate.SetActive( !isPressed );
        }
        if( GameManager.IsEditorMode )
        {
            _feedbackControl.ControlDelete.SetActive( !isPressed );
        }

        // The part's own OnPress receives the state, and this control moves nothing itself.
        _feedbackControl.ActiveObject.OnPress(isPressed);

        if (isPressed)
        {
            AudioManager.Instance.PlaySound("sfx_element_start_move");
        }
        else
        {
            AudioManager.Instance.PlaySound("sfx_element_put");
        }
    }

    private FeedbackControl _feedbackControl;
}
