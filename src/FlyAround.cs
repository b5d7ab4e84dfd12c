/*
 * Flies this object each frame from SpaceNavigator input, moving it along its own axes and turning
 * it either with the horizon locked or freely.
 */
using SpaceNavigatorDriver;
using UnityEngine;

public class FlyAround : MonoBehaviour
{
    public bool HorizonLock = true;      

    public void Update()
    {
        // Play translation
        transform.Translate(SpaceNavigator.Translation, Space.Self);

        // Play rotation
        if (HorizonLock)
        {
            // Yaw turns about world up and pitch about local right, so roll is dropped and the
            // horizon stays level.
            transform.Rotate(Vector3.up, SpaceNavigator.Rotation.Yaw() * Mathf.Rad2Deg, Space.World);
            transform.Rotate(Vector3.right, SpaceNavigator.Rotation.Pitch() * Mathf.Rad2Deg, Space.Self);
        }
        else
        {
            transform.Rotate(SpaceNavigator.Rotation.eulerAngles, Space.Self);
        }
    }
}
