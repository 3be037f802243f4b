/*
 * Holds static game-state flags and application helpers. Menu, GamePlay and GameOver each set the
 * started and finished pair together, and Enemy and GamePlay run their per-frame logic only while
 * Started is true. Pause and Release freeze and restore Time.timeScale, and Quit exits the
 * application. GetSavePath builds a file path next to the platform's data location.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Game.
/// Has application releated methods such as quit, pause, release as well as game status getters.
/// </summary>

public class Game
{
    private static bool started;
    private static bool finished;

    public static bool Started
    {
        get
        {
            return started;
        }
    }

    public static bool Finished
    {
        get
        {
            return finished;
        }
    }

    public static void Menu()
    {
        started = false;
        finished = false;
    }

    public static void GamePlay()
    {
        started = true;
        finished = false;
    }

    public static void GameOver()
    {
        started = false;
        finished = true;
    }

    public static void Pause()
    {
        Time.timeScale = 0;
    }

    public static void Release()
    {
        Time.timeScale = 1;
    }

    public static void Quit()
    {
        Application.Quit();
    }

	public static string GetSavePath(string filename)
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            // Note that Application.dataPath will actually be within the .app folder!
            string tmpPathToDataPath = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
            // The first Substring drops the last 5 characters of dataPath, and the second drops
            // the last remaining path segment. For example, "/a/App.app/Data" becomes
            // "/a/App.app", then "/a", giving "/a/Documents/filename".
            tmpPathToDataPath = tmpPathToDataPath.Substring(0, tmpPathToDataPath.LastIndexOf('/'));                    
            return Path.Combine(Path.Combine(tmpPathToDataPath, "Documents"), filename);
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            string tmpPathToDataPath = Application.persistentDataPath;
            // Uses the parent folder of persistentDataPath.
            tmpPathToDataPath = tmpPathToDataPath.Substring(0, tmpPathToDataPath.LastIndexOf('/'));

            return Path.Combine(tmpPathToDataPath, filename);
        }
        else
        {
            string tmpPathToDataPath = Application.dataPath;
            // Uses the parent folder of dataPath; in the editor that is the project folder, the
            // one containing Assets.
            tmpPathToDataPath = tmpPathToDataPath.Substring(0, tmpPathToDataPath.LastIndexOf('/'));
            
            return Path.Combine(tmpPathToDataPath, filename);
        }
	}
}
