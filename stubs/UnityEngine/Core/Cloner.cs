// Stand-in for the Unity engine (UnityEngine): Instantiate's deep copy of a GameObject hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly Stubs = typeof(Object).Assembly;

        internal static T Instantiate<T>(T original, Transform parent, bool usePose, Vector3 position, Quaternion rotation) where T : Object
        {
            if ((object)original == null || original.destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject;
            if (src == null && (object)(original as Component) != null)
                src = (original as Component).go;
            if (src == null)
            {
                Object raw = original.CloneRaw();
                raw.name = original.name + "(Clone)";
                return (T)raw;
            }

            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<GameObject> sources = new List<GameObject>();
            GameObject root = Shape(src, map, sources);
            foreach (GameObject s in sources)
            {
                GameObject d = (GameObject)map[s];
                d.tag = s.tag;
                d.layer = s.layer;
                d.isStatic = s.isStatic;
                d.active = s.active;
                foreach (Component c in s.comps)
                    CopyComponent(c, (Component)map[c], map);
            }
            root.objectName = src.objectName + "(Clone)";

            Transform rt = root.tr, st = src.tr;
            // When a pose is given, the parent argument is ignored and the pose is set as the
            // root's local values with no parent, whereas Unity also places the copy under the
            // given parent.
            if (usePose)
            {
                rt.lp = position;
                rt.lr = rotation;
            }
            else if (parent != null)
            {
                rt.Link(parent);
            }
            else
            {
                rt.lp = st.position;
                rt.lr = st.rotation;
            }

            foreach (GameObject s in sources)
            {
                foreach (Component c in ((GameObject)map[s]).comps.ToArray())
                {
                    if (c is MonoBehaviour mb)
                        Engine.Wake(mb);
                }
            }
            return (T)map[original];
        }

        // The copy's objects and components, empty, with the same hierarchy.
        static GameObject Shape(GameObject src, Dictionary<object, object> map, List<GameObject> sources)
        {
            GameObject dst = new GameObject(src.objectName, src.tr is RectTransform);
            map[src] = dst;
            map[src.tr] = dst.tr;
            sources.Add(src);
            foreach (Component c in src.comps)
            {
                if (c is Transform)
                    continue;
                Component copy = (Component)Engine.Create(c.GetType());
                dst.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.tr.children)
                Shape(child.go, map, sources).tr.Link(dst.tr);
            return dst;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour)
                ((Behaviour)dst).enabledFlag = ((Behaviour)src).enabledFlag;
            for (Type t = src.GetType(); !IsCore(t); t = t.BaseType)
            {
                bool builtIn = t.Assembly == Stubs;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (t == typeof(Transform) && (f.Name == "parentT" || f.Name == "children"))
                        continue;
                    if (builtIn || Serialized(f))
                        f.SetValue(dst, Copy(f.GetValue(src), map, builtIn));
                }
            }
        }

        static bool IsCore(Type t)
        {
            return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(object);
        }

        // Unity's rule for a script field: public or [SerializeField], not [NonSerialized], of a type it serializes.
        static bool Serialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly)
                return false;
            if (!f.IsPublic && !HasAttribute(f, "SerializeField"))
                return false;
            return SerializableType(f.FieldType);
        }

        static bool HasAttribute(FieldInfo f, string name)
        {
            foreach (CustomAttributeData a in f.CustomAttributes)
            {
                if (a.AttributeType.Name == name || a.AttributeType.Name == name + "Attribute")
                    return true;
            }
            return false;
        }

        static bool SerializableType(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
                return false;
            // Any struct passes here, even one without [Serializable], so such a field keeps its
            // value in the copy, whereas Unity's serializer skips a custom struct that lacks the
            // attribute.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType)
                return true;
            if (typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Element(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && IsSerializableClass(t) && !t.IsGenericType;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool Element(Type t)
        {
            return !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && SerializableType(t);
        }

        // Objects in the copied hierarchy become their copies, others are kept; lists, arrays and [Serializable] instances are copied.
        static object Copy(object v, Dictionary<object, object> map, bool builtIn)
        {
            // A null field stays null in the copy, whereas Unity's serializer gives a script's
            // null list, array or [Serializable] class field an empty or new instance.
            if (v == null)
                return null;
            Object o = v as Object;
            if ((object)o != null)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string || v is Delegate || v is Type)
                return v;
            // An instance reached twice is copied once and stays shared between the fields that
            // held it, whereas Unity's serializer gives each field its own copy of a
            // [Serializable] class instance.
            object done;
            if (map.TryGetValue(v, out done))
                return done;
            if (v is Array a)
            {
                if (a.Rank != 1)
                    return a.Clone();
                Array c = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = c;
                for (int i = 0; i < a.Length; i++)
                    c.SetValue(Copy(a.GetValue(i), map, builtIn), i);
                return c;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList c = (IList)Activator.CreateInstance(t);
                map[v] = c;
                foreach (object e in src)
                    c.Add(Copy(e, map, builtIn));
                return c;
            }
            if (builtIn && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                IDictionary src = (IDictionary)v;
                IDictionary c = (IDictionary)Activator.CreateInstance(t);
                map[v] = c;
                foreach (DictionaryEntry e in src)
                    c[Copy(e.Key, map, builtIn)] = Copy(e.Value, map, builtIn);
                return c;
            }
            bool stubsClass = t.Assembly == Stubs;
            if (IsSerializableClass(t) || (builtIn && stubsClass))
            {
                object c;
                try
                {
                    c = Activator.CreateInstance(t, true);
                }
                catch (MissingMethodException)
                {
                    c = RuntimeHelpers.GetUninitializedObject(t);
                }
                map[v] = c;
                for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
                {
                    bool inStubs = b.Assembly == Stubs;
                    foreach (FieldInfo f in b.GetFields(Declared))
                    {
                        if (inStubs || Serialized(f))
                            f.SetValue(c, Copy(f.GetValue(v), map, inStubs));
                    }
                }
                return c;
            }
            return v;
        }
    }
}
