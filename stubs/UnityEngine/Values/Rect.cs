// Stand-in for the Unity engine (UnityEngine): Rect, a 2D rectangle.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        public Rect(float x, float y, float width, float height)
        {
        }
    }
}
