// Stand-in for Unity's player loop: frames, Awake/Start/Update, Invoke, coroutines, destruction and scene loading.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Timed
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Timed> invokes = new List<Timed>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static int frameCount;

        public static void Reset()
        {
            Clear();
            Time.time = Time.unscaledTime = 0;
            PlayerPrefs.DeleteAll();
            AndroidJavaObject.movedToBack = 0;
            Advertisements.Advertisement.shown.Clear();
            SceneManager.Reset();
        }

        static void Clear()
        {
            foreach (GameObject o in objects.ToArray())
            {
                Kill(o);
            }
            objects.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            coroutines.Clear();
        }

        public static void Run(float seconds, float step = 0.02f)
        {
            for (float t = 0; t < seconds; t += step)
            {
                Frame(step);
            }
        }

        /// <summary>
        /// FixedUpdate runs exactly once per frame here, with that frame's step, whereas Unity runs
        /// it on its own fixed timestep, zero or more times per frame.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.unscaledTime += deltaTime;
            List<MonoBehaviour> live = FindAll<MonoBehaviour>();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && Live(b))
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (string step in new[] { "FixedUpdate", "Update" })
            {
                foreach (MonoBehaviour b in live)
                {
                    if (b.started && Live(b))
                    {
                        Call(b, step);
                    }
                }
            }
            foreach (Timed t in invokes.FindAll(t => t.at <= Time.time))
            {
                invokes.Remove(t);
                if (!t.owner.destroyed)
                {
                    Call(t.owner, t.method);
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(co);
                }
                else if (co.wakeFrame <= frameCount && co.wakeAt <= Time.time)
                {
                    Advance(co);
                }
            }
            SceneManager.Tick();
            foreach (Object o in destroyQueue.ToArray())
            {
                // Destroying a component takes down its whole GameObject and all its children
                // here, whereas Unity's Destroy on a component removes only that component.
                GameObject go = o as GameObject ?? (o as Component)?.gameObject;
                if (go != null)
                {
                    Kill(go);
                }
            }
            destroyQueue.Clear();
            Input.pressed.Clear();
            SceneManager.LoadPending();
        }

        static bool Live(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        /// <summary>
        /// Objects are only marked destroyed and unlisted, and no OnDisable or OnDestroy message is
        /// sent, unlike Unity, which calls both.
        /// </summary>
        static void Kill(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            coroutines.RemoveAll(co => co.owner.gameObject == go);
            foreach (Transform child in go.transform.children)
            {
                Kill(child.gameObject);
            }
        }

        internal static void Load(Action build)
        {
            Clear();
            build();
            foreach (GameObject o in objects.ToArray())
            {
                if (o.transform.parent == null)
                {
                    Awaken(o);
                }
            }
        }

        internal static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutines.Remove(co);
                return;
            }
            co.wakeFrame = frameCount + 1;
            co.wakeAt = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        public static void Prefab(GameObject root)
        {
            objects.Remove(root);
            foreach (Transform child in root.transform.children)
            {
                Prefab(child.gameObject);
            }
        }

        internal static void Awaken(GameObject go)
        {
            if (!go.activeInHierarchy || !objects.Contains(go))
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        public static List<T> FindAll<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject o in objects.ToArray())
            {
                foreach (Component c in o.components)
                {
                    if (c is T t && o.activeInHierarchy)
                    {
                        found.Add(t);
                    }
                }
            }
            return found;
        }

        public static void SendMessage(GameObject go, string method)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour)
                {
                    Call(c, method);
                }
            }
        }

        public static object Call(object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            try
            {
                return m?.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        public static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }


        /// <summary>
        /// Every field of each copied component is carried over by memberwise copy. Only references
        /// to objects inside the cloned tree and one-dimensional arrays are rewritten, so lists and
        /// other collections stay shared with the original. Unity's Instantiate copies only
        /// serialized fields and gives the clone its own serialized lists.
        /// </summary>
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneTree(original, null, map);
            foreach (object copy in map.Values)
            {
                for (Type t = copy.GetType(); t.Assembly != typeof(Engine).Assembly; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object v = f.GetValue(copy);
                        if (v is Object o && map.TryGetValue(o, out object mapped))
                        {
                            f.SetValue(copy, mapped);
                        }
                        else if (v is Array a)
                        {
                            Array b = (Array)a.Clone();
                            for (int i = 0; a.Rank == 1 && i < b.Length; i++)
                            {
                                if (b.GetValue(i) is Object e && map.TryGetValue(e, out object m))
                                {
                                    b.SetValue(m, i);
                                }
                            }
                            f.SetValue(copy, b);
                        }
                    }
                }
            }
            return clone;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name) { tag = src.tag, active = src.active };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.parent = parent;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localScale = src.transform.localScale;
            go.transform.eulerAngles = src.transform.eulerAngles;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = c.Copy();
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }
    }
}
