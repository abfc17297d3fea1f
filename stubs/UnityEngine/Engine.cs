// Stand-in for the Unity engine: the player loop (lifecycle by reflection, coroutines, Invoke, Destroy, fixed steps) that the start and the tests drive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> Scripts = new List<MonoBehaviour>();
        private static readonly List<Rigidbody2D> Bodies = new List<Rigidbody2D>();
        private static readonly List<MonoBehaviour> Starting = new List<MonoBehaviour>();
        private static readonly Dictionary<string, List<MonoBehaviour>> Ticking = new Dictionary<string, List<MonoBehaviour>>
        {
            { "FixedUpdate", new List<MonoBehaviour>() }, { "Update", new List<MonoBehaviour>() }, { "LateUpdate", new List<MonoBehaviour>() },
            { "OnRenderImage", new List<MonoBehaviour>() }
        };
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(MonoBehaviour owner, string method, float time)> Invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<(Object target, float time)> Destroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new Dictionary<(Type, string, int), MethodInfo>();
        private static float _fixedAccumulator;

        public static int FrameCount { get; private set; }

        internal static bool Loading { get; private set; }

        /// <summary>Builds a scene as Unity loads one: objects and references first, then Awake and OnEnable on every active object.</summary>
        public static void LoadScene(Action build)
        {
            Loading = true;
            try
            {
                build();
            }
            finally
            {
                Loading = false;
            }
            foreach (var go in Objects.Where(o => o.transform.parent == null && o.activeSelf).ToList()) ActivationChanged(go, true);
        }

        /// <summary>Runs frames of FrameTime until the given unscaled seconds have passed.</summary>
        public static void Advance(float seconds)
        {
            var frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
            for (var i = 0; i < frames; i++) Step(FrameTime);
        }

        /// <summary>One frame: Start, the player's input and Start of what it made, FixedUpdate and physics, Update, Invoke, coroutines, LateUpdate, end of frame, Destroy.</summary>
        public static void Step(float dt, Action input = null)
        {
            FrameCount++;
            Time.Advance(dt);
            RunStarts();
            if (input != null)
            {
                input();
                RunStarts();
            }

            _fixedAccumulator += dt * Time.timeScale;
            // No maximum delta time caps the fixed steps, unlike Unity, so a dt equal to 50 times
            // fixedDeltaTime runs 50 rounds of FixedUpdate and physics in one frame.
            while (_fixedAccumulator >= Time.fixedDeltaTime)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                Time.InFixedStep = true;
                CallAll("FixedUpdate");
                foreach (var body in Bodies.ToArray())
                    if (!body.Destroyed && body.gameObject.activeInHierarchy) body.Step(Time.fixedDeltaTime);
                Time.InFixedStep = false;
            }

            CallAll("Update");
            foreach (var invoke in Invokes.Where(i => i.time <= Time.time).ToList())
            {
                Invokes.Remove(invoke);
                if (invoke.owner) Call(invoke.owner, invoke.method);
            }
            StepCoroutines(false);
            CallAll("LateUpdate");
            foreach (var mb in Ticking["OnRenderImage"].Where(b => !b.Destroyed && b.isActiveAndEnabled && b.GetComponent<Camera>()).ToArray()) Call(mb, "OnRenderImage", new RenderTexture(Screen.width, Screen.height, 24, RenderTextureFormat.Default), null);
            StepCoroutines(true);

            foreach (var d in Destroys.Where(d => d.time <= Time.time).ToList())
            {
                Destroys.Remove(d);
                DestroyNow(d.target);
            }
        }

        /// <summary>Start on every script that waits for it, also on those that a Start makes, as Unity does before their first update.</summary>
        private static void RunStarts()
        {
            MonoBehaviour[] starting;
            while ((starting = Starting.Where(b => !b.Destroyed && b.isActiveAndEnabled).ToArray()).Length > 0)
                foreach (var mb in starting)
                {
                    Starting.Remove(mb);
                    mb.Started = true;
                    if (Call(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
                }
        }

        /// <summary>Destroys every object and clears the loop, for a fresh scene.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            Objects.Clear();
            Scripts.Clear();
            Bodies.Clear();
            Starting.Clear();
            foreach (var ticking in Ticking.Values) ticking.Clear();
            Coroutines.Clear();
            Invokes.Clear();
            Destroys.Clear();
            _fixedAccumulator = 0f;
            Time.Reset();
            Input.Clear();
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return Objects.Where(o => !o.Destroyed).ToList();
        }

        private static void CallAll(string method)
        {
            foreach (var mb in Ticking[method].ToArray())
                if (mb.Started && !mb.Destroyed && mb.isActiveAndEnabled) Call(mb, method);
        }

        internal static void Register(GameObject go)
        {
            Objects.Add(go);
        }

        internal static void Attached(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                Scripts.Add(mb);
                foreach (var ticking in Ticking)
                    if (Find(mb.GetType(), ticking.Key, ticking.Key == "OnRenderImage" ? 2 : 0) != null) ticking.Value.Add(mb);
            }
            else if (c is Rigidbody2D body) Bodies.Add(body);
        }

        internal static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (Methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return Methods[key] = found;
        }

        /// <summary>Calls a message method if the behaviour has one; an exception is logged, as Unity does, and the loop goes on.</summary>
        public static object Call(MonoBehaviour mb, string method, params object[] args)
        {
            var m = Find(mb.GetType(), method, args.Length);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
                return null;
            }
        }

        internal static void SendMessage(GameObject go, string method, object value, bool withValue)
        {
            var received = false;
            foreach (var mb in go.Components.OfType<MonoBehaviour>().ToList())
            {
                var m = withValue ? Find(mb.GetType(), method, 1) : null;
                if (m == null) m = Find(mb.GetType(), method, 0);
                if (m == null) continue;
                received = true;
                Call(mb, method, m.GetParameters().Length == 1 ? new[] { value } : new object[0]);
            }
            if (!received) Debug.LogError("SendMessage " + method + " has no receiver!");
        }

        internal static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.Destroyed) return;
            if (!mb.Awoken)
            {
                mb.Awoken = true;
                Starting.Add(mb);
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.Destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (active && (!go.activeInHierarchy || Loading)) return;
            foreach (var mb in go.Components.OfType<MonoBehaviour>().ToList())
            {
                if (active) Awaken(mb);
                else if (mb.Awoken && mb.enabled)
                {
                    Call(mb, "OnDisable");
                    StopCoroutine(mb, null);
                }
            }
            foreach (var child in go.transform.Children.ToList())
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) Destroys.Add((obj, Time.time + t));
        }

        private static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.Children.ToList()) DestroyNow(child.gameObject);
                foreach (var c in go.Components.ToList()) DestroyComponent(c, go.activeInHierarchy);
                go.transform.DetachQuietly();
                Objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.Components.Remove(c);
            }
            obj.Destroyed = true;
        }

        private static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.Awoken)
            {
                if (active && mb.enabled) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
                StopCoroutine(mb, null);
                Invokes.RemoveAll(i => i.owner == mb);
            }
            c.Destroyed = true;
            if (c is MonoBehaviour script)
            {
                Scripts.Remove(script);
                Starting.Remove(script);
                foreach (var ticking in Ticking.Values) ticking.Remove(script);
            }
            else if (c is Rigidbody2D body) Bodies.Remove(body);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            Invokes.Add((owner, method, Time.time + delay));
        }

        // Coroutines

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            Coroutines.Add(co);
            Resume(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in Coroutines.Where(c => c.Owner == owner && (routine == null || c.Root == routine)).ToList())
            {
                co.Done = true;
                Coroutines.Remove(co);
            }
        }

        private static void StepCoroutines(bool endOfFrame)
        {
            foreach (var co in Coroutines.ToList())
            {
                if (co.Done || !co.Owner || co.Wait is WaitForEndOfFrame != endOfFrame) continue;
                if (co.Wait == null && co.Frame == FrameCount) continue;
                if (co.Wait is WaitForSeconds s && Time.time < co.WaitStart + s.Seconds) continue;
                if (co.Wait is Coroutine other && !other.Done) continue;
                if (co.Wait is WWW www) www.WaitUntilDone();
                Resume(co);
            }
            Coroutines.RemoveAll(c => c.Done || !c.Owner);
        }

        private static void Resume(Coroutine co)
        {
            while (co.Stack.Count > 0)
            {
                var top = co.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    co.Done = true;
                    return;
                }
                if (co.Done) return;
                if (!moved)
                {
                    co.Stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.Stack.Push(nested);
                    continue;
                }
                co.Wait = current is YieldInstruction || current is Coroutine || current is WWW ? current : null;
                co.WaitStart = Time.time;
                co.Frame = FrameCount;
                return;
            }
            co.Done = true;
        }

        // Instantiate: copies a GameObject tree with its components; references inside the tree point at the copies.

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            if (original is GameObject go) return (T)(Object)CloneTree(go, parent);
            if (original is Component c)
            {
                var root = CloneTree(c.gameObject, parent);
                return (T)(Object)root.Components[c.gameObject.Components.IndexOf(c)];
            }
            var copy = (T)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>());
            copy.name = original.name + "(Clone)";
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = CloneObjects(original, map);
            clone.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from) CopyFields(from, pair.Value, map);
            clone.transform.AttachQuietly(parent);
            if (clone.activeInHierarchy && !Loading) ActivationChanged(clone, true);
            return clone;
        }

        private static GameObject CloneObjects(GameObject original, Dictionary<object, object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            clone.SetActiveQuietly(original.activeSelf);
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (var c in original.Components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(clone);
                clone.Components.Add(copy);
                Attached(copy);
                map[c] = copy;
            }
            foreach (var child in original.transform.Children)
                CloneObjects(child.gameObject, map).transform.AttachQuietly(clone.transform);
            return clone;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                var engineType = t.Assembly == typeof(Object).Assembly;
                if (t == typeof(Component) || t == typeof(MonoBehaviour)) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (t == typeof(Transform) && f.Name == "_parent" || f.IsInitOnly) continue;
                    if (!engineType && !Serialized(f)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map, 0));
                }
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        private static object CloneValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null field is copied as null, while Unity gives a null field of a serializable
            // class a new empty instance when it instantiates.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (depth > 7) return null;
            if (value is Array array)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CloneValue(item, map, depth + 1));
                return copy;
            }
            // Structs come back as they are, so lists and Object references inside a serializable
            // struct stay shared with the original and are not remapped to the copies, while Unity
            // serializes such a struct field by field.
            if (value.GetType().IsValueType || value is Delegate) return value;
            if (value.GetType().IsDefined(typeof(SerializableAttribute)) && value.GetType().Assembly != typeof(object).Assembly)
            {
                var copy = RuntimeHelpers.GetUninitializedObject(value.GetType());
                CopyFields(value, copy, map);
                return copy;
            }
            // Any other reference, such as a Dictionary or a class without the Serializable
            // attribute, is shared between original and clone; Unity does not serialize such a
            // field, so its clone keeps the value its own field initializer gave it.
            return value;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        internal object Wait;
        internal float WaitStart;
        internal int Frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator root)
        {
            Owner = owner;
            Root = root;
            Stack.Push(root);
        }
    }
}
