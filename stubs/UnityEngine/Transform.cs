// Stand-in for the Unity engine: Transform and RectTransform (the tree of objects, paths, sibling order, placement).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> mChildren = new List<Transform>();
        private Transform mParent;

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get { return mParent; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.mParent != null) t = t.mParent; return t; } }
        public int childCount { get { return mChildren.Count; } }

        public Vector3 position
        {
            // Composes parent scales and offsets only; Unity also applies each parent's rotation.
            get { Vector3 p = localPosition; for (Transform t = mParent; t != null; t = t.mParent) p = Vector3.Scale(p, t.localScale) + t.localPosition; return p; }
            // Subtracts the parent's world position without undoing its scale, where Unity applies
            // the parent's full inverse transform.
            set { localPosition = mParent == null ? value : value - mParent.position; }
        }
        /// <summary>
        /// Both this and eulerAngles give the local rotation; in Unity both are world rotations
        /// that include the parents'.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }
        public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        internal void CopyPlacement(Transform other)
        {
            localPosition = other.localPosition; localRotation = other.localRotation; localScale = other.localScale;
            if (this is RectTransform r && other is RectTransform o) r.CopyRect(o);
        }

        internal void SetParentRaw(Transform p)
        {
            mParent?.mChildren.Remove(this);
            mParent = p;
            p?.mChildren.Add(this);
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == this) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            SetParentRaw(p);
            if (worldPositionStays) position = world;
            if (p != null && p.gameObject.mPrefab != gameObject.mPrefab)
            {
                // A template taken into the scene becomes part of it (and the other way round).
                SetPrefab(gameObject, p.gameObject.mPrefab);
                if (!gameObject.mPrefab) { Engine.Activate(gameObject); return; }
            }
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive != isActive && !gameObject.mPrefab) Engine.ActiveChanged(gameObject, isActive);
        }
        private static void SetPrefab(GameObject go, bool prefab)
        {
            go.mPrefab = prefab;
            foreach (Transform c in go.transform.mChildren) SetPrefab(c.gameObject, prefab);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= mChildren.Count) throw new UnityException("Transform child out of bounds");
            return mChildren[index];
        }
        /// <summary>
        /// Roots give 0 here and SetSiblingIndex ignores them, while Unity orders roots within
        /// their scene.
        /// </summary>
        public int GetSiblingIndex() { return mParent == null ? 0 : mParent.mChildren.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            if (mParent == null) return;
            mParent.mChildren.Remove(this);
            mParent.mChildren.Insert(Math.Max(0, Math.Min(index, mParent.mChildren.Count)), this);
        }

        /// <summary>Finds a child by name or path; a child that the unwritten scene would have held is made blank.</summary>
        public Transform Find(string path)
        {
            // Where Unity returns null, a missing path on an object that is not destroyed gets a
            // blank object made for each absent part, and the last one is returned.
            Transform found = FindExisting(path);
            if (found != null || gameObject.mDestroyed) return found;
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = t.FindExisting(part);
                if (next == null)
                {
                    var go = new GameObject(part, false) { mBlank = true, mPrefab = t.gameObject.mPrefab };
                    if (!go.mPrefab) Engine.Register(go);
                    go.transform.SetParentRaw(t);
                    next = go.transform;
                }
                t = next;
            }
            return t;
        }
        public Transform FindChild(string path) { return Find(path); }

        internal Transform FindExisting(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                if (part == "..") { t = t.mParent; if (t == null) return null; continue; }
                t = t.mChildren.FirstOrDefault(c => !c.gameObject.mDestroyed && c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>
        /// Ignores rotation and scale, which Unity's TransformPoint applies.
        /// </summary>
        public Vector3 TransformPoint(Vector3 p) { return position + p; }

        public IEnumerator GetEnumerator() { return mChildren.ToList().GetEnumerator(); }

        /// <summary>The object's path from its root, as the start prints it. A name is followed by [n] when the object is
        /// the n-th of its siblings of that name (n from 2), so that a path names one object.</summary>
        public string Path()
        {
            int n = Siblings(mParent).TakeWhile(t => t != this).Count(t => t.name == name) + 1;
            string own = n > 1 ? name + "[" + n + "]" : name;
            return mParent == null ? own : mParent.Path() + "/" + own;
        }

        /// <summary>The object at a path as Path() gives it, active or not; null when there is none.</summary>
        public static Transform AtPath(string path)
        {
            Transform t = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                int open = part.EndsWith("]") ? part.LastIndexOf('[') : -1;
                string name = open < 0 ? part : part.Substring(0, open);
                int n = open < 0 || !int.TryParse(part.Substring(open + 1, part.Length - open - 2), out int i) ? 1 : i;
                t = Siblings(t).Where(c => c.name == name).Skip(n - 1).FirstOrDefault();
                if (t == null) return null;
            }
            return t;
        }

        /// <summary>The children of a parent, or the roots of the open scene and the kept objects for none.</summary>
        private static IEnumerable<Transform> Siblings(Transform parent)
        {
            if (parent != null) return parent.mChildren.Where(c => !c.gameObject.mDestroyed);
            return Engine.AllObjects(true).Where(g => g.transform.mParent == null).Select(g => g.transform);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// Plain values here; in Unity they are tied to sizeDelta and the anchored position.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        /// <summary>
        /// Uses sizeDelta and pivot only; Unity's rect also reflects stretched anchors.
        /// </summary>
        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }

        internal void CopyRect(RectTransform o)
        {
            sizeDelta = o.sizeDelta; anchorMin = o.anchorMin; anchorMax = o.anchorMax; pivot = o.pivot; offsetMin = o.offsetMin; offsetMax = o.offsetMax;
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
