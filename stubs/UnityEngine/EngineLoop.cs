// Stand-in for the Unity engine: the player loop (messages, coroutines, Destroy, Instantiate, loop clock).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>
        /// Every Step moves the clock forward by exactly this much, so time here depends only on
        /// the number of steps; Unity's deltaTime follows the real length of each frame.
        /// </summary>
        public const float FrameTime = 1f / 30f;
        /// <summary>Exceptions thrown by scripts inside the loop (logged as Unity does, and kept here).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Object> s_PendingDestroy = new List<Object>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // ---- the frame ----
        public static void Post(Action a) { if (a != null) s_Posted.Enqueue(a); }

        /// <summary>The main thread's SynchronizationContext, as the engine sets it before scripts run: what is posted to it runs at the start of the next frame.</summary>
        sealed class LoopContext : SynchronizationContext
        {
            /// <summary>
            /// Only Post is overridden, so Send keeps the base SynchronizationContext behaviour and
            /// runs the callback at once on the calling thread; Unity's context runs a Send from
            /// another thread on the main thread and blocks the caller until it is done.
            /// </summary>
            public override void Post(SendOrPostCallback d, object state) { EngineLoop.Post(() => d(state)); }
        }

        static readonly LoopContext s_Context = new LoopContext();

        static void OwnThread() { if (SynchronizationContext.Current != s_Context) SynchronizationContext.SetSynchronizationContext(s_Context); }

        public static void Step()
        {
            OwnThread();
            Action a;
            // What was posted runs in the new frame: a coroutine that it starts resumes in the next one.
            Time.Advance(FrameTime);
            while (s_Posted.TryDequeue(out a)) Guard(a);
            Input.NextFrame();
            SendMouseEvents();
            RunStarts();
            foreach (var mb in s_Behaviours.ToArray()) if (mb.m_Started && mb.isActiveAndEnabled) Send(mb, "Update");
            RunStarts();
            ResumeCoroutines();
            foreach (var mb in s_Behaviours.ToArray()) if (mb.m_Started && mb.isActiveAndEnabled) Send(mb, "LateUpdate");
            // OnGUI is sent once per frame with no event here; Unity calls it several times a
            // frame, once for the layout pass, once for the repaint pass and once for each input
            // event.
            foreach (var mb in s_Behaviours.ToArray()) if (mb.m_Started && mb.isActiveAndEnabled) Send(mb, "OnGUI");
            foreach (var o in s_PendingDestroy.ToArray()) { s_PendingDestroy.Remove(o); DestroyNow(o); }
            SceneManager.EndOfFrame();
            if (Application.QuitRequested && !s_QuitSent)
            {
                // Unity's quit: OnApplicationQuit to every script, then the scene is torn down (OnDisable, OnDestroy)
                s_QuitSent = true;
                foreach (var mb in s_Behaviours.ToArray()) if (!mb.m_Destroyed) Send(mb, "OnApplicationQuit");
                foreach (var t in Roots()) DestroyNow(t.gameObject);
            }
            lock (s_GameObjects) s_GameObjects.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        /// <summary>The application gains or loses focus (the player switches away): OnApplicationFocus to every active script.</summary>
        public static void SetFocus(bool focus)
        {
            foreach (var mb in s_Behaviours.ToArray()) if (mb.isActiveAndEnabled) CallByName(mb, "OnApplicationFocus", focus);
        }

        static bool s_QuitSent;
        static GameObject s_MouseDownOn;

        // OnMouseDown on the collider under Input.mousePosition seen from Camera.main, then OnMouseDrag to it while the button is held
        static void SendMouseEvents()
        {
            // Only OnMouseDown and OnMouseDrag are sent here. Unity also sends OnMouseUp and
            // OnMouseUpAsButton on release, and OnMouseEnter, OnMouseOver and OnMouseExit while
            // the pointer hovers. Here a release only forgets the pressed object.
            if (!Input.GetMouseButtonDown(0) && s_MouseDownOn == null) return;
            if (Input.GetMouseButtonDown(0))
            {
                var cam = Camera.main;
                RaycastHit h;
                s_MouseDownOn = cam != null && Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out h, cam.farClipPlane) ? h.collider.gameObject : null;
                if (s_MouseDownOn != null) s_MouseDownOn.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            }
            else if (!Input.GetMouseButton(0)) s_MouseDownOn = null;
            else s_MouseDownOn.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                bool any = false;
                foreach (var mb in s_Behaviours.ToArray())
                    if (!mb.m_Started && mb.m_Awoken && mb.isActiveAndEnabled) { mb.m_Started = true; any = true; Send(mb, "Start"); }
                if (!any) break;
            }
        }

        /// <summary>Destroys every object and clears the clock, the feed and all queues (for tests).</summary>
        public static void Reset()
        {
            foreach (var go in s_GameObjects.ToArray()) if (go.m_Transform.m_Parent == null) DestroyNow(go);
            s_GameObjects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_PendingDestroy.Clear(); Errors.Clear();
            Action a; while (s_Posted.TryDequeue(out a)) { }
            Time.Reset(); Input.Reset(); SceneManager.Reset();
            Application.QuitRequested = false; s_QuitSent = false; s_MouseDownOn = null;
        }

        public static List<GameObject> FindAll(string name, bool includeInactive)
        {
            return s_GameObjects.FindAll(g => !g.m_Destroyed && g.name == name && (includeInactive || g.activeInHierarchy));
        }
        internal static List<Transform> Roots() { return Objects().Where(g => !g.m_Destroyed && g.m_Transform.m_Parent == null).Select(g => g.m_Transform).ToList(); }
        // A computer seat's move, made on a pool thread, can make its AI object there: the list is
        // changed under a lock and walked as a copy.
        internal static void Register(GameObject go) { lock (s_GameObjects) s_GameObjects.Add(go); }
        static GameObject[] Objects() { lock (s_GameObjects) return s_GameObjects.ToArray(); }

        internal static List<Object> FindObjects(Type type, bool includeInactive, bool first)
        {
            var r = new List<Object>();
            if (type == typeof(GameObject) || typeof(GameObject).IsAssignableFrom(type))
            {
                foreach (var g in Objects()) if (!g.m_Destroyed && (includeInactive || g.activeInHierarchy)) { r.Add(g); if (first) break; }
                return r;
            }
            foreach (var g in Objects())
            {
                if (g.m_Destroyed || !(includeInactive || g.activeInHierarchy)) continue;
                foreach (var c in g.m_Components)
                    if (type.IsInstanceOfType(c)) { r.Add(c); if (first) return r; }
            }
            return r;
        }

        // ---- messages ----
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = (type, name, args);
            MethodInfo m;
            if (s_Methods.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args && !x.IsGenericMethodDefinition);
                if (m != null) break;
            }
            s_Methods[key] = m;
            return m;
        }

        internal static void Send(MonoBehaviour mb, string message)
        {
            var m = FindMethod(mb.GetType(), message, 0);
            if (m == null || mb.m_Destroyed) return;
            try
            {
                var r = m.Invoke(mb, null);
                // Any message that returns IEnumerator is started as a coroutine here. Unity
                // allows this for Start and for some event messages, but reports an error for
                // Awake, Update, LateUpdate and OnGUI written as coroutines.
                if (r is IEnumerator e) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); }
        }

        internal static bool CallByName(object target, string method, object arg)
        {
            var m = FindMethod(target.GetType(), method, arg == null ? 0 : 1) ?? (arg == null ? null : FindMethod(target.GetType(), method, 0));
            if (m == null) return false;
            try
            {
                var r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); }
            return true;
        }

        static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }
        internal static void Report(Exception e) { Errors.Add(e); Debug.LogException(e); }

        // ---- lifecycle ----
        internal static Component AddComponent(GameObject go, Type type, bool placeholders)
        {
            if (go == null || go.m_Destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) { Debug.LogError("AddComponent: cannot add " + type.Name); return null; }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && !rc.m_Type0.IsAbstract && go.GetComponent(rc.m_Type0) == null) AddComponent(go, rc.m_Type0, placeholders);
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            // Unity leaves an unassigned serialized object reference null. With placeholders on,
            // each null public or [SerializeField] field of an engine type gets a new child
            // GameObject, a component on such a child, or a new asset named after the field.
            // UnityEvent and AnimationCurve fields get a new instance.
            if (placeholders) FillPlaceholders(c);
            Attach(c);
            return c;
        }

        static void Attach(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            AddBehaviour(mb);
            if (c.m_GameObject.activeInHierarchy) Wake(mb);
        }

        // script execution order: the project's [ScriptOrder(n)] attribute (read here, as the editor would), else 0
        static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();
        static int ExecutionOrder(Type t)
        {
            int o;
            if (s_Order.TryGetValue(t, out o)) return o;
            foreach (var a in t.GetCustomAttributes(true))
                if (a.GetType().Name == "ScriptOrder") { var f = a.GetType().GetField("order"); if (f != null) o = (int)f.GetValue(a); }
            return s_Order[t] = o;
        }
        static void AddBehaviour(MonoBehaviour mb)
        {
            int o = ExecutionOrder(mb.GetType()), i = s_Behaviours.Count;
            while (i > 0 && ExecutionOrder(s_Behaviours[i - 1].GetType()) > o) i--;
            s_Behaviours.Insert(i, mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            OwnThread();
            if (!mb.m_Awoken) { mb.m_Awoken = true; Send(mb, "Awake"); }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) { mb.m_OnEnableCalled = true; Send(mb, "OnEnable"); }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            Send(mb, "OnDisable");
        }

        internal static void ActivateTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray()) if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) Wake(mb);
            foreach (var ch in go.m_Transform.m_Children.ToArray()) if (ch.m_GameObject.m_ActiveSelf && go.activeInHierarchy) ActivateTree(ch.m_GameObject);
        }

        internal static void DeactivateTree(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb, x => true); }
            foreach (var ch in go.m_Transform.m_Children.ToArray()) if (ch.m_GameObject.m_ActiveSelf) DeactivateTree(ch.m_GameObject);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            var mb = b as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || mb.m_GameObject == null || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Wake(mb); else Disable(mb);
        }

        /// <summary>Destroy: at the end of the frame, as in Unity (an asset at once).</summary>
        internal static void ScheduleDestroy(Object obj)
        {
            if (!(obj is GameObject) && !(obj is Component)) { obj.m_Destroyed = true; return; }
            s_PendingDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed) return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) DeactivateTree(go);
                DestroyTree(go);
                if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
                return;
            }
            var c = obj as Component;
            if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); return; }
            if (c != null)
            {
                if (c is MonoBehaviour mb) { Disable(mb); StopCoroutines(mb, x => true); if (mb.m_Awoken) Send(mb, "OnDestroy"); }
                c.m_GameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
                return;
            }
            obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.m_Transform.m_Children.ToArray()) DestroyTree(ch.m_GameObject);
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) { StopCoroutines(mb, x => true); if (mb.m_Awoken) Send(mb, "OnDestroy"); }
            foreach (var c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
        }

        // ---- placeholders (missing art and scene wiring) ----
        static void FillPlaceholders(Component c)
        {
            // only the fields of the project's own scripts: an engine component's own null reference (a Toggle without group...) means none
            for (var t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    if (f.GetValue(c) != null) continue;
                    var ft = f.FieldType;
                    if (ft.IsAbstract || !IsEngineType(ft)) continue;
                    var label = c.GetType().Name + "." + f.Name;
                    if (typeof(UnityEventBase).IsAssignableFrom(ft) || ft == typeof(AnimationCurve)) { f.SetValue(c, Activator.CreateInstance(ft, true)); continue; }
                    if (!typeof(Object).IsAssignableFrom(ft)) continue;
                    Object value;
                    if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
                    {
                        var child = new GameObject(label);
                        child.m_Transform.SetParent(c.transform, false);
                        value = ft == typeof(GameObject) ? (Object)child : AddComponent(child, ft, false);
                    }
                    else { value = (Object)Activator.CreateInstance(ft, true); value.name = label; }
                    f.SetValue(c, value);
                }
        }
        static bool IsEngineType(Type t) { var ns = t.Namespace ?? ""; return ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "TMPro"; }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
            if (srcGo == null) throw new ArgumentException("Only GameObjects and components are instantiated here, not " + original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(srcGo, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)kv.Value, map);
            root.name = srcGo.name + "(Clone)";
            if (parent != null) root.m_Transform.SetParent(parent, false);
            root.SetActive(srcGo.m_ActiveSelf);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name);
            go.m_ActiveSelf = false;
            go.tag = src.tag;
            map[src] = go;
            go.m_Transform.CopyFrom(src.m_Transform);
            map[src.m_Transform] = go.m_Transform;
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_GameObject = go;
                go.m_Components.Add(nc);
                map[c] = nc;
            }
            foreach (var ch in src.m_Transform.m_Children)
            {
                var cg = CloneTree(ch.m_GameObject, map);
                cg.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cg.m_Transform);
                cg.m_ActiveSelf = ch.m_GameObject.m_ActiveSelf;
            }
            foreach (var c in go.m_Components) if (c is MonoBehaviour mb) AddBehaviour(mb);
            return go;
        }

        // Unity's serialisation copy: public/[SerializeField] fields of serialisable types; this stand-in's own engine components copy all their state
        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            if (src is Behaviour sb) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            bool engine = src is Component && !(src is MonoBehaviour);
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || !(engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || !Serializable(f.FieldType)) continue;
                    object nv;
                    if (TryCopyValue(f.GetValue(src), map, depth, out nv)) f.SetValue(dst, nv);
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t) || t == typeof(AnimationCurve)
                || (t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly == typeof(EngineLoop).Assembly && !t.IsAbstract && !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool TryCopyValue(object v, Dictionary<object, object> map, int depth, out object result)
        {
            result = v;
            // A null field of a serializable plain class stays null in the copy; Unity's
            // serializer gives the clone a new default instance there.
            if (v == null || v is string || v.GetType().IsValueType) return true;
            if (v is Object uo) { object m; if (map.TryGetValue(uo, out m)) result = m; return true; }
            if (depth > 7) return false;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { object e; if (TryCopyValue(arr.GetValue(i), map, depth + 1, out e)) na.SetValue(e, i); }
                result = na; return true;
            }
            var vt = v.GetType();
            if (v is IList list)
            {
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (var x in list) { object e; nl.Add(TryCopyValue(x, map, depth + 1, out e) ? e : null); }
                result = nl; return true;
            }
            var o = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(vt, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
            if (!(v is UnityEventBase)) CopyFields(v, o, map, depth + 1);
            result = o; return true;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.m_Destroyed || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner };
            co.m_Stack.Push(routine);
            s_Coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in s_Coroutines) if (c.m_Owner == (object)owner && !c.m_Done && which(c)) c.m_Done = true;
        }

        static void ResumeCoroutines()
        {
            foreach (var co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.m_GameObject.activeInHierarchy) { co.m_Done = true; continue; }
                bool go;
                switch (co.m_Wait)
                {
                    case Coroutine.Wait.Frame: go = Time.frameCount > co.m_Frame; break;
                    case Coroutine.Wait.Seconds: go = Time.frameCount > co.m_Frame && Time.time + 1e-5f >= co.m_Until; break;
                    default: go = false; break;
                }
                if (go) Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { co.m_Done = true; Report(e); return; }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                    continue;
                }
                var y = top.Current;
                co.m_Frame = Time.frameCount;
                if (y is WaitForSeconds w) { co.m_Wait = Coroutine.Wait.Seconds; co.m_Until = Time.time + w.m_Seconds; return; }
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                // Any other yielded value waits exactly one frame here, including a Coroutine
                // returned by StartCoroutine and an AsyncOperation. Unity waits until that
                // coroutine has finished or that operation is done.
                co.m_Wait = Coroutine.Wait.Frame;
                return;
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds }
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Wait m_Wait;
        internal int m_Frame;
        internal float m_Until;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public class AsyncOperation : YieldInstruction { }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
        }
        internal static void Reset() { time = deltaTime = unscaledTime = 0; frameCount = 0; timeScale = 1; }
    }
}
