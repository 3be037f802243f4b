/*
 * Shows one mission brief line in this object's Text, picked from a fixed table by the saved Level
 * and WaveIndex values.
 */
using UnityEngine;
using UnityEngine.UI;

public class BriefUpdate : MonoBehaviour {

    /// <summary>
    /// Rows are indexed by Level and columns by WaveIndex, five by five. Only the last column
    /// differs per row, naming that level's final target. Saved values outside 0 to 4 throw an
    /// index exception.
    /// </summary>
    string[,] briefList = new string[,]{
        {
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Destroy the drone."
        },
        {
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Destroy Ardina."
        },

        {
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Destroy the chopper."
        },
        {
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Destroy the tank."
        },
        {
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Clear all the enemy in the area.",
            "- Destroy the boss."
        }
    };

	void Update () {
        if (gameObject.activeSelf)
        {
            // The values are read every frame, so a change to either one shows at once. A missing
            // key reads as 0, which picks the first line.
            GetComponent<Text>().text = briefList[PlayerPrefs.GetInt("Level"), PlayerPrefs.GetInt("WaveIndex")];
        }
	}
}
