/*
 * Mirrors one gun's saved bought flag onto its buy and next buttons and its upgrade objects. Awake
 * seeds the key named by data with initValue on first run and then sets the buttons once. Update
 * repeats that every frame and also toggles the upgrades, so a value written elsewhere shows up on
 * the next frame.
 */
using UnityEngine;

public class CheckGunBuy : MonoBehaviour {

    public string data;
    public int initValue;
    public GameObject buyButton;
    public GameObject nextButton;
    public GameObject[] upgrades;

    void Awake()
    {
        // On a fresh install the key starts at initValue. After that, initValue is overwritten
        // with the saved value, so the inspector default no longer applies.
        if (!PlayerPrefs.HasKey(data))
        {
            PlayerPrefs.SetInt(data, initValue);
        }
        else
        {
            initValue = PlayerPrefs.GetInt(data);
        }

        int value = PlayerPrefs.GetInt(data);

        // Only 0 (not bought) and 1 (bought) are handled; any other saved value leaves the buttons
        // as they are.
        if (value == 0)
        {
            // Either button reference may be left empty; each one is tested before use.
            if (buyButton)
            {
                buyButton.SetActive(true);
            }

            if (nextButton)
            {
                nextButton.SetActive(false);
            }
        }
        else if (value == 1)
        {
            if (buyButton)
            {
                buyButton.SetActive(false);
            }

            if (nextButton)
            {
                nextButton.SetActive(true);
            }
        }
    }


    void Update()
    {
        if (gameObject.activeSelf)
        {
            int value = PlayerPrefs.GetInt(data);

            if (value == 0)
            {
                if (buyButton)
                {
                    buyButton.SetActive(true);
                }

                if (nextButton)
                {
                    nextButton.SetActive(false);
                }
                HideUpgrades();
            }
            else if (value == 1)
            {
                if (buyButton)
                {
                    buyButton.SetActive(false);
                }

                if (nextButton)
                {
                    nextButton.SetActive(true);
                }
                ShowUpgrades();
            }
        }
    }

    void ShowUpgrades()
    {
        // Every upgrades entry must be assigned, because the loop uses each slot without testing
        // it.
        for (int i = 0; i < upgrades.Length; i++)
        {
            upgrades[i].SetActive(true);
        }
    }

    void HideUpgrades()
    {
        for (int i = 0; i < upgrades.Length; i++)
        {
            upgrades[i].SetActive(false);
        }
    }
}
