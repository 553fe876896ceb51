// Stand-in for the Unity engine's scene graph (Object, GameObject, Component,
// Transform, MonoBehaviour and the frame loop), so that the game's scripts run
// outside Unity. Only the members that the scripts, the example and the tests call.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Unity's bool conversion is also false for a destroyed object; this stub only checks for
        /// null, so a destroyed object still reads true.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null);
        }

        /// <summary>
        /// Only a GameObject can be copied here, since any other Object fails the cast, whereas
        /// Unity clones any Object. Copied MonoBehaviours also get no Awake or Start call, unlike
        /// Unity.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            GameObject copy = Copy((GameObject)original);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject Copy(GameObject original)
        {
            GameObject copy = new GameObject(original.name);
            copy.layer = original.layer;
            copy.SetActive(original.activeSelf);
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (Component component in original.components.Skip(1)) {
                copy.components.Add(component.CopyTo(copy));
            }
            foreach (Transform child in original.transform) {
                Copy(child.gameObject).transform.parent = copy.transform;
            }
            return copy;
        }

        /// <summary>
        /// Unity removes the object at the end of the frame. Here it is only detached from its
        /// parent, and its behaviours keep receiving Update.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject) {
                gameObject.transform.parent = null;
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
        }

        public Transform transform => (Transform)components[0];

        public bool activeSelf { get; private set; } = true;

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour) {
                behaviour.Call("Awake");
                MonoBehaviour.starting.Add(behaviour);
            }
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component CopyTo(GameObject owner)
        {
            Component copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            return copy;
        }
    }

    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation = Quaternion.Euler(0, 0, 0);

        public Transform parent
        {
            get => parentTransform;
            set {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// Unity's Find also follows slash-separated paths; this one matches only a direct child's
        /// exact name.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(child => child.name == name);
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> running = new List<MonoBehaviour>();
        static readonly List<IEnumerator> coroutines = new List<IEnumerator>();

        public void StartCoroutine(IEnumerator routine)
        {
            Resume(routine);
        }

        static void Resume(IEnumerator routine)
        {
            if (routine.MoveNext()) {
                coroutines.Add(routine);
            }
        }

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        /// <summary>
        /// The host's call for one frame: Start on each behaviour added since the last frame,
        /// Update on each behaviour, then each coroutine whose yielded WWW is done goes on.
        /// </summary>
        public static void RunFrame()
        {
            List<MonoBehaviour> added = starting.ToList();
            starting.Clear();
            running.AddRange(added);
            added.ForEach(behaviour => behaviour.Call("Start"));
            // Unity skips Update for behaviours on inactive objects; this stub calls Update on
            // every started behaviour.
            running.ToList().ForEach(behaviour => behaviour.Call("Update"));
            foreach (IEnumerator routine in coroutines.ToList()) {
                if (routine.Current is WWW request && !request.isDone) {
                    continue;
                }
                coroutines.Remove(routine);
                Resume(routine);
            }
        }
    }
}
