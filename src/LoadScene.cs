/*
 * Moves on to sceneToLoad either at once or after a timed splash. Without showSplash the level
 * loads in Awake. With a splash, Update counts time until splashTime passes and then loads. When
 * fadeOut is set it instead fades the camera out and loads in the fade callback, fading back in
 * afterwards.
 */
using UnityEngine;

public class LoadScene : MonoBehaviour
{
    public string sceneToLoad = "Startup";
    public bool showSplash = false;
    public bool fadeOut = false;

    public float splashTime = 2f;
    private bool isFadingOut = false;
    float timeCounter = 0;

    private void Awake()
    {
        if (!showSplash)
        {
            Application.LoadLevel(sceneToLoad);
        }
        else
        {
            if(fadeOut)
            {
                // Fades the splash in over 0.2 seconds.
                CameraFade.Instance.FadeIn(0.2f);
            }
        }
    }

    public void Update()
    {
        if (showSplash && !isFadingOut)
        {
            timeCounter += Time.deltaTime;

            if (timeCounter > splashTime)
            {
                if(fadeOut)
                {
                    // Set before the fade starts so that Update does not start another fade or
                    // load on each frame while it runs.
                    isFadingOut = true;
                    CameraFade.Instance.FadeOut(0.2f, new FadeDone(OnFadeOut));
                }
                else
                {
                    Application.LoadLevel(sceneToLoad);
                }
            }
        }
    }

    private void OnFadeOut()
    {
        Application.LoadLevel(sceneToLoad);
        CameraFade.Instance.FadeIn(0.2f);
    }
}
