/*
 * Handles every UI button click. Click starts Transit for the pressed control, which needs a
 * ButtonTransition. Transit optionally plays a press animation and sound with delays, then
 * dispatches on the button's id. The actions include screen switches, coin and gun purchases,
 * level and wave selection, in-game player commands, and scene loading. StartGame and
 * RestartButton show the loading panel and call ProcessInterstitial 1.5 seconds later; it either
 * shows an interstitial or loads the scene named by the SceneName preference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TransitionManager : MonoBehaviour {
  
  /// <summary>
  /// Set to true while a press animation runs. Being static and shared, whichever transition
  /// finishes first clears it for all.
  /// </summary>
  public static bool ButtonPressed = false;
  
  /// <summary>
  /// Returns at once; with useTransition, the button's action runs only after the coroutine's
  /// delays.
  /// </summary>
  public void Click (GameObject control) {
    StartCoroutine(Transit(control));
  }

  IEnumerator Transit (GameObject control) {
    ButtonTransition transit = control.GetComponent<ButtonTransition>();

    // A control without ButtonTransition only logs an error, and no action runs.
    if (!transit) {
      Debug.LogError(control.name + " GameObject has no ButtonTransition Component attached!");
      yield break;
    }

    // With useAudio on but no clickAudio, the whole action aborts, even for locked buttons that
    // would play lockedClickedAudio.
    if (transit.useAudio && !transit.clickAudio) {
      Debug.LogError(control.name + " GameObject has no clickAudio variable assigned!");
      yield break;
    }

    // The action waits transitionDelay plus triggerDelay, for example 0.1 + 0.2 = 0.3 s.
    // WaitForSeconds follows Time.timeScale.
    if (transit && transit.useTransition) {
      // The button stays non-interactable during the delays, so repeat clicks cannot start
      // overlapping transitions on it.
      control.GetComponent<Button>().interactable = false;

      ButtonPressed = true;
      control.GetComponent<Image>().sprite = transit.locked ? transit.lockedPressed : transit.pressed;
      if (transit.useAudio) {
        GetComponent<AudioSource>().clip = transit.locked ? transit.lockedClickedAudio : transit.clickAudio;
        GetComponent<AudioSource>().Play();
      }

      yield return new WaitForSeconds(transit.transitionDelay);

      control.GetComponent<Image>().sprite = transit.locked ? transit.lockedUnpressed : transit.unpressed;
      yield return new WaitForSeconds(transit.triggerDelay);
      control.GetComponent<Button>().interactable = true;
      ButtonPressed = false;
    }
    else if (transit.useAudio) {
      GetComponent<AudioSource>().clip = transit.locked ? transit.lockedClickedAudio : transit.clickAudio;
      GetComponent<AudioSource>().Play();
    }

    // Every id literal below is distinct, so at most one block acts per click.
    string id = transit.id;
    if (id == "BackButton") {
      control.GetComponentInParent<Escape>().GoBack();
    }

    // Volume 0 means muted. A press then restores the saved slider volume and shows the pressed
    // sprite. A missing key also reads 0, so the first press turns sound on and stores 1.
    if (id == "SoundButton") {
      int soundState = PlayerPrefs.GetInt("Volume");
      float lastVolumeFloat = PlayerPrefs.GetFloat("VolumeSlider");

      if (soundState == 0) {
        control.GetComponent<Image>().sprite = transit.pressed;
        AudioListener.volume = lastVolumeFloat;
        PlayerPrefs.SetInt("Volume", 1);
      }
      else if (soundState > 0)
      {
        control.GetComponent<Image>().sprite = transit.unpressed;
        AudioListener.volume = 0f;
        PlayerPrefs.SetInt("Volume", 0);
      }
    }

    if (id == "PlayButton") {
      ScreenManager.SetActive("Canvas", "GunSelectionPanel");
    }

    if (id == "SettingButton") {
      ScreenManager.SetActive("Canvas", "SettingPanel");
    }

    if (id == "RateButton") {
      Link.Instance.OpenRate();
    }

    if (id == "FacebookButton") {
      FacebookIntegration.Instance.OpenFacebook();
    }

    if (id == "StoreButton") {
      ScreenManager.SetActive("Canvas", "InAppPurchasePanel");
    }

    if (id == "MoreButton") {
      Link.Instance.OpenMore();
    }

    if (id == "ExitButton") {
      ScreenManager.SetActive("Canvas", "ExitPanel");
    }

    if (id == "YesButton") {
      Game.Quit();
    }

    if (id == "NoButton") {
      ScreenManager.SetActive("Canvas", "MainMenuPanel");
    }

    if (id == "AdsBuyButton") {
      InAppPurchase.Purchase("ads_remove");
    }

    // These coin-pack ids are passed unchanged as product ids.
    if (id == "coins_10000" || id == "coins_20000" || id == "coins_30000" || id == "coins_40000" || id == "coins_50000") {
      InAppPurchase.Purchase(id);
    }

    if (id == "PreviousGunButton") {
      // dependencies[0] must carry a GunInfo, or this throws.
      transit.dependencies[0].GetComponent<GunInfo>().PreviousGun();
    }

    if (id == "NextGunButton") {
      transit.dependencies[0].GetComponent<GunInfo>().NextGun();
    }

    if (id == "GunNextButton") {
      // SetActive returns the panel it showed, so LevelInfo reloads after the panel is active.
      ScreenManager.SetActive("LevelSelectionPanel").GetComponent<LevelInfo>().Reload();
    }

    // A gun costs 25000, 35000, 45000, 55000 or 70000 coins. The check is >=, so an exact balance
    // buys it; 30000 coins buys Gun2 and leaves 5000. Otherwise the no-coins message is shown and
    // nothing is deducted.
    if (id == "Gun2BuyButton") {
      int coin = PlayerPrefs.GetInt("TotalCoins");
      if (coin >= 25000) {
        PlayerPrefs.SetInt("TotalCoins", coin - 25000);
        PlayerPrefs.SetInt("Gun2Purchased", 1);
      }
      else {
        ScreenManager.GetChild("GunSelectionPanel", "YouHaveNoCoinsMessage").GetComponent<Deactivator>().Activate();
      }
    }

    if (id == "Gun3BuyButton")
    {
        int coin = PlayerPrefs.GetInt("TotalCoins");
        if (coin >= 35000)
        {
            PlayerPrefs.SetInt("TotalCoins", coin - 35000);
            PlayerPrefs.SetInt("Gun3Purchased", 1);
        }
        else
        {
            ScreenManager.GetChild("GunSelectionPanel", "YouHaveNoCoinsMessage").GetComponent<Deactivator>().Activate();
        }
    }

    if (id == "Gun4BuyButton")
    {
        int coin = PlayerPrefs.GetInt("TotalCoins");
        if (coin >= 45000)
        {
            PlayerPrefs.SetInt("TotalCoins", coin - 45000);
            PlayerPrefs.SetInt("Gun4Purchased", 1);
        }
        else
        {
            ScreenManager.GetChild("GunSelectionPanel", "YouHaveNoCoinsMessage").GetComponent<Deactivator>().Activate();
        }
    }

    if (id == "Gun5BuyButton")
    {
        int coin = PlayerPrefs.GetInt("TotalCoins");
        if (coin >= 55000)
        {
            PlayerPrefs.SetInt("TotalCoins", coin - 55000);
            PlayerPrefs.SetInt("Gun5Purchased", 1);
        }
        else
        {
            ScreenManager.GetChild("GunSelectionPanel", "YouHaveNoCoinsMessage").GetComponent<Deactivator>().Activate();
        }
    }

    if (id == "Gun6BuyButton")
    {
        int coin = PlayerPrefs.GetInt("TotalCoins");
        if (coin >= 70000)
        {
            PlayerPrefs.SetInt("TotalCoins", coin - 70000);
            PlayerPrefs.SetInt("Gun6Purchased", 1);
        }
        else
        {
            ScreenManager.GetChild("GunSelectionPanel", "YouHaveNoCoinsMessage").GetComponent<Deactivator>().Activate();
        }
    }

    if (id == "UpgradeButton") {
      transit.GetComponent<Upgrade>().UpgradeWeapon();
    }

    if (id == "NextLevelButton") {
      transit.dependencies[0].GetComponent<LevelInfo>().NextLevel();
    }

    if (id == "PreviousLevelButton") {
      transit.dependencies[0].GetComponent<LevelInfo>().PreviousLevel();
    }

    if (id == "Wave 1" || id == "Wave 2" || id == "Wave 3" || id == "Wave 4" || id == "Wave 5") {
      // A locked wave ignores the click, though the press sound and animation have already played.
      if (transit.locked) { yield break; }
      // "Wave 3" splits to "3", and 2 is stored as a zero-based index.
      PlayerPrefs.SetInt("WaveIndex", int.Parse(id.Split(' ')[1]) - 1);
      ScreenManager.SetActive("Canvas", "MissionPanel");
    }

    if (id == "StartGame") {
      // The bar is reset before the panel is shown, so it never flashes a previous fill.
      ScreenManager.GetChild("Canvas", "LoadingPanel").GetComponent<Loading>().loadingBar.fillAmount = 0f;
      ScreenManager.SetActive("Canvas", "LoadingPanel");
      // Invoke targets this component, so the 1.5-second delay is in scaled time.
      Invoke("ProcessInterstitial", 1.5f);
    }
    
    /*-----------------------Game Controls-----------------------*/
    if (id == "PauseButton") {
      // The minimap is hidden while paused; ResumeButton turns it back on.
      ScreenManager.GetChild("CanvasRadar", "MiniMap").SetActive(false);
      ScreenManager.SetActive("Canvas", "PausedPanel");
      Game.Menu();
    }

    if (id == "MoveNextButton") {
      GameObject.FindWithTag("Player").GetComponent<Player>().Next();
      // Children 1 and 2 of control buttons are turned off after each use; Tank's NextTutorial
      // turns the same indices on for the crouch button.
      transit.transform.GetChild(1).gameObject.SetActive(false);
      transit.transform.GetChild(2).gameObject.SetActive(false);
    }

    if (id == "MoveBackButton") {
      GameObject.FindWithTag("Player").GetComponent<Player>().Previous();
      transit.transform.GetChild(1).gameObject.SetActive(false);
      transit.transform.GetChild(2).gameObject.SetActive(false);
    }

    if (id == "StandButton") {
      GameObject.FindWithTag("Player").GetComponent<Player>().Stand();
      transit.gameObject.SetActive(false);
      // Enables both dependencies, then, while the tutorial runs, turns dependencies[0] off again,
      // leaving only dependencies[1] shown.
      transit.dependencies[0].SetActive(true);
      transit.dependencies[1].SetActive(true);
      transit.transform.GetChild(1).gameObject.SetActive(false);
      transit.transform.GetChild(2).gameObject.SetActive(false);
      if (!PlayerPrefs.HasKey("Tutorial")) {
        transit.dependencies[0].SetActive(false);
      }

    }

    if (id == "FireButton") {
      transit.transform.GetChild(1).gameObject.SetActive(false);
      transit.transform.GetChild(2).gameObject.SetActive(false);
    }

    if (id == "SwitchButton") {

      GameObject.FindWithTag("Player").GetComponent<Player>().PickNextGun();
      transit.transform.GetChild(1).gameObject.SetActive(false);
      transit.transform.GetChild(2).gameObject.SetActive(false);
      // While the tutorial runs the button hides itself after one use; once the Tutorial key
      // exists it stays visible.
      if (!PlayerPrefs.HasKey("Tutorial")) {
        transit.gameObject.SetActive(false);
      }
    }

    if (id == "GrenadeButton") {
      GameObject.FindWithTag("Player").GetComponent<Player>().ThrowGrenade();
      transit.transform.GetChild(1).gameObject.SetActive(false);
      transit.transform.GetChild(2).gameObject.SetActive(false);
      if (!PlayerPrefs.HasKey("Tutorial")) {
        transit.gameObject.SetActive(false);
      }
    }

    if (id == "ZoomButton") {
      GameObject.FindWithTag("Player").GetComponent<Player>().Zoom();
      transit.transform.GetChild(1).gameObject.SetActive(false);
      transit.transform.GetChild(2).gameObject.SetActive(false);
      if (!PlayerPrefs.HasKey("Tutorial")) {
        transit.gameObject.SetActive(false);
      }
    }

    if (id == "ZoomInButton") {
      GameObject.FindWithTag("Player").GetComponent<Player>().ZoomIn();
    }

    if (id == "ZoomOutButton") {
      GameObject.FindWithTag("Player").GetComponent<Player>().ZoomOut();
    }

    if (id == "CrouchButton") {
      GameObject.FindWithTag("Player").GetComponent<Player>().Crouch();
      transit.gameObject.SetActive(false);
      // The reverse of StandButton: dependencies[1] is hidden, and dependencies[0] is shown only
      // once the tutorial is over.
      transit.dependencies[0].SetActive(true);
      transit.dependencies[1].SetActive(false);
      transit.transform.GetChild(1).gameObject.SetActive(false);
      transit.transform.GetChild(2).gameObject.SetActive(false);
      if (!PlayerPrefs.HasKey("Tutorial")) {
        transit.dependencies[0].SetActive(false);
      }
    }

    if (id == "ReloadButton") {
      GameObject.FindWithTag("Player").GetComponent<Player>().Reload();
      // Reload hides its button whether or not the tutorial is done.
      transit.gameObject.SetActive(false);
      transit.transform.GetChild(1).gameObject.SetActive(false);
      transit.transform.GetChild(2).gameObject.SetActive(false);
    }

    if (id == "ResumeButton") {
      ScreenManager.SetActive("Canvas", "HudPanel");
      Game.GamePlay();
      ScreenManager.GetChild("CanvasRadar", "MiniMap").SetActive(true);
    }

    if (id == "RestartButton") {
      // Restart follows the StartGame path, so ProcessInterstitial reloads the scene named by
      // SceneName.
      Game.Menu();
      ScreenManager.GetChild("Canvas", "LoadingPanel").GetComponent<Loading>().loadingBar.fillAmount = 0f;
      ScreenManager.SetActive("Canvas", "LoadingPanel");
      Invoke("ProcessInterstitial", 1.5f);
    }

    if (id == "MenuButton") {
      Game.Menu();
      ScreenManager.GetChild("Canvas", "LoadingPanel").GetComponent<Loading>().loadingBar.fillAmount = 0f;
      GameObject loadingPanel = ScreenManager.SetActive("Canvas", "LoadingPanel");
      // The menu is loaded directly, with no interstitial step.
      loadingPanel.GetComponent<Loading>().LoadScene("MainMenu");
    }

    if (id == "NextMissionButton") {
      // Sets NextCalled, then takes the same route as MenuButton.
      PlayerPrefs.SetInt("NextCalled", 1);
      Game.Menu();
      ScreenManager.GetChild("Canvas", "LoadingPanel").GetComponent<Loading>().loadingBar.fillAmount = 0f;
      GameObject loadingPanel = ScreenManager.SetActive("Canvas", "LoadingPanel");
      loadingPanel.GetComponent<Loading>().LoadScene("MainMenu");
    }
  }

  /// <summary>
  /// Ads are considered when no_ads is 0 or the Ads toggle is 1; with no_ads 1 and Ads 0, the scene
  /// loads at once. If ads are considered but the interstitial has not loaded, the scene also loads
  /// here. When it is shown, ReturnCode is set to 0 and this method loads nothing.
  /// </summary>
  void ProcessInterstitial () {
    if (PlayerPrefs.GetInt("no_ads") == 0 || PlayerPrefs.GetInt("Ads") == 1) {
      if (AdsIntegration.Instance.IsInterstitialLoaded()) {
        PlayerPrefs.SetInt("ReturnCode", 0);
        AdsIntegration.Instance.ShowInterstitial();
      }
      else {
        ScreenManager.GetChild("Canvas", "LoadingPanel").GetComponent<Loading>().LoadScene(PlayerPrefs.GetString("SceneName"));
      }
    }
    else {
      ScreenManager.GetChild("Canvas", "LoadingPanel").GetComponent<Loading>().LoadScene(PlayerPrefs.GetString("SceneName"));
    }
  }
}
