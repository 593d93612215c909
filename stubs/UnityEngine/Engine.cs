// Stand-in of the engine's player loop (not the engine itself). The host (example/ and the tests)
// registers its scenes and assets here, presses keys and plays frames of game time.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> _objects = new List<GameObject>();
        internal static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();
        internal static int _frame;
        internal static double _time;

        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        private static readonly List<GameObject> _toDestroy = new List<GameObject>();
        private static string _sceneToLoad;
        private static bool _inFrame;
        private static bool _loading;

        /// <summary>
        /// Set by Application.Quit.
        /// </summary>
        public static bool HasQuit { get; internal set; }

        /// <summary>
        /// The objects of the current scene, in the order they were made.
        /// </summary>
        public static IReadOnlyList<GameObject> Objects
        {
            get { return _objects; }
        }

        /// <summary>
        /// Registers the code that builds a scene; its objects get Awake and OnEnable once it returns.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            _scenes[name] = build;
        }

        /// <summary>
        /// Makes the object an asset, out of every scene, and serves it to Resources.Load under the
        /// path, if one is given.
        /// </summary>
        public static T AddAsset<T>(T asset, string path = null) where T : Object
        {
            if (asset is GameObject prefab)
            {
                prefab._isAsset = true;
                Forget(prefab);
            }
            if (path != null)
            {
                _assets[path] = asset;
            }
            return asset;
        }

        /// <summary>
        /// Starts a run on the named scene, with the game time, input and quit state cleared.
        /// </summary>
        public static void Begin(string sceneName)
        {
            HasQuit = false;
            _frame = 0;
            _time = 0;
            _sceneToLoad = null;
            _toDestroy.Clear();
            ClearInput();
            Load(sceneName);
        }

        public static void Press(KeyCode key)
        {
            Input._keys.Add(key);
        }

        public static void Click(int button)
        {
            Input._buttons.Add(button);
        }

        /// <summary>
        /// One frame: Start for the behaviours that have not started, Update, the coroutines, then the
        /// objects passed to Destroy go and a scene passed to LoadScene is built.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            _inFrame = true;
            _frame++;
            _time += deltaTime;
            Time.deltaTime = deltaTime;

            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (!behaviour._started && IsLive(behaviour))
                {
                    behaviour._started = true;
                    Send(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in LiveBehaviours())
            {
                if (behaviour._started && IsLive(behaviour))
                {
                    Send(behaviour, "Update");
                }
            }
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                coroutine.Tick();
            }

            _inFrame = false;
            foreach (GameObject gameObject in _toDestroy.ToArray())
            {
                DestroyNow(gameObject);
            }
            _toDestroy.Clear();
            if (_sceneToLoad != null)
            {
                string sceneName = _sceneToLoad;
                _sceneToLoad = null;
                Load(sceneName);
            }
            ClearInput();
        }

        internal static void LoadScene(string sceneName)
        {
            if (_inFrame)
            {
                _sceneToLoad = sceneName;
            }
            else
            {
                Load(sceneName);
            }
        }

        internal static void DestroyLater(GameObject gameObject)
        {
            if (!_toDestroy.Contains(gameObject))
            {
                _toDestroy.Add(gameObject);
            }
        }

        internal static void ActiveChanged(GameObject gameObject, bool wasActive)
        {
            bool isActive = gameObject.activeInHierarchy;
            if (wasActive && !isActive)
            {
                Disable(gameObject);
            }
            else if (!wasActive && isActive)
            {
                Enable(gameObject);
            }
        }

        /// <summary>
        /// Awake (the first time) and OnEnable for the behaviours on the object and under it.
        /// </summary>
        internal static void Enable(GameObject gameObject)
        {
            if (_loading || gameObject.IsAsset || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component component in gameObject._components.ToArray())
            {
                if (component is MonoBehaviour behaviour && gameObject.activeInHierarchy)
                {
                    if (!behaviour._awoken)
                    {
                        behaviour._awoken = true;
                        Send(behaviour, "Awake");
                    }
                    if (behaviour.enabled)
                    {
                        Send(behaviour, "OnEnable");
                    }
                }
            }
            foreach (Transform child in gameObject.transform._children.ToArray())
            {
                Enable(child.gameObject);
            }
        }

        /// <summary>
        /// OnDisable and the end of every coroutine for the behaviours on the object and under it.
        /// </summary>
        internal static void Disable(GameObject gameObject)
        {
            foreach (Component component in gameObject._components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    if (behaviour._awoken && behaviour.enabled)
                    {
                        Send(behaviour, "OnDisable");
                    }
                    behaviour.StopAllCoroutines();
                }
            }
            foreach (Transform child in gameObject.transform._children.ToArray())
            {
                if (child.gameObject._activeSelf)
                {
                    Disable(child.gameObject);
                }
            }
        }

        /// <summary>
        /// Calls a message method (private, as the engine finds them) if the behaviour's class has
        /// one; an exception is written to standard error and play goes on.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string message)
        {
            (Type, string) key = (behaviour.GetType(), message);
            if (!_messages.TryGetValue(key, out MethodInfo method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type type = key.Item1; method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, flags, null, Type.EmptyTypes, null);
                }
                _messages[key] = method;
            }
            try
            {
                method?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException);
            }
        }

        internal static void Report(Exception e)
        {
            Console.Error.WriteLine(e);
        }

        private static void Load(string sceneName)
        {
            foreach (GameObject gameObject in _objects.ToArray())
            {
                if (gameObject.transform.parent == null)
                {
                    DestroyNow(gameObject);
                }
            }

            _loading = true;
            try
            {
                _scenes[sceneName]();
            }
            finally
            {
                _loading = false;
            }
            foreach (GameObject gameObject in _objects.ToArray())
            {
                if (gameObject.transform.parent == null)
                {
                    Enable(gameObject);
                }
            }
        }

        private static void DestroyNow(GameObject gameObject)
        {
            if (gameObject._destroyed)
            {
                return;
            }
            if (gameObject.activeInHierarchy)
            {
                Disable(gameObject);
            }
            gameObject.transform.Attach(null);
            Forget(gameObject);
            MarkDestroyed(gameObject);
        }

        private static void MarkDestroyed(GameObject gameObject)
        {
            gameObject._destroyed = true;
            foreach (Transform child in gameObject.transform._children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        private static void Forget(GameObject gameObject)
        {
            _objects.Remove(gameObject);
            foreach (Transform child in gameObject.transform._children)
            {
                Forget(child.gameObject);
            }
        }

        private static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in _objects)
            {
                foreach (Component component in gameObject._components)
                {
                    if (component is MonoBehaviour behaviour && IsLive(behaviour))
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            return behaviours;
        }

        private static bool IsLive(MonoBehaviour behaviour)
        {
            return behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static void ClearInput()
        {
            Input._keys.Clear();
            Input._buttons.Clear();
        }
    }
}
