// Stand-in of the engine (not the engine itself): time, input, cursor, application, resources and
// scene loading, all answered by the frame loop in Engine.cs.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        None,
        Escape,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    /// <summary>
    /// A key or button is down for the one frame in which the host presses it.
    /// </summary>
    public static class Input
    {
        internal static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> _buttons = new HashSet<int>();

        public static bool GetKeyDown(KeyCode key) => _keys.Contains(key);

        public static bool GetMouseButtonDown(int button) => _buttons.Contains(button);
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Application
    {
        /// <summary>
        /// Ends the run: the host stops playing frames.
        /// </summary>
        public static void Quit()
        {
            Engine.HasQuit = true;
        }
    }

    /// <summary>
    /// Serves the assets that the host registered with Engine.AddAsset; the stand-in keeps them for
    /// the whole run, so there is nothing to unload.
    /// </summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Engine._assets.TryGetValue(path, out Object asset) ? asset as T : null;
        }

        public static void UnloadUnusedAssets()
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Destroys the objects of the current scene and builds the named one; called during a
        /// frame, it happens at the end of that frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
