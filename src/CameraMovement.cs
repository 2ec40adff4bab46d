using UnityEngine;

/// <summary>
/// On the game camera: pans it so that a rectangle on screen comes back inside the screen.
/// </summary>
public class CameraMovement : MonoBehaviour
{
    /// <summary>
    /// Pans by as far as minScreen..maxScreen sticks out of the screen, in screen pixels turned into
    /// world units; says whether the camera moved.
    /// </summary>
    public bool MoveCameraInBounds(Vector3 maxScreen, Vector3 minScreen, Vector3 extents)
    {
        var shift = new Vector3(OutOfScreen(minScreen.x, maxScreen.x, Screen.width), OutOfScreen(minScreen.y, maxScreen.y, Screen.height), 0);
        if (shift == Vector3.zero)
        {
            return false;
        }
        Camera gameCamera = GetComponent<Camera>();
        transform.position += gameCamera.ScreenToWorldPoint(shift) - gameCamera.ScreenToWorldPoint(Vector3.zero);
        return true;
    }

    private float OutOfScreen(float min, float max, float size)
    {
        if (min < 0)
        {
            return min;
        }
        return max > size ? max - size : 0;
    }
}
