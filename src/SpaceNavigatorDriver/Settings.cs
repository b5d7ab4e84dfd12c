namespace SpaceNavigatorDriver
{
    /// <summary>
    /// Factors that the device's reading is multiplied by.
    /// </summary>
    public static class Settings
    {
        public static float PlayTransSens = 1f;
        public static float PlayRotSens = 1f;
    }
}
