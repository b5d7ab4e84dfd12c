/*
 * Draws a green wire sphere at the Rigidbody's world centre of mass, including in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class cgUtility : MonoBehaviour {
    Vector3 CoG;
    Rigidbody rb;

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
	}

    void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(rb.worldCenterOfMass, 0.25f);
	}
}
