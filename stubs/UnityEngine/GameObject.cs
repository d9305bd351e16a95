// Stand-in for the Unity engine: GameObject, with its components, active state and the blank-object rules
// (GetComponent on a blank object adds what a written scene would have held).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal bool mBlank;
        internal bool mPrefab;
        internal bool mPersistent;
        internal bool mListed;
        private readonly RectTransform mTransform;

        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity gives a new GameObject a plain
            // Transform.
            mTransform = new RectTransform();
            mTransform.Attach(this);
            mComponents.Add(mTransform);
            if (register) Engine.Register(this);
        }

        public Transform transform { get { return mTransform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                if (mDestroyed) return false;
                for (Transform t = mTransform; t != null; t = t.parent)
                {
                    if (!t.gameObject.mActiveSelf) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool was = activeInHierarchy;
            mActiveSelf = value;
            bool now = activeInHierarchy;
            if (was != now && !mPrefab) Engine.ActiveChanged(this, now);
        }

        public bool CompareTag(string t) { return tag == t; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return mTransform;
            Component c = AddComponentRaw(type);
            if (mBlank) Blank.Fill(c);
            if (!mPrefab) Engine.ComponentAdded(c);
            return c;
        }

        internal Component AddComponentRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            mComponents.Add(c);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            Component found = mComponents.FirstOrDefault(c => !c.mDestroyed && type.IsInstanceOfType(c));
            if (found != null || !mBlank || type.IsAbstract || type.IsInterface || !typeof(Component).IsAssignableFrom(type)) return found;
            // On a blank object, a missing engine part is always added, and one of the game's own
            // parts only while the object holds none of them; Unity's GetComponent never adds a
            // part and gives null.
            if (Engine.IsEngineType(type) || !mComponents.Any(c => !Engine.IsEngineType(c.GetType())))
            {
                return AddComponent(type);
            }
            return null;
        }

        public T[] GetComponents<T>() { return mComponents.Where(c => !c.mDestroyed).OfType<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return mComponents.Where(c => !c.mDestroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T found = GetComponentsInChildren(typeof(T), includeInactive).OfType<T>().FirstOrDefault();
            // None in the hierarchy: a blank object gets it itself, as GetComponent gives it.
            return found != null ? found : GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).OfType<T>().ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            Collect(type, includeInactive, result);
            return result.ToArray();
        }
        private void Collect(Type type, bool includeInactive, List<Component> result)
        {
            if (!includeInactive && !mActiveSelf) return;
            result.AddRange(mComponents.Where(c => !c.mDestroyed && type.IsInstanceOfType(c)));
            foreach (Transform child in mTransform.mChildren.ToList()) child.gameObject.Collect(type, includeInactive, result);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.parent)
            {
                T found = t.gameObject.mComponents.Where(c => !c.mDestroyed).OfType<T>().FirstOrDefault();
                if (found != null) return found;
            }
            return default(T);
        }
        /// <summary>
        /// includeInactive is unused, so inactive objects on the way up are always searched; Unity
        /// skips them unless it is true.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = mTransform; t != null; t = t.parent) result.AddRange(t.gameObject.GetComponents<T>());
            return result.ToArray();
        }

        /// <summary>
        /// options is unused, and a message that no component takes passes without a word; with
        /// RequireReceiver, Unity logs an error for it.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            foreach (Component c in mComponents.ToList()) Engine.CallByName(c, methodName, value);
        }
    }

    public enum SendMessageOptions { RequireReceiver }
}
