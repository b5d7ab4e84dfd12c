/*
 * Returns an aerodynamic force magnitude: coefficient times area times half density times squared
 * speed.
 */
using UnityEngine;

public static class Aerodynamics
{
    public static float CalculateAeroForce(float c, float area, float rho, float sqrV)
    {
        return c * 0.5f * area * rho * sqrV;    
    }
}
