using UnityEngine;

namespace SpaceNavigatorDriver
{
    public static class QuaternionExtensions
    {
        /// <summary>
        /// The rotation's angle about up, in radians.
        /// </summary>
        public static float Yaw(this Quaternion q)
        {
            return Mathf.Atan2(2f * (q.w * q.y + q.x * q.z), 1f - 2f * (q.x * q.x + q.y * q.y));
        }

        /// <summary>
        /// The rotation's angle about right, in radians.
        /// </summary>
        public static float Pitch(this Quaternion q)
        {
            return Mathf.Asin(Mathf.Clamp(2f * (q.w * q.x - q.y * q.z), -1f, 1f));
        }
    }
}
