/*
 * Abstract front for a 3D mouse: static properties read translation and rotation from one shared
 * instance, which is taken from SpaceNavigatorWindows.SubInstance on first use and can be replaced
 * through the setter.
 */
using System;
using UnityEngine;


namespace SpaceNavigatorDriver
{
    public abstract class SpaceNavigator : IDisposable
    {
        public static Vector3 Translation
        {
            get { return Instance.GetTranslation(); }
        }

        public static Quaternion Rotation
        {
            get { return Instance.GetRotation(); }
        }

        public static Quaternion RotationInLocalCoordSys(Transform coordSys)
        {
            // Conjugating by coordSys expresses the device rotation about that transform's axes
            // instead of the world axes.
            return coordSys.rotation * Rotation * Quaternion.Inverse(coordSys.rotation);
        }

        public static void SetTranslationSensitivity(float newPlayTransSens)
        {
            Settings.PlayTransSens = newPlayTransSens;
        }

        public static void SetRotationSensitivity(float newPlayRotSens)
        {
            Settings.PlayRotSens = newPlayRotSens;
        }

        public static SpaceNavigator Instance
        {
            get
            {
                if (_instance == null)
                {
                    // This fetch runs only while no instance is set, so assigning one beforehand
                    // skips it.
                    _instance = SpaceNavigatorWindows.SubInstance;
                }
                return _instance;
            }
            set { _instance = value; }
        }

        private static SpaceNavigator _instance = null;

        public abstract Vector3 GetTranslation();
        public abstract Quaternion GetRotation();

        public abstract void Dispose();
    }

}
