/*
 * Counts down about two seconds on a UI text, then asks the SceneController to load the menu when
 * in the End scene, or the next level otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChangeSceneOnSuccess : MonoBehaviour {
    private SceneController sceneController;
    private Text countdownText;
    private float countdown = 2;


    void Start() {
        countdownText = GetComponent<Text>();
        sceneController = GameObject.Find("SceneManager").GetComponent<SceneController>();
    }

    void Update() {
        if(countdown >= 0) {
            countdown -= Time.deltaTime;
            countdownText.text = Mathf.Round(countdown).ToString();
        } else {
            if (SceneManager.GetActiveScene().name == "End") { //---Loads main menu again if end scene is reached
                sceneController.LoadLevel("Menu", 2f);
            } else { //---Default case - just load next scene
                // This runs every frame after the countdown ends; SceneController ignores repeat
                // calls while a load is pending.
                sceneController.LoadNextLevel();
            }
            
        }
    }
}
