/*
 * Hooks its Button's click to load the scene at the SceneController's current level index, found
 * on the SceneManager object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreviousLevelListener : MonoBehaviour {
    private Button button;
    private SceneController sceneController;

    void Start() {
        sceneController = GameObject.Find("SceneManager").GetComponent<SceneController>();
        button = GetComponent<Button>();
        button.onClick.AddListener(ClickListener);
    }

    private void ClickListener() {
        sceneController.LoadPreviousLevel();
    }
}
