using UnityEngine;

public class FirstPress : MonoBehaviour {

    void Awake()
    {
        // Once the tutorial is done, hides this object's second and third children, the hint
        // children.
        if (PlayerPrefs.HasKey("Tutorial"))
        {
            transform.GetChild(1).gameObject.SetActive(false);
            transform.GetChild(2).gameObject.SetActive(false);
        }
    }
}
