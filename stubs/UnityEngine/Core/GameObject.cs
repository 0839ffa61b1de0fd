// Stand-in for the Unity engine (UnityEngine): GameObject, a named holder of components in the Transform hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool active = true;
        internal bool prefabRoot;

        public GameObject() : this("New Game Object", false)
        {
        }

        internal GameObject(string name, bool rect)
        {
            objectName = name;
            Engine.Register(this);
            Attach(rect ? new RectTransform() : new Transform());
        }

        /// <summary>
        /// Any string can be set as a tag here, whereas Unity rejects a tag that is not defined in
        /// the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public Transform transform
        {
            get { return tr; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && (tr.parentT == null || tr.parentT.go.activeInHierarchy); }
        }

        // Not under a prefab root.
        internal bool inScene
        {
            get
            {
                Transform t = tr;
                while (t.parentT != null)
                    t = t.parentT;
                return !t.go.prefabRoot;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed)
                return;
            Engine.Change(this, () => active = value);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T GetComponent<T>()
        {
            for (int i = 0; i < comps.Count; i++)
            {
                if (comps[i] is T found)
                    return found;
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            for (int i = 0; i < comps.Count; i++)
            {
                if (type.IsInstanceOfType(comps[i]))
                    return comps[i];
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            if (type == typeof(Transform))
                return tr;
            if (type == typeof(RectTransform))
            {
                if (!(tr is RectTransform))
                    tr.ReplaceWith(new RectTransform());
                return tr;
            }
            foreach (Type required in RequiredTypes(type))
            {
                if (GetComponent(required) == null)
                    AddComponent(required);
            }
            Component c = (Component)Engine.Create(type);
            Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                Engine.Wake(mb);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            if (c is Transform)
            {
                tr = (Transform)c;
                comps.Insert(0, c);
            }
            else
            {
                comps.Add(c);
            }
            Engine.Register(c);
        }

        // The types named by [RequireComponent] on the type and its bases.
        static IEnumerable<Type> RequiredTypes(Type type)
        {
            foreach (object attr in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (FieldInfo f in attr.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.FieldType == typeof(Type) && f.GetValue(attr) is Type t && typeof(Component).IsAssignableFrom(t))
                        yield return t;
                }
            }
        }

        public void BroadcastMessage(string methodName)
        {
            Engine.Broadcast(this, methodName, null, false);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            Engine.Broadcast(this, methodName, parameter, true);
        }
    }
}
