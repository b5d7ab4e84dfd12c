/*
 * Holds lock flags for each axis and for all axes, and saves and restores them through PlayerPrefs
 * under keys built from its name.
 */
using UnityEngine;

namespace SpaceNavigatorDriver
{
    [System.Serializable]
    public class Locks
    {
        public bool X;
        public bool Y;
        public bool Z;
        public bool All;

        [SerializeField]
        private string _name;

        public Locks(string name)
        {
            _name = name;
        }

        public void Write()
        {
            // Keys take the form name + " lock X", and each bool is stored as 1 or 0.
            string keyBase = _name + " lock ";
            PlayerPrefs.SetInt(keyBase + "X", X ? 1 : 0);
            PlayerPrefs.SetInt(keyBase + "Y", Y ? 1 : 0);
            PlayerPrefs.SetInt(keyBase + "Z", Z ? 1 : 0);
            PlayerPrefs.SetInt(keyBase + "All", All ? 1 : 0);
        }

        public void Read()
        {
            string keyBase = _name + " lock ";
            // A missing key reads as 0, so a lock that was never saved starts off.
            X = PlayerPrefs.GetInt(keyBase + "X", 0) == 1;
            Y = PlayerPrefs.GetInt(keyBase + "Y", 0) == 1;
            Z = PlayerPrefs.GetInt(keyBase + "Z", 0) == 1;
            All = PlayerPrefs.GetInt(keyBase + "All", 0) == 1;
        }
    }
}
