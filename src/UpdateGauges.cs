/*
 * Finds the cockpit needles by scene name in init, then updateGauges hands the player Rigidbody to
 * each one every frame. init must run first; Aircraft.Start calls it with its own Rigidbody. The
 * three altimeter needles use the same component, each with its own mag set on its object.
 */
using UnityEngine;

public class UpdateGauges : MonoBehaviour
{

    private AltimeterNeedle altNeedleA;
    private AltimeterNeedle altNeedleB;
    private AltimeterNeedle altNeedleC;
    private CompassNeedle compassNeedle;
    private VertSpeedNeedle vertSpeedNeedle;


    public Rigidbody playerRb = null;

    public void init(Rigidbody rb)
    {
        playerRb = rb;

        // Scene names must match exactly; Find returns null otherwise and GetComponent throws.
        altNeedleA = GameObject.Find("AltNeedle Mag2").GetComponent<AltimeterNeedle>();
        altNeedleB = GameObject.Find("AltNeedle Mag3").GetComponent<AltimeterNeedle>();
        altNeedleC = GameObject.Find("AltNeedle Mag4").GetComponent<AltimeterNeedle>();
        compassNeedle = GameObject.Find("Compass Needle").GetComponent<CompassNeedle>();
        vertSpeedNeedle = GameObject.Find("VertSpeed Needle").GetComponent<VertSpeedNeedle>();

    }

    public void updateGauges(){

        altNeedleA.gaugeUpdate(playerRb);
        altNeedleB.gaugeUpdate(playerRb);
        altNeedleC.gaugeUpdate(playerRb);
        compassNeedle.gaugeUpdate(playerRb);
        vertSpeedNeedle.gaugeUpdate(playerRb);

    }

}
