// Stand-in for the Unity engine (UnityEngine): Bounds, an axis-aligned box.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 min;
        Vector3 max;

        public Bounds(Vector3 center, Vector3 size)
        {
            Vector3 extents = size * 0.5f;
            min = center - extents;
            max = center + extents;
        }

        public Vector3 center { get { return (min + max) * 0.5f; } }

        public Vector3 size { get { return max - min; } }

        // Grows the box to hold the point.
        public void Encapsulate(Vector3 point)
        {
            min = new Vector3(Math.Min(min.x, point.x), Math.Min(min.y, point.y), Math.Min(min.z, point.z));
            max = new Vector3(Math.Max(max.x, point.x), Math.Max(max.y, point.y), Math.Max(max.z, point.z));
        }
    }
}
