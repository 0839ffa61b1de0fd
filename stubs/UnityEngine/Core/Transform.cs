// Stand-in for the Unity engine (UnityEngine): Transform (local and world position/rotation/scale in a parent chain) and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Vector3 lp;
        internal Quaternion lr = Quaternion.identity;
        internal Vector3 ls = Vector3.one;
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Quaternion localRotation
        {
            get { return lr; }
            set { lr = value; }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; }
        }

        public Transform parent
        {
            get { return parentT; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? lr : Quaternion.Multiply(parentT.rotation, lr); }
            set { lr = parentT == null ? value : Quaternion.Multiply(Quaternion.Inverse(parentT.rotation), value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * new Vector3(1f, 0f, 0f); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        internal Vector3 lossyScale
        {
            get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); }
        }

        internal Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = lp + lr * Vector3.Scale(ls, p);
            return parentT == null ? v : parentT.TransformPoint(v);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = parentT == null ? position : parentT.InverseTransformPoint(position);
            return Vector3.Scale(Inverse(ls), Quaternion.Inverse(lr) * (p - lp));
        }

        static Vector3 Inverse(Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : 1f / s.x, s.y == 0f ? 0f : 1f / s.y, s.z == 0f ? 0f : 1f / s.z);
        }

        // Keeps the world position, rotation and scale.
        public void SetParent(Transform parent)
        {
            if (ReferenceEquals(parent, parentT))
                return;
            for (Transform t = parent; t != null; t = t.parentT)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot parent '" + name + "' under its own child.");
                    return;
                }
            }
            Vector3 wp = position;
            Quaternion wr = rotation;
            Vector3 ws = lossyScale;
            Engine.Change(go, () =>
            {
                Link(parent);
                position = wp;
                rotation = wr;
                ls = parent == null ? ws : Vector3.Scale(ws, Inverse(parent.lossyScale));
            });
        }

        // Moves under parent without keeping anything and without messages.
        internal void Link(Transform parent)
        {
            if (parentT != null)
                parentT.children.Remove(this);
            parentT = parent;
            if (parent != null)
                parent.children.Add(this);
        }

        public void Rotate(Vector3 eulers)
        {
            lr = Quaternion.Multiply(lr, Quaternion.Euler(eulers));
        }

        // In self space.
        public void Translate(Vector3 translation)
        {
            position = position + rotation * translation;
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.magnitude < 1e-6f)
                return;
            rotation = Quaternion.LookRotation(dir, worldUp);
        }

        // AddComponent<RectTransform>() on a plain object: the RectTransform takes this one's place.
        internal void ReplaceWith(Transform t)
        {
            t.lp = lp;
            t.lr = lr;
            t.ls = ls;
            t.go = go;
            if (parentT != null)
                parentT.children[parentT.children.IndexOf(this)] = t;
            t.parentT = parentT;
            foreach (Transform child in children)
            {
                child.parentT = t;
                t.children.Add(child);
            }
            children.Clear();
            parentT = null;
            go.comps[go.comps.IndexOf(this)] = t;
            go.tr = t;
            destroyed = true;
            Engine.Register(t);
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Stored on its own: setting it moves neither localPosition nor position, unlike Unity,
        /// where the two are linked.
        /// </summary>
        public Vector2 anchoredPosition { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }
}
