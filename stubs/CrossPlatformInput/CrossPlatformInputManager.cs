// Stand-in for CrossPlatformInputManager from Unity's standard assets (outside code): the
// on-screen sticks are the host, which sets an axis with SetAxis; GetAxis returns the value last
// set for that axis, 0 when none.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;

        /// <summary>Host side: what a stick reports for the axis.</summary>
        public static void SetAxis(string name, float value) => axes[name] = value;
    }
}
