/*
 * Gun-selection carousel that shows one object from guns at a time, starting from the index saved
 * under "GunIndex". Update shows the previous and next buttons only where a move is possible.
 * NextGun and PreviousGun clamp the index to the array bounds, show the chosen gun and save the
 * new index.
 */
using UnityEngine;

public class GunInfo : MonoBehaviour
{
    public GameObject[] guns;
    private int index;
    public GameObject previousGunButton;
    public GameObject nextGunButton;

    private void Awake()
    {
        DeactivateAllGuns();
        // The saved index is used as is; PlayerPrefs gives 0 when the key is absent, so the first
        // gun shows on a fresh install.
        index = PlayerPrefs.GetInt("GunIndex");
        guns[index].SetActive(true);
    }
    private void DeactivateAllGuns()
    {
        if (guns.Length > 0)
        {
            for (int i = 0; i < guns.Length; i++)
            {

                guns[i].SetActive(false);
            }
        }
    }
    private void Update()
    {
        // Runs every frame, and the last-index test comes first. With a single gun, index 0 meets
        // it, so only the previous button is shown.
        if (index >= guns.Length - 1)
        {
            nextGunButton.SetActive(false);
            previousGunButton.SetActive(true);
        }
        else if (index <= 0)
        {
            nextGunButton.SetActive(true);
            previousGunButton.SetActive(false);
        }
        else
        {
            nextGunButton.SetActive(true);
            previousGunButton.SetActive(true);
        }
    }
    public void NextGun()
    {
        index++;
        if (index > guns.Length - 1)
        {
            index = guns.Length - 1;
        }
        DeactivateAllGuns();
        guns[index].SetActive(true);
        PlayerPrefs.SetInt("GunIndex", index);
    }
    public void PreviousGun()
    {
        index--;
        if (index < 0)
        {
            index = 0;
        }
        DeactivateAllGuns();
        guns[index].SetActive(true);
        PlayerPrefs.SetInt("GunIndex", index);
    }
}
