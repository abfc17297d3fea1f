// Stand-in for the Unity engine: objects, game objects and components, with Unity's null rule for destroyed objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";
        internal bool Destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.Destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.LiveObjects()
                .Where(go => go.activeInHierarchy)
                .SelectMany(go => go.Components.OfType<T>())
                .ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Engine.Instantiate(original, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var clone = Engine.Instantiate(original, null);
            var t = TransformOf(clone);
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return clone;
        }

        private static Transform TransformOf(Object o)
        {
            if (o is GameObject go) return go.transform;
            if (o is Component c) return c.transform;
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _activeSelf = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            var t = new RectTransform();
            t.Attach(this);
            Components.Add(t);
            transform = t;
            Engine.Register(this);
        }

        public Transform transform { get; private set; }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return _activeSelf; }
        }

        public bool activeInHierarchy
        {
            get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var was = activeInHierarchy;
            _activeSelf = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        internal void SetActiveQuietly(bool value)
        {
            _activeSelf = value;
        }

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Components.Add(c);
            Engine.Attached(c);
            if (activeInHierarchy && !Engine.Loading) Engine.Awaken(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in Components)
                if (c is T t && !c.Destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.Destroyed);
        }

        public T[] GetComponents<T>()
        {
            return Components.Where(c => !c.Destroyed).OfType<T>().ToArray();
        }

        public void SendMessage(string methodName)
        {
            Engine.SendMessage(this, methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Engine.SendMessage(this, methodName, value, true);
        }
    }

    public class Component : Object
    {
        private GameObject _gameObject;

        internal void Attach(GameObject go)
        {
            _gameObject = go;
        }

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
            set { _gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy) return;
            found.AddRange(t.gameObject.Components.Where(c => !c.Destroyed).OfType<T>());
            foreach (var child in t.Children) Collect(child, includeInactive, found);
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.Awoken)
                    Engine.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled
        {
            get { return _enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;

        public void Invoke(string methodName, float time)
        {
            Engine.Invoke(this, methodName, time);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.StopCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutine(this, null);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }
}
