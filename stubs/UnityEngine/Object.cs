// Stand-in of the engine (not the engine itself): the base of everything the engine owns, with
// Instantiate copying a whole hierarchy as the engine's serializer does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        private string _name;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Copies the original's whole hierarchy. Serialized fields (public or [SerializeField]) are
        /// copied, and a reference into the copied hierarchy points at its copy; other fields keep
        /// their initial values. The copy gets Awake and OnEnable at once if it is active.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject;
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyHierarchy(source, null, copies);
            copy.name = source.name + "(Clone)";

            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, copies);
                }
            }

            Engine.Enable(copy);
            return (T)copies[original];
        }

        /// <summary>
        /// The object goes at the end of the frame, its children with it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            Engine.DestroyLater((GameObject)obj);
        }

        private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name);
            copy._activeSelf = source._activeSelf;
            copy.transform.Attach(parent);
            copies[source] = copy;
            copies[source.transform] = copy.transform;

            foreach (Component component in source._components)
            {
                if (component is not Transform)
                {
                    copies[component] = copy.AddComponent(component.GetType());
                }
            }
            foreach (Transform child in source.transform._children)
            {
                CopyHierarchy(child.gameObject, copy.transform, copies);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> copies)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type type = from.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        field.SetValue(to, Remap(field.GetValue(from), copies));
                    }
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> copies)
        {
            if (value is Object obj)
            {
                return copies.TryGetValue(obj, out Object copy) ? copy : obj;
            }
            if (value is Array array)
            {
                Array result = (Array)array.Clone();
                for (int i = 0; i < result.Length; i++)
                {
                    result.SetValue(Remap(result.GetValue(i), copies), i);
                }
                return result;
            }
            return value;
        }
    }
}
