/*
 * Drives a Rigidbody from the keyboard in physics steps: W and S move it along its facing
 * direction, and the arrows and A/D turn it about its own axes by about speed degrees per second.
 */
using UnityEngine;

public class FlyStubInput : MonoBehaviour
{
    Rigidbody myRb;
    [SerializeField]
    public float speed = 50;
    public void Awake()
    {
        // Awake caches the Rigidbody, so FixedUpdate needs one on the same object.
        myRb = GetComponent<Rigidbody>();
    }

    public void FixedUpdate()
    {        
        if (Input.GetKey(KeyCode.W)) {
            // The step is speed times the fixed timestep: with speed 50 and a 0.02 s step, the
            // body moves 1 unit per physics step.
            myRb.MovePosition(transform.position + transform.forward * Time.fixedDeltaTime * speed);

        }
        if (Input.GetKey(KeyCode.S)) {
            myRb.MovePosition(transform.position -transform.forward * Time.fixedDeltaTime * speed);

        }

        if (Input.GetKey(KeyCode.DownArrow)) {
            Vector3 axis = new Vector3(-1.0f, 0.0f, 0.0f);
            // Multiplying on the right applies the turn about the body's own X axis, and the down
            // arrow gives the negative angle.
            Quaternion diffrot = Quaternion.Euler(axis * Time.deltaTime * speed);
            myRb.MoveRotation(myRb.rotation * diffrot);
        }

        if (Input.GetKey(KeyCode.UpArrow)) {
            Vector3 axis = new Vector3(1.0f, 0f, 0.0f );
            Quaternion diffrot = Quaternion.Euler(axis * Time.deltaTime * speed);
            myRb.MoveRotation(myRb.rotation * diffrot);
        }
        // A and D yaw about local Y, and the left and right arrows below roll about local Z.
        if (Input.GetKey(KeyCode.A)) {
            Vector3 axis = new Vector3(0.0f, -1f, 0.0f);
            Quaternion diffrot = Quaternion.Euler(axis * Time.deltaTime * speed);
            myRb.MoveRotation(myRb.rotation * diffrot);
        }

        if (Input.GetKey(KeyCode.D)) {
            Vector3 axis = new Vector3(0.0f, 1f, 0.0f);
            Quaternion diffrot = Quaternion.Euler(axis * Time.deltaTime * speed);
            myRb.MoveRotation(myRb.rotation * diffrot);
        }

        if (Input.GetKey(KeyCode.LeftArrow)) {
            Vector3 axis = new Vector3(0.0f, 0.0f, 1f);
            Quaternion diffrot = Quaternion.Euler(axis * Time.deltaTime * speed);
            myRb.MoveRotation(myRb.rotation * diffrot);
        }

        if (Input.GetKey(KeyCode.RightArrow)) {
            Vector3 axis = new Vector3(0.0f, 0.0f, -1f);
            Quaternion diffrot = Quaternion.Euler(axis * Time.deltaTime * speed);
            myRb.MoveRotation(myRb.rotation * diffrot);        
        }
    }


}
