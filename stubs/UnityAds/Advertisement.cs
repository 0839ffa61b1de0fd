// Stand-in for Unity Ads (UnityEngine.Advertisements): Initialize records the call; nothing is sent.
namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static void Initialize(string gameId, bool testMode)
        {
            Debug.Log("Advertisement.Initialize(" + gameId + ", testMode: " + testMode + "): no ad network here");
        }
    }
}
