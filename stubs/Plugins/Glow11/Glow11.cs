// Stand-in for the Glow11 bloom camera effect: keeps the settings the game sets.
using System;
using UnityEngine;

namespace Glow11
{
    public class Glow11 : MonoBehaviour
    {
        public bool reuseDepth;
        public Settings settings = new Settings();
    }

    [Serializable]
    public class Settings
    {
        public float innerStrength = 1f;
    }
}
