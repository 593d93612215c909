// Stand-in of the engine (not the engine itself): a game object holds components and is active in
// the hierarchy while it and all its parents are active.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        internal bool _destroyed;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent(typeof(Transform));
            Engine._objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)_components[0]; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return _activeSelf && !_destroyed && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// An asset (a prefab) is never part of a scene: it gets no messages and no frames.
        /// </summary>
        internal bool IsAsset
        {
            get
            {
                Transform parent = transform.parent;
                return parent == null ? _isAsset : parent.gameObject.IsAsset;
            }
        }

        /// <summary>
        /// Deactivating calls OnDisable and stops every coroutine of the behaviours on the object and
        /// under it; activating calls Awake the first time, then OnEnable.
        /// </summary>
        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            Engine.ActiveChanged(this, wasActive);
        }

        /// <summary>
        /// Adds a component without any message: the host builds its scenes with it, and the engine
        /// sends Awake and OnEnable once the scene is built.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component._gameObject = this;
            _components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in _components)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
