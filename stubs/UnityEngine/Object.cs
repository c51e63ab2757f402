// Stand-in for the Unity engine (see README.md): objects, their destruction, lookup and copies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Base of every engine object: compares equal to null once destroyed
    /// </summary>
    public class Object
    {
        [NonSerialized]
        internal bool m_isDestroyed;

        public string name { get; set; }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y))
            {
                return IsNull(x) && IsNull(y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return this == other as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.m_isDestroyed;
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }

            if (obj is GameObject gameObject)
            {
                foreach (GameObject child in gameObject.m_children.ToList())
                {
                    Destroy(child);
                }
                foreach (Component component in gameObject.m_components.ToList())
                {
                    Destroy(component);
                }
                gameObject.Detach();
            }
            else if (obj is Component component)
            {
                component.gameObject.m_components.Remove(component);
                if (component is MonoBehaviour behaviour && behaviour.m_isAwoken)
                {
                    behaviour.Call("OnDestroy");
                }
            }
            obj.m_isDestroyed = true;
        }

        public static void DestroyImmediate(Object obj)
        {
            Destroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject root = target is Component component ? component.gameObject : target as GameObject;
            while (root != null && root.m_parent != null)
            {
                root = root.m_parent;
            }

            if (root != null && root.m_scene != null)
            {
                root.Detach();
                root.Attach(null, SceneManager.s_dontDestroyScene);
            }
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return SceneManager.s_loadedScenes.SelectMany(scene => scene.m_roots)
                .SelectMany(root => root.GetComponentsInChildren<Component>(true))
                .Where(component => type.IsInstanceOfType(component))
                .ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (original is GameObject gameObject)
            {
                var copies = new Dictionary<Object, Object>();
                GameObject copy = Copy(gameObject, copies);
                foreach (KeyValuePair<Object, Object> pair in copies.Where(pair => pair.Key is Component).ToList())
                {
                    CopyFields(pair.Key, pair.Value, copies);
                }

                copy.name = original.name + "(Clone)";
                copy.Attach(null, SceneManager.SceneForNewObjects);
                copy.AwakeAll();
                return copy as T;
            }

            T clone = (T)original.MemberwiseClone();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T clone = Instantiate(original);
            if (clone is GameObject gameObject)
            {
                gameObject.transform.localPosition = position;
                gameObject.transform.localRotation = rotation;
            }
            return clone;
        }

        /// <summary>
        /// Copies a game object and its children with a new, not yet awoken, instance of each component
        /// </summary>
        static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name, null);
            copy.m_isActive = original.m_isActive;
            copy.m_components.Clear();
            copies.Add(original, copy);

            foreach (Component component in original.m_components)
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                componentCopy.m_gameObject = copy;
                copy.m_components.Add(componentCopy);
                copies.Add(component, componentCopy);
            }

            foreach (GameObject child in original.m_children)
            {
                Copy(child, copies).Attach(copy, null);
            }
            return copy;
        }

        /// <summary>
        /// Copies every instance field but the engine's own, pointing references inside the copied hierarchy at the copies
        /// </summary>
        static void CopyFields(Object original, Object copy, Dictionary<Object, Object> copies)
        {
            for (Type type = original.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }

                    object value = field.GetValue(original);
                    if (value is Object obj && copies.ContainsKey(obj))
                    {
                        value = copies[obj];
                    }
                    field.SetValue(copy, value);
                }
            }
        }
    }
}
