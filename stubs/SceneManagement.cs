// Stand-in for Unity's scene management (UnityEngine.SceneManagement). Scenes are not written: the build list
// is read from EditorBuildSettings.asset beside this library, and the host makes each scene's objects in sceneLoaded.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
    /// <summary>
    /// Only Single is defined in this stub, while Unity's LoadSceneMode also has Additive.
    /// </summary>
    public enum LoadSceneMode { Single }

    public struct Scene {
        internal Scene(string path) {
            this.path = path;
        }

        public string path { get; }
        public string name => Path.GetFileNameWithoutExtension(path);
    }

    public static class SceneUtility {
        private static List<string> buildList;

        // The enabled scenes of the build list, in order.
        internal static List<string> scenePaths {
            get {
                if (buildList != null) return buildList;
                buildList = new List<string>();
                bool enabled = false;
                string file = Path.Combine(Path.GetDirectoryName(typeof(SceneUtility).Assembly.Location), "EditorBuildSettings.asset");
                foreach (string line in File.ReadAllLines(file).Select(l => l.Trim())) {
                    if (line.StartsWith("- enabled:")) enabled = line.EndsWith("1");
                    else if (line.StartsWith("path:") && enabled) buildList.Add(line.Substring(5).Trim());
                }
                return buildList;
            }
        }

        public static string GetScenePathByBuildIndex(int buildIndex) {
            return buildIndex >= 0 && buildIndex < scenePaths.Count ? scenePaths[buildIndex] : "";
        }
    }

    public static class SceneManager {
        private static Scene activeScene = new Scene(SceneUtility.GetScenePathByBuildIndex(0));

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene, Scene> activeSceneChanged;

        public static Scene GetActiveScene() => activeScene;

        // By name or path; the active scene's objects go, except the kept ones.
        public static void LoadScene(string sceneName) {
            string path = SceneUtility.scenePaths.FirstOrDefault(p => p == sceneName || new Scene(p).name == sceneName);
            if (path == null) {
                Debug.Log($"Scene '{sceneName}' is not in the build list, so it was not loaded.");
                return;
            }
            // In this stub the old objects are destroyed and both events are raised before
            // LoadScene returns, whereas Unity carries out LoadScene in the following frame.
            foreach (GameObject gameObject in EngineLoop.objects.Where(o => o.transform.parent == null && !o.kept).ToArray()) {
                gameObject.DestroyNow();
            }
            Scene oldScene = activeScene;
            activeScene = new Scene(path);
            sceneLoaded?.Invoke(activeScene, LoadSceneMode.Single);
            activeSceneChanged?.Invoke(oldScene, activeScene);
        }

        internal static void Reset() {
            activeScene = new Scene(SceneUtility.GetScenePathByBuildIndex(0));
            sceneLoaded = null;
            activeSceneChanged = null;
        }
    }
}
