/*
 * Toggles this object's Image on and off forever; Show and Hide each schedule the other after
 * blinkRate seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Blink : MonoBehaviour {

    public float blinkRate = 0.3f;

    // Use this for initialization
    void Start () {
        Show();
    }
	
    void Show()
    {
        GetComponent<Image>().enabled = true;

        Invoke("Hide", blinkRate);
    }

    void Hide()
    {
        GetComponent<Image>().enabled = false;

        Invoke("Show", blinkRate);
    }
}
