// Stand-in for the Unity engine (UnityEngine): colliders, Physics.Raycast against collider bounds,
// and Rigidbody integration (gravity, velocity, constraints, resting on the ground below).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;

        public Collider collider => m_Collider;
        public Vector3 point { get => m_Point; set => m_Point = value; }
    }

    public class Collider : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set => m_enabled = value;
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.m_parent)
                {
                    Rigidbody rb = t.m_gameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                        return rb;
                }
                return null;
            }
        }

        // World AABB of the local box through the transform; a point at the position without a box.
        public Bounds bounds
        {
            get
            {
                if (!GetLocalBox(out Bounds local))
                    return new Bounds(transform.position, Vector3.zero);
                return TransformBounds(transform, local);
            }
        }

        internal virtual bool GetLocalBox(out Bounds local)
        {
            local = default;
            return false;
        }

        internal static Bounds TransformBounds(Transform t, Bounds local)
        {
            Affine m = t.LocalToWorld;
            Vector3 min = local.min, max = local.max;
            var result = new Bounds(m.MultiplyPoint(min), Vector3.zero);
            for (int i = 1; i < 8; i++)
            {
                var corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
                result.Encapsulate(m.MultiplyPoint(corner));
            }
            return result;
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            m_enabled = ((Collider)source).m_enabled;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool GetLocalBox(out Bounds local)
        {
            local = new Bounds(center, size);
            return true;
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            base.CopyFrom(source, cloner);
            var s = (BoxCollider)source;
            center = s.center;
            size = s.size;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        internal override void OnAdded()
        {
            MeshFilter filter = gameObject.GetComponent<MeshFilter>();
            if (filter != null)
                sharedMesh = filter.sharedMesh;
        }

        internal override bool GetLocalBox(out Bounds local)
        {
            local = sharedMesh != null ? sharedMesh.bounds : default;
            return sharedMesh != null;
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            base.CopyFrom(source, cloner);
            var s = (MeshCollider)source;
            sharedMesh = cloner.Remap(s.sharedMesh);
            convex = s.convex;
        }
    }

    public class WheelCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            // Returns the transform's own position and rotation. Unity instead returns the wheel's
            // pose after suspension travel and spin.
            pos = transform.position;
            quat = transform.rotation;
        }

        internal override bool GetLocalBox(out Bounds local)
        {
            local = new Bounds(center, Vector3.one * (2f * radius));
            return true;
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            base.CopyFrom(source, cloner);
            var s = (WheelCollider)source;
            center = s.center;
            radius = s.radius;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Cast(ray.origin, ray.direction, maxDistance, DefaultRaycastLayers, null, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Cast(ray.origin, ray.direction, maxDistance, layerMask, null, out hitInfo);
        }

        // Nearest hit on the world bounds of enabled colliders; colliders whose bounds hold the
        // origin strictly inside are skipped, as are those of the ignored rigidbody.
        internal static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, Rigidbody ignore, out RaycastHit hitInfo)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
                return false;
            bool found = false;
            float best = maxDistance;
            foreach (Collider c in Engine.LiveComponents<Collider>())
            {
                if (!c.m_enabled || (layerMask & (1 << c.m_gameObject.layer)) == 0 || !c.GetLocalBox(out _))
                    continue;
                if (ignore != null && ReferenceEquals(c.attachedRigidbody, ignore))
                    continue;
                // Only the world-space bounding box is tested. A MeshCollider is therefore hit
                // anywhere inside its mesh bounds, not only on the mesh itself as in Unity.
                Bounds b = c.bounds;
                if (Inside(b, origin) || !b.Slab(origin, dir, out float t, out int axis) || t < 0f || t > best)
                    continue;
                if (found && t == best)
                    continue;
                found = true;
                best = t;
                hitInfo = new RaycastHit { m_Collider = c, m_Point = origin + dir * t };
            }
            return found;
        }

        static bool Inside(Bounds b, Vector3 p)
        {
            Vector3 lo = b.min, hi = b.max;
            return p.x > lo.x && p.x < hi.x && p.y > lo.y && p.y < hi.y && p.z > lo.z && p.z < hi.z;
        }
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = FreezeRotationX | FreezeRotationY | FreezeRotationZ
    }

    public class Rigidbody : Component
    {
        // How far above its position the ground probe starts, so a body resting on a surface keeps finding it.
        const float GroundProbe = 0.01f;

        Vector3 m_force;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public RigidbodyConstraints constraints { get; set; }

        public Vector3 position
        {
            get => transform.position;
            set => transform.position = value;
        }

        public Quaternion rotation
        {
            get => transform.rotation;
            set => transform.rotation = value;
        }

        internal void Step(float dt)
        {
            Vector3 force = m_force;
            m_force = Vector3.zero;
            if (isKinematic || dt <= 0f)
                return;
            Vector3 v = velocity + force * (dt / (mass > 0f ? mass : 1f));
            if (useGravity)
                v += Physics.gravity * dt;
            if (drag > 0f)
                v *= Mathf.Clamp01(1f - drag * dt);
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            Vector3 old = position;
            Vector3 delta = v * dt;
            Vector3 next = old + delta;
            // The only contact handled is snapping down onto a surface found below while moving
            // down. Sideways and upward collisions, bounce and friction are not resolved, unlike
            // in Unity's physics.
            if (useGravity && delta.y < 0f)
            {
                Vector3 probe = old + Vector3.up * GroundProbe;
                if (Physics.Cast(probe, Vector3.down, GroundProbe - delta.y, Physics.DefaultRaycastLayers, this, out RaycastHit hit))
                {
                    next.y = hit.point.y;
                    v.y = 0f;
                }
            }
            if (delta != Vector3.zero || next != old)
                position = next;
            velocity = v;
            Vector3 w = angularVelocity;
            if ((constraints & RigidbodyConstraints.FreezeRotationX) != 0) w.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationY) != 0) w.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezeRotationZ) != 0) w.z = 0f;
            angularVelocity = w;
            float speed = w.magnitude;
            if (speed > 1e-6f)
                rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, w / speed) * rotation;
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            var s = (Rigidbody)source;
            useGravity = s.useGravity;
            isKinematic = s.isKinematic;
            mass = s.mass;
            drag = s.drag;
            constraints = s.constraints;
        }
    }
}
