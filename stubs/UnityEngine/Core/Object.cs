// Stand-in for the Unity engine (UnityEngine): Object, the base of everything the engine tracks.
using System;

namespace UnityEngine
{
    public class Object
    {
        internal string objectName = "";
        internal bool destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                return c != null && c.go != null ? c.go.objectName : objectName;
            }
            set
            {
                Component c = this as Component;
                if (c != null && c.go != null)
                    c.go.objectName = value;
                else
                    objectName = value;
            }
        }

        // At the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj, 0f);
        }

        // After t seconds of game time.
        public static void Destroy(Object obj, float t)
        {
            Engine.Destroy(obj, t);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Cloner.Instantiate(original, null, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Cloner.Instantiate(original, parent, false, default(Vector3), default(Quaternion));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }

        internal virtual Object CloneRaw()
        {
            Object copy = (Object)MemberwiseClone();
            copy.destroyed = false;
            return copy;
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
                return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o is null && other != null)
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";
        }
    }
}
