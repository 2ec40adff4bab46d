using UnityEngine;

public partial class FeedbackRotateControl
{
    /// <summary>
    /// Records the transform's angles and the unit vector from it to the input point, which
    /// RotateTransform measures the turn against.
    /// </summary>
    private void StartRotation(Vector3 inputPos, Transform rotationTransform, ref Vector3 startingRot, ref Vector2 startingVector)
    {
        startingRot = rotationTransform.eulerAngles;
        startingVector = new Vector2(inputPos.x - rotationTransform.position.x, inputPos.y - rotationTransform.position.y);
        startingVector.Normalize();
    }
}
