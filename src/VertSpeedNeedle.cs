/*
 * Turns the needle about Z in proportion to the body's vertical speed.
 */
using UnityEngine;

public class VertSpeedNeedle : MonoBehaviour {

    float newAngle;
    float playerVertSpeed;
    public void gaugeUpdate(Rigidbody rb) {
        playerVertSpeed = rb.velocity.y;
        if (playerVertSpeed == 0) {
            newAngle = 0;
            transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0,0, newAngle));
        } else {
            // This equals -v*132.5/90*fixedDeltaTime*80, so v = -9 with a 0.02 s step gives 21.2
            // degrees.
            newAngle = 132.5f / (90.0f / -playerVertSpeed) * Time.fixedDeltaTime * 80.0f;
            transform.SetPositionAndRotation(transform.position, Quaternion.Euler(0, 0, newAngle));
        }
    }
}
