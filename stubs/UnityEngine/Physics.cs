// Stand-in for the Unity engine (no renderer, physics, sound or scene files): Physics, Ray, RaycastHit, colliders,
// Rigidbody, Collision. There is no physics solver: a raycast meets the nearest collider's bounds. Each frame an awake,
// non-kinematic body falls and moves with its velocity, and its entering another object's collider sends OnCollisionEnter
// to the body's scripts; bodies don't bounce, rest or push. A collider coming into a trigger collider (one of the two with
// a body, as in Unity) sends OnTriggerEnter to both objects' scripts.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Origin;
        Vector3 m_Direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_Origin = origin;
            m_Direction = direction.normalized;
        }

        public Vector3 origin
        {
            get { return m_Origin; }
            set { m_Origin = value; }
        }

        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }

        public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }

        public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static readonly HashSet<KeyValuePair<Rigidbody, Collider>> s_Contacts = new HashSet<KeyValuePair<Rigidbody, Collider>>();
        static HashSet<KeyValuePair<Collider, Collider>> s_Inside = new HashSet<KeyValuePair<Collider, Collider>>();

        /// <summary>The frame's bodies: moved, then OnCollisionEnter for each collider a body has come into; then
        /// OnTriggerEnter for each collider that has come into a trigger.</summary>
        internal static void Step(float deltaTime)
        {
            List<Collider> colliders = new List<Collider>();
            List<Rigidbody> bodies = new List<Rigidbody>();
            List<Collider> triggers = new List<Collider>();
            foreach (GameObject go in EngineHost.AllObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                foreach (Component c in go.Components.ToArray())
                {
                    if (c is Collider col && col.enabled && !c.m_Destroyed)
                        (col.isTrigger ? triggers : colliders).Add(col);
                    else if (c is Rigidbody rb && !rb.isKinematic && !rb.IsSleeping() && !c.m_Destroyed)
                        bodies.Add(rb);
                }
            }
            foreach (Rigidbody body in bodies)
            {
                if (body.useGravity)
                    body.velocity += gravity * deltaTime;
                body.position += body.velocity * deltaTime;
                Collider own;
                Bounds bounds = body.TryGetComponent(out own) ? own.bounds : new Bounds(body.position, Vector3.zero);
                foreach (Collider other in colliders)
                {
                    KeyValuePair<Rigidbody, Collider> contact = new KeyValuePair<Rigidbody, Collider>(body, other);
                    // The Collision sent has only its collider set, so relativeVelocity stays
                    // zero. The other object's scripts get no message, unlike Unity, and
                    // OnCollisionStay and OnCollisionExit are never sent.
                    if (other.transform.IsChildOf(body.transform) || !bounds.Intersects(other.bounds))
                        s_Contacts.Remove(contact);
                    else if (s_Contacts.Add(contact))
                        body.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = other }, SendMessageOptions.DontRequireReceiver);
                }
            }
            HashSet<KeyValuePair<Collider, Collider>> inside = new HashSet<KeyValuePair<Collider, Collider>>();
            foreach (Collider trigger in triggers)
            {
                // Only trigger-against-non-trigger pairs are tested, so two triggers never meet
                // here, as they can in Unity; no OnTriggerStay or OnTriggerExit is sent either.
                foreach (Collider other in colliders)
                {
                    KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(trigger, other);
                    if ((trigger.attachedRigidbody == null && other.attachedRigidbody == null) || !trigger.bounds.Intersects(other.bounds) || !inside.Add(pair) || s_Inside.Contains(pair))
                        continue;
                    trigger.gameObject.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
                    other.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
                }
            }
            s_Inside = inside;
        }

        /// <summary>No physics solver: the ray meets the bounds of the active colliders, the nearest within the distance is hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            foreach (GameObject go in EngineHost.AllObjects())
                if (go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>())
                    {
                        float d = Enter(c.bounds, ray);
                        // A collider around the ray's origin is hit at distance 0 here, while
                        // Unity's raycast does not detect colliders containing the origin.
                        // hitInfo.normal is left zero, where Unity gives the surface normal.
                        if (c.enabled && d >= 0f && d <= maxDistance && (hitInfo.collider == null || d < hitInfo.distance))
                            hitInfo = new RaycastHit { collider = c, point = ray.GetPoint(d), distance = d };
                    }
            return hitInfo.collider != null;
        }

        /// <summary>How far along the ray it enters the box (0 from inside), or -1 if it misses.</summary>
        static float Enter(Bounds b, Ray ray)
        {
            float near = 0f, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (System.Math.Abs(d) < 1e-6f)
                {
                    if (o < b.min[i] || o > b.max[i])
                        return -1f;
                    continue;
                }
                float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
                if (near > far)
                    return -1f;
            }
            return near;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        public Rigidbody attachedRigidbody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            // Rotation is ignored here: the box is centred on the world point of center, with size
            // scaled by lossyScale, while Unity's bounds is the world-space box enclosing the
            // rotated collider.
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public class Rigidbody : Component
    {
        bool m_Sleeping;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>
        /// The transform is set at once, while Unity moves the body during the next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        public void Sleep()
        {
            m_Sleeping = true;
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        public void WakeUp() { m_Sleeping = false; }

        public bool IsSleeping() { return m_Sleeping; }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public Vector3 relativeVelocity { get; set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }
}
