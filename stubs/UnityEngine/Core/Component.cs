// Stand-in for the Unity engine (UnityEngine): Component and Behaviour, the parts attached to a GameObject.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject
        {
            get { return go; }
        }

        public Transform transform
        {
            get { return go == null ? null : go.tr; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        /// <summary>
        /// Any string is compared here, so an unknown tag just gives false, whereas Unity reports
        /// an error for a tag that is not defined in the project.
        /// </summary>
        public bool CompareTag(string tag)
        {
            return go.tag == tag;
        }

        public T GetComponent<T>()
        {
            return go == null ? default(T) : go.GetComponent<T>();
        }

        // This object or the nearest parent that has one; active objects only.
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentT)
            {
                if (!t.go.activeInHierarchy)
                    continue;
                T found = t.go.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        // This object and its children, depth first; active objects only.
        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            if (go != null)
                Collect(go.tr, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list)
        {
            if (!t.go.activeInHierarchy)
                return;
            foreach (Component c in t.go.comps)
            {
                if (c is T found)
                    list.Add(found);
            }
            foreach (Transform child in t.children)
                Collect(child, list);
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || !mb.awoken || mb.destroyed || !Engine.Live(go))
                    return;
                if (value)
                    Engine.Enable(mb);
                else
                    Engine.Disable(mb);
            }
        }
    }
}
