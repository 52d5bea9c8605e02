// Stands in for the Unity engine (not Unity itself): the frame loop, coroutines, time, input and
// logging, only as far as the game's scripts and the start program use them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// The engine's player loop, called by the start program and the tests: 60 frames a second of
    /// game time.
    /// </summary>
    public static class EngineLoop
    {
        public const float fixedDeltaTime = 0.02f;
        /// <summary>The object under the pointer, set by the start; null is the bare ground.</summary>
        public static GameObject underPointer;
        internal static bool loaded;
        internal static int frameCount;
        internal static List<GameObject> destroyQueue = new List<GameObject>();
        static int s_fixedSteps;
        static GameObject s_hovered;
        static List<Coroutine> s_coroutines = new List<Coroutine>();

        /// <summary>
        /// Objects made before the first frame are the loaded scene. One frame: Start where due, the
        /// FixedUpdate steps due, mouse events, Update, the coroutines due, then the Destroys.
        /// </summary>
        public static void Frame()
        {
            if (!loaded)
            {
                loaded = true;
                foreach (GameObject go in GameObject.all.ToArray())
                    if (go.live && go.transform.parent == null && go.activeSelf)
                        go.Propagate(true);
            }
            frameCount++;
            Time.time = frameCount / 60f;
            Each("Start");
            // Fixed step k is due once k * 0.02 s <= frame * 1/60 s.
            while (6 * (s_fixedSteps + 1) <= 5 * frameCount)
            {
                s_fixedSteps++;
                Time.deltaTime = fixedDeltaTime;
                Each("FixedUpdate");
            }
            Time.deltaTime = 1f / 60f;
            MouseEvents();
            Each("Update");
            foreach (Coroutine c in s_coroutines.ToArray())
                if (c.due)
                    c.Step();
            s_coroutines.RemoveAll(c => c.done || c.stopped);
            foreach (GameObject go in destroyQueue.ToArray())
                go.Remove();
            destroyQueue.Clear();
            Input.previous = new HashSet<KeyCode>(Input.held);
        }

        /// <summary>Takes an object and its children out of the scene, as a prefab to instantiate.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform child in go.transform.children)
                Prefab(child.gameObject);
            return go;
        }

        /// <summary>Empties the scene and rewinds time, for a new scene in the same process.</summary>
        public static void Clear()
        {
            foreach (GameObject go in GameObject.all)
            {
                go.destroyed = true;
                go.components.ForEach(c => c.destroyed = true);
            }
            GameObject.all.Clear();
            s_coroutines.Clear();
            destroyQueue.Clear();
            Input.held.Clear();
            Input.previous.Clear();
            loaded = Application.quitRequested = false;
            frameCount = s_fixedSteps = 0;
            Time.time = 0f;
            underPointer = s_hovered = null;
        }

        static void Each(string message)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.running || c.destroyed || (c is Behaviour b && !b.enabled))
                        continue;
                    if (message == "Start")
                    {
                        if (c.started)
                            continue;
                        c.started = true;
                    }
                    else if (!c.started)
                        continue;
                    c.Send(message);
                }
            }
        }

        /// <summary>
        /// The object under the pointer gets mouse events while it is active with an enabled
        /// collider; they go to every script on it, enabled or not.
        /// </summary>
        static void MouseEvents()
        {
            GameObject target = underPointer;
            BoxCollider col = target == null ? null : target.GetComponent<BoxCollider>();
            if (target == null || !target.activeInHierarchy || col == null || !col.enabled)
                target = null;
            if (target != s_hovered)
            {
                if (s_hovered != null)
                    SendAll(s_hovered, "OnMouseExit");
                s_hovered = target;
                if (target != null)
                    SendAll(target, "OnMouseEnter");
            }
            if (target != null && Input.GetMouseButtonDown(0))
                SendAll(target, "OnMouseDown");
        }

        static void SendAll(GameObject go, string message)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour)
                    c.Send(message);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            s_coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines)
                if (c.owner == (object)owner)
                    c.stopped = true;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A running coroutine. It resumes on a later frame: after null at once, after WaitForSeconds
    /// when the time is up, after a nested Coroutine when that one has finished.
    /// </summary>
    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, stopped;
        object m_wait;
        float m_resumeAt;
        int m_frame;

        internal bool due
        {
            get
            {
                if (done || stopped || m_frame == EngineLoop.frameCount)
                    return false;
                if (m_wait is Coroutine nested)
                    return nested.done;
                return Time.time >= m_resumeAt;
            }
        }

        internal void Step()
        {
            m_frame = EngineLoop.frameCount;
            try
            {
                done = !routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
            }
            if (done)
                return;
            m_wait = routine.Current;
            m_resumeAt = m_wait is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime;
    }

    public enum KeyCode
    {
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Mouse0 = 323
    }

    /// <summary>The start sets the pointer and the held keys and buttons before each frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static HashSet<KeyCode> previous = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !previous.Contains(key); }
        public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        /// <summary>Set by Quit; the start ends its loop on it.</summary>
        public static bool quitRequested;
        public static void Quit() { quitRequested = true; }
    }

    /// <summary>Layer names as the project settings define them; the start adds the project's own.</summary>
    public static class LayerMask
    {
        public static readonly string[] layers = new string[32];

        static LayerMask()
        {
            new[] { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" }.CopyTo(layers, 0);
        }

        public static int NameToLayer(string layerName) { return Array.IndexOf(layers, layerName); }
    }
}
