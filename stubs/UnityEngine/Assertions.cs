// Stand-in for the Unity engine (no renderer, physics, sound or scene files): UnityEngine.Assertions. A failed
// assertion is logged as an error, as Unity's are by default.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition) { IsTrue(condition, null); }

        public static void IsTrue(bool condition, string message)
        {
            if (!condition)
                Debug.LogError("Assertion failed. Value was False" + (message != null ? "\n" + message : ""));
        }
    }
}
