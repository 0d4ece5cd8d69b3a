// Stand-in for the Unity engine's objects, components and frame loop: only what the game calls,
// with no rendering. EngineLoop.Frame is this stand-in's own call for one frame.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        /// <summary>
        /// Only a null check in this stub; Unity's conversion also gives false for an object that
        /// has been destroyed.
        /// </summary>
        public static implicit operator bool(Object o) {
            return o != null;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component {
        /// <summary>
        /// A plain field here: setting it only decides whether Frame calls Start and Update, while
        /// Unity's enabled also sends OnEnable and OnDisable.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool awoken;
        internal bool started;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute {
        public readonly Type type;

        public RequireComponent(Type type) {
            this.type = type;
        }
    }

    public sealed class GameObject : Object {
        public readonly string name;
        public readonly Transform transform;
        private readonly List<Component> components = new List<Component>();

        public GameObject() : this("GameObject") {
        }

        public GameObject(string name) {
            this.name = name;
            activeSelf = true;
            transform = (Transform)AddComponent(typeof(Transform));
        }

        public bool activeSelf { get; private set; }

        internal bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>() where T : Component {
            return (T)GetComponent(typeof(T));
        }

        /// <summary>
        /// Behaviours added while the object is inactive wake at its first activation.
        /// </summary>
        public void SetActive(bool value) {
            activeSelf = value;
            if(!activeInHierarchy) {
                return;
            }
            // Unlike Unity, only this object's own behaviours are woken, not those on child
            // objects that become active with it, and no OnEnable or OnDisable is sent.
            foreach(Component component in components.ToArray()) {
                if(component is MonoBehaviour behaviour && !behaviour.awoken) {
                    EngineLoop.Awake(behaviour);
                }
            }
        }

        private Component AddComponent(Type type) {
            foreach(RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
                if(GetComponent(required.type) == null) {
                    AddComponent(required.type);
                }
            }
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            if(component is MonoBehaviour behaviour) {
                EngineLoop.behaviours.Add(behaviour);
                if(activeInHierarchy) {
                    EngineLoop.Awake(behaviour);
                }
            }
            return component;
        }

        private Component GetComponent(Type type) {
            return components.Find(type.IsInstanceOfType);
        }
    }

    public sealed class Transform : Component {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        private Quaternion localRotation = new Quaternion(0f, 0f, 0f, 1f);
        private Transform parentTransform;

        public Transform parent {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Quaternion rotation {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 position {
            // Parent scale is left out of this sum, whereas Unity's world position also scales by
            // each parent's scale.
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 up {
            get { return rotation * new Vector3(0f, 1f, 0f); }
        }

        /// <summary>
        /// Keeps the world position and rotation.
        /// </summary>
        public void SetParent(Transform newParent) {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform = newParent;
            position = worldPosition;
            rotation = worldRotation;
        }

        public void Rotate(Vector3 eulers) {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }
    }

    public static class EngineLoop {
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Calls Start once before the first Update of every enabled behaviour whose object is
        /// active with all its parents, then Update.
        /// </summary>
        public static void Frame(float deltaTime) {
            Time.deltaTime = deltaTime;
            foreach(MonoBehaviour behaviour in behaviours.ToArray()) {
                if(!behaviour.enabled || !behaviour.gameObject.activeInHierarchy) {
                    continue;
                }
                if(!behaviour.started) {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                Send(behaviour, "Update");
            }
        }

        internal static void Awake(MonoBehaviour behaviour) {
            behaviour.awoken = true;
            Send(behaviour, "Awake");
        }

        private static void Send(MonoBehaviour behaviour, string message) {
            Type type = behaviour.GetType();
            if(!messages.TryGetValue((type, message), out MethodInfo method)) {
                for(Type owner = type; method == null && owner != null; owner = owner.BaseType) {
                    method = owner.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                messages[(type, message)] = method;
            }
            method?.Invoke(behaviour, null);
        }
    }

    public static class Time {
        public static float deltaTime;
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }

    public sealed class Material {
        public Color color;
    }

    public sealed class MeshRenderer : Component {
        public bool enabled = true;
        /// <summary>
        /// A field read and written directly; Unity's material getter first gives the renderer its
        /// own copy of a shared material.
        /// </summary>
        public Material material = new Material();
    }

    /// <summary>
    /// Shows its text by writing it to the console.
    /// </summary>
    public sealed class TextMesh : Component {
        private string shown;

        public string text {
            get { return shown; }
            set {
                shown = value;
                Console.WriteLine(value);
            }
        }
    }
}

namespace UnityEngine.UI {
    public sealed class Image : Component {
        public float fillAmount = 1f;
    }
}

// Holds nothing the game calls; IAPHelper only names it in a using.
namespace UnityEngine.Events {
    internal delegate void UnityAction();
}
