// Stand-in for the Unity engine: Animator, AnimationCurve, ParticleSystem and box colliders. No clips or particles are simulated,
// and nothing reads an animation state back, so the animation calls change nothing; colliders answer raycasts.
using System;

namespace UnityEngine
{
    /// <summary>Scene data would hold the keys; nothing sets any here, so a curve has none and evaluates to 0.</summary>
    [Serializable]
    public class AnimationCurve
    {
        public float Evaluate(float time) { return 0; }
    }

    /// <summary>No state machine: nothing reads a state or parameter back, so Play, CrossFade and the parameters change nothing.</summary>
    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
        public void Play(string stateName) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) { }
        public void SetTrigger(string name) { }
        public void SetBool(string name, bool value) { }
    }

    /// <summary>Nothing is emitted.</summary>
    public sealed class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
        /// <summary>Ray against the collider's world-space box.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            var b = bounds; Vector3 mn = b.min, mx = b.max, o = ray.origin, d = ray.direction;
            float tmin = 0, tmax = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < mn[i] || o[i] > mx[i]) return false; continue; }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                if (t1 > t2) { var t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            hitInfo = new RaycastHit { m_Collider = this, m_Distance = tmin };
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++) b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1))));
                return b;
            }
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider; internal float m_Distance;
        public Collider collider { get { return m_Collider; } }
        public float distance { get { return m_Distance; } }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider on an active object that the ray meets.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit); bool any = false;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                RaycastHit h;
                if (c.enabled && c.Raycast(ray, out h, maxDistance) && (!any || h.distance < hitInfo.distance)) { hitInfo = h; any = true; }
            }
            return any;
        }
    }
}
