using UnityEngine;
using UnityEngine.UI;

public class SetSelectedGun : MonoBehaviour {

    public Sprite[] guns;

    /// <summary>
    /// Reads the "GunIndex" preference every frame, so it must be a valid index into guns.
    /// </summary>
    void Update()
    {
        if (gameObject.activeSelf)
        {
            GetComponent<Image>().sprite = guns[PlayerPrefs.GetInt("GunIndex")];
        }
    }
}
