/*
 * Handles the end of an ad by reading "ReturnCode". Code 0 loads the scene saved under "SceneName"
 * through the loading panel; code 1 activates the Canvas child named by "DeactivatorTrigger". Both
 * paths first reset the time scale, and other codes do nothing.
 */
using UnityEngine;

public class InterstitialClosed : MonoBehaviour
{
    public AdsIntegration ads;

    private void Start()
    {
        ads.AdCompleted += Ads_AdCompleted;
    }

    void Ads_AdCompleted(object sender, System.EventArgs e)
    {
        int code = PlayerPrefs.GetInt("ReturnCode");

        if (code == 0)
        {
            // Loading waits with WaitForSeconds, which uses scaled time and would never finish
            // while timeScale is 0.
            Time.timeScale = 1;
            ScreenManager.GetChild("Canvas", "LoadingPanel").GetComponent<Loading>().LoadScene(PlayerPrefs.GetString("SceneName"));
        }
        if (code == 1)
        {
            Time.timeScale = 1;
            ScreenManager.SetActive("Canvas", PlayerPrefs.GetString("DeactivatorTrigger"));
        }
    }
}
