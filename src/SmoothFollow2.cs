/*
 * Each frame the object eases toward a point height above and distance behind or ahead of target,
 * then turns to face the target.
 */
using UnityEngine;

public class SmoothFollow2 : MonoBehaviour
{
	public Transform target;
	public float distance = 3.0f;
	public float height = 3.0f;
	public float damping = 5.0f;
	public bool smoothRotation = true;
	public bool followBehind = true;
	public float rotationDamping = 10.0f;

	// Update is called once per frame
	public void Update()
	{
		Vector3 wantedPosition;
		if (followBehind) 
			wantedPosition = target.TransformPoint(0, height, -distance);
		else
			wantedPosition = target.TransformPoint(0, height, distance);

		// The lerp uses dt times damping: at 60 fps with damping 5, it closes about 8% of the gap
		// each frame.
		transform.position = Vector3.Lerp (transform.position, wantedPosition, Time.deltaTime * damping);

		if (smoothRotation) 
		{
			Quaternion wantedRotation = Quaternion.LookRotation(target.position - transform.position, target.up);
			transform.rotation = Quaternion.Slerp (transform.rotation, wantedRotation, Time.deltaTime * rotationDamping);
		}
		else transform.LookAt (target, target.up);
	}
}
