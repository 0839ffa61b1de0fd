// Stand-in for the Unity engine (UnityEngine): Vector2Int, a pair of integers (grid cells).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public override bool Equals(object other)
        {
            return other is Vector2Int v && x == v.x && y == v.y;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() << 2);
        }

        public override string ToString()
        {
            return "(" + x + ", " + y + ")";
        }
    }
}
