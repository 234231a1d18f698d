/*
 * Fades fadeImage between clear and black. FadeIn or FadeOut sets the duration, direction and
 * starting alpha, then Update moves alpha by deltaTime/fadeTime until it passes 0 or 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ViewFader : MonoBehaviour
{
    public Image fadeImage;
    public bool isFading;
    public bool isFadingOut;

    private float fadeTime = 2f;
    private float fadeImageAlpha = 1f;

    private SceneController sceneController;

    private void Start()
    {
        sceneController = GameObject.Find("SceneManager").GetComponent<SceneController>();
    }

    private void Update()
    {
        if (this.isFading)
        {
            fadeImageAlpha += this.isFadingOut ? Time.deltaTime * (1 / fadeTime) : -Time.deltaTime * (1 / fadeTime);
            // Color.Lerp clamps its factor, so an overshoot past 0 or 1 on the last frame still
            // gives fully clear or fully black.
            fadeImage.color = Color.Lerp(new Color(0, 0, 0, 0), Color.black, fadeImageAlpha);

            if (fadeImageAlpha > 1)
            {
                this.isFading = false;
            }
            else if (fadeImageAlpha < 0)
            {
                this.isFading = false;
            }
        }
    }

    public void FadeOut(float fadeTime)
    {
        this.fadeTime = fadeTime;
        fadeImageAlpha = 0;

        this.isFadingOut = true;
        this.isFading = true;
    }

    public void FadeIn(float fadeTime)
    {
        this.fadeTime = fadeTime;
        fadeImageAlpha = 1;

        this.isFadingOut = false;
        this.isFading = true;
    }
}
