// Stand-in for Unity's object model (UnityEngine: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour, WaitForSeconds, Time, Debug). Objects live in EngineLoop, which plays the engine's frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public class Object {
        private string objectName;
        internal bool destroyed;

        public virtual string name {
            get { return objectName; }
            set { objectName = value; }
        }

        internal virtual bool alive => !destroyed;

        // The object (and a GameObject's children) is gone after the current frame.
        public static void Destroy(Object obj) {
            if (obj) EngineLoop.pendingDestroy.Add(obj);
        }

        // A component counts as its GameObject; the root of the object survives scene loads.
        public static void DontDestroyOnLoad(Object target) {
            // Climbs from a child to its root and keeps the whole tree. Unity only warns for an
            // object that is not a root and keeps nothing.
            GameObject gameObject = target as GameObject ?? ((Component)target).gameObject;
            Transform root = gameObject.transform;
            while (root.parent != null) root = root.parent;
            root.gameObject.kept = true;
        }

        public static implicit operator bool(Object obj) => obj is not null && obj.alive;
    }

    public class GameObject : Object {
        private readonly List<Component> components = new List<Component>();
        private bool activeSelf = true;
        internal bool kept;

        public Transform transform { get; }
        public string tag { get; set; } = "Untagged";

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
            EngineLoop.objects.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) {
            // Only the flag changes. Unity would also call OnEnable or OnDisable on the scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            // No Awake or OnEnable is called as Unity would; a script's first message here is
            // Start, in the next Step.
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        // Self first, then every descendant, depth first.
        public T[] GetComponentsInChildren<T>(bool includeInactive) {
            List<T> found = new List<T>();
            if (includeInactive || activeInHierarchy) found.AddRange(GetComponents<T>());
            foreach (Transform child in transform.children) {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
            }
            return found.ToArray();
        }

        public static GameObject Find(string name) {
            // Matches the exact name only. Unity also reads a '/' in the name as a path through
            // parents.
            return EngineLoop.activeObjects.FirstOrDefault(o => o.name == name);
        }

        // Calls the named method on each script of this object, as the engine does for physics messages.
        public void SendMessage(string methodName, object value) {
            // A message that no script answers is dropped silently, where Unity's default logs an
            // error.
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>()) {
                script.Call(methodName, value);
            }
        }

        internal void DestroyNow() {
            destroyed = true;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            transform.parent?.children.Remove(transform);
            EngineLoop.objects.Remove(this);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        internal override bool alive => !destroyed && gameObject.alive;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    // World pose kept through the parent chain; no scale.
    public class Transform : Component {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; } = Vector3.zero;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        public Transform parent {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Vector3 position {
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }

        public Vector3 eulerAngles {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 forward => rotation * Vector3.forward;

        // Keeps the world pose; null unparents.
        public void SetParent(Transform newParent) {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        // Moves along the object's own axes.
        public void Translate(Vector3 translation) {
            position += rotation * translation;
        }

        public Vector3 InverseTransformPoint(Vector3 point) {
            return Quaternion.Inverse(rotation) * (point - position);
        }
    }

    public class Behaviour : Component {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine coroutine = new Coroutine(this, routine);
            EngineLoop.coroutines.Add(coroutine);
            coroutine.Resume();
            return coroutine;
        }

        // Stops that very enumerator if it runs; a fresh one stops nothing.
        public void StopCoroutine(IEnumerator routine) {
            EngineLoop.coroutines.RemoveAll(c => c.routine == routine);
        }

        // Script messages are found by name, public or private.
        internal void Call(string methodName, params object[] args) {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
        }
    }

    public class Coroutine {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal double resumeAt;
        internal int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool due => EngineLoop.frameCount >= resumeFrame && EngineLoop.time >= resumeAt - 1e-6;

        // Runs up to the next yield; WaitForSeconds waits game time, anything else waits a frame.
        internal void Resume() {
            if (!routine.MoveNext()) {
                EngineLoop.coroutines.Remove(this);
                return;
            }
            resumeFrame = EngineLoop.frameCount + 1;
            // Yielding another Coroutine waits only one frame here. Unity waits until that
            // coroutine ends.
            resumeAt = routine.Current is WaitForSeconds wait ? EngineLoop.time + wait.seconds : 0;
        }
    }

    public class WaitForSeconds {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) {
            this.seconds = seconds;
        }
    }

    public static class Time {
        public static float deltaTime => EngineLoop.deltaTime;
        public static float time => (float)EngineLoop.time;
    }

    public static class Debug {
        public static void Log(object message) {
            Console.WriteLine(message);
        }
    }
}
