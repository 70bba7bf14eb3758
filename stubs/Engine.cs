// Stand-in for the Unity engine, not Unity itself: objects, components, the scene and the frame
// loop, only as far as the scripts in src/ and the host in example/ need them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

#pragma warning disable CS0660, CS0661 // Equality stays by reference; == also treats destroyed as null.
namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        static bool Alive(Object o) => o is not null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        internal Object Duplicate() => (Object)MemberwiseClone();

        public static void Destroy(Object o) => Engine.doomed.Add(o);
        public static void DestroyImmediate(Object o) => Engine.Kill(o);
        public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        /// <summary>
        /// Only a GameObject is copied here. Any other Object, such as a component, reaches Copy as
        /// null and throws, unlike Unity, which clones a component's GameObject and returns the
        /// copied component.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object =>
            (T)(Object)Engine.Copy(original as GameObject, parent);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        internal bool live, kept;
        public Transform transform { get; private set; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        /// <summary>A RequireComponent is added first. A RectTransform takes the Transform's place.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            if (c is Transform t)
            {
                if (transform == null) components.Add(t); else components[0] = t;
                transform = t;
            }
            else components.Add(c);
            if (live && activeInHierarchy) Engine.Wake(this);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).FirstOrDefault();
        internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            var was = activeInHierarchy;
            activeSelf = value;
            if (was) Engine.Sleep(this);
            else if (live && activeInHierarchy) Engine.Wake(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, on, started;
        internal List<Coroutine> routines = new();

        /// <summary>Runs to the first yield at once; the engine steps it each frame after that.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // This stub starts the routine even when its object is inactive, unlike Unity, which
            // logs an error and does not start it.
            var c = new Coroutine { routine = routine };
            if (Engine.Advance(c)) routines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine c) => routines.Remove(c);
        public void StopAllCoroutines() => routines.Clear();
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
    }

    /// <summary>The host's handle on the stand-in: it resets the world and steps frames.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        internal static readonly List<Object> doomed = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        const BindingFlags Declared = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly;

        public static void Reset()
        {
            objects.Clear();
            doomed.Clear();
            SceneManager.next = null;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.strings.Clear();
            Application.quitRequested = false;
            Screen.orientation = ScreenOrientation.Portrait;
            QualitySettings.vSyncCount = 1;
            EventSystems.EventSystem.current.pointerOverUI = false;
        }

        /// <summary>One frame: the host's input, Start for new behaviours, Update, coroutines,
        /// then what was destroyed and a scene that was asked for. The input lasts this frame.</summary>
        public static void Step(Action input = null)
        {
            Time.Advance();
            input?.Invoke();
            // Only Start and Update run each frame in this stub; LateUpdate and FixedUpdate are
            // never called, unlike Unity.
            var behaviours = objects.Where(g => g.live && g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => b.on && !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in behaviours.Where(b => b.on && b.started)) Call(b, "Update");
            foreach (var b in objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                foreach (var c in b.routines.ToList())
                    if (b.routines.Contains(c) && c.frame < Time.frameCount && !(c.wait is YieldInstruction y && y.keepWaiting) && !Advance(c))
                        b.routines.Remove(c);
            foreach (var o in doomed.ToList()) Kill(o);
            doomed.Clear();
            Input.Reset();
            if (SceneManager.next != null) Load();
        }

        static void Load()
        {
            var name = SceneManager.next;
            SceneManager.next = null;
            if (!SceneManager.scenes.TryGetValue(name, out var build))
            {
                Debug.LogError($"Scene '{name}' is not registered");
                return;
            }
            foreach (var g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) Kill(g);
            SceneManager.active = new Scene { name = name };
            build();
            foreach (var g in objects.Where(g => !g.live && g.transform.parent == null).ToList()) Wake(g);
        }

        internal static bool Advance(Coroutine c)
        {
            c.frame = Time.frameCount;
            try
            {
                if (!c.routine.MoveNext()) return false;
                c.wait = c.routine.Current;
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        internal static void Wake(GameObject root)
        {
            foreach (var g in root.Tree().ToList())
            {
                g.live = true;
                if (!g.activeInHierarchy) continue;
                foreach (var b in g.components.OfType<MonoBehaviour>().Where(b => !b.on).ToList())
                {
                    if (!b.awoken)
                    {
                        b.awoken = true;
                        Call(b, "Awake");
                    }
                    b.on = true;
                    Call(b, "OnEnable");
                }
            }
        }

        internal static void Sleep(GameObject root)
        {
            foreach (var b in root.Tree().SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.on).ToList()) Disable(b);
        }

        /// <summary>OnDisable, and the behaviour's coroutines end.</summary>
        static void Disable(MonoBehaviour b)
        {
            b.on = false;
            b.routines.Clear();
            Call(b, "OnDisable");
        }

        /// <summary>
        /// No OnDestroy is called for a destroyed behaviour in this stub, unlike Unity, which calls
        /// it for behaviours that had been awoken.
        /// </summary>
        internal static void Kill(Object o)
        {
            if (!o) return;
            if (o is Component c)
            {
                if (c is MonoBehaviour b && b.on) Disable(b);
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            var go = (GameObject)o;
            Sleep(go);
            go.transform.SetParent(null, false);
            foreach (var g in go.Tree().ToList())
            {
                g.destroyed = true;
                g.components.ForEach(k => k.destroyed = true);
                objects.Remove(g);
            }
        }

        /// <summary>Instantiate: a live copy whose references into the original point into the copy.</summary>
        internal static GameObject Copy(GameObject original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>();
            var copy = Clone(original, map);
            // Only fields holding an Object, or a generic list with Objects in it, are remapped
            // here. Other reference fields, such as a list of plain values, stay shared by the
            // original and the copy, unlike Unity, which gives the copy its own serialized values.
            foreach (var k in map.Values.OfType<Component>().Where(k => k is not Transform))
                foreach (var f in Fields(k.GetType()))
                {
                    var v = f.GetValue(k);
                    if (v is Object o && map.TryGetValue(o, out var m)) f.SetValue(k, m);
                    else if (v is IList list && f.FieldType.IsGenericType && list.OfType<Object>().Any())
                    {
                        var mapped = (IList)Activator.CreateInstance(f.FieldType);
                        foreach (var e in list) mapped.Add(e is Object eo && map.TryGetValue(eo, out var em) ? em : e);
                        f.SetValue(k, mapped);
                    }
                }
            copy.transform.SetParent(parent, false);
            Wake(copy);
            return copy;
        }

        static GameObject Clone(GameObject g, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, unlike Unity, which adds (Clone) to the name of
            // the instantiated object.
            var copy = new GameObject(g.name) { activeSelf = g.activeSelf };
            map[g] = copy;
            map[g.transform] = copy.transform;
            copy.transform.localPosition = g.transform.localPosition;
            copy.transform.localRotation = g.transform.localRotation;
            copy.transform.localScale = g.transform.localScale;
            foreach (var c in g.components.Skip(1))
            {
                var k = (Component)c.Duplicate();
                k.gameObject = copy;
                if (k is MonoBehaviour b)
                {
                    b.awoken = b.on = b.started = false;
                    b.routines = new();
                }
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (var child in g.transform.children) Clone(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        /// <summary>A script's callback by name, private ones of base classes included. What it
        /// throws is logged and the frame goes on.</summary>
        static void Call(MonoBehaviour b, string name)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = Types(b.GetType()).Select(t => t.GetMethod(name, Declared, Type.EmptyTypes)).FirstOrDefault(x => x != null);
            try
            {
                // A Start that returns IEnumerator only builds its iterator here, and its body
                // never runs, unlike Unity, which runs such a Start as a coroutine.
                m?.Invoke(b, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static IEnumerable<Type> Types(Type t)
        {
            for (; t != null; t = t.BaseType) yield return t;
        }

        internal static IEnumerable<FieldInfo> Fields(Type t) => Types(t).SelectMany(x => x.GetFields(Declared));
    }
}
