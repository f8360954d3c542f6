// Stand-in for the Unity engine, which no package registry serves: objects, components, their
// lifecycle, frames, coroutines and scene loading, with only what the scripts in src/ and the host
// that drives them use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// Copies the original's object and its children with their components' field values;
        /// references among the copied components point to the copies. The copy wakes at once.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            Copy((original as Component)?.gameObject ?? (GameObject)(Object)original, null, copies);
            foreach (Component component in copies.Values.OfType<Component>())
            {
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(component) is Object value && copies.TryGetValue(value, out Object copy))
                        {
                            field.SetValue(component, copy);
                        }
                    }
                }
            }
            foreach (GameObject gameObject in copies.Values.OfType<GameObject>().ToList())
            {
                gameObject.Wake();
            }
            return (T)copies[original];
        }

        /// <summary>
        /// Removes the object and its children from the scene; they update no more.
        /// </summary>
        public static void Destroy(Object target)
        {
            // Only a GameObject is accepted here; a component throws InvalidCastException. The
            // object also goes at once and gets no OnDisable or OnDestroy. Unity also destroys
            // components, and it sends those messages and removes the object at the end of the
            // frame.
            var gameObject = (GameObject)target;
            gameObject.transform.SetParent(null);
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Destroy(child.gameObject);
            }
            Engine.objects.Remove(gameObject);
            Engine.StopCoroutines(gameObject);
        }

        private static void Copy(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            // The clone keeps the source's name here, where Unity's Instantiate appends (Clone) to
            // it.
            var copy = (GameObject)source.MemberwiseClone();
            copies[source] = copy;
            copy.isPrefab = false;
            copy.components = new List<Component>();
            foreach (Component component in source.components)
            {
                var componentCopy = (Component)component.MemberwiseClone();
                componentCopy.gameObject = copy;
                copies[component] = componentCopy;
                copy.components.Add(componentCopy);
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parent = parent;
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copy.transform, copies);
            }
            Engine.objects.Add(copy);
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        private bool _isPrefab;

        public GameObject(string name)
        {
            this.name = name;
            activeSelf = true;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; private set; }

        /// <summary>
        /// A prefab, and every child of one, is only copied by Instantiate: never awakened or updated.
        /// </summary>
        public bool isPrefab
        {
            get { return _isPrefab || (transform.parent != null && transform.parent.gameObject.isPrefab); }
            set { _isPrefab = value; }
        }

        internal IEnumerable<MonoBehaviour> behaviours => components.OfType<MonoBehaviour>().ToList();

        /// <summary>
        /// Finds an active scene object by name.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Only the object's own activeSelf is checked, so a child of an inactive parent is
            // still found here, unlike in Unity.
            return Engine.objects.FirstOrDefault(o => o.name == name && o.activeSelf && !o.isPrefab);
        }

        /// <summary>
        /// Adding a component here runs neither Awake nor OnEnable, even on an active scene object;
        /// Unity runs both at once.
        /// </summary>
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Only this object changes here. Its children keep activeSelf, keep updating and keep
        /// their coroutines. Unity deactivates and disables the whole hierarchy below it.
        /// </summary>
        public void SetActive(bool value)
        {
            if (value == activeSelf)
            {
                return;
            }
            activeSelf = value;
            if (value)
            {
                Wake();
            }
            else
            {
                foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabledCalled))
                {
                    behaviour.enabledCalled = false;
                    Engine.Send(behaviour, "OnDisable");
                }
                Engine.StopCoroutines(this);
            }
        }

        /// <summary>
        /// Runs a still-due Awake, then OnEnable, on each component of an active scene object.
        /// </summary>
        internal void Wake()
        {
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!activeSelf || isPrefab || Engine.building)
                {
                    return;
                }
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Engine.Send(behaviour, "Awake");
                }
                if (activeSelf && !behaviour.enabledCalled)
                {
                    behaviour.enabledCalled = true;
                    Engine.Send(behaviour, "OnEnable");
                }
            }
        }

        private Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (!components.Any(required.type.IsInstanceOfType))
                {
                    AddComponent(required.type);
                }
            }
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        private Transform _parent;

        public Vector3 localPosition { get; set; }

        /// <summary>
        /// Rotation and scale don't exist here, so world position is only the sum of offsets.
        /// </summary>
        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// Setting the parent keeps the world position.
        /// </summary>
        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public void SetParent(Transform parent)
        {
            Vector3 worldPosition = position;
            _parent?.children.Remove(this);
            _parent = parent;
            _parent?.children.Add(this);
            position = worldPosition;
        }

        /// <summary>
        /// Only a direct child with this exact name matches here; Unity's Find also follows a path
        /// such as a/b.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
        internal bool enabledCalled;

        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Creates the asset, sets its serialized fields, then calls its Awake, as loading an
        /// asset does.
        /// </summary>
        public static T CreateInstance<T>(params (string field, object value)[] fields) where T : ScriptableObject, new()
        {
            var asset = new T();
            foreach ((string field, object value) in fields)
            {
                asset.SetField(field, value);
            }
            Engine.Send(asset, "Awake");
            return asset;
        }
    }

    public static class Serialization
    {
        /// <summary>
        /// Sets a private [SerializeField] field by name, as Unity's scene loader does.
        /// </summary>
        public static T SetField<T>(this T target, string field, object value) where T : class
        {
            FieldInfo info = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (info == null)
            {
                throw new MissingFieldException(target.GetType().Name, field);
            }
            info.SetValue(target, value);
            return target;
        }
    }

    /// <summary>
    /// The host's side of the engine: loading a registered scene and stepping frames.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static bool building;
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int frame;

        /// <summary>
        /// Replaces every object with those the scene builds, then wakes them.
        /// </summary>
        public static void Load(string sceneName)
        {
            objects.Clear();
            routines.Clear();
            building = true;
            try
            {
                SceneManager.scenes[sceneName]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject gameObject in objects.ToList())
            {
                gameObject.Wake();
            }
        }

        /// <summary>
        /// One frame: a scene load requested in the last frame, Start where due, every Update, then
        /// coroutines.
        /// </summary>
        public static void Step(float deltaTime, IEnumerable<KeyCode> keysDown, IEnumerable<KeyCode> keysUp)
        {
            string pendingScene = SceneManager.pendingScene;
            SceneManager.pendingScene = null;
            if (pendingScene != null)
            {
                Load(pendingScene);
            }
            frame++;
            Time.Advance(deltaTime);
            Input.keysDown = new HashSet<KeyCode>(keysDown);
            Input.keysUp = new HashSet<KeyCode>(keysUp);

            List<MonoBehaviour> live = objects.Where(o => o.activeSelf && !o.isPrefab).SelectMany(o => o.behaviours).ToList();
            foreach (MonoBehaviour behaviour in live.Where(b => !b.started && b.gameObject.activeSelf))
            {
                behaviour.started = true;
                Send(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in live.Where(b => b.gameObject.activeSelf))
            {
                Send(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToList())
            {
                if (routine.frame < frame && Time.time >= routine.resumeAt && routines.Contains(routine))
                {
                    Resume(routine);
                }
            }
        }

        internal static void Send(object target, string message)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                methods[key] = method;
            }
            method?.Invoke(target, null);
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var routine = new Routine { owner = owner, body = body };
            routines.Add(routine);
            Resume(routine);
        }

        internal static void StopCoroutines(GameObject gameObject) => routines.RemoveAll(r => r.owner.gameObject == gameObject);

        private static void Resume(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            routine.frame = frame;
            routine.resumeAt = routine.body.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
        }

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public int frame;
            public float resumeAt;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string pendingScene;

        /// <summary>
        /// The host registers what builds each scene, in place of Unity's scene files.
        /// </summary>
        public static void Register(string sceneName, Action build) => scenes[sceneName] = build;

        /// <summary>
        /// The load happens once the current frame ends, before the next one.
        /// </summary>
        public static void LoadScene(string sceneName) => pendingScene = sceneName;
    }
}
