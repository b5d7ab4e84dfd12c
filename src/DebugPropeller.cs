/*
 * Z and C move a throttle between 0 and 1 at 1 per second and spin the mesh at up to 1000 degrees
 * per second. FixedUpdate pushes the parent Rigidbody along this transform's forward axis with
 * throttle times maxThrust, applied at this position.
 */
using UnityEngine;

public class DebugPropeller : MonoBehaviour
{
    [SerializeField] float maxThrust;
    float throttle;

    Rigidbody rigidbody;
    [SerializeField] Transform mesh;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponentInParent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKey(KeyCode.Z))
        {
            throttle = Mathf.Clamp(throttle + Time.deltaTime, 0f, 1f);
        }
        else if(Input.GetKey(KeyCode.C))
        {
            throttle = Mathf.Clamp(throttle - Time.deltaTime, 0f, 1f);
        }

        mesh.Rotate(Vector3.forward * throttle * 1000f * Time.deltaTime);
    }

    void FixedUpdate()
    {
        rigidbody.AddForceAtPosition(transform.forward * throttle * maxThrust, transform.position);
    }

    void OnDrawGizmos()
    {
    }
}
