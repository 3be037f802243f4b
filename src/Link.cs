using UnityEngine;

/// <summary>
/// Store link singleton that persists across scenes. Duplicates destroy themselves.
/// </summary>
public class Link : MonoBehaviour
{
    public static Link Instance = null;

    public string rate;
    public string more;
    public bool goPlayStore;

    void Awake()
    {
        //Check if instance already exists
        if (Instance != null)

            Destroy(gameObject);

        else
        {
            Instance = this;

            DontDestroyOnLoad(gameObject);
        }
    }

    /// <summary>
    /// With goPlayStore set, opens the store page for this app's bundle identifier. Otherwise it
    /// opens the URL in rate.
    /// </summary>
    public void OpenRate()
    {
        if(goPlayStore == true)
        {
            Application.OpenURL("market://details?id=" + Application.bundleIdentifier);
        }
        else
        {
            Application.OpenURL(rate);
        }
    }
    /// <summary>
    /// With goPlayStore set, searches the store for the company name. Otherwise it opens the URL in
    /// more.
    /// </summary>
    public void OpenMore()
    {
        if (goPlayStore == true)
        {
            Application.OpenURL("market://search?q=" + Application.companyName);
        }
        else
        {
            Application.OpenURL(more);
        }
    }
}
