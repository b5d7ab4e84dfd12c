using UnityEngine;

public class CameraController : MonoBehaviour
{
    [SerializeField] float sensitivity = 1.0f;

    [SerializeField] bool invertControls;
    [SerializeField] Vector2 range;

    float inverted;

    // Start is called before the first frame update
    void Start()
    {
        if (invertControls) {
            inverted = -1f;
        } else {
            inverted = 1f;
        }
    }

    // Update is called once per frame
    void Update()
    {
        float yAxis = Input.GetAxis("Mouse X");

        if(yAxis != 0f)
        {
            Vector3 angles = transform.localEulerAngles;
            // localEulerAngles reads back in 0 to 360, so the angle is read as signed before it is
            // clamped to plus or minus range.x.
            angles.y = Mathf.Clamp(Mathf.DeltaAngle(0f, angles.y) + yAxis * sensitivity * Time.deltaTime, -range.x, range.x);
            transform.localEulerAngles = angles;
        }

        // The inverted sign flips vertical mouse look only.
        yAxis = Input.GetAxis("Mouse Y") * inverted;

        if(yAxis != 0f)
        {
            Vector3 angles = transform.localEulerAngles;
            angles.x = Mathf.Clamp(Mathf.DeltaAngle(0f, angles.x) + yAxis * sensitivity * Time.deltaTime, -range.y, range.y);
            transform.localEulerAngles = angles;
        }
    }
}
