// Stand-in for the Unity player loop and Time: the host and the tests step frames by hand.
// Not Unity's code; the order within a frame follows Unity's: Start once before the first Update,
// Update, due Invokes, then the objects destroyed during the frame go.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Player
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Object> s_destroyed = new List<Object>();
        static readonly List<(MonoBehaviour target, string method, float due)> s_invokes = new List<(MonoBehaviour, string, float)>();

        internal static void Register(GameObject obj) { s_objects.Add(obj); }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !s_destroyed.Contains(obj)) s_destroyed.Add(obj);
        }

        internal static void Invoke(MonoBehaviour target, string method, float time)
        {
            s_invokes.Add((target, method, Time.time + time));
        }

        /// <summary>Runs one frame of dt seconds.</summary>
        public static void Step(float dt)
        {
            WWW.WaitInFlight();
            Time.deltaTime = dt;
            Time.time += dt;
            Time.frameCount++;
            MonoBehaviour[] behaviours = Behaviours();
            foreach (MonoBehaviour mb in behaviours.Where(b => !b.m_bStarted))
            {
                mb.m_bStarted = true;
                Message.Call(mb, "Start", null);
            }
            foreach (MonoBehaviour mb in behaviours.Where(b => b.m_bStarted && b.enabled && !b.m_bDestroyed && b.gameObject.activeInHierarchy))
            {
                Message.Call(mb, "Update", null);
            }
            foreach (var invoke in s_invokes.Where(i => i.due <= Time.time).ToArray())
            {
                s_invokes.Remove(invoke);
                if (invoke.target) Message.Call(invoke.target, invoke.method, null);
            }
            foreach (Object obj in s_destroyed.ToArray()) DestroyNow(obj);
            s_destroyed.Clear();
        }

        /// <summary>The enabled behaviours of the active objects, Start then Update running over them.</summary>
        static MonoBehaviour[] Behaviours()
        {
            return s_objects.Where(o => o.activeInHierarchy).SelectMany(o => o.m_components.OfType<MonoBehaviour>())
                            .Where(b => b.enabled && !b.m_bDestroyed).ToArray();
        }

        /// <summary>Runs frames of 1/30 s for the given seconds.</summary>
        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += FrameTime) Step(FrameTime);
        }

        /// <summary>Destroys every object of the scene, those kept across loads too, and starts the clock again: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject obj in s_objects.ToArray()) DestroyNow(obj);
            s_destroyed.Clear();
            s_invokes.Clear();
            Time.time = 0;
            Time.frameCount = 0;
        }

        static void DestroyNow(Object obj)
        {
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = obj as Component;
                if (c != null) { c.m_bDestroyed = true; c.gameObject.m_components.Remove(c); }
                return;
            }
            foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
            go.transform.parent = null;
            go.m_bDestroyed = true;
            foreach (Component c in go.m_components) c.m_bDestroyed = true;
            s_objects.Remove(go);
        }
    }
}
