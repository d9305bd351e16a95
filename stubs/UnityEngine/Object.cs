// Stand-in for the Unity engine: UnityEngine.Object, with Unity's "destroyed equals null" rule,
// Destroy at the end of the frame, DontDestroyOnLoad and Instantiate as a clone of a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private static int sNextId;
        private readonly int mId = ++sNextId;
        private string mName = "";
        internal bool mDestroyed;

        public virtual string name { get { return mName; } set { mName = value; } }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return mId; }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.DestroyLater(obj, t);
        }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the whole hierarchy of the target's root as persistent even when the target is
            // a child, unlike Unity, which accepts only a root object or a component on one and
            // warns otherwise.
            if (go != null) go.transform.root.gameObject.mPersistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false); }
        public static Object Instantiate(Object original) { return Clone(original, null, false); }

        private static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.CloneHierarchy(go, parent);
            if (original is Component c)
            {
                GameObject clone = Cloner.CloneHierarchy(c.gameObject, parent);
                int index = c.gameObject.mComponents.IndexOf(c);
                return clone.mComponents[index];
            }
            // Any other object becomes a shallow memberwise copy whose reference fields point at
            // the same objects, unlike Unity, which duplicates such objects through serialization.
            Object copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            return Engine.OfType(type, false);
        }
    }

    /// <summary>Clones a hierarchy as Instantiate does: serialized fields are copied and references inside the hierarchy point at the copies.</summary>
    internal static class Cloner
    {
        public static GameObject CloneHierarchy(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject clone = CopyObjects(original, map, parent == null ? null : parent);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && pair.Value is Component to) CopyFields(from, to, map);
            }
            if (!clone.mPrefab) Engine.Activate(clone);
            return clone;
        }

        private static GameObject CopyObjects(GameObject original, Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject(original.name, false);
            go.mActiveSelf = original.mActiveSelf;
            go.mBlank = original.mBlank;
            go.tag = original.tag;
            go.layer = original.layer;
            go.mPrefab = parent != null ? parent.gameObject.mPrefab : false;
            if (!go.mPrefab) Engine.Register(go);
            map[original] = go;
            map[original.transform] = go.transform;
            go.transform.CopyPlacement(original.transform);
            if (parent != null) go.transform.SetParentRaw(parent);
            foreach (Component c in original.mComponents)
            {
                if (c is Transform) continue;
                Component copy = go.AddComponentRaw(c.GetType());
                map[c] = copy;
            }
            foreach (Transform child in original.transform.mChildren.ToList())
            {
                CopyObjects(child.gameObject, map, go.transform);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool engineType = Engine.IsEngineType(from.GetType());
            foreach (FieldInfo f in Engine.InstanceFields(from.GetType()))
            {
                if (f.DeclaringType == typeof(Object) || f.DeclaringType == typeof(Component) || f.DeclaringType == typeof(Behaviour) || f.DeclaringType == typeof(MonoBehaviour)) continue;
                if (!engineType && !Engine.IsSerialized(f)) continue;
                if (f.IsInitOnly) continue;
                f.SetValue(to, CopyValue(f.GetValue(from), map));
            }
            if (from is Transform) return;
            if (from is Behaviour b) ((Behaviour)to).mEnabled = b.mEnabled;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Events.UnityEventBase ev) return ev.CopyPersistent();
            Type t = value.GetType();
            if (t.IsArray)
            {
                var arr = (Array)value;
                var copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                return list;
            }
            // Any other value, such as an instance of a serializable class, is shared between
            // original and clone, unlike Unity, which serializes nested serializable classes into
            // new instances for the clone.
            return value;
        }
    }
}
