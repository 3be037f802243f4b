/*
 * Each frame, shows the toggle when the saved no_ads value is 1 and the button otherwise, so a
 * missing key shows the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class CheckBuy : MonoBehaviour {

    public GameObject toggle;
    public GameObject button;

    void Update()
    {
        if (PlayerPrefs.GetInt("no_ads") == 1)
        {
            button.SetActive(false);
            toggle.SetActive(true);
        }
        else
        {
            button.SetActive(true);
            toggle.SetActive(false);
        }
    }

}
