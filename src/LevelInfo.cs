/*
 * Level-selection carousel that shows one entry of levels at a time, using the index saved under
 * "Level". For the shown entry it refreshes the WaveUnlocking component and stores the matching
 * scene name under "SceneName" for later loading. NextLevel and PreviousLevel clamp the index,
 * save it and show that level, while Update toggles the buttons by position. Reload repeats
 * Start's steps from the saved index; Initialization calls it when returning to this panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelInfo : MonoBehaviour
{
    public GameObject[] levels;
    private int index;
    public GameObject previousLevelButton;
    public GameObject nextLevlButton;

    private void Start()
    {
        // Gives 0 on a fresh install, so the first level shows.
        index = PlayerPrefs.GetInt("Level");
        DeactivateAllLevels();
        levels[index].SetActive(true);
        levels[index].GetComponent<WaveUnlocking>().Reload();
        SetScene();
    }
    private void DeactivateAllLevels()
    {
        if (levels.Length > 0)
        {
            for (int i = 0; i < levels.Length; i++)
            {

                levels[i].SetActive(false);
            }
        }
    }
    private void Update()
    {
        // The last-index test comes first, so with one level only the previous button shows.
        if (index >= levels.Length - 1)
        {
            nextLevlButton.SetActive(false);
            previousLevelButton.SetActive(true);
        }
        else if (index <= 0)
        {
            nextLevlButton.SetActive(true);
            previousLevelButton.SetActive(false);
        }
        else
        {
            nextLevlButton.SetActive(true);
            previousLevelButton.SetActive(true);
        }
    }
    public void NextLevel()
    {
        index++;
        if (index > levels.Length - 1)
        {
            index = levels.Length - 1;
        }
        // This must run before SetScene, which reads the level back from PlayerPrefs rather than
        // from index; reversing the order would store the previous level's scene.
        PlayerPrefs.SetInt("Level", index);
        DeactivateAllLevels();
        levels[index].SetActive(true);
        levels[index].GetComponent<WaveUnlocking>().Reload();
        SetScene();
    }
    public void PreviousLevel()
    {
        index--;
        if (index < 0)
        {
            index = 0;
        }
        PlayerPrefs.SetInt("Level", index);
        DeactivateAllLevels();
        levels[index].SetActive(true);
        levels[index].GetComponent<WaveUnlocking>().Reload();
        SetScene();
    }

    void SetScene()
    {
        int lastOpenedLevel = PlayerPrefs.GetInt("Level");
        // For example, level 2 stores "Scene 3". Levels above 4 leave whatever "SceneName" was
        // stored before.
        if (lastOpenedLevel == 0)
        {
            PlayerPrefs.SetString("SceneName", "Scene 1");
        }
        else if (lastOpenedLevel == 1)
        {
            PlayerPrefs.SetString("SceneName", "Scene 2");
        }
        else if (lastOpenedLevel == 2)
        {
            PlayerPrefs.SetString("SceneName", "Scene 3");
        }
        else if (lastOpenedLevel == 3)
        {
            PlayerPrefs.SetString("SceneName", "Scene 4");
        }
        else if (lastOpenedLevel == 4)
        {
            PlayerPrefs.SetString("SceneName", "Scene 5");
        }
    }

    /// <summary>
    /// Re-reads the saved index instead of using the in-memory one, so a level changed elsewhere is
    /// picked up.
    /// </summary>
    public void Reload()
    {
        index = PlayerPrefs.GetInt("Level");
        DeactivateAllLevels();
        levels[index].SetActive(true);
        levels[index].GetComponent<WaveUnlocking>().Reload();
        SetScene();
    }
}
