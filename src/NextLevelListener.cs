/*
 * Hooks its Button's click to advance to the next level through the SceneController found on the
 * object named SceneManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextLevelListener : MonoBehaviour {
    private Button button;
    private SceneController sceneController;

    void Start() {
        sceneController = GameObject.Find("SceneManager").GetComponent<SceneController>();
        button = GetComponent<Button>();
        button.onClick.AddListener(ClickListener);
    }

    private void ClickListener() {
        sceneController.LoadNextLevel();
    }
}
