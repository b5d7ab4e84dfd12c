/*
 * Rotates the needle about Z by the negated yaw of the body.
 */
using UnityEngine;

public class CompassNeedle : MonoBehaviour
{
    public void gaugeUpdate(Rigidbody rb)
    {

        Vector3 to = new Vector3(0, 0, rb.rotation.eulerAngles.y * -1);
        transform.SetPositionAndRotation(transform.position, Quaternion.Euler(to));

    }
}
