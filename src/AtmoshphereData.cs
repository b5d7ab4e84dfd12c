using UnityEngine;

public static class AtmoshphereData
{
    public static float GetDensity(float altitude)
    {
        // Altitude is ignored and 0 returned; callers use the fixed density field instead.
        return 0f;
    }

    /// <summary>
    /// Sea-level air density in kg per cubic metre, shared by every force calculation.
    /// </summary>
    public static float density = 1.225f;
}
