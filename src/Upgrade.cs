using UnityEngine;

/// <summary>
/// Sits beside an UpgradeButton's ButtonTransition; data is one of a gun's upgrade prefs (Gun's rangeData, damageData,
/// stabilityData or magazineData), whose level runs from 0 to 4.
/// </summary>
public class Upgrade : MonoBehaviour
{
    public string data;
    public int price;

    public void UpgradeWeapon()
    {
        int level = PlayerPrefs.GetInt(data);
        if (level >= 4)
        {
            return;
        }

        int coin = PlayerPrefs.GetInt("TotalCoins");
        if (coin >= price)
        {
            PlayerPrefs.SetInt("TotalCoins", coin - price);
            PlayerPrefs.SetInt(data, level + 1);
        }
        else
        {
            ScreenManager.GetChild("GunSelectionPanel", "YouHaveNoCoinsMessage").GetComponent<Deactivator>().Activate();
        }
    }
}
