using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine is shared state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on a clean engine, with the host making each scene's objects as it loads.
public abstract class EngineTest {
    protected EngineTest() {
        EngineLoop.Reset();
        SceneManager.sceneLoaded += SceneHost.OnSceneLoaded;
    }

    // Steps frames of 1/60 s for about that many seconds (one frame at least).
    protected static void Run(float seconds = 0) {
        for (int frames = Math.Max(1, (int)Math.Round(seconds * 60)); frames > 0; frames--) {
            EngineLoop.Step(1 / 60f);
        }
    }

    // Loads a scene as the game does and runs its first frame, in which its scripts start.
    protected static void Load(string scene) {
        SceneManager.LoadScene(scene);
        Run();
    }

    protected static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    protected static GameObject Make(string name, float x = 0, float y = 0, float z = 0) => SceneHost.Make(name, new Vector3(x, y, z));
    protected static string ActiveScene => SceneManager.GetActiveScene().name;
}
