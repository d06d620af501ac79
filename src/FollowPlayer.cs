/*
 * Moves a camera upward after the player, never down, keeping x at 0 and z at -10.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{
    public GameObject playerObj;
    private Vector2 velocity = Vector2.zero;

    public float yOffset;
    public float smoothTime = 0.2f;


    private void LateUpdate()
    {
        var worldPoint = playerObj.transform.TransformPoint(new Vector3(0, yOffset));
        // A target below the current position is ignored, so the camera only ever climbs.
        if (worldPoint.y < transform.position.y)
        {
            return;
        }
        worldPoint = new Vector3(0, worldPoint.y); // only change the y axis
        transform.position = Vector2.SmoothDamp(transform.position, worldPoint, ref velocity, smoothTime);
        // Assigning the Vector2 result sets z to 0, so z is put back to -10 here.
        transform.position = new Vector3(transform.position.x, transform.position.y, -10);
    }


    public void changeYOffset(float offset)
    {
        yOffset = offset;
    }

    public void halfOffset()
    {
        // Halves the current offset, so 4 becomes 2 and repeated calls keep halving.
        yOffset = yOffset / 2;
    }
}
