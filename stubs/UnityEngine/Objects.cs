// Stand-in for the Unity engine: objects, components and scripts. Only what the game's scripts call,
// plus what the start needs to lay out a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static void Destroy(Object obj)
        {
            // Destroying a component here destroys its whole GameObject, and at once, unlike
            // Unity, which removes only that component and does so at the end of the frame.
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            go?.Kill();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.Persistent = true;
        }

        /// <summary>Puts a copy of a prefab (or of a component's object) in the current scene.</summary>
        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var source = original as GameObject ?? ((Component)original).gameObject;
            int first = Engine.Objects.Count;
            var copy = source.Copy(null);
            Engine.Wake(Engine.Objects.Skip(first).ToList());
            if (original is Component component) return copy.Components[source.Components.IndexOf(component)];
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool Persistent, Alive = true;
        bool active = true;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.Objects.Add(this);
        }

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == active) return;
            active = value;
            Engine.Print(name, value ? "active" : "inactive");
        }

        public static GameObject Find(string name)
        {
            // The whole name must match in this stub, unlike Unity, where a name with slashes is
            // followed as a path through the hierarchy.
            return Engine.Objects.FirstOrDefault(o => o.name == name && o.Alive && o.activeInHierarchy);
        }

        public T GetComponent<T>() where T : class => GetComponent(typeof(T)) as T;
        public Component GetComponent(Type type) => Components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() where T : class => Components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() where T : class
        {
            // Inactive children are searched too in this stub, unlike Unity's default
            // GetComponentInChildren, which skips inactive objects.
            return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return transform as RectTransform ?? ReplaceTransform(new RectTransform());
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            if ((component is UI.Graphic || component is UI.Selectable || component is Canvas) && !(transform is RectTransform))
                ReplaceTransform(new RectTransform());
            return component;
        }

        RectTransform ReplaceTransform(RectTransform rect)
        {
            var old = transform;
            rect.parent = old.parent;
            rect.children.AddRange(old.children);
            foreach (var child in old.children) child.parent = rect;
            if (old.parent != null) old.parent.children[old.parent.children.IndexOf(old)] = rect;
            rect.Place(old.position, old.eulerAngles);
            Components[Components.IndexOf(old)] = rect;
            rect.gameObject = this;
            transform = rect;
            return rect;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
        }

        /// <summary>Sends a parameterless method to every script on the object, as Unity's event
        /// wiring does.</summary>
        public void SendMessage(string method)
        {
            foreach (var behaviour in Components.OfType<MonoBehaviour>().ToList()) Engine.Call(behaviour, method);
        }

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name + (parent == null ? "(Clone)" : ""));
            copy.active = active;
            copy.transform.Place(transform.position, transform.eulerAngles);
            if (transform is RectTransform) copy.AddComponent(typeof(RectTransform));
            foreach (var component in Components.Where(c => !(c is Transform)))
            {
                var clone = component.Clone();
                copy.Attach(clone);
            }
            copy.transform.parent = parent;
            parent?.children.Add(copy.transform);
            foreach (var child in transform.children) child.gameObject.Copy(copy.transform);
            return copy;
        }

        internal void Kill()
        {
            if (!Alive) return;
            Alive = false;
            foreach (var child in transform.children.ToList()) child.gameObject.Kill();
            transform.parent?.children.Remove(transform);
            Engine.Objects.Remove(this);
            Engine.Forget(this);
            EventSystems.EventSystem.Forget(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>() where T : class => gameObject.GetComponentInChildren<T>();
        /// <summary>
        /// A field-by-field copy, so fields that refer to objects inside the copied hierarchy still
        /// point at the originals, whereas Unity's Instantiate points them at the copies.
        /// </summary>
        internal virtual Component Clone() => (Component)MemberwiseClone();

        /// <summary>On screen: the object is active and every canvas above it (itself included) is
        /// shown.</summary>
        public bool OnScreen
        {
            get
            {
                if (!gameObject.activeInHierarchy) return false;
                for (var t = transform; t != null; t = t.parent)
                    if (t.gameObject.GetComponent<Canvas>() is Canvas c && !c.enabled) return false;
                return true;
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set { if (value != isEnabled) { isEnabled = value; EnabledChanged(); } }
        }
        protected virtual void EnabledChanged() { }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
        public void Invoke(string methodName, float time) => Engine.Invoke(this, methodName, time);
    }

    public sealed class Coroutine { }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 where;
        public Vector3 eulerAngles { get; private set; }

        public Vector3 position
        {
            get => where;
            set
            {
                if (value.x == where.x && value.y == where.y && value.z == where.z) return;
                where = value;
                if (!(this is RectTransform)) Engine.Print(name, "position " + value);
            }
        }
        /// <summary>
        /// Local and world position are the same value in this stub, whereas Unity keeps
        /// localPosition relative to the parent.
        /// </summary>
        public Vector3 localPosition { get => position; set => position = value; }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles = new Vector3(eulerAngles.x + xAngle, eulerAngles.y + yAngle, eulerAngles.z + zAngle);
        }

        public void Translate(Vector3 translation)
        {
            position = new Vector3(where.x + translation.x, where.y + translation.y, where.z + translation.z);
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        internal void Place(Vector3 at, Vector3 angles) { where = at; eulerAngles = angles; }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
