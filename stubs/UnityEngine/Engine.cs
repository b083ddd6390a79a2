// Stand-in for the Unity engine's player loop: frames, time, coroutines, message methods, prefab copies and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: what the engine does between the scripts, driven by the host and the tests.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static int frame;
        internal static double now;
        internal static string activeScene = string.Empty;

        private static readonly Dictionary<string, Action> s_builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<MonoBehaviour> s_pendingAwake = new List<MonoBehaviour>();
        private static readonly List<Object> s_pendingDestroy = new List<Object>();
        private static readonly List<Coroutine> s_routines = new List<Coroutine>();
        private static bool s_building;
        private static string s_pendingScene;

        public static void RegisterScene(string name, Action builder)
        {
            s_builders[name] = builder;
        }

        private static bool HasScene(string name)
        {
            return s_builders.ContainsKey(name);
        }

        /// <summary>
        /// Loads a scene at once; SceneManager.LoadScene waits for the end of the frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            if (!HasScene(name))
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            foreach (GameObject go in roots.Where(x => !x.keep).ToList())
                DestroyNow(go);
            s_building = true;
            try
            {
                s_builders[name]();
            }
            finally
            {
                s_building = false;
            }
            for (int i = 0; i < s_pendingAwake.Count; i++)
            {
                MonoBehaviour mb = s_pendingAwake[i];
                if (!mb.destroyed && !mb.gameObject.prefab && mb.gameObject.activeInHierarchy)
                    Wake(mb);
            }
            s_pendingAwake.Clear();
            activeScene = name;
            SceneManager.RaiseLoaded(new Scene(name));
        }

        /// <summary>
        /// Marks an object the host built as a prefab: out of the scene, never run, a source for
        /// Instantiate.
        /// </summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.transform.SetParent(null, false);
            roots.Remove(go);
            foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                t.gameObject.prefab = true;
            return go;
        }

        public static void RunSeconds(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames; i++)
                RunFrame();
        }

        public static void RunFrame()
        {
            frame++;
            now = frame / 30.0;
            Resume(r => r.wait is WaitForFixedUpdate && r.frame < frame);
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (!mb.started && mb.awoken && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            // Only Start and Update are called each frame. FixedUpdate, LateUpdate and the other
            // per-frame messages are never sent here, whereas Unity calls them.
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                    Call(mb, "Update");
            }
            Resume(r => (r.wait is null && r.frame < frame) || (r.wait is WaitForSeconds && now >= r.until - 1e-6));
            Resume(r => r.wait is WaitForEndOfFrame);
            while (s_pendingDestroy.Count > 0)
            {
                Object obj = s_pendingDestroy[0];
                s_pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
            if (s_pendingScene is not null)
            {
                string scene = s_pendingScene;
                s_pendingScene = null;
                LoadScene(scene);
            }
        }

        /// <summary>
        /// A fresh world: everything destroyed, kept objects too, time back at 0.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in roots.ToList())
                DestroyNow(go);
            roots.Clear();
            s_pendingAwake.Clear();
            s_pendingDestroy.Clear();
            s_routines.Clear();
            s_pendingScene = null;
            frame = 0;
            now = 0;
            activeScene = string.Empty;
            SceneManager.ClearHandlers();
            AudioListener.volume = 1f;
            AppodealAds.Unity.Api.Appodeal.ResetStandIn();
            Purchasing.UnityPurchasing.AcceptPayment(false);
        }

        internal static void RequestScene(string name)
        {
            if (!HasScene(name))
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            s_pendingScene = name;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToList().SelectMany(x => x.GetComponentsInChildren<Transform>(true)).Select(x => x.gameObject);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return SceneObjects().SelectMany(x => x.components).OfType<MonoBehaviour>().ToList();
        }

        internal static void Added(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb is null || component.gameObject.prefab)
                return;
            if (s_building)
                s_pendingAwake.Add(mb);
            else if (component.gameObject.activeInHierarchy)
                Wake(mb);
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed)
                return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.isActiveAndEnabled)
                Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (isActive == wasActive || go.prefab || s_building)
                return;
            foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true).ToList())
            {
                if (mb.gameObject.activeInHierarchy != isActive)
                    continue;
                if (isActive)
                {
                    if (!mb.awoken)
                        Wake(mb);
                    else if (mb.enabled)
                        Call(mb, "OnEnable");
                }
                else
                {
                    s_routines.RemoveAll(r => r.owner == mb);
                    if (mb.awoken && mb.enabled)
                        Call(mb, "OnDisable");
                }
            }
        }

        internal static void Destroy(Object obj)
        {
            if (obj && !s_pendingDestroy.Contains(obj))
                s_pendingDestroy.Add(obj);
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj)
                return;
            GameObject go = obj as GameObject;
            List<Component> doomed = go is not null
                ? go.GetComponentsInChildren<Component>(true).ToList()
                : new List<Component> { (Component)obj };
            foreach (MonoBehaviour mb in doomed.OfType<MonoBehaviour>())
            {
                s_routines.RemoveAll(r => r.owner == mb);
                if (mb.awoken && mb.isActiveAndEnabled)
                    Call(mb, "OnDisable");
                if (mb.awoken)
                    Call(mb, "OnDestroy");
            }
            foreach (Component c in doomed)
            {
                c.destroyed = true;
                c.gameObject.destroyed = go is not null;
            }
            if (go is null)
            {
                ((Component)obj).gameObject.components.Remove((Component)obj);
                return;
            }
            if (go.transform.parent is not null)
                go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        private static void Call(MonoBehaviour mb, string method)
        {
            MethodInfo info;
            Type type = mb.GetType();
            if (!s_methods.TryGetValue((type, method), out info))
            {
                for (Type t = type; info is null && t != typeof(MonoBehaviour); t = t.BaseType)
                    info = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                s_methods[(type, method)] = info;
            }
            if (info is null)
                return;
            try
            {
                info.Invoke(mb, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        /// <summary>
        /// The first step runs at once, up to the first yield.
        /// </summary>
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            s_routines.Add(co);
            // Started on an inactive object, the routine is dropped silently at this first step,
            // whereas Unity logs an error and does not start it.
            Step(co);
            return co;
        }

        private static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine co in s_routines.Where(ready).ToList())
            {
                if (s_routines.Contains(co))
                    Step(co);
            }
        }

        private static void Step(Coroutine co)
        {
            bool more;
            try
            {
                more = co.owner && co.owner.gameObject.activeInHierarchy && co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                s_routines.Remove(co);
                return;
            }
            co.wait = co.routine.Current;
            co.frame = frame;
            WaitForSeconds seconds = co.wait as WaitForSeconds;
            if (seconds is not null)
                co.until = now + seconds.seconds;
        }

        /// <summary>
        /// A copy of a prefab or scene object: the same tree, its own components, public and
        /// serialized fields copied, references inside the original pointed at the copy's own.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject copy = CloneTree(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            foreach ((Component from, Component to) in pairs)
                CopyFields(from, to, map);
            foreach ((Component from, Component to) in pairs)
                Added(to);
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            GameObject copy = new GameObject(original.name);
            copy.active = original.active;
            map[original] = copy;
            Transform t = copy.transform;
            if (parent is not null)
                t.SetParent(parent, false);
            t.localPos = original.transform.localPos;
            t.localAngle = original.transform.localAngle;
            map[original.transform] = t;
            foreach (Component c in original.components.Where(x => !(x is Transform)))
            {
                Component cc = (Component)Activator.CreateInstance(c.GetType());
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
                pairs.Add((c, cc));
            }
            foreach (Transform child in original.transform)
                CloneTree(child.gameObject, t, map, pairs);
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != typeof(Component) && type is not null; type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // UnityEvent fields are skipped, so a copy's events keep whatever its
                    // constructor gave them, whereas Unity's Instantiate copies their serialized
                    // listeners.
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsNotSerialized || f.IsInitOnly || typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                        continue;
                    f.SetValue(to, MapValue(f.GetValue(from), map));
                }
            }
        }

        private static object MapValue(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            Object mapped;
            if (obj is not null)
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            Array array = value as Array;
            if (array is not null)
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < array.Length; i++)
                    result.SetValue(MapValue(array.GetValue(i), map), i);
                return result;
            }
            // Lists and other references that are not Objects are shared between original and
            // copy, and the references inside them are not redirected, whereas Unity's Instantiate
            // gives the copy its own serialized data.
            return value;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class WaitForFixedUpdate
    {
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.now; } }

        /// <summary>
        /// Fixed at one thirtieth of a second, however much time passes between RunFrame calls,
        /// whereas Unity reports the measured length of the last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime; } }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        internal Scene(string name)
        {
            this.name = name;
        }

        public string name { get; }

        /// <summary>
        /// The roots of the loaded scene; objects kept by DontDestroyOnLoad are not in it.
        /// </summary>
        public GameObject[] GetRootGameObjects()
        {
            return Engine.roots.Where(x => !x.keep).ToArray();
        }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            // An unregistered name throws ArgumentException in this stub, whereas Unity logs an
            // error and does not throw.
            Engine.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene(Engine.activeScene);
        }

        internal static void RaiseLoaded(Scene scene)
        {
            if (sceneLoaded is not null)
                sceneLoaded(scene, LoadSceneMode.Single);
        }

        internal static void ClearHandlers()
        {
            sceneLoaded = null;
        }
    }
}
