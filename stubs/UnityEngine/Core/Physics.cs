// Stand-in for the Unity engine (UnityEngine): Physics.OverlapSphere, Rigidbody, Collider, BoxCollider, Collision, ContactPoint. No contacts are computed.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Unity's default: every layer but Ignore Raycast (2).
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return OverlapSphere(position, radius, ~(1 << 2));
        }

        // Enabled colliders on active objects whose position lies within the radius.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            List<Collider> hits = new List<Collider>();
            float r2 = radius * radius;
            foreach (Component c in Engine.OfType(typeof(Collider)))
            {
                Collider col = (Collider)c;
                if (col.destroyed || !col.enabled || (layerMask & (1 << col.go.layer)) == 0)
                    continue;
                Vector3 d = col.go.tr.position - position;
                if (d.x * d.x + d.y * d.y + d.z * d.z <= r2 && Engine.Live(col.go))
                    hits.Add(col);
            }
            return hits.ToArray();
        }
    }

    public class Rigidbody : Component
    {
        // Moves the object at each fixed step.
        public Vector3 velocity { get; set; }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        // Mass 1: a force changes velocity by force × fixedDeltaTime.
        public void AddForce(Vector3 force)
        {
            velocity = velocity + force * Time.fixedDeltaTime;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + (mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime);
        }

        // Falls off linearly to nothing at the radius; upwardsModifier lowers the apparent centre.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
        {
            Vector3 centre = new Vector3(explosionPosition.x, explosionPosition.y - upwardsModifier, explosionPosition.z);
            Vector3 d = transform.position - centre;
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius)
                return;
            float f = explosionRadius > 0f ? explosionForce * (1f - dist / explosionRadius) : explosionForce;
            Vector3 dir = dist > 1e-6f ? d / dist : Vector3.up;
            AddForce(dir * f, mode);
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
    }

    public class BoxCollider : Collider
    {
    }

    public class Collision
    {
        internal Collision(GameObject other, ContactPoint[] contacts)
        {
            gameObject = other;
            this.contacts = contacts;
        }

        public GameObject gameObject { get; }
        public ContactPoint[] contacts { get; }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point)
        {
            this.point = point;
        }

        public Vector3 point { get; }
    }
}
