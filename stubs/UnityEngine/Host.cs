// Stand-in for the Unity player loop: loads a scene by index (the scene contents are registered
// by the project that holds them), calls Awake on load, Start before a behaviour's first Update,
// Update every frame while Time.time advances, hands in touches and sends the application-pause
// message.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        private static Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static Queue<Touch> pendingTouches = new Queue<Touch>();
        private static int pendingLoad = -1;
        private static bool building;

        public static int loadedScene { get; private set; }

        public static void RegisterScene(int index, Action build)
        {
            scenes[index] = build;
        }

        // Replaces every object with the scene's contents, then wakes its behaviours.
        public static void LoadScene(int index)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            pendingLoad = -1;
            foreach (GameObject go in new List<GameObject>(GameObject.live))
            {
                if (go) go.DestroyTree();
            }
            building = true;
            try
            {
                scenes[index]();
            }
            finally
            {
                building = false;
            }
            loadedScene = index;
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour))) all.Add((MonoBehaviour)o);
            AwakeAll(all);
        }

        // Application.LoadLevel: the scene changes once the current frame is over.
        internal static void RequestLoad(int index)
        {
            pendingLoad = index;
        }

        internal static void AwakeAll(List<MonoBehaviour> behaviours)
        {
            if (building) return;
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.awoken || !mb) continue;
                mb.awoken = true;
                Call(mb, "Awake");
            }
        }

        public static void Touch(float x, float y, TouchPhase phase)
        {
            Touch t = new Touch();
            t.position = new Vector2(x, y);
            t.phase = phase;
            t.tapCount = phase == TouchPhase.Began ? 1 : 0;
            pendingTouches.Enqueue(t);
        }

        // One touch down, then up on the next frame.
        public static void Tap(float x, float y)
        {
            Touch(x, y, TouchPhase.Began);
            Touch(x, y, TouchPhase.Ended);
            RunFrames(2);
        }

        // Sends OnApplicationPause(paused) to every behaviour that has it.
        public static void Pause(bool paused)
        {
            foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour)))
            {
                Call((MonoBehaviour)o, "OnApplicationPause", paused);
            }
        }

        // One frame: the next queued touch, Start for new behaviours, Update for all, then any
        // scene change that was asked for.
        public static void Frame()
        {
            if (pendingLoad >= 0) LoadScene(pendingLoad);
            Time.time += FrameTime;
            Input.current = pendingTouches.Count > 0 ? new Touch[] { pendingTouches.Dequeue() } : new Touch[0];
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour))) all.Add((MonoBehaviour)o);
            foreach (MonoBehaviour mb in all)
            {
                if (mb && mb.enabled && !mb.started)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            foreach (MonoBehaviour mb in all)
            {
                if (mb && mb.enabled && mb.started) Call(mb, "Update");
            }
            Input.current = new Touch[0];
            if (pendingLoad >= 0) LoadScene(pendingLoad);
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++) Frame();
        }

        public static void Wait(float seconds)
        {
            RunFrames(Mathf.CeilToInt(seconds / FrameTime));
        }

        private static void Call(MonoBehaviour mb, string method, params object[] args)
        {
            MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null || m.GetParameters().Length != args.Length) return;
            try
            {
                m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
