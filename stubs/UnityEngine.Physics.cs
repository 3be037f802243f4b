// Stand-in for the Unity engine: physics and navigation, in their plainest form. Colliders are spheres; rigidbodies move by
// their velocity (no gravity); a navigation agent walks straight to its destination. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's physics with sphere colliders. Raycast solves the ray–sphere intersection
    /// and keeps the nearest hit. Step moves agents and rigidbodies, then checks overlapping pairs
    /// against the previous step's set so each new contact is reported once.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
    }

    public class CapsuleCollider : Collider { }

    public enum ForceMode { Force, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        public float mass = 1f, drag;

        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // ForceMode.Force scales by a fixed 0.02 whatever the frame time, while Unity scales
            // by its physics step length.
            velocity += force / mass * (mode == ForceMode.Impulse ? 1f : 0.02f);
        }
    }

    // Pushes its rigidbody along the object's own axes every frame.
    public class ConstantForce : Component
    {
        public Vector3 relativeForce;
    }

    public struct RaycastHit
    {
        public Transform transform;
        public Vector3 point;
    }

    public class Collision
    {
        public Transform transform { get; internal set; }
    }

    public static class Physics
    {
        internal static readonly HashSet<long> touching = new HashSet<long>();

        static List<Collider> Colliders()
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();
        }

        /// <summary>The nearest enabled collider that the ray meets within maxDistance; a collider the ray starts inside is passed over.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            Vector3 d = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                Vector3 oc = origin - c.transform.position;
                float inside = oc.sqrMagnitude - c.radius * c.radius;
                if (inside <= 0f) continue;
                float b = Vector3.Dot(oc, d), disc = b * b - inside;
                if (disc < 0f) continue;
                float t = -b - (float)Math.Sqrt(disc);
                if (t < 0f || t > best) continue;
                best = t;
                found = true;
                hitInfo = new RaycastHit { transform = c.transform, point = origin + d * t };
            }
            return found;
        }

        // Agents and rigidbodies move; a rigidbody's collider that starts to overlap another collider sends OnCollisionEnter to both.
        internal static void Step()
        {
            float dt = Time.deltaTime;
            foreach (AI.NavMeshAgent agent in Object.FindObjectsOfType<AI.NavMeshAgent>())
                if (agent.enabled && agent.hasDestination && !agent.stopped)
                    agent.transform.position = Vector3.MoveTowards(agent.transform.position, agent.destination, agent.speed * dt);

            Rigidbody[] bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (Rigidbody body in bodies)
            {
                if (body.isKinematic) continue;
                ConstantForce push = body.GetComponent<ConstantForce>();
                if (push) body.velocity += body.transform.rotation * push.relativeForce / body.mass * dt;
                body.transform.position += body.velocity * dt;
                body.velocity *= Math.Max(0f, 1f - body.drag * dt);
            }

            List<Collider> colliders = Colliders();
            HashSet<long> now = new HashSet<long>();
            // Kinematic bodies also raise collisions here, even against colliders that have no
            // rigidbody, which Unity does not do.
            foreach (Rigidbody body in bodies)
            {
                Collider own = body.GetComponent<Collider>();
                if (!own || !own.enabled) continue;
                foreach (Collider other in colliders)
                {
                    if (other.transform.IsUnder(body.transform)) continue;
                    if (Vector3.Distance(own.transform.position, other.transform.position) >= own.radius + other.radius) continue;
                    long key = Math.Min(own.id, other.id) * 100000000L + Math.Max(own.id, other.id);
                    if (!now.Add(key) || touching.Contains(key)) continue;
                    Engine.SendCollision(body.gameObject, new Collision { transform = other.transform });
                    Engine.SendCollision(other.gameObject, new Collision { transform = own.transform });
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        internal Vector3 destination;
        internal bool hasDestination, stopped;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        public void Stop() { stopped = true; }
        public void Resume() { stopped = false; }
    }
}
