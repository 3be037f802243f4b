/*
 * Loads a scene asynchronously while showing progress on an optional bar, text and slider; each
 * one is updated only if assigned. Activation is held back and released by ActivateScene after a
 * delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
    public string sceneName;
    AsyncOperation async = null;
    public Text loadingText;
    public Image loadingBar;
    public Slider loadingSlider;

    public void LoadScene(string scene)
    {
        sceneName = scene;
        StartCoroutine(LoadLevel(scene));
    }
    IEnumerator LoadLevel(string scene)
    {
        // This wait uses scaled time, so it needs Time.timeScale above 0.
        yield return new WaitForSeconds(1);

        async = SceneManager.LoadSceneAsync(scene);
        // While activation is held, Unity's progress stops at 0.9 and isDone stays false, so the
        // display reaches 90 % until ActivateScene runs.
        async.allowSceneActivation = false;
        while (!async.isDone)
        {
            if (loadingBar)
            {
                loadingBar.fillAmount = async.progress;
            }
            if (loadingText)
            {
                loadingText.text = (async.progress * 100).ToString("0") + " %";
            }
            if (loadingSlider)
            {
                loadingSlider.value = async.progress;
            }
            yield return null;
            if (loadingSlider)
            {
                loadingSlider.value = 1f;
            }
            // Queued on every pass of the loop; the first call, two seconds later in scaled time,
            // allows activation, and that ends the loop.
            Invoke("ActivateScene", 2f);
        }
    }
    void ActivateScene()
    {
        async.allowSceneActivation = true;
    }
}
