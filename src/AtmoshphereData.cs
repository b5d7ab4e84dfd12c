using UnityEngine;

public static class AtmoshphereData
{
    public static float GetDensity(float altitude)
    {
        // Standard atmosphere troposphere: temperature falls 6.5 K per km from 288.15 K.
        return 1.225f * (float)System.Math.Pow(1f - 0.0065f * altitude / 288.15f, 4.2559f);
    }

    /// <summary>
    /// Sea-level air density in kg per cubic metre, shared by every force calculation.
    /// </summary>
    public static float density = 1.225f;
}
