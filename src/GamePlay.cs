/*
 * Runs one wave. Start activates the wave chosen by WaveIndex, counts its children as TotalEnemy,
 * sets the time limit, resets the round score and coins, and calls Game.GamePlay. Update counts
 * the timer down, refreshes the ammo and time text, and logs an analytics event every 5 s. It ends
 * the wave once Killed, raised by Enemy.Die, reaches TotalEnemy, or once the time runs out. Each
 * ending calls Game.Menu, which clears Started, so the end checks run only once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Prime31;

/// <summary>
/// Game Manager, handles the total enmey in each wave, death of player, area clear check and wave completion.
/// </summary>

public class GamePlay : MonoBehaviour
{

    #region Time
    //To apply wave time limit.
    private float elapsed = 70;
    #endregion

    #region reference
    /// <summary>
    /// Level objects from the selection panel; each one's WaveUnlocking data names the PlayerPrefs
    /// key that stores its unlocked wave.
    /// </summary>
    private GameObject[] levels;
    //To access waves.
    public GameObject[] waves;
    public GameObject radar;
    #endregion

    #region functions
    void Awake()
    {
        levels = ScreenManager.GetChild("Canvas", "LevelSelectionPanel").GetComponent<LevelInfo>().levels;
    }

    void Start()
    {
        ScreenManager.SetActive("Canvas", "HudPanel");
        GameObject.Find("Canvas").GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        ScreenManager.Instance.transform.GetChild(0).gameObject.SetActive(false);
        PlayerPrefs.SetInt("CurrentScore", 0);
        PlayerPrefs.SetInt("CurrentCoins", 0);
        int index = PlayerPrefs.GetInt("WaveIndex");
        print("Wave Index: " + index);
        waves[index].SetActive(true);
        Game.GamePlay();
        // Every direct child of the wave object counts as one enemy.
        TotalEnemy = waves[index].transform.childCount;

        float time = waves[index].GetComponent<PlayerPosition>().levelTime;
        // The first wave before the tutorial is done gets 180 s; every other case uses the wave's
        // levelTime.
        elapsed = index == 0 ? PlayerPrefs.HasKey("Tutorial") ? time : 180 : time;
        
        Killed = 0;
        // Volume is 0 when the Volume toggle is 0, otherwise the saved slider value.
        AudioListener.volume = PlayerPrefs.GetInt("Volume") == 0 ? 0 : PlayerPrefs.GetFloat("VolumeSlider");
        GameObject.FindWithTag("Player").GetComponent<Player>().sensitivity = PlayerPrefs.GetFloat("Sensitivity");

        DontDestroyCanvas.Instance.Hide();
        if (PlayerPrefs.GetInt("no_ads") == 0 || PlayerPrefs.GetInt("Ads") == 1)
        {
            AdsIntegration.Instance.HideBanner();
            AdsIntegration.Instance.LoadInterstitial();
        }
        if (GoogleAnalyticsV3.instance)
        {
            GoogleAnalyticsV3.instance.LogScreen(PlayerPrefs.GetString("SceneName") + " | Level: " + (index + 1) +
                                                 " | Total Enemy: " + TotalEnemy);
        }
    }

    void Update()
    {
        if (Game.Started)
        {
            // elapsed holds the seconds remaining.
            elapsed -= Time.deltaTime;
            ScreenManager.GetChild("HudPanel", "BulletHolder").transform.FindChild("Text").GetComponent<Text>().text = GameObject.FindWithTag("Player").GetComponent<Player>().CurrentGun.ammo + " / " + GameObject.FindWithTag("Player").GetComponent<Player>().CurrentGun.clip;
            ScreenManager.GetChild("HudPanel", "TimeHolder").transform.FindChild("Text").GetComponent<Text>().text = CustomHelper.GetElapsedTime(elapsed);

            analyticsTimer += Time.deltaTime;
            if(analyticsTimer > 5)
            {
                analyticsTimer = 0;
                if(GoogleAnalyticsV3.instance)
                {
                    GoogleAnalyticsV3.instance.LogEvent(PlayerPrefs.GetString("SceneName") + " | Level: " + (PlayerPrefs.GetInt("WaveIndex") + 1),
                                                        " | Total Enemy: " + TotalEnemy + " | Killed: " + Killed, string.Empty, 1);
                }
            }


            if (IsAreaCleared())
            {
                // Clearing Started stops this block on later frames; the completion message
                // follows 1 s later.
                Game.Menu();
                Invoke("WaveComplete", 1);
                if (!PlayerPrefs.HasKey("Tutorial"))
                {
                    PlayerPrefs.SetInt("Tutorial", 1);
                }
                string data = levels[PlayerPrefs.GetInt("Level")].GetComponent<WaveUnlocking>().data;
                int unlocked = PlayerPrefs.GetInt(data);
                int current = PlayerPrefs.GetInt("WaveIndex");
                // Unlocks only when the wave just cleared is the newest unlocked one. Waves are
                // capped at index 4, and past that the next of up to 5 levels opens at wave 0
                // unless it is open already.
                if (current == unlocked)
                {
                    // For example, unlocked 4 on level 1 grows to 5, is capped at 4, and level 2
                    // is opened at wave 0 or left at its higher saved value. Mathf.Max with 0
                    // keeps any existing progress while making sure the key is written.
                    unlocked ++;
                    if (unlocked > 4)
                    {
                        unlocked = 4;
                        int level = PlayerPrefs.GetInt("Level");
                        if (level < 4)
                        {
                            string nextData = levels[level + 1].GetComponent<WaveUnlocking>().data;
                            PlayerPrefs.SetInt(nextData, Mathf.Max(PlayerPrefs.GetInt(nextData), 0));
                            PlayerPrefs.SetInt("Level", level + 1);
                        }
                    }
                    PlayerPrefs.SetInt(data, unlocked);
                }
            }
            if (IsTimeOut())
            {
                TimeOut();
            }
        }
    }

    /// <summary>
    /// Overwritten in Start with the wave's child count.
    /// </summary>
    public static int TotalEnemy = 1;

    /// <summary>
    /// Area Cleared if Killed equals TotalEnemy.
    /// </summary>

    public bool IsAreaCleared()
    {
        // Using >= still reports the area cleared if Killed passes TotalEnemy.
        return Killed >= TotalEnemy;
    }

    /// <summary>
    /// Time is out when the remaining wave time reaches zero.
    /// </summary>

    public bool IsTimeOut()
    {
        return elapsed <= 0;
    }

    public void WaveComplete()
    {
        // Each ending hides the radar, shows its message and clears Started.
        radar.SetActive(false);
        ScreenManager.GetChild("HudPanel", "WaveCompletedMessage").GetComponent<Deactivator>().Activate();
        Game.Menu();
    }

    public void WaveFailed()
    {
        radar.SetActive(false);
        ScreenManager.GetChild("HudPanel", "WaveFailedMessage").GetComponent<Deactivator>().Activate();
        Game.Menu();
    }

    public void TimeOut()
    {
        radar.SetActive(false);
        ScreenManager.GetChild("HudPanel", "TimeOutMessage").GetComponent<Deactivator>().Activate();
        Game.Menu();
    }
    #endregion

    /// <summary>
    /// Raised by Enemy.Die and reset to 0 in Start.
    /// </summary>
    public static int Killed;

    public static bool IsLastEnemy()
    {
        // For example, with TotalEnemy 5 this is true when Killed is 4.
        return Killed == TotalEnemy - 1;
    }
    /// <summary>
    /// Seconds since the last analytics event; reset every 5 s.
    /// </summary>
    float analyticsTimer;
}
