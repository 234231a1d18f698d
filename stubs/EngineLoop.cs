// Stand-in for the Unity engine's player loop: the host steps frames here and resets the engine between runs.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.XR;

namespace UnityEngine {
    public static class EngineLoop {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static float deltaTime;
        internal static double time;

        internal static int frameCount { get; private set; }

        // One frame: Start where due, FixedUpdate, Update for every active script, then due coroutines,
        // then what was destroyed is removed.
        public static void Step(float deltaTime) {
            EngineLoop.deltaTime = deltaTime;
            time += deltaTime;
            frameCount++;

            foreach (MonoBehaviour script in ActiveScripts()) {
                if (!script.alive || script.started) continue;
                script.started = true;
                script.Call("Start");
            }
            foreach (string message in new[] { "FixedUpdate", "Update" }) {
                foreach (MonoBehaviour script in ActiveScripts()) {
                    if (script.alive && script.started) script.Call(message);
                }
            }
            foreach (Coroutine coroutine in coroutines.ToArray()) {
                if (!coroutine.owner.alive) coroutines.Remove(coroutine);
                else if (coroutines.Contains(coroutine) && coroutine.due) coroutine.Resume();
            }

            foreach (Object obj in pendingDestroy.ToArray()) {
                if (obj is GameObject gameObject) gameObject.DestroyNow();
                else obj.destroyed = true;
            }
            pendingDestroy.Clear();
        }

        // A clean engine for the next run.
        public static void Reset() {
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            deltaTime = 0;
            time = 0;
            frameCount = 0;
            SceneManager.Reset();
            Physics.ignoredPairs.Clear();
            OVRInput.Reset();
            InputTracking.recenterCalls = 0;
            EventSystem.current = null;
        }

        // Destroyed objects leave the list at once, so every object in it is alive.
        internal static IEnumerable<GameObject> activeObjects => objects.Where(o => o.activeInHierarchy);

        private static MonoBehaviour[] ActiveScripts() {
            return activeObjects.SelectMany(o => o.GetComponents<MonoBehaviour>())
                .Where(s => s.enabled).ToArray();
        }
    }
}
