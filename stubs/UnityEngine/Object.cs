// Stand-in for Unity's UnityEngine.Object: fake null, Instantiate, Destroy, Find* (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object base: a destroyed or missing object compares equal to null, Destroy
    /// only queues the object for Engine, and Instantiate clones the whole GameObject hierarchy,
    /// then copies each component's serialized fields with references into the source hierarchy
    /// redirected to their copies.
    /// </summary>
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        string m_name = "";
        internal bool destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : m_name;
            set { if (this is Component c) c.gameObject.name = value; else m_name = value; }
        }

        public int GetInstanceID() => m_id;
        public override int GetHashCode() => m_id;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static void Destroy(Object obj)
        {
            if (Alive(obj) && !Engine.toDestroy.Contains(obj)) Engine.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            go.transform.root.gameObject.keepOnLoad = true;
        }

        public static Object FindObjectOfType(Type type) => Engine.FindAll(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll(typeof(T)).Cast<T>().ToArray();

        public static Object Instantiate(Object original) => Clone(original, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, t => { t.position = position; t.localRotation = rotation; });

        static Object Clone(Object original, Action<Transform> place)
        {
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, null, map);
            root.name = src.name + "(Clone)";
            place?.Invoke(root.transform);
            foreach (var pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map, 0);
            Engine.Refresh(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            go.activeSelf = src.activeSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            Transform t = go.transform, st = src.transform;
            t.Attach(parent);
            t.localPosition = st.localPosition; t.localScale = st.localScale; t.localRotation = st.localRotation;
            foreach (var c in src.components)
                if (!(c is Transform)) map[c] = go.Add(c.GetType());
            foreach (var child in st.children.ToArray())
                CloneTree(child.gameObject, t, map);
            return go;
        }

        // Unity's serialization: public and [SerializeField] fields of serializable types, deep-copied,
        // with references into the cloned hierarchy remapped.
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = type; t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) continue;
                    if (Serializable(f.FieldType)) f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
                }
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            // Any struct passes here and is later copied whole, private fields included; Unity
            // copies only its built-in structs and [Serializable] ones, field by field.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t));
        }

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || t.IsValueType || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth), i);
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (var e in list) copy.Add(CopyValue(e, et, map, depth));
                return copy;
            }
            if (depth >= 7) return null;
            Type type = v.GetType();
            // The copy takes the value's runtime type; Unity's serializer, without
            // SerializeReference, rebuilds the field's declared type.
            object obj = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, obj, type, map, depth + 1);
            return obj;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped here; Unity keeps it in the attribute's tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
