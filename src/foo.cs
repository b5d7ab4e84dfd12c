/*
 * Each frame, the client with authority over this networked object applies a Rigidbody force taken
 * from the Horizontal and Vertical input axes.
 */
using Mirror;
using UnityEngine;

public class foo : NetworkBehaviour
{
    const float speed = 40f;
    Rigidbody rb;

    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        Debug.LogError("dsfklj");
        PlayerInputActionResult();
    }

    internal void PlayerInputActionResult()
    {
        if (!hasAuthority)
            return;
        float horizontalMovement = Input.GetAxis("Horizontal");
        float verticalMovement = Input.GetAxis("Vertical");

        // The axes run from -1 to 1, so full forward at 60 fps gives 40/60, about 0.67 units of
        // force.
        Vector3 movement = new Vector3(horizontalMovement, 0f, verticalMovement) * speed * Time.deltaTime;
        rb.AddForce(movement);
    }
}
