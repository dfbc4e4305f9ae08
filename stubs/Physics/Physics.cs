// Stand-in for Unity physics (UnityEngine): plain rigid bodies, sphere/capsule/box colliders with triggers and
// collisions, and sphere/capsule casts. No gravity (the game keeps y itself) and no solver between bodies: each
// fixed step moves the free bodies by their velocity (World.cs), keeps them out of static colliders, and sends
// the trigger and collision messages where colliders overlap.
using System;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Rigidbody : Component
    {
        static Rigidbody() => PhysicsWorld.Register();

        public float mass = 1f;
        public bool isKinematic;
        public bool useGravity = true; // kept only: the stand-in has no gravity
        // The stand-in's default stands for the pitch's friction too (it has no ground contact), so that a kicked
        // ball comes to rest: each step the velocity loses linearDamping * dt of itself, as PhysX damps.
        public float linearDamping = 0.8f;
        public RigidbodyInterpolation interpolation;
        public Vector3 linearVelocity;
        public Vector3 angularVelocity;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public void MovePosition(Vector3 p) => transform.position = p;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Impulse: linearVelocity += force / mass; break;
                case ForceMode.VelocityChange: linearVelocity += force; break;
                default: throw new NotSupportedException("The physics stand-in has AddForce with Impulse and VelocityChange only.");
            }
        }
    }

    public class Collider : Component
    {
        static Collider() => PhysicsWorld.Register();

        [NonSerialized] internal int physicsId; // the world's key for this collider's contact pairs
        bool enabledField = true;
        public bool enabled { get => enabledField; set => enabledField = value; }
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1; // 0 = x, 1 = y, 2 = z
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        internal Rigidbody body;
        // As Unity: the other body's object when it has a Rigidbody, else the other collider's.
        public GameObject gameObject => body != null ? body.gameObject : collider.gameObject;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        internal static bool queriesHitTriggers = true; // Unity's default "Queries Hit Triggers"

        // Sweeps a sphere from ray.origin along ray.direction; colliders it overlaps at the start are not hit.
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            PhysicsWorld.Sweep(ray.origin, ray.origin, radius, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        // Sweeps the capsule between point1 and point2 along direction; colliders it overlaps at the start are not hit.
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            PhysicsWorld.Sweep(point1, point2, radius, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
    }
}
