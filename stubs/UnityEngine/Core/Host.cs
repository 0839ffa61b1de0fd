// Stand-in for the Unity engine (UnityEngine): the host-facing side (frames, input, scenes, prefabs), for example/ and tests/ only.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly HashSet<string> held = new HashSet<string>();
        static readonly HashSet<string> down = new HashSet<string>();
        static readonly HashSet<string> up = new HashSet<string>();
        static double fixedAccum;

        // Raised by Reset, after everything is cleared: other stand-ins clear their static state.
        internal static event Action Resetting;

        // Once a frame after Update, Invoke and coroutines, before LateUpdate: (scaled deltaTime, unscaled deltaTime).
        internal static event Action<float, float> Frame;

        public static Vector3 mousePosition { get; set; }

        // True once Application.Quit was called.
        public static bool quit
        {
            get { return Application.quitting; }
        }

        // The name of the scene loaded last.
        public static string scene
        {
            get { return SceneManager.current; }
        }

        // One frame of 1/60 s.
        public static void Step()
        {
            if (Engine.inFrame)
                throw new InvalidOperationException("Host.Step called during a frame.");
            Engine.inFrame = true;
            try
            {
                Engine.frame++;
                float unscaled = Time.Frame;
                Time.frameDelta = unscaled * Time.timeScale;
                Time.now += Time.frameDelta;
                Time.realNow += unscaled;
                SceneManager.AdvanceLoads();

                Engine.StartPhase();
                fixedAccum += Time.frameDelta;
                while (Time.fixedDeltaTime > 0f && fixedAccum >= Time.fixedDeltaTime - 1e-6)
                {
                    fixedAccum -= Time.fixedDeltaTime;
                    Time.inFixed = true;
                    try
                    {
                        Engine.UpdatePhase(m => m.FixedUpdate);
                        foreach (Rigidbody rb in FindAll<Rigidbody>())
                            rb.transform.position = rb.transform.position + rb.velocity * Time.fixedDeltaTime;
                    }
                    finally
                    {
                        Time.inFixed = false;
                    }
                }
                Engine.UpdatePhase(m => m.Update);
                Engine.InvokePhase();
                Engine.CoroutinePhase();
                Frame?.Invoke(Time.frameDelta, unscaled);
                Engine.UpdatePhase(m => m.LateUpdate);
                Engine.DestroyPhase();
                Engine.Compact();
                SceneManager.FinishLoads();
            }
            finally
            {
                Engine.inFrame = false;
                down.Clear();
                up.Clear();
            }
        }

        // Steps until that much unscaled time has passed or Application.Quit was called.
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Time.Frame - 1e-4);
            for (int i = 0; i < frames && !Application.quitting; i++)
                Step();
        }

        // Control names: KeyCode / InControl Key names ("A", "Space", "Escape"), "Mouse0", "Mouse1", InputControlType names ("Action1", "LeftStickUp").
        public static void Press(string control)
        {
            if (held.Add(control))
                down.Add(control);
        }

        public static void Release(string control)
        {
            if (held.Remove(control))
                up.Add(control);
        }

        internal static bool IsHeld(string control)
        {
            return held.Contains(control);
        }

        internal static bool WentDown(string control)
        {
            return down.Contains(control);
        }

        internal static bool WentUp(string control)
        {
            return up.Contains(control);
        }

        // A scene for SceneManager.LoadScene(name) / LoadSceneAsync(buildIndex); build creates its objects.
        public static void AddScene(string name, int buildIndex, Action build)
        {
            SceneManager.Add(name, buildIndex, build);
        }

        // Runs build, holding Awake/OnEnable of what it creates until it returns, as a scene load does (scene builders run this way).
        public static void Build(Action build)
        {
            Engine.Build(build);
        }

        // A root kept out of the running scene: it and its children get no messages; their Instantiate copies are live.
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name, false);
            go.prefabRoot = true;
            return go;
        }

        // A GameObject with a RectTransform.
        public static GameObject UI(string name)
        {
            return new GameObject(name, true);
        }

        // The first object of the running scene with that name, active or not.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (!go.destroyed && go.name == name && go.inScene)
                    return go;
            }
            return null;
        }

        // Calls the method on every MonoBehaviour of target, as the engine does for OnTriggerEnter(Collider), animation events...
        public static void Send(GameObject target, string message, object arg = null)
        {
            foreach (Component c in target.comps.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed)
                    Engine.Send(mb, message, arg, true);
            }
        }

        // Sends OnCollisionEnter(Collision) to target: it touched other at point.
        public static void Collide(GameObject target, GameObject other, Vector3 point)
        {
            Send(target, "OnCollisionEnter", new Collision(other, new[] { new ContactPoint(point) }));
        }

        // Destroys everything, empties the scene table, resets time and input, then raises Resetting.
        public static void Reset()
        {
            Engine.Clear();
            SceneManager.Clear();
            Time.Reset();
            fixedAccum = 0;
            held.Clear();
            down.Clear();
            up.Clear();
            mousePosition = Vector3.zero;
            Resetting?.Invoke();
        }

        // The live components of type T in the running scene, on active objects.
        internal static IEnumerable<T> FindAll<T>()
        {
            List<Component> all = Engine.OfType(typeof(T));
            for (int i = 0; i < all.Count; i++)
            {
                Component c = all[i];
                if (!c.destroyed && c is T found && Engine.Live(c.go))
                    yield return found;
            }
        }
    }
}
