// Stand-in for the Unity engine (see README.md): game objects, their components and hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized]
        internal readonly List<Component> m_components = new List<Component>();
        [NonSerialized]
        internal readonly List<GameObject> m_children = new List<GameObject>();
        [NonSerialized]
        internal GameObject m_parent;
        /// <summary> Scene of a root object, null for an asset </summary>
        [NonSerialized]
        internal Scene m_scene;
        [NonSerialized]
        internal bool m_isActive = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, SceneManager.SceneForNewObjects)
        {
        }

        internal GameObject(string name, Scene scene)
        {
            this.name = name;
            m_components.Add(new Transform { m_gameObject = this });
            Attach(null, scene);
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        /// <summary> Active itself and under active parents </summary>
        internal bool IsActive
        {
            get { return m_isActive && (m_parent == null || m_parent.IsActive); }
        }

        internal Scene RootScene
        {
            get { return m_parent != null ? m_parent.RootScene : m_scene; }
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.m_gameObject = this;

            if (component is Transform transform)
            {
                // A RectTransform takes the place of the Transform
                transform.localPosition = this.transform.localPosition;
                transform.localRotation = this.transform.localRotation;
                transform.localScale = this.transform.localScale;
                m_components[0] = transform;
            }
            else
            {
                m_components.Add(component);
            }

            AwakeAll();
            return component;
        }

        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        public Component[] GetComponents(Type type)
        {
            return m_components.Where(component => type.IsInstanceOfType(component)).ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !IsActive)
            {
                return new T[0];
            }
            return m_components.OfType<T>()
                .Concat(m_children.SelectMany(child => child.GetComponentsInChildren<T>(includeInactive)))
                .ToArray();
        }

        public void SetActive(bool value)
        {
            m_isActive = value;
            AwakeAll();
        }

        /// <summary>
        /// Awake of the behaviours not yet awoken, once the object is active in a scene
        /// </summary>
        internal void AwakeAll()
        {
            if (RootScene == null)
            {
                return;
            }

            foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(false))
            {
                if (!behaviour.m_isAwoken)
                {
                    behaviour.m_isAwoken = true;
                    behaviour.Call("Awake");
                }
            }
        }

        internal void Detach()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            else if (m_scene != null)
            {
                m_scene.m_roots.Remove(this);
            }
            m_parent = null;
            m_scene = null;
        }

        internal void Attach(GameObject parent, Scene scene)
        {
            if (parent != null)
            {
                m_parent = parent;
                parent.m_children.Add(this);
            }
            else if (scene != null)
            {
                m_scene = scene;
                scene.m_roots.Add(this);
            }
        }
    }

    public class Component : Object
    {
        [NonSerialized]
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public T GetComponent<T>()
        {
            return m_gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        /// <summary> World position: the parent's position plus the local one (rotation and scale are not applied) </summary>
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public Transform parent
        {
            get { return gameObject.m_parent?.transform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return gameObject.m_children.Count; }
        }

        public Transform GetChild(int index)
        {
            return gameObject.m_children[index].transform;
        }

        /// <summary> Local values are kept; a root stays in the scene it was in </summary>
        public void SetParent(Transform parent)
        {
            Scene scene = gameObject.RootScene;
            gameObject.Detach();
            gameObject.Attach(parent?.gameObject, scene);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchoredPosition { get; set; }
    }
}
