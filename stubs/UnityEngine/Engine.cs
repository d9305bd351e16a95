// Stand-in for the Unity engine: the player loop. It keeps the objects of the open scene, runs the
// MonoBehaviour lifecycle by reflection (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy),
// coroutines and Invoke on simulated time, destroys at the end of the frame, and builds scenes from the
// scene list that the start hands in. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Simulated seconds a frame lasts.</summary>
        public const float FrameTime = 0.05f;

        private static readonly List<GameObject> sObjects = new List<GameObject>();
        private static readonly List<KeyValuePair<Object, float>> sToDestroy = new List<KeyValuePair<Object, float>>();
        private static readonly List<Action> sLater = new List<Action>();
        private static readonly List<Func<bool>> sBusy = new List<Func<bool>>();
        private static List<KeyValuePair<string, Type[][]>> sScenes = new List<KeyValuePair<string, Type[][]>>();
        private static string sPendingScene;
        private static bool sBuilding;

        /// <summary>The values the unwritten scenes would hold in serialized fields, by "Type.field" (set on each
        /// object a scene builds, before its Awake).</summary>
        public static readonly Dictionary<string, object> SceneValues = new Dictionary<string, object>();

        /// <summary>What the game's code threw while the engine ran it, as Unity would log it.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static string CurrentScene { get; private set; } = "";
        public static int CurrentSceneIndex { get; private set; } = -1;

        /// <summary>Forgets every object, the time and the scene list, as a new run of the player would start.</summary>
        public static void Reset()
        {
            // As a quitting player does: every object gets its OnDisable and OnDestroy.
            foreach (GameObject go in sObjects.Where(g => !g.mDestroyed && g.transform.parent == null).ToList()) Guard(() => DestroyNow(go));
            sObjects.Clear(); sToDestroy.Clear(); sLater.Clear(); Errors.Clear();
            sPendingScene = null; CurrentScene = ""; CurrentSceneIndex = -1; QuitRequested = false;
            Time.Reset();
            Input.Release();
            PlayerPrefs.DeleteAll();
        }

        /// <summary>The build's scene list: each scene by name with the objects at its root, the first scene loaded first.
        /// Each root object is given by its behaviour, then the behaviours of its children, one child each.</summary>
        public static void SetScenes(IEnumerable<KeyValuePair<string, Type[][]>> scenes) { sScenes = scenes.ToList(); }

        /// <summary>Runs an action at the start of the next frame, as a reply from the network arrives.</summary>
        public static void Later(Action action) { sLater.Add(action); }
        /// <summary>A check that tells the start that work is still under way (a request waiting for its reply, say).</summary>
        public static void AddBusy(Func<bool> busy) { sBusy.Add(busy); }
        public static bool IsBusy { get { return sPendingScene != null || sLater.Count > 0 || sBusy.Any(b => b()); } }

        internal static void RequestScene(string name) { sPendingScene = name; }

        internal static void Register(GameObject go) { sObjects.Add(go); }
        internal static IEnumerable<GameObject> Roots() { return sObjects.Where(g => !g.mDestroyed && g.transform.parent == null).ToList(); }
        /// <summary>The objects of the open scene and the kept ones (no prefab templates).</summary>
        public static IEnumerable<GameObject> AllObjects(bool includeInactive)
        {
            return sObjects.Where(g => !g.mDestroyed && !g.mPrefab && (includeInactive || g.activeInHierarchy)).ToList();
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return sObjects.Where(g => !g.mDestroyed && !g.mPrefab).SelectMany(g => g.mComponents.OfType<MonoBehaviour>()).Where(m => !m.mDestroyed).ToList();
        }

        // ---- the lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            if (sBuilding || !(c is MonoBehaviour mb) || !c.gameObject.activeInHierarchy) return;
            Wake(mb);
        }

        internal static void Activate(GameObject go)
        {
            if (sBuilding || go.mPrefab) return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            {
                if (mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.mAwoken)
            {
                mb.mAwoken = true;
                Call(mb, "Awake");
            }
            if (mb.mEnabled && !mb.mOnEnableCalled && !mb.mDestroyed && mb.gameObject.activeInHierarchy)
            {
                mb.mOnEnableCalled = true;
                Call(mb, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            if (sBuilding) return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            {
                if (mb.mDestroyed) continue;
                if (nowActive && mb.gameObject.activeInHierarchy) Wake(mb);
                else if (!nowActive && mb.mOnEnableCalled) Disable(mb, true);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool value)
        {
            if (sBuilding) return;
            if (value) Wake(mb);
            else if (mb.mOnEnableCalled) Disable(mb, false);
        }

        private static void Disable(MonoBehaviour mb, bool stopCoroutines)
        {
            mb.mOnEnableCalled = false;
            if (stopCoroutines) mb.StopAllCoroutines();
            Call(mb, "OnDisable");
        }

        /// <summary>Runs one frame: replies that arrived, Start, Update, coroutines, Invoke, LateUpdate, end of frame.</summary>
        public static void Frame()
        {
            List<Action> later = sLater.ToList();
            sLater.Clear();
            foreach (Action a in later) Guard(a);

            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.mStarted || !mb.mAwoken || !mb.isActiveAndEnabled || mb.mDestroyed) continue;
                mb.mStarted = true;
                object result = Call(mb, "Start");
                if (result is IEnumerator routine && !mb.mDestroyed && mb.gameObject.activeInHierarchy) Guard(() => mb.StartCoroutine(routine));
            }
            ForStarted("Update");
            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine co in mb.mCoroutines.ToList())
                {
                    if (!co.mDone && !co.mAtEndOfFrame && co.Ready()) Guard(co.Step);
                }
                foreach (Invocation inv in mb.mInvokes.ToList())
                {
                    if (inv.Due > Time.time + 1e-4f || !mb.mInvokes.Contains(inv)) continue;
                    if (inv.Repeat > 0) inv.Due += inv.Repeat; else mb.mInvokes.Remove(inv);
                    if (mb.isActiveAndEnabled || inv.Repeat <= 0) CallByName(mb, inv.Method, null);
                }
            }
            ForStarted("LateUpdate");
            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine co in mb.mCoroutines.ToList())
                {
                    if (!co.mDone && co.mAtEndOfFrame) { co.mAtEndOfFrame = false; Guard(co.Step); }
                }
            }
            foreach (var pair in sToDestroy.ToList())
            {
                if (pair.Value > Time.time + 1e-4f) continue;
                sToDestroy.Remove(pair);
                if (!Object.IsNull(pair.Key)) DestroyNow(pair.Key);
            }
            if (sPendingScene != null) BuildScene();
            sObjects.RemoveAll(g => g.mDestroyed);
            Time.Advance(FrameTime);
        }

        private static void ForStarted(string method)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.mStarted && mb.isActiveAndEnabled && !mb.mDestroyed) Call(mb, method);
            }
        }

        /// <summary>Runs frames until nothing is under way for two simulated seconds (a minute at most).</summary>
        public static void Settle(float maxSeconds = 60f)
        {
            float end = Time.time + maxSeconds;
            float quietSince = Time.time;
            while (Time.time < end && !QuitRequested)
            {
                if (IsBusy) quietSince = Time.time + FrameTime;
                Frame();
                if (Time.time - quietSince >= 2f) break;
            }
        }

        public static void RunFrames(int count) { for (int i = 0; i < count && !QuitRequested; i++) Frame(); }

        // ---- destroying ----

        internal static void DestroyLater(Object obj, float t) { sToDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        /// <summary>
        /// A Transform falls through to the last branch and is only marked destroyed, while it
        /// stays listed on its object; Unity refuses to destroy a Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                bool active = go.activeInHierarchy && !go.mPrefab;
                // Only an object that is active in the hierarchy at this moment gets OnDisable and
                // OnDestroy here; Unity also calls OnDestroy on an object that is inactive now but
                // was active before.
                foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true).ToList()) EndBehaviour(mb, active);
                go.transform.SetParentRaw(null);
                MarkDestroyed(go);
            }
            else if (obj is MonoBehaviour mb)
            {
                EndBehaviour(mb, !mb.gameObject.mPrefab);
                mb.gameObject.mComponents.Remove(mb);
                mb.mDestroyed = true;
            }
            else if (obj is Component c && !(c is Transform))
            {
                c.gameObject.mComponents.Remove(c);
                c.mDestroyed = true;
            }
            else obj.mDestroyed = true;
        }

        private static void EndBehaviour(MonoBehaviour mb, bool live)
        {
            if (mb.mDestroyed) return;
            mb.StopAllCoroutines();
            mb.mInvokes.Clear();
            if (!live) return;
            if (mb.mOnEnableCalled) { mb.mOnEnableCalled = false; Call(mb, "OnDisable"); }
            if (mb.mAwoken) Call(mb, "OnDestroy");
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.mChildren.ToList()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.mComponents) c.mDestroyed = true;
            go.mDestroyed = true;
        }

        // ---- scenes ----

        private static void BuildScene()
        {
            string name = sPendingScene;
            sPendingScene = null;
            int index = sScenes.FindIndex(s => s.Key == name);
            if (index < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings"); return; }
            foreach (GameObject root in Roots().Where(r => !r.mPersistent).ToList()) DestroyNow(root);
            sObjects.RemoveAll(g => g.mDestroyed);
            CurrentScene = name;
            CurrentSceneIndex = index;

            sBuilding = true;
            var built = new List<GameObject>();
            try
            {
                var all = new List<GameObject>();
                foreach (Type[] root in sScenes[index].Value)
                {
                    GameObject go = null;
                    foreach (Type type in root)
                    {
                        var child = new GameObject(type.Name) { mBlank = true, mListed = true };
                        child.AddComponentRaw(type);
                        if (go == null) { go = child; built.Add(go); } else child.transform.SetParentRaw(go.transform);
                        all.Add(child);
                    }
                }
                foreach (GameObject go in all) foreach (Component c in go.mComponents.ToList()) { SetSceneValues(c); Blank.Fill(c); }
            }
            finally { sBuilding = false; }
            foreach (GameObject go in built) Guard(() => Activate(go));
            SceneManagement.SceneManager.SceneLoaded(name, index);
        }

        private static void SetSceneValues(Component c)
        {
            foreach (FieldInfo f in InstanceFields(c.GetType()))
            {
                if (SceneValues.TryGetValue(c.GetType().Name + "." + f.Name, out object value)) f.SetValue(c, value);
            }
        }

        /// <summary>The live objects, or their components, of a type: what FindObjectsOfType and its kin give.</summary>
        internal static Object[] OfType(Type type, bool includeInactive)
        {
            return AllObjects(includeInactive).SelectMany(g => type == typeof(GameObject) ? new Object[] { g } : g.mComponents.Where(type.IsInstanceOfType).Cast<Object>()).ToArray();
        }

        // ---- reflection ----

        private static readonly Dictionary<string, MethodInfo> sMethods = new Dictionary<string, MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (sMethods.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            }
            sMethods[key] = found;
            return found;
        }

        private static object Call(MonoBehaviour mb, string method)
        {
            MethodInfo m = FindMethod(mb.GetType(), method, 0);
            if (m == null) return null;
            object result = null;
            Guard(() => result = m.Invoke(mb, null));
            return result;
        }

        internal static object CallByName(Component target, string method, object value)
        {
            MethodInfo m = FindMethod(target.GetType(), method, value == null ? 0 : 1) ?? FindMethod(target.GetType(), method, value == null ? 1 : 0);
            if (m == null) return null;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
            object result = null;
            Guard(() => result = m.Invoke(target, args));
            return result;
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (TargetInvocationException e) { Log(e.InnerException ?? e); }
            catch (Exception e) { Log(e); }
        }

        private static void Log(Exception e)
        {
            Errors.Add(e);
            Debug.LogException(e);
        }

        internal static IEnumerable<FieldInfo> InstanceFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) yield return f;
            }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        /// <summary>A type of the engine stand-in (UnityEngine..., TMPro) rather than one of the game's own.</summary>
        public static bool IsEngineType(Type type)
        {
            string ns = type.Namespace ?? "";
            return ns == "UnityEngine" || ns.StartsWith("UnityEngine.") || ns == "TMPro";
        }

        internal sealed class Invocation
        {
            public readonly string Method;
            public float Due;
            public readonly float Repeat;
            public Invocation(string method, float due, float repeat) { Method = method; Due = due; Repeat = repeat; }
        }
    }

    /// <summary>Builds the blank objects that the unwritten scenes would have held, for serialized fields left empty.</summary>
    internal static class Blank
    {
        private const int MaxDepth = 8;

        public static void Fill(Component c) { Fill(c, 0); }

        private static void Fill(Component c, int depth)
        {
            if (depth > MaxDepth || Engine.IsEngineType(c.GetType())) return;
            foreach (FieldInfo f in Engine.InstanceFields(c.GetType()))
            {
                if (!Engine.IsSerialized(f) || f.IsInitOnly || Engine.IsEngineType(f.DeclaringType)) continue;
                if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                if (!Object.IsNull((Object)f.GetValue(c))) continue;
                Object made = Make(f.FieldType, f.Name, c.gameObject, depth);
                if (made != null) f.SetValue(c, made);
            }
        }

        private static bool IsTemplate(string field)
        {
            string n = field.ToLowerInvariant();
            return n.Contains("prefab") || n.Contains("template");
        }

        private static Object Make(Type type, string field, GameObject owner, int depth)
        {
            bool template = IsTemplate(field) || owner.mPrefab;
            if (type == typeof(GameObject)) return Child(field, owner, template);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface) return null;
                if (typeof(Transform).IsAssignableFrom(type)) return Child(field, owner, template).transform;
                bool ownType = !Engine.IsEngineType(type);
                if (ownType && !template)
                {
                    // A field of a type that the scene list names points at that object; other parts are each their own.
                    Object existing = Engine.AllObjects(true).Where(g => g.mListed).SelectMany(g => g.mComponents).FirstOrDefault(x => !x.mDestroyed && x.GetType() == type);
                    if (existing != null) return existing;
                }
                GameObject go = Child(field, owner, template);
                Component comp = go.AddComponentRaw(type);
                if (ownType) Fill(comp, depth + 1);
                if (!go.mPrefab) Engine.Activate(go);
                return comp;
            }
            if (type.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = field;
            return asset;
        }

        private static GameObject Child(string name, GameObject owner, bool template)
        {
            bool detached = template && !owner.mPrefab;
            var go = new GameObject(name, !template) { mBlank = true, mPrefab = template };
            if (!detached) go.transform.SetParentRaw(owner.transform);
            return go;
        }

        /// <summary>A blank template, as Resources.Load gives for a prefab.</summary>
        public static GameObject Template(string name) { return new GameObject(name, false) { mBlank = true, mPrefab = true }; }
    }
}
