// Stand-in for Unity's scene manager: the host registers how to build each scene; loads happen at the end of a frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation
    {
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;
        internal string scene;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static class SceneManager
    {
        static readonly List<string> names = new List<string>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();
        static Scene active;
        static string pending;
        static AsyncOperation pendingOperation;

        public static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name))
            {
                names.Add(name);
            }
            builders[name] = build;
        }

        internal static void Reset()
        {
            loading.Clear();
            pending = null;
            pendingOperation = null;
            active = new Scene();
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            pending = sceneName;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            pending = names[sceneBuildIndex];
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { scene = sceneName };
            loading.Add(op);
            return op;
        }

        internal static void Tick()
        {
            foreach (AsyncOperation op in loading.ToArray())
            {
                // Progress is simulated to reach 0.9 after 2.25 seconds of frame time and stays
                // there even once done, whereas Unity tracks real loading and reports 1 when
                // finished.
                op.progress = Math.Min(0.9f, op.progress + Time.deltaTime / 2.5f);
                if (op.progress == 0.9f && op.allowSceneActivation && pending == null)
                {
                    loading.Remove(op);
                    pending = op.scene;
                    pendingOperation = op;
                }
            }
        }

        internal static void LoadPending()
        {
            if (pending == null)
            {
                return;
            }
            string sceneName = pending;
            pending = null;
            if (!builders.ContainsKey(sceneName))
            {
                Debug.Log("Scene '" + sceneName + "' is not registered");
                return;
            }
            loading.Clear();
            // Here buildIndex follows the order of Register calls, not the build settings.
            active = new Scene { name = sceneName, buildIndex = names.IndexOf(sceneName) };
            Engine.Load(builders[sceneName]);
            if (pendingOperation != null)
            {
                pendingOperation.isDone = true;
                pendingOperation = null;
            }
        }
    }
}
