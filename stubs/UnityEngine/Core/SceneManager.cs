// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager over the host's table of scene builders, and AsyncOperation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal readonly string scene;
        internal float p;
        internal bool done;

        internal AsyncOperation(string scene)
        {
            this.scene = scene;
        }

        public bool isDone
        {
            get { return done; }
        }

        // Up to 0.9 while loading, 1 once loaded.
        public float progress
        {
            get { return p; }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static string pending;
        static bool loading;
        internal static string current = "";

        // At the end of the frame (at once when called between frames).
        public static void LoadScene(string sceneName)
        {
            if (Engine.inFrame || loading)
                pending = sceneName;
            else
                Load(sceneName);
        }

        // Progress advances over three frames; the scene loads at the end of the third.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            // An index with no registered scene still gives an operation, for a scene named "#"
            // plus the index, which loads empty; Unity logs an error and returns null instead.
            string name;
            if (!names.TryGetValue(sceneBuildIndex, out name))
                name = "#" + sceneBuildIndex;
            AsyncOperation op = new AsyncOperation(name);
            loads.Add(op);
            return op;
        }

        internal static void Add(string name, int buildIndex, Action build)
        {
            builders[name] = build;
            names[buildIndex] = name;
        }

        internal static void AdvanceLoads()
        {
            foreach (AsyncOperation op in loads)
                op.p = Math.Min(0.9f, op.p + 0.3f);
        }

        internal static void FinishLoads()
        {
            foreach (AsyncOperation op in loads.ToArray())
            {
                if (op.p < 0.9f - 1e-4f)
                    continue;
                loads.Remove(op);
                Load(op.scene);
                op.p = 1f;
                op.done = true;
            }
            if (pending != null)
            {
                string name = pending;
                pending = null;
                Load(name);
            }
        }

        // Destroys the scene's objects (not prefabs), then runs the builder.
        static void Load(string name)
        {
            loading = true;
            try
            {
                foreach (GameObject go in Engine.objects.ToArray())
                {
                    if (!go.destroyed && go.tr.parentT == null && !go.prefabRoot)
                        Engine.DestroyNow(go);
                }
                Engine.Compact();
                current = name;
                Action build;
                // A name with no builder still destroys the scene's objects and becomes current,
                // with only a plain log; Unity logs an error and leaves the running scene in
                // place.
                if (builders.TryGetValue(name, out build) && build != null)
                {
                    Debug.Log("Scene '" + name + "' loaded.");
                    Engine.Build(build);
                }
                else
                    Debug.Log("Scene '" + name + "' has no builder: loaded empty.");
            }
            finally
            {
                loading = false;
            }
        }

        internal static void Clear()
        {
            builders.Clear();
            names.Clear();
            loads.Clear();
            pending = null;
            loading = false;
            current = "";
        }
    }
}
