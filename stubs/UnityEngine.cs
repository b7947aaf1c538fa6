// Stand-in for the Unity engine (UnityEngine, UnityEngine.AI, UnityEngine.UI): a plain scene of
// GameObjects and components with Awake and Start, key input, box overlaps, straight paths and a
// player loop of its own, so that the battle mode runs without Unity. Only what the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// A shallow copy: fields that point at the source's other components or objects still point at
    /// those in the copy, where Unity's Instantiate redirects such references inside the copied
    /// hierarchy to the clones.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary> Copies the component's whole GameObject and returns the copy's component. </summary>
        public static T Instantiate<T>(T original) where T : Component
        {
            var source = original.gameObject;
            var copy = new GameObject(source.name + "(Clone)") { layer = source.layer };
            copy.SetActive(false);
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                (clone as MonoBehaviour)?.Renew();
                copy.components.Add(clone);
            }
            copy.SetActive(source.activeSelf);
            return (T)copy.components[source.components.IndexOf(original)];
        }

        public static void Destroy(Object obj)
        {
            // Only a GameObject is accepted, so passing a component throws an invalid cast here,
            // where Unity destroys just that component; the object also leaves the scene at once
            // rather than after the current frame, and no OnDestroy is called.
            var gameObject = (GameObject)obj;
            GameObject.All.Remove(gameObject);
            foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>())
                behaviour.Destroyed.Cancel();
        }

        // The stand-in has one scene, so there is nothing to survive.
        public static void DontDestroyOnLoad(Object target) { }

        /// <summary> Components of active GameObjects only, as in Unity. </summary>
        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.All.Where(x => x.activeSelf).SelectMany(x => x.components).OfType<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new();
        internal readonly List<Component> components = new();
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform => (Transform)components[0];

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            All.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            if (activeSelf)
                (component as MonoBehaviour)?.RunAwake();
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value)
        {
            // Only Awake is ever called on activation; Unity also calls OnEnable here, and
            // OnDisable on deactivation, which this stub never does.
            activeSelf = value;
            if (value)
                foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
                    behaviour.RunAwake();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal CancellationTokenSource Destroyed = new();
        private bool _awoken, _started;
        public CancellationToken destroyCancellationToken => Destroyed.Token;

        internal void Renew()
        {
            Destroyed = new CancellationTokenSource();
            _awoken = _started = false;
        }

        internal void RunAwake()
        {
            if (_awoken) return;
            _awoken = true;
            Call("Awake");
        }

        internal void RunStart()
        {
            if (_started || !enabled) return;
            _started = true;
            Call("Start");
        }

        private void Call(string method) =>
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    /// <summary> No hierarchy: every transform is its own root. </summary>
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        public Vector3 lossyScale => localScale;
        public Transform root => this;
        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(localScale, point);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    /// <summary> Plays no clips. </summary>
    public class Animator : Behaviour
    {
        public void Update(float deltaTime) { }
    }

    public class SerializeField : Attribute { }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        public static float unscaledDeltaTime { get; internal set; }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public enum KeyCode
    {
        Return = 13, Escape = 27,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, D = 100, S = 115, W = 119
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> Pressed = new(), Down = new();
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
        /// <summary> The host's keyboard: the key is down during the next frame. </summary>
        public static void Press(KeyCode key) => Pressed.Add(key);
    }

    public struct LayerMask
    {
        // The project's layer settings.
        private static readonly string[] Layers = { "Default", "HitBox" };
        private int _mask;
        public static int NameToLayer(string layerName) => Array.IndexOf(Layers, layerName);
        public static int GetMask(params string[] layerNames) => layerNames.Sum(x => 1 << NameToLayer(x));
        public static implicit operator int(LayerMask mask) => mask._mask;
        public static implicit operator LayerMask(int mask) => new() { _mask = mask };
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    /// <summary> No rigid bodies: only overlap queries, with boxes compared axis-aligned. </summary>
    public static class Physics
    {
        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results,
            Quaternion orientation, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            int count = 0;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0 || count == results.Length)
                    continue;
                var otherCenter = box.transform.TransformPoint(box.center);
                var otherHalf = Vector3.Scale(box.size * 0.5f, box.transform.lossyScale);
                if (Math.Abs(center.x - otherCenter.x) < halfExtents.x + otherHalf.x &&
                    Math.Abs(center.y - otherCenter.y) < halfExtents.y + otherHalf.y &&
                    Math.Abs(center.z - otherCenter.z) < halfExtents.z + otherHalf.z)
                    results[count++] = box;
            }
            return count;
        }

        /// <summary>
        /// Both are empty here, whereas Unity advances the physics scene by the step and pushes
        /// transform changes to the colliders; overlap queries simply read each transform when they
        /// run.
        /// </summary>
        public static void Simulate(float step) { }
        public static void SyncTransforms() { }
    }

    /// <summary>
    /// The stand-in's own player loop: one call runs one frame. What is registered during a frame
    /// runs in the next one.
    /// </summary>
    public static class PlayerLoop
    {
        private static List<Action> _due = new();
        internal static void Next(Action action) => _due.Add(action);

        public static void RunFrame(float deltaTime)
        {
            var due = _due;
            _due = new List<Action>();
            Time.unscaledDeltaTime = deltaTime;
            Input.Down.UnionWith(Input.Pressed);
            Input.Pressed.Clear();
            // Without a context of the caller's, continuations run here, inside the frame.
            var context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
                behaviour.RunStart();
            foreach (var action in due)
                action();
            SynchronizationContext.SetSynchronizationContext(context);
            Input.Down.Clear();
        }

        /// <summary> Destroys every GameObject and lets what waited on them end: an empty scene. </summary>
        public static void NewScene()
        {
            foreach (var gameObject in GameObject.All.ToList())
                Object.Destroy(gameObject);
            RunFrame(0);
            _due.Clear();
            Input.Pressed.Clear();
        }
    }
}

namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners = Array.Empty<Vector3>();
    }

    /// <summary> No baked mesh: every path is the straight line. </summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }
}
