// Stand-in for the Unity engine (UnityEngine): Gizmos (editor drawing; nothing is drawn here).
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
