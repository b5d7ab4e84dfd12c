/*
 * Caches the nearest parent Rigidbody and starts the throttle at zero, while the update methods
 * are empty.
 */
using UnityEngine;

public class Propeller : MonoBehaviour
{

    public float maxThrust;
    public float maxFlow;
    public AnimationCurve CT;
    float throttle;
    Rigidbody rb;
    void Start()
    {
        rb = GetComponentInParent<Rigidbody>();
        throttle = 0;
	}

    // Update is called once per frame
    void Update()
    {
       
    }

    void FixedUpdate() {
       
    }
}
