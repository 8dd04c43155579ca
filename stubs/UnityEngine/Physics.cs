// Stand-in for the Unity engine: rigid bodies, box colliders, triggers, raycasts and joints.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force, Impulse
    }

    public enum RigidbodyConstraints
    {
        None = 0, FreezeAll = 126
    }

    public struct SoftJointLimit
    {
        public float limit;
    }

    public class CharacterJoint : Component
    {
        public SoftJointLimit lowTwistLimit;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;

        internal Vector3 min, max;

        internal void Bound()
        {
            Vector3 c = transform.Point(center), half = Vector3.Scale(transform.lossyScale, size) / 2;
            half = new Vector3(Mathf.Abs(half.x), Mathf.Abs(half.y), Mathf.Abs(half.z));
            min = c - half;
            max = c + half;
        }

        internal bool Overlaps(BoxCollider other) => Enumerable.Range(0, 3).All(i => min[i] < other.max[i] - 1e-4f && other.min[i] < max[i] - 1e-4f);

        internal float Cast(Ray ray)
        {
            float near = 0, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i], d = ray.direction[i];
                if (Mathf.Abs(d) < 1e-6f)
                {
                    if (o < min[i] || o > max[i])
                    {
                        return float.MaxValue;
                    }
                    continue;
                }
                float a = (min[i] - o) / d, b = (max[i] - o) / d;
                near = System.Math.Max(near, System.Math.Min(a, b));
                far = System.Math.Min(far, System.Math.Max(a, b));
            }
            return near > 0 && near <= far ? near : float.MaxValue;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true, isKinematic;
        public RigidbodyConstraints constraints;
        public float mass = 1;

        public Quaternion rotation => transform.rotation;

        public void MoveRotation(Quaternion rot) => transform.rotation = rot;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += force / mass * (mode == ForceMode.Force ? 0.02f : 1);
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (var c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                float d = c.Cast(ray);
                if (d <= best)
                {
                    best = d;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, collider = c };
                }
            }
            return hitInfo.collider;
        }

        static BoxCollider[] Colliders()
        {
            var colliders = Object.FindObjectsOfType<BoxCollider>();
            foreach (var c in colliders)
            {
                c.Bound();
            }
            return colliders;
        }

        internal static void Step()
        {
            var colliders = Colliders();
            // Only colliders without a Rigidbody block movement, so bodies pass through each other
            // here, unlike Unity.
            var solids = colliders.Where(c => !c.isTrigger && !c.GetComponent<Rigidbody>()).ToList();
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                // Kinematic, fully frozen and jointed bodies are all skipped, while Unity still
                // simulates a body held by a joint.
                if (body.isKinematic || body.constraints == RigidbodyConstraints.FreezeAll || body.GetComponent<CharacterJoint>())
                {
                    continue;
                }
                if (body.useGravity)
                {
                    body.velocity += Vector3.down * 9.81f * 0.02f;
                }
                var box = body.GetComponent<BoxCollider>();
                // Motion is resolved one axis at a time, y first, pushing the box out of each
                // solid and zeroing that velocity axis. There is no rotation, friction or bounce.
                foreach (int i in new[] { 1, 0, 2 })
                {
                    Vector3 move = Vector3.zero;
                    move[i] = body.velocity[i] * 0.02f;
                    body.transform.position += move;
                    if (!box || box.isTrigger)
                    {
                        continue;
                    }
                    box.Bound();
                    foreach (var solid in solids.Where(box.Overlaps))
                    {
                        Vector3 push = Vector3.zero, velocity = body.velocity;
                        push[i] = move[i] > 0 ? solid.min[i] - box.max[i] : solid.max[i] - box.min[i];
                        velocity[i] = 0;
                        body.transform.position += push;
                        body.velocity = velocity;
                        box.Bound();
                    }
                }
            }
            foreach (var c in colliders)
            {
                c.Bound();
            }
            var now = new HashSet<(Collider, Collider)>();
            foreach (var trigger in colliders.Where(c => c.isTrigger))
            {
                // Only a Rigidbody on the other collider counts, and only OnTriggerEnter is sent.
                // Unity also accepts a Rigidbody on the trigger side and sends Stay and Exit
                // messages.
                foreach (var other in colliders.Where(c => c != trigger && c.GetComponent<Rigidbody>() && trigger.Overlaps(c)))
                {
                    if (now.Add((trigger, other)) && !touching.Contains((trigger, other)))
                    {
                        Engine.SendAll(trigger.gameObject, "OnTriggerEnter", other);
                        Engine.SendAll(other.gameObject, "OnTriggerEnter", trigger);
                    }
                }
            }
            touching = now;
        }
    }
}
