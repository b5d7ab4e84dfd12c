// Stand-in for the 3D mouse (SpaceNavigator) device: compiled with src, which creates it. The
// host sets the puck's reading; there is nothing to release.
using UnityEngine;

namespace SpaceNavigatorDriver
{
    public class SpaceNavigatorWindows : SpaceNavigator
    {
        static SpaceNavigatorWindows _subInstance;

        public static SpaceNavigatorWindows SubInstance => _subInstance ??= new SpaceNavigatorWindows();

        /// <summary>The puck's reading: translation, and rotation as Euler angles in degrees.</summary>
        public Vector3 translation, rotation;

        public override Vector3 GetTranslation() => translation * Settings.PlayTransSens;

        public override Quaternion GetRotation() => Quaternion.Euler(rotation * Settings.PlayRotSens);

        public override void Dispose() { }
    }
}
