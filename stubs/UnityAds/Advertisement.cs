// Stand-in for Unity Ads (UnityEngine.Advertisements): Initialize records the call; nothing is sent.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        internal static string gameId;
        internal static bool testMode;

        static Advertisement()
        {
            Host.Resetting += () =>
            {
                gameId = null;
                testMode = false;
            };
        }

        public static void Initialize(string gameId, bool testMode)
        {
            Advertisement.gameId = gameId;
            Advertisement.testMode = testMode;
            Debug.Log("Advertisement.Initialize(" + gameId + ", testMode: " + testMode + "): no ad network here");
        }
    }
}
