// Stand-in for the Unity engine, written for this project: the frame loop, script messages, coroutines and
// destruction, driven by a host program (Player) through EngineHost.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs a frame loop for scripts without the real engine. Each Step advances the frame count
    /// and a fixed clock, then sends Start to behaviours that have not started, repeating while
    /// Start brings in more of them. It then sends Update, runs the host's click action, resumes
    /// coroutines and sends LateUpdate. Last, it carries out due destroys and queued scene loads.
    /// Components join a live list when awoken and leave it when destroyed.
    /// </summary>
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal bool m_done;
        internal int m_frame;
        internal float m_until;
        internal Coroutine m_inner;
        internal AsyncOperation m_async;
    }

    /// <summary>What the host program calls: load the first scene, run frames, read the hierarchy.</summary>
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;
        /// <summary>Builds a scene by name (instantiates its prefabs); false when the scene is unknown.</summary>
        public static Func<string, bool> SceneBuilder;
        public static List<string> SceneNames = new List<string>();
        /// <summary>The assemblies that hold the game's scripts, for prefabs to name their components.</summary>
        public static List<Assembly> ScriptAssemblies = new List<Assembly>();
        public static TextWriter Output = Console.Out;
        public static bool PrintLogs;

        public static void LoadFirstScene(string name) { Engine.LoadNow(name, LoadSceneMode.Single, null); }
        /// <summary>Runs one frame; inUpdate (a click) runs after the Update messages, so what it destroys is gone at
        /// this frame's end and what it creates starts next frame, as in Unity.</summary>
        public static void Step(Action inUpdate = null) { Engine.Frame(inUpdate); }
        public static IList<GameObject> Roots { get { return Engine.Roots(); } }
        public static void SetMouse(bool held, Vector2 position)
        {
            Input.s_heldNext = held;
            Input.mousePosition = new Vector3(position.x, position.y, 0f);
        }
        public static void Report(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Output.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }
    }

    internal static class Engine
    {
        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<Component> s_live = new List<Component>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();
        static readonly List<Scene> s_scenes = new List<Scene>();
        static readonly List<KeyValuePair<string, AsyncOperation>> s_loads = new List<KeyValuePair<string, AsyncOperation>>();
        static int s_nextScene;
        internal static Scene s_active;

        internal static IList<GameObject> Roots() { return s_roots.AsReadOnly(); }
        internal static void AddRoot(GameObject go) { go.m_sceneHandle = s_active.handle; s_roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

        static MethodInfo Message(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (s_messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null && t != typeof(Component); t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            s_messages[key] = found;
            return found;
        }

        internal static void Send(Component c, string message)
        {
            if (message == "OnEnable") c.m_enabledCalled = true;
            if (message == "OnDisable") c.m_enabledCalled = false;
            MethodInfo m = Message(c.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, null);
                if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (Exception e) { EngineHost.Report(e); }
        }

        internal static void Awaken(Component c)
        {
            if (c.m_awoken) return;
            c.m_awoken = true;
            s_live.Add(c);
            Send(c, "Awake");
            if (c is Behaviour b && b.enabled && Object.Alive(c) && c.gameObject.activeInHierarchy && !c.m_enabledCalled) Send(c, "OnEnable");
        }

        internal static void Activated(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (!Object.Alive(c) || !go.activeInHierarchy) continue;
                if (!c.m_awoken) Awaken(c);
                else if (c is Behaviour b && b.enabled && !c.m_enabledCalled) Send(c, "OnEnable");
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) Activated(child.gameObject);
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c.m_enabledCalled) Send(c, "OnDisable");
                if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) Deactivated(child.gameObject);
        }

        internal static void QueueDestroy(Object obj, float delay) { s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivated(go);
                DestroyTree(go);
                Transform p = go.transform.m_parent;
                if (p != null) p.m_children.Remove(go.transform);
                else s_roots.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) throw new InvalidOperationException("Destroying the transform component is not permitted.");
                if (c.m_enabledCalled) Send(c, "OnDisable");
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                if (c.m_awoken) Send(c, "OnDestroy");
                c.gameObject.m_components.Remove(c);
                c.m_destroyed = true;
                s_live.Remove(c);
            }
            else obj.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                if (c.m_awoken) Send(c, "OnDestroy");
                c.m_destroyed = true;
                s_live.Remove(c);
            }
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyTree(child.gameObject);
            go.m_destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { m_owner = owner, m_routine = routine };
            s_coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines)
                if (co.m_owner == (object)owner) co.m_done = true;
            s_coroutines.RemoveAll(co => co.m_done);
        }

        static void Resume(Coroutine co)
        {
            object yielded;
            try
            {
                if (!co.m_routine.MoveNext()) { co.m_done = true; return; }
                yielded = co.m_routine.Current;
            }
            catch (Exception e) { EngineHost.Report(e); co.m_done = true; return; }
            co.m_frame = Time.frameCount + 1;
            co.m_until = 0f;
            co.m_inner = null;
            co.m_async = null;
            if (yielded is WaitForSeconds w) co.m_until = Time.time + w.m_Seconds;
            else if (yielded is Coroutine inner) co.m_inner = inner;
            else if (yielded is IEnumerator nested) co.m_inner = StartCoroutine(co.m_owner, nested);
            else if (yielded is AsyncOperation op) co.m_async = op;
        }

        static bool Ready(Coroutine co)
        {
            if (co.m_done) return false;
            if (co.m_inner != null) return co.m_inner.m_done;
            if (co.m_async != null) return co.m_async.isDone;
            return Time.frameCount >= co.m_frame && Time.time >= co.m_until - 1e-5f;
        }

        static void RunCoroutines()
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.m_done || !Object.Alive(co.m_owner)) { co.m_done = true; continue; }
                if (Ready(co)) Resume(co);
            }
            s_coroutines.RemoveAll(co => co.m_done);
        }

        static void Each(string message, Func<Component, bool> when)
        {
            foreach (Component c in s_live.ToArray())
                if (Object.Alive(c) && c is Behaviour b && b.isActiveAndEnabled && when(c)) Send(c, message);
        }

        internal static void Frame(Action inUpdate)
        {
            Time.frameCount++;
            // The clock moves by exactly FrameTime each frame, unlike Unity, where Time.time
            // follows real elapsed time and frame lengths vary.
            Time.time += EngineHost.FrameTime;
            Input.NextFrame();
            bool again = true;
            while (again)
            {
                again = false;
                foreach (Component c in s_live.ToArray())
                {
                    if (c.m_started || !Object.Alive(c) || !(c is Behaviour b) || !b.isActiveAndEnabled) continue;
                    c.m_started = again = true;
                    Send(c, "Start");
                }
            }
            Each("Update", c => c.m_started);
            inUpdate?.Invoke();
            RunCoroutines();
            Each("LateUpdate", c => c.m_started);
            foreach (KeyValuePair<Object, float> entry in s_destroyQueue.ToArray())
                if (entry.Value <= Time.time + 1e-5f)
                {
                    s_destroyQueue.Remove(entry);
                    DestroyNow(entry.Key);
                }
            // Every queued load, including any queued while loading, completes before this frame
            // returns, so its operation is already done by the next frame; in Unity an
            // asynchronous load runs over later frames.
            while (s_loads.Count > 0)
            {
                KeyValuePair<string, AsyncOperation> load = s_loads[0];
                s_loads.RemoveAt(0);
                LoadNow(load.Key, load.Value.m_mode, load.Value);
            }
        }

        internal static AsyncOperation RequestLoad(string name, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation { m_mode = mode };
            s_loads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        internal static void LoadNow(string name, LoadSceneMode mode, AsyncOperation op)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject root in s_roots.ToArray())
                    if (!root.m_keepOnLoad) DestroyNow(root);
                s_scenes.Clear();
            }
            Scene scene = new Scene(name, EngineHost.SceneNames.IndexOf(name), ++s_nextScene);
            s_scenes.Add(scene);
            Scene previous = s_active;
            s_active = scene;
            // A name the builder rejects only prints a line, yet in Single mode the old roots are
            // already destroyed and the new Scene stays listed and active; Unity instead logs an
            // error and leaves the loaded scenes as they were.
            if (EngineHost.SceneBuilder == null || !EngineHost.SceneBuilder(name))
                EngineHost.Output.WriteLine("Scene '" + name + "' couldn't be loaded because it is not in the host's scene table.");
            if (mode == LoadSceneMode.Additive && previous.IsValid()) s_active = previous;
            if (op != null) op.isDone = true;
        }

        internal static AsyncOperation Unload(int buildIndex)
        {
            // Unloading completes at once and the returned operation is done from the start,
            // whereas Unity unloads asynchronously.
            AsyncOperation op = new AsyncOperation { isDone = true };
            Scene scene = s_scenes.Find(s => s.buildIndex == buildIndex);
            if (!scene.IsValid()) return null;
            foreach (GameObject root in s_roots.ToArray())
                if (root.m_sceneHandle == scene.handle && !root.m_keepOnLoad) DestroyNow(root);
            s_scenes.Remove(scene);
            if (s_active.handle == scene.handle) s_active = s_scenes.Count > 0 ? s_scenes[0] : default(Scene);
            return op;
        }

        internal static IList<Scene> Scenes() { return s_scenes; }
    }
}
