// Stand-in for Unity's physics, written from the calls in src/; not Unity's code.
// Bodies move by force, velocity and drag only: no gravity on them and no collision detection;
// the host reports contacts with GameObject.SendMessage("OnCollisionEnter", collision).
using System;

namespace UnityEngine
{
    public enum ForceMode { Force }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public float drag;
        Vector3 force;

        // A kinematic body takes no force; the force becomes velocity at the next fixed step (mass 1).
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) force += f;
        }

        // The stand-in keeps no rotation, so a torque turns nothing.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }

        // Asleep: no force waiting and below Unity's default sleep energy (0.005, so a speed of 0.1).
        public bool IsSleeping() => force == Vector3.zero && 0.5f * velocity.sqrMagnitude < 0.005f;

        // The body's box is its transform's position and scale.
        public Vector3 ClosestPointOnBounds(Vector3 p)
        {
            Vector3 c = transform.position, h = transform.localScale / 2;
            return new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
        }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            velocity += force * dt;
            force = Vector3.zero;
            transform.position += velocity * dt;
            velocity *= Math.Max(0, 1 - drag * dt);
        }
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
        public Collision(GameObject other, params ContactPoint[] contacts) { gameObject = other; this.contacts = contacts; }
    }

    public struct ContactPoint
    {
        public Vector3 normal;
        public ContactPoint(Vector3 normal) { this.normal = normal; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    }
}
