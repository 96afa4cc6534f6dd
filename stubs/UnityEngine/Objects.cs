// Stand-in for Unity's object model: GameObject, Component, Transform, MonoBehaviour and coroutines.
// Only the members the game's scripts call, each doing its real work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        /// <summary>
        /// A copy of the prefab with its children, components and their fields, made a root of the
        /// scene and woken at once.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = ((GameObject)original).Copy(null);
            copy.name = original.name + "(Clone)";
            copy.transform.localPosition = position;
            copy.transform.localRotation = rotation;
            copy.Wake();
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;

        public bool activeSelf { get; private set; } = true;

        /// <summary>
        /// A root without a parent joins the scene's roots, unless it is an asset (a prefab).
        /// </summary>
        internal GameObject(string name, Transform parent, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            components.Add(new Transform { gameObject = this, parent = parent });
            if (parent != null)
                parent.children.Add(transform);
            else if (inScene)
                Engine.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// The object at a "/"-separated path from the scene's roots, inactive ones included.
        /// </summary>
        public static GameObject Find(string name)
        {
            Transform found = Transform.FindPath(Engine.roots.Select(r => r.transform), name);
            return found == null ? null : found.gameObject;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            if (value)
                Wake();
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour && CanWake)
                ((MonoBehaviour)component).Wake();
            return component;
        }

        /// <summary>
        /// Calls the method of that name, private ones included, on each behaviour of this object.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Call(methodName, value);
        }

        private bool CanWake
        {
            get { return inScene && !Engine.building && activeInHierarchy; }
        }

        /// <summary>
        /// Awakes the behaviours not yet awoken in this active object and its active children.
        /// </summary>
        internal void Wake()
        {
            if (!CanWake)
                return;
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList())
                behaviour.Wake();
            foreach (Transform child in transform.children.ToList())
                child.gameObject.Wake();
        }

        internal GameObject Copy(Transform parent)
        {
            GameObject copy = new GameObject(name, parent, true) { activeSelf = activeSelf };
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component component in components.Skip(1))
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        /// <summary>
        /// A "/"-separated path below this transform, or from the scene's roots when it starts
        /// with "/"; inactive objects are found too. Null when nothing is there.
        /// </summary>
        public Transform Find(string path)
        {
            return FindPath(path.StartsWith("/") ? Engine.roots.Select(r => r.transform) : children, path);
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        internal static Transform FindPath(IEnumerable<Transform> level, string path)
        {
            Transform found = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                found = level.FirstOrDefault(t => t.gameObject.name == part);
                if (found == null)
                    return null;
                level = found.children;
            }
            return found;
        }

        /// <summary>
        /// Turns the position about the point and the rotation by the angle, about the z axis
        /// only; angles are kept in [0, 360).
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            double radians = angle * Math.PI / 180.0;
            double dx = localPosition.x - point.x, dy = localPosition.y - point.y;
            localPosition = new Vector3((float)(point.x + dx * Math.Cos(radians) - dy * Math.Sin(radians)),
                (float)(point.y + dx * Math.Sin(radians) + dy * Math.Cos(radians)), localPosition.z);
            float z = (localRotation.eulerAngles.z + angle) % 360f;
            localRotation = new Quaternion(z < 0 ? z + 360f : z);
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(routine);
            if (coroutine.Step())
                Engine.coroutines.Add(coroutine);
            return coroutine;
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            return StartCoroutine((IEnumerator)Call(methodName, value));
        }

        internal void Wake()
        {
            if (awoken)
                return;
            awoken = true;
            Call("Awake");
        }

        /// <summary>
        /// Calls a method by name, private ones included, with the value when it takes one.
        /// Nothing happens when there is no such method.
        /// </summary>
        internal object Call(string methodName, object value = null)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// A new behaviour of the same type with the public and [SerializeField] fields copied, as
        /// Unity's serialisation copies them.
        /// </summary>
        internal override Component Clone()
        {
            MonoBehaviour copy = (MonoBehaviour)Activator.CreateInstance(GetType(), true);
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    field.SetValue(copy, field.GetValue(this));
            return copy;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly long milliseconds;

        public WaitForSeconds(float seconds)
        {
            milliseconds = (long)Math.Round(seconds * 1000.0);
        }
    }

    /// <summary>
    /// Runs its routine to each yield: null resumes next frame, WaitForSeconds after that much
    /// game time.
    /// </summary>
    public class Coroutine
    {
        private readonly IEnumerator routine;
        private long frame, resumeAt;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        internal bool Ready
        {
            get { return Engine.frame > frame && Engine.time >= resumeAt; }
        }

        /// <summary>
        /// Runs to the next yield; false when the routine has ended.
        /// </summary>
        internal bool Step()
        {
            if (!routine.MoveNext())
                return false;
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            frame = Engine.frame;
            resumeAt = Engine.time + (wait == null ? 0 : wait.milliseconds);
            return true;
        }
    }
}
