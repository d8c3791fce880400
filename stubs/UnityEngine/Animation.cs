// Stand-in for the Unity engine: Animator, AnimationCurve, ParticleSystem and box colliders. No clips or particles are simulated;
// the components keep the state scripts set (current state, parameters, playing) so it can be read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;
        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = outTangent = 0; }
        public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] Keyframe[] m_Keys;
        public AnimationCurve() { m_Keys = new Keyframe[0]; }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        public Keyframe[] keys { get { return (Keyframe[])m_Keys.Clone(); } set { m_Keys = (Keyframe[])value.Clone(); Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); } }
        public int length { get { return m_Keys.Length; } }
        /// <summary>Cubic Hermite between keys using their tangents, clamped outside the keys (Unity's default wrap).</summary>
        public float Evaluate(float time)
        {
            var k = m_Keys;
            if (k.Length == 0) return 0;
            if (time <= k[0].time) return k[0].value;
            if (time >= k[k.Length - 1].time) return k[k.Length - 1].value;
            int i = 0; while (time > k[i + 1].time) i++;
            Keyframe a = k[i], b = k[i + 1];
            float dt = b.time - a.time; if (dt <= 0) return b.value;
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
            float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * a.outTangent * dt + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * b.inTangent * dt;
        }
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            var s = timeEnd == timeStart ? 0 : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, s), new Keyframe(timeEnd, valueEnd, s, 0));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd) { return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd)); }
    }

    public struct AnimatorStateInfo
    {
        internal int m_Name; internal float m_Time;
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Name; }
        /// <summary>States are taken as 1 second long.</summary>
        public float normalizedTime { get { return m_Time; } }
    }

    /// <summary>No state machine: Play/CrossFade set the current state, parameters are stored.</summary>
    public sealed class Animator : Behaviour
    {
        readonly Dictionary<int, bool> m_Params = new Dictionary<int, bool>();
        int m_State; float m_StateStart;
        public float speed { get; set; } = 1f;
        public static int StringToHash(string name) { unchecked { int h = 23; foreach (var c in name ?? "") h = h * 31 + c; return h; } }
        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { m_State = StringToHash(stateName); m_StateStart = Time.time - (float.IsInfinity(normalizedTime) ? 0 : normalizedTime); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) { Play(stateName, layer, normalizedTimeOffset); }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = m_State, m_Time = (Time.time - m_StateStart) * speed }; }
        public void SetTrigger(string name) { m_Params[StringToHash(name)] = true; }
        public void ResetTrigger(string name) { m_Params[StringToHash(name)] = false; }
        public void SetBool(string name, bool value) { m_Params[StringToHash(name)] = value; }
        public bool GetBool(string name) { bool v; return m_Params.TryGetValue(StringToHash(name), out v) && v; }
    }

    /// <summary>Nothing is emitted; Play/Stop set the state that isPlaying reports.</summary>
    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        public bool isPlaying { get { return m_Playing; } }
        public bool isStopped { get { return !m_Playing; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var p in Affected(withChildren)) p.m_Playing = true; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var p in Affected(withChildren)) p.m_Playing = false; }
        ParticleSystem[] Affected(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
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
            hitInfo = new RaycastHit { m_Collider = this, m_Distance = tmin, m_Point = ray.GetPoint(tmin) };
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
        internal Collider m_Collider; internal float m_Distance; internal Vector3 m_Point;
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public float distance { get { return m_Distance; } }
        public Vector3 point { get { return m_Point; } }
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
