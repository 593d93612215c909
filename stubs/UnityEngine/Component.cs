// Stand-in of the engine (not the engine itself): components, the transform hierarchy, behaviours
// and their coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public Transform transform
        {
            get { return _gameObject.transform; }
        }

        public override string name
        {
            get { return _gameObject.name; }
        }

        public T GetComponent<T>() where T : class
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>() where T : class
        {
            List<T> found = new List<T>();
            foreach (Component component in _gameObject._components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            return found.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            List<T> found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform node, bool includeInactive, List<T> found) where T : class
        {
            if (!includeInactive && !node.gameObject.activeInHierarchy)
            {
                return;
            }
            found.AddRange(node.GetComponents<T>());
            foreach (Transform child in node._children)
            {
                Collect(child, includeInactive, found);
            }
        }
    }

    /// <summary>
    /// A rotation is kept as its Euler angles in degrees: nothing here composes rotations.
    /// </summary>
    public struct Quaternion
    {
        internal Vector3 _euler;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { _euler = new Vector3(x, y, z) };
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;

        [field: SerializeField] public Vector3 localPosition { get; set; }
        [field: SerializeField] public Vector3 localScale { get; set; } = Vector3.one;
        [field: SerializeField] public Vector3 localEulerAngles { get; set; }

        public Quaternion localRotation
        {
            get { return Quaternion.Euler(localEulerAngles.x, localEulerAngles.y, localEulerAngles.z); }
            set { localEulerAngles = value._euler; }
        }

        /// <summary>
        /// The world up axis, turned by the rotations about z of the transform and its parents.
        /// </summary>
        public Vector3 up
        {
            get
            {
                // Only the z angles are summed, and x and y rotations and any scale are ignored,
                // unlike Unity, which uses the full world rotation.
                float angle = 0f;
                for (Transform t = this; t != null; t = t._parent)
                {
                    angle += t.localEulerAngles.z;
                }
                float radians = angle * (float)System.Math.PI / 180f;
                return new Vector3(-(float)System.Math.Sin(radians), (float)System.Math.Cos(radians), 0f);
            }
        }

        /// <summary>
        /// Reparenting keeps the local position, rotation and scale.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                bool wasActive = gameObject.activeInHierarchy;
                // Unity's parent setter instead keeps the world position and changes the local
                // values to match.
                Attach(value);
                Engine.ActiveChanged(gameObject, wasActive);
            }
        }

        internal void Attach(Transform parent)
        {
            _parent?._children.Remove(this);
            _parent = parent;
            _parent?._children.Add(this);
        }
    }

    public class Behaviour : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();
        internal bool _awoken;
        internal bool _started;

        /// <summary>
        /// Runs the coroutine at once up to its first yield. As in the engine, a coroutine cannot
        /// start on an inactive object: an error is written and nothing runs.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                System.Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine coroutine = new Coroutine(this, routine);
            _coroutines.Add(coroutine);
            Engine._coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(Coroutine coroutine)
        {
            coroutine?.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                coroutine.Stop();
            }
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    /// <summary>
    /// A running coroutine. It resumes on the next frame after `yield return null`, once the game
    /// time of a WaitForSeconds has passed, or as soon as a coroutine it yielded has ended.
    /// </summary>
    public sealed class Coroutine
    {
        private readonly MonoBehaviour _owner;
        private readonly IEnumerator _routine;
        private double _resumeTime;
        private int _yieldFrame;
        private Coroutine _waitingOn;
        private Coroutine _waiter;
        internal bool _done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            _owner = owner;
            _routine = routine;
        }

        internal void Tick()
        {
            if (_done || _waitingOn != null || _yieldFrame == Engine._frame || Engine._time < _resumeTime)
            {
                return;
            }
            Step();
        }

        internal void Step()
        {
            bool more;
            try
            {
                more = _routine.MoveNext();
            }
            catch (System.Exception e)
            {
                Engine.Report(e);
                more = false;
            }
            if (_done)
            {
                return;
            }
            if (!more)
            {
                Stop();
                if (_waiter != null && !_waiter._done)
                {
                    _waiter._waitingOn = null;
                    _waiter.Step();
                }
                return;
            }

            _yieldFrame = Engine._frame;
            _resumeTime = 0;
            object yielded = _routine.Current;
            if (yielded is WaitForSeconds wait)
            {
                _resumeTime = Engine._time + wait._seconds;
            }
            else if (yielded is Coroutine other && !other._done)
            {
                _waitingOn = other;
                other._waiter = this;
            }
        }

        internal void Stop()
        {
            _done = true;
            _owner._coroutines.Remove(this);
            Engine._coroutines.Remove(this);
        }
    }
}
