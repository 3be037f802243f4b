// Stand-in for the Google Analytics plugin (GoogleAnalyticsV3). Not Google's code; only the members the game calls.
// No analytics service: each hit is printed.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public static GoogleAnalyticsV3 instance;

    void Awake()
    {
        instance = this;
    }

    public void LogScreen(string title)
    {
        Debug.Log("Analytics screen: " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("Analytics event: " + eventCategory + eventAction + eventLabel + " (" + value + ")");
    }
}
