// Stand-in for Unity's player loop: the host surface (scenes, assets, frames, pointer, keys) the example and tests drive (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        /// <summary>
        /// Every frame advances time by this fixed amount, while Unity measures the real time
        /// between frames.
        /// </summary>
        public static float FrameTime = 1f / 30;
        public static string PlayerPrefsPath = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json";
        // Social.localUser signs in only when a user is set here; a run sets it with GOOGLE_PLAY_USER.
        public static string SocialUser = Environment.GetEnvironmentVariable("GOOGLE_PLAY_USER");
        public static string OpenedUrl;
        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Exceptions = new List<Exception>();

        public static void Reset()
        {
            foreach (var go in Engine.objects.ToArray()) Engine.DestroyNow(go, false);
            Engine.toDestroy.Clear(); Engine.coroutines.Clear(); Engine.invokes.Clear(); Engine.pointer.Clear();
            Engine.pendingLevel = null; Engine.pendingOp = null; Engine.fixedTime = 0;
            Time.now = Time.realNow = Time.frameDelta = Time.unscaledDeltaTime = 0;
            Time.frameCount = 0; Time.timeScale = 1;
            Random.seed = 0;
            Input.nextKeys.Clear(); Input.nextDown = Input.nextUp = false; Input.NextFrame();
            PlayerPrefs.Clear();
            Application.loadedLevelName = "";
            SocialUser = OpenedUrl = null;
            Social.user.authenticated = false;
            Log.Clear(); Exceptions.Clear();
        }

        public static void RegisterScene(string name, Action build) => Engine.scenes[name] = build;
        public static void LoadScene(string name) => Engine.LoadLevel(name);

        // Build a prefab under an inactive root (SetActive(false) first) so that no Awake runs; registering makes
        // the root active again as an asset that never ticks.
        public static void RegisterAsset(string resourcesPath, Object asset)
        {
            Engine.assets[resourcesPath] = asset;
            if (asset is GameObject go) Engine.MakeAsset(go);
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Engine.Frame();
        }

        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Engine.Frame();
            }
            return cond();
        }

        /// <summary>True while an active behaviour waits for its Start, which the next frame runs before any input.</summary>
        public static bool Starting => Engine.behaviours.Any(Engine.WaitsForStart);

        public static void Press(GameObject go) { Input.nextDown = true; Engine.pointer.Add((go, "OnMouseDown")); }
        public static void Enter(GameObject go) { Engine.pointer.Add((go, "OnMouseEnter")); Engine.pointer.Add((go, "OnMouseOver")); }
        public static void Release(GameObject go) { Input.nextUp = true; Engine.pointer.Add((go, "OnMouseUp")); Engine.pointer.Add((go, "OnMouseOver")); }
        public static void PressKey(KeyCode k) => Input.nextKeys.Add(k);

        public static void Focus(bool focus)
        {
            foreach (var mb in Engine.behaviours.ToArray())
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Engine.Call(mb, "OnApplicationFocus", focus, true);
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour mb, string name, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(GameObject go, string message)> pointer = new List<(GameObject, string)>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, Type, bool), MethodInfo> s_methods = new Dictionary<(Type, string, Type, bool), MethodInfo>();
        internal static int deferring;
        internal static string pendingLevel;
        internal static AsyncOperation pendingOp;
        internal static double fixedTime;

        internal static IEnumerable<Object> FindAll(Type type) =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();

        internal static void Report(Exception e)
        {
            Host.Exceptions.Add(e);
            Debug.LogException(e);
        }

        static MethodInfo Method(Type type, string name, Type argType, bool hasArg)
        {
            var key = (type, name, argType, hasArg);
            if (s_methods.TryGetValue(key, out var found)) return found;
            MethodInfo zero = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) zero ??= m;
                    else if (hasArg && ps.Length == 1 && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType))) one ??= m;
                }
            return s_methods[key] = one ?? zero;
        }

        internal static bool Call(MonoBehaviour target, string name, object arg = null, bool hasArg = false)
        {
            var m = Method(target.GetType(), name, arg?.GetType(), hasArg);
            if (m == null) return false;
            try
            {
                if (m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null) is IEnumerator routine) target.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            return true;
        }

        internal static void Broadcast(GameObject go, string name, object arg, bool hasArg, SendMessageOptions options)
        {
            bool received = false;
            foreach (var t in go.transform.Tree())
                if (t.gameObject.activeInHierarchy)
                    foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        received |= Call(mb, name, arg, hasArg);
            if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + name + " has no receiver!");
        }

        internal static void Refresh(GameObject go, bool children = true)
        {
            foreach (var t in children ? go.transform.Tree() : new[] { go.transform })
                foreach (var c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour mb) Refresh(mb);
        }

        // Brings a behaviour's messages in line with its state: Awake once when first active, then
        // OnEnable/OnDisable as it becomes active and enabled or not; deactivation stops its coroutines.
        internal static void Refresh(MonoBehaviour mb)
        {
            GameObject go = mb.gameObject;
            if (mb.destroyed || go.isAsset) return;
            if (go.activeInHierarchy && !mb.awoken)
            {
                if (deferring > 0) return;
                mb.awoken = true;
                Call(mb, "Awake");
            }
            bool on = mb.awoken && !mb.destroyed && mb.enabled && go.activeInHierarchy;
            if (on && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!on && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
            if (!go.activeInHierarchy) coroutines.RemoveAll(c => ReferenceEquals(c.owner, mb));
        }

        internal static void MakeAsset(GameObject root)
        {
            foreach (var t in root.transform.Tree())
            {
                objects.Remove(t.gameObject);
                foreach (var mb in t.gameObject.components.OfType<MonoBehaviour>()) behaviours.Remove(mb);
                t.gameObject.isAsset = true;
            }
            root.activeSelf = true;
        }

        internal static void DestroyNow(Object o, bool messages)
        {
            if (o.destroyed) return;
            var gos = o is GameObject g ? g.transform.Tree().Select(t => t.gameObject).ToList() : new List<GameObject>();
            var comps = o is Component c ? new List<Component> { c } : gos.SelectMany(x => x.components).ToList();
            if (messages)
            {
                foreach (var mb in comps.OfType<MonoBehaviour>())
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                foreach (var mb in comps.OfType<MonoBehaviour>())
                    if (mb.awoken) Call(mb, "OnDestroy");
            }
            foreach (var x in gos) objects.Remove(x);
            foreach (var mb in comps.OfType<MonoBehaviour>())
            {
                behaviours.Remove(mb);
                coroutines.RemoveAll(k => ReferenceEquals(k.owner, mb));
                invokes.RemoveAll(i => ReferenceEquals(i.mb, mb));
            }
            if (o is Component one) one.gameObject.components.Remove(one);
            else ((GameObject)o).transform.parent?.children.Remove(((GameObject)o).transform);
            foreach (var x in comps) x.destroyed = true;
            foreach (var x in gos) x.destroyed = true;
        }

        internal static void LoadLevel(string name)
        {
            // An unregistered scene throws here, where Unity's LoadLevel logs an error instead.
            if (!scenes.TryGetValue(name, out var build)) throw new InvalidOperationException("Scene '" + name + "' is not registered (Host.RegisterScene)");
            EndOfFrameDestroys();
            foreach (var go in objects.Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(go, true);
            Application.loadedLevelName = name;
            deferring++;
            try { build(); }
            finally { deferring--; }
            foreach (var go in objects.ToArray()) Refresh(go, false);
            if (pendingOp != null) pendingOp.isDone = true;
            pendingOp = null;
        }

        static void EndOfFrameDestroys()
        {
            while (toDestroy.Count > 0)
            {
                var list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (var o in list) DestroyNow(o, true);
            }
        }

        static bool Ticks(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && Ticks(mb)) Call(mb, message);
        }

        internal static bool WaitsForStart(MonoBehaviour mb) => !mb.started && mb.awoken && Ticks(mb);

        static void Starts()
        {
            foreach (var mb in behaviours.ToArray())
                if (WaitsForStart(mb)) { mb.started = true; Call(mb, "Start"); }
        }

        static bool HasCollider(GameObject go) => go.components.Any(c => c is Collider2D c2 ? c2.enabled : c is Collider c3 && c3.enabled);

        internal static void Frame()
        {
            float dt = Host.FrameTime;
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.realNow += dt;
            Time.frameDelta = dt * Time.timeScale;
            Time.now += Time.frameDelta;
            Input.NextFrame();
            Starts();
            fixedTime += Time.frameDelta;
            // Runs as many FixedUpdate steps as the scaled frame time covers, with no upper bound
            // like Unity's maximum allowed timestep.
            while (fixedTime >= Time.FixedStep - 1e-5)
            {
                fixedTime -= Time.FixedStep;
                Starts();
                Time.inFixed = true;
                try { Each("FixedUpdate"); }
                finally { Time.inFixed = false; }
            }
            // Pointer messages go straight to the object a test named, with no raycast from a
            // screen position as in Unity. Only an active object with an enabled 2D or 3D collider
            // takes them.
            var events = pointer.ToArray();
            pointer.Clear();
            foreach (var (go, message) in events)
                if (go && go.activeInHierarchy && HasCollider(go))
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray()) Call(mb, message);
            Starts();
            Each("Update");
            foreach (var c in coroutines.ToArray())
                if (coroutines.Contains(c) && c.Ready) c.Step();
            foreach (var inv in invokes.ToArray())
                if (Time.now >= inv.at - 1e-6 && invokes.Remove(inv)) Call(inv.mb, inv.name);
            // OnGUI is sent once a frame and LateUpdate never, while Unity sends LateUpdate after
            // Update and OnGUI at least once per GUI event, usually several times a frame.
            Each("OnGUI");
            // Queued destroys run only here, after OnGUI, while Unity finishes them before
            // rendering. So an object destroyed in Update still gets this frame's OnGUI.
            EndOfFrameDestroys();
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                LoadLevel(level);
            }
        }
    }
}
