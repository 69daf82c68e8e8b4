// Stand-in for the Unity engine: Object - names, destroyed-is-null comparison, Destroy, Instantiate, FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
    public class Object {
        [NonSerialized] internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        /// <summary>
        /// Equals compares references only, so a destroyed object is not Equals(null) here, unlike
        /// Unity, whose Equals applies the same destroyed-is-null rule as the == operator above.
        /// </summary>
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static void Destroy(Object obj) { Host.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Host.Destroy(obj, t); }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) {
            foreach (GameObject go in Host.sceneObjects)
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public static Object Instantiate(Object original) => Clone(original, null, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, position, rotation);

        // Deep-copies the hierarchy of a GameObject (or a Component's object), remapping inner references.
        static Object Clone(Object original, Vector3? pos, Quaternion rot) {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { // an asset: shallow copy
                Object a = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, a, new Dictionary<Object, Object>());
                a.name = original.name + "(Clone)";
                return a;
            }
            var map = new Dictionary<Object, Object>();
            var order = new List<GameObject>();
            GameObject root = CopyTree(src, null, map, order);
            foreach (var kv in map) if (kv.Key is Component c) CopyFields(c, kv.Value, map);
            root.name = src.name + "(Clone)";
            Transform t = root.transform, st = src.transform;
            t.localPosition = pos ?? st.position;
            t.localRotation = pos.HasValue ? rot : st.rotation;
            t.localScale = st.localScale;
            foreach (GameObject go in order) go.Wake();
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<GameObject> order) {
            var go = new GameObject(src, parent);
            map[src] = go;
            order.Add(go);
            foreach (Component c in src.components) {
                Component n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) { n.go = go; go.components.Add(n); }
                map[c] = n;
            }
            foreach (Transform ch in src.transform.children) CopyTree(ch.gameObject, go.transform, map, order);
            return go;
        }

        static bool Builtin(Type t) => t.Assembly == typeof(Object).Assembly;

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0) {
            for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                    if (!Serializable(f.FieldType) || !Builtin(t) && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    f.SetValue(to, Convert(f.GetValue(from), f.FieldType, map, depth));
                }
        }

        static bool Serializable(Type t) {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType && Builtin(t)) return true;
            return DeepCopied(t);
        }

        static bool DeepCopied(Type t) => !t.IsPrimitive && !t.IsEnum && !t.IsAbstract && !t.IsGenericType && !t.IsArray
            && t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        static object Convert(object v, Type type, Dictionary<Object, Object> map, int depth) {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Array arr) {
                Array n = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) n.SetValue(Convert(arr.GetValue(i), null, map, depth), i);
                return n;
            }
            Type vt = v.GetType();
            if (vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
                IList n = (IList)Activator.CreateInstance(vt);
                foreach (object e in (IList)v) n.Add(Convert(e, null, map, depth));
                return n;
            }
            if (DeepCopied(vt) && depth < 10) {
                object n = vt.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(vt, true) : RuntimeHelpers.GetUninitializedObject(vt);
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
