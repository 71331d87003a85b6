// Stand-in for Unity's Component, Transform, Behaviour, MonoBehaviour and coroutines (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public Renderer renderer => GetComponent<Renderer>();

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            foreach (var t in transform.Tree())
                if (t.gameObject.activeInHierarchy)
                    foreach (var c in t.gameObject.components)
                        if (c is T found) return found;
            return default;
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) => Engine.Broadcast(gameObject, methodName, null, false, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) => Engine.Broadcast(gameObject, methodName, parameter, true, options);
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform m_parent;

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        /// <summary>
        /// Scale and position here ignore rotation, where Unity's world position and lossyScale
        /// follow every parent's rotation. lossyScale is also internal here, while Unity makes it
        /// public.
        /// </summary>
        internal Vector3 lossyScale => m_parent == null ? localScale : Mul(m_parent.lossyScale, localScale, false);

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.position + Mul(m_parent.lossyScale, localPosition, false);
            set => localPosition = m_parent == null ? value : Mul(value - m_parent.position, m_parent.lossyScale, true);
        }

        public Transform parent { get => m_parent; set => SetParent(value); }
        public Transform root => m_parent == null ? this : m_parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        /// <summary>
        /// Matches only a direct child's exact name, while Unity's FindChild also takes a
        /// slash-separated path through deeper children.
        /// </summary>
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.name == name);

        /// <summary>
        /// Only world position and scale are kept, and localRotation stays as it was, where Unity
        /// also keeps the world rotation.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Vector3 pos = position, scale = lossyScale;
            Attach(parent);
            if (worldPositionStays)
            {
                position = pos;
                localScale = parent == null ? scale : Mul(scale, parent.lossyScale, true);
            }
            Engine.Refresh(gameObject);
        }

        internal void Attach(Transform parent)
        {
            m_parent?.children.Remove(this);
            m_parent = parent;
            parent?.children.Add(this);
        }

        internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.ToArray().SelectMany(c => c.Tree()));

        static float Op(float a, float b, bool div) => !div ? a * b : b == 0 ? 0 : a / b;
        static Vector3 Mul(Vector3 a, Vector3 b, bool div) => new Vector3(Op(a.x, b.x, div), Op(a.y, b.y, div), Op(a.z, b.z, div));
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Engine.Refresh(mb);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this && c.routine == routine).ToArray()) c.Stop();
        }

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.now + time));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.mb, this) && i.name == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool isDone;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        object m_wait;
        double m_resumeAt;
        int m_frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal bool Ready => m_wait switch
        {
            Coroutine c => c.done,
            WWW w => w.isDone,
            AsyncOperation a => a.isDone && Time.frameCount > m_frame,
            WaitForSeconds => Time.now >= m_resumeAt - 1e-6 && Time.frameCount > m_frame,
            _ => Time.frameCount > m_frame
        };

        internal void Stop() => Engine.coroutines.Remove(this);

        internal void Step()
        {
            bool more;
            try { more = routine.MoveNext(); }
            catch (Exception e) { Engine.Report(e); more = false; }
            if (more)
            {
                m_wait = routine.Current;
                m_frame = Time.frameCount;
                if (m_wait is WaitForSeconds s) m_resumeAt = Time.now + s.seconds;
                return;
            }
            done = true;
            Stop();
            foreach (var waiter in Engine.coroutines.Where(c => c.m_wait == this).ToArray()) waiter.Step();
        }
    }
}
