using UnityEngine;

/// <summary>
/// One spanwise strip of an AirfoilElement; center is in the element's local space.
/// </summary>
public class AirfoilSection
{
    public Vector3 center;
    public float meanChord;
    public bool isControlSurface;
    public bool isFlap;
}
