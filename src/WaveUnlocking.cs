using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on a level object of LevelInfo. data holds the index of the level's newest unlocked wave (0..4); a missing key is
/// seeded with initValue, so -1 keeps every wave of the level locked until GamePlay opens it.
/// </summary>
public class WaveUnlocking : MonoBehaviour
{
    public string data;
    public int initValue;

    public void Reload()
    {
        if (!PlayerPrefs.HasKey(data))
        {
            PlayerPrefs.SetInt(data, initValue);
        }

        int unlocked = PlayerPrefs.GetInt(data);
        for (int i = 0; i < 5; i++)
        {
            ButtonTransition wave = transform.FindChild("Wave " + (i + 1)).GetComponent<ButtonTransition>();
            wave.locked = i > unlocked;
            wave.GetComponent<Image>().sprite = wave.locked ? wave.lockedUnpressed : wave.unpressed;
        }
    }
}
