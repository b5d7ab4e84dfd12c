/*
 * Turns this needle about Z by minus 360 degrees for every 1000 times 10 to the power mag units of
 * world Y, and resets it at exactly zero height.
 */
using UnityEngine;

public class AltimeterNeedle : MonoBehaviour
{
    [SerializeField]
    private int mag = 0;

    private float playerAlt;

    public void gaugeUpdate(Rigidbody rb)
    {

        playerAlt = rb.transform.position.y;

        if (playerAlt == 0)
        {

            Vector3 to = new Vector3(0, 0, 0);
            transform.SetPositionAndRotation(transform.position, Quaternion.Euler(to));

        } else {

            // With mag 1 and height 2500, one turn takes 10000 units, so the needle sits at -90
            // degrees.
            Vector3 to = new Vector3(0, 0, 360 / (-1000 / (playerAlt / (float)System.Math.Pow(10, mag))) % 360);
            transform.SetPositionAndRotation(transform.position, Quaternion.Euler(to));

        }


    }
}
