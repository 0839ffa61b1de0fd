// Stand-in for the Unity engine (UnityEngine): Time, advanced by Host.Step (1/60 s a frame).
namespace UnityEngine
{
    public static class Time
    {
        internal const float Frame = 1f / 60f;
        internal static double now;
        internal static double realNow;
        internal static float frameDelta = Frame;
        internal static bool inFixed;
        static float scale = 1f;
        static float fixedStep = 0.02f;

        // The fixed step inside FixedUpdate, as in Unity.
        public static float deltaTime
        {
            get { return inFixed ? fixedStep : frameDelta; }
        }

        public static float fixedDeltaTime
        {
            get { return fixedStep; }
            set { fixedStep = value; }
        }

        public static float time
        {
            // Inside FixedUpdate this stays the frame's time, where Unity returns Time.fixedTime.
            get { return (float)now; }
        }

        public static float realtimeSinceStartup
        {
            // Grows by 1/60 s each Host.Step, not by wall-clock time.
            get { return (float)realNow; }
        }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            now = 0;
            realNow = 0;
            frameDelta = Frame;
            inFixed = false;
            scale = 1f;
            fixedStep = 0.02f;
        }
    }
}
