// Stand-in for Unity (UnityEngine): Object, GameObject, Component, Transform and MonoBehaviour, done plainly,
// with only what the game's scripts call and what its start needs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object tests false.
        public static implicit operator bool(Object o)
        {
            return o != null && !o.destroyed;
        }

        public override string ToString()
        {
            return (this is Component c ? c.gameObject.name : name) + " (" + GetType().FullName + ")";
        }

        // Clones the original's GameObject with all its components; each clone has the original's serialized fields.
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            GameObject clone = new GameObject(source.name + "(Clone)") { layer = source.layer };
            clone.transform.parent = parent;
            clone.transform.position = position;
            // Only the GameObject's own components are cloned, not its children, and the rotation
            // argument is ignored, unlike Unity, which clones the whole hierarchy.
            foreach (Component component in source.components.Skip(1))
            {
                Component copy = (Component)Activator.CreateInstance(component.GetType());
                foreach (var field in Engine.SerializedFields(component.GetType()))
                {
                    field.SetValue(copy, field.GetValue(component));
                }
                clone.Add(copy);
            }
            Engine.Wake(clone);
            return original is GameObject ? (T)(Object)clone : (T)(Object)clone.GetComponent(original.GetType());
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            Engine.doomed.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        // A GameObject made outside the scene is a prefab: it is only instantiated.
        public GameObject(string name, bool inScene = true)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (inScene)
            {
                Engine.scene.Add(this);
            }
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            foreach (GameObject g in Engine.scene.ToArray())
            {
                Engine.Wake(g);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Add(component);
            return component;
        }

        internal void Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Engine.Fill(component);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Assigning parent keeps the stored local offset, so the world position follows the new
        /// parent, unlike Unity, whose parent setter keeps the world position.
        /// </summary>
        public Transform parent;
        private Vector3 localPosition;

        // The world position; a child keeps its place relative to its parent.
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.routines.RemoveAll(r => r.owner == this);
        }
    }
}
