/*
 * Scene loader that persists across loads. It fades the player's view out before each load and in
 * after each scene change, tracks a level build index, and ignores load requests while one is
 * pending.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour {
    private ViewFader viewFader;
    /// <summary>
    /// LoadNextLevel increments this before loading, so its first call loads build index 6;
    /// entering the Menu scene resets it to 5.
    /// </summary>
    private int levelSceneIndex = 5;
    private float loadDelay = 2f;
    private bool tryLoadScene = false;

    void Start() {
        SceneManager.activeSceneChanged += OnActiveSceneChange;

        viewFader = GameObject.Find("Player").GetComponent<ViewFader>();
        viewFader.FadeIn(0.5f);

        // Kept across loads, so the scene-change handler subscribed above keeps firing and the
        // level index persists.
        DontDestroyOnLoad(this);
        UnityEngine.XR.InputTracking.Recenter();
    }

    //---Is called when (old)scene is changed...
    private void OnActiveSceneChange(Scene oldScene, Scene newScene) {
        if (newScene.name == "Menu") { //---After returning to menu scene the level index should be reset
            levelSceneIndex = 5;
        } 

        // Each new scene has its own Player, so the fader is looked up again before fading in.
        viewFader = GameObject.Find("Player").GetComponent<ViewFader>();
        viewFader.FadeIn(loadDelay);
    }

    public void LoadLevel(string name) { //---Loads default fade time of 2 seconds
        LoadLevel(name, loadDelay);
    }

    public void LoadLevel(string name, float fadeTime) {
        if (!tryLoadScene) {
            tryLoadScene = true;
            StartCoroutine(LoadSceneRoutine(name, fadeTime));
        }
    }

    public void LoadPreviousLevel() {
        if (!tryLoadScene) {
            tryLoadScene = true;
            string levelName = SceneUtility.GetScenePathByBuildIndex(levelSceneIndex);
            StartCoroutine(LoadSceneRoutine(levelName, loadDelay));
        }
    }

    public void LoadNextLevel() {
        if (!tryLoadScene) {
            tryLoadScene = true;
            levelSceneIndex += 1; //---Loads the next sccene build index
            string levelName = SceneUtility.GetScenePathByBuildIndex(levelSceneIndex);
            StartCoroutine(LoadSceneRoutine(levelName, loadDelay));
        }
        
    }

    private IEnumerator LoadSceneRoutine(string sceneName, float loadDelay) {
        if(loadDelay > 0) {
            viewFader.FadeOut(loadDelay);
        }

        yield return new WaitForSeconds(loadDelay);

        SceneManager.LoadScene(sceneName);
        // Cleared only after the load call, so a request made during the fade is dropped, not
        // queued.
        tryLoadScene = false;
    }
}
