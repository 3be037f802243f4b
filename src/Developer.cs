using UnityEngine;

public class Developer : MonoBehaviour {

    void Update () {
	    if (Input.GetKeyDown(KeyCode.I))
        {
            PlayerPrefs.SetInt("Level3", 4);
            PlayerPrefs.SetInt("WaveIndex", 4);
            PlayerPrefs.SetInt("Level", 1);
            PlayerPrefs.SetInt("Tutorial", 4);
        }

        if(Input.GetKeyDown(KeyCode.Delete))
        {
            PlayerPrefs.DeleteAll();
            print("Memory Card Cleared!");
        }

        if(Input.GetKeyDown(KeyCode.Space))
        {
            PlayerPrefs.SetInt("TotalCoins", 100000);
            print("Coins Aquired!");
        }


	}
}
