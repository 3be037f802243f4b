/*
 * Drives the main-menu scene through the harness's text commands ("wait", "tap", "slide",
 * "toggle", "key") and checks the scene objects, the prefs and the log that the program writes to
 * the captured console. Each test starts from empty prefs with MainMenu loaded. Most tests first
 * wait 4.2 s so that the splash is gone before tapping. Taps then need about 0.4 s of waiting
 * because a button's press transition runs before its action. Prefs are often set directly between
 * commands to reach a state, such as coin totals or an ads removal, without going through the UI.
 */
using System;
using System.IO;
using Prime31;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Harness
{
    [Fact]
    public void J01_splash_shows_for_its_life_time_then_the_menu_and_a_later_return_skips_it()
    {
        // At 3.9 s the splash is still up and the top bar is hidden. By 4.1 s the menu and top bar
        // are shown, so the splash lasts between 3.9 and 4.1 s.
        Do("wait 3.9");
        Assert.True(Find("SplashPanel"));
        Assert.False(Find("TopBar"));
        Do("wait 0.2");
        Assert.True(Find("MainMenuPanel"));
        Assert.True(Find("TopBar"));
        // Reloading the scene in the same run must skip the splash. The harness only clears
        // ScreenManager.SplashShown on a restart, so within one run it stays set.
        SceneManager.LoadScene("MainMenu");
        Do("wait 0.1");
        Assert.True(Find("MainMenuPanel"));
        Assert.False(Find("SplashPanel"));
    }

    [Fact]
    public void J02_panel_buttons_open_their_panels_after_the_press_transition()
    {
        Do("wait 4.2");
        GameObject play = Find("PlayButton");
        // Right after the tap the button shows its pressed sprite, cannot be pressed again and
        // plays the "click" clip through the TransitionManager's AudioSource.
        Do("tap PlayButton");
        Assert.Same(play.GetComponent<ButtonTransition>().pressed, play.GetComponent<Image>().sprite);
        Assert.False(play.GetComponent<Button>().interactable);
        Assert.Equal("click", Get<AudioSource>("TransitionManager").clip.name);
        // The target panel opens between 0.3 and 0.4 s after the tap. At that point the button is
        // interactable again and back on its unpressed sprite.
        Do("wait 0.3");
        Assert.False(Find("GunSelectionPanel"));
        Do("wait 0.1");
        Assert.True(Find("GunSelectionPanel"));
        Assert.True(play.GetComponent<Button>().interactable);
        Assert.Same(play.GetComponent<ButtonTransition>().unpressed, play.GetComponent<Image>().sprite);
        // Each pair is a button to tap and the panel expected after it. The sequence returns to
        // MainMenuPanel between visits, because BackButton and NoButton only exist on the opened
        // panels.
        foreach (string[] step in new[] { new[] { "BackButton", "MainMenuPanel" }, new[] { "SettingButton", "SettingPanel" }, new[] { "BackButton", "MainMenuPanel" },
                     new[] { "StoreButton", "InAppPurchasePanel" }, new[] { "BackButton", "MainMenuPanel" }, new[] { "ExitButton", "ExitPanel" }, new[] { "NoButton", "MainMenuPanel" } })
        {
            Do("tap " + step[0], "wait 0.4");
            Assert.True(Find(step[1]), step[0]);
        }
    }

    [Fact]
    public void J02_a_locked_button_shows_its_locked_look_and_a_control_without_transition_or_clip_does_nothing()
    {
        Do("wait 4.2", "tap PlayButton", "wait 0.4", "tap GunNextButton", "wait 0.4");
        // Without any level progress pref, Wave 2 of level 1 is locked. Tapping it plays the
        // locked sprites and the "locked click" clip, stays on LevelSelectionPanel and leaves
        // WaveIndex at 0.
        GameObject wave = Find("Wave 2");
        Do("tap Wave 2");
        Assert.Same(wave.GetComponent<ButtonTransition>().lockedPressed, wave.GetComponent<Image>().sprite);
        Assert.Equal("locked click", Get<AudioSource>("TransitionManager").clip.name);
        Do("wait 0.4");
        Assert.Same(wave.GetComponent<ButtonTransition>().lockedUnpressed, wave.GetComponent<Image>().sprite);
        Assert.True(Find("LevelSelectionPanel"));
        Assert.Equal(0, Pref("WaveIndex"));

        TransitionManager transitions = Get<TransitionManager>("TransitionManager");
        // Level1 has no ButtonTransition, so a direct Click only logs the complaint. Removing
        // BackButton's clickAudio likewise logs and blocks its action, so the level panel stays
        // open.
        transitions.Click(Find("Level1"));
        Assert.Contains("Level1 GameObject has no ButtonTransition Component attached!", log.ToString());
        GameObject back = Find("BackButton");
        back.GetComponent<ButtonTransition>().clickAudio = null;
        Do("tap BackButton", "wait 0.4");
        Assert.Contains("BackButton GameObject has no clickAudio variable assigned!", log.ToString());
        Assert.True(Find("LevelSelectionPanel"));
    }

    [Fact]
    public void J03_first_run_seeds_the_sound_prefs_and_the_sound_button_mutes_and_unmutes_to_the_slider_level()
    {
        // These defaults come from the program's first start, because the harness deletes all
        // prefs before each test. Volume 1 means sound on, and the listener volume follows the 0.5
        // slider.
        Assert.Equal(1, Pref("Volume"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("VolumeSlider"));
        Assert.Equal(5.5f, PlayerPrefs.GetFloat("Sensitivity"));
        Assert.True(PlayerPrefs.HasKey("Ads") && Pref("Ads") == 0 && Pref("Blood") == 1);
        Assert.Equal(0.5f, AudioListener.volume);
        // The sound button is found by hierarchy position under CanvasTopBar rather than by name.
        // Its pressed sprite stands for sound on.
        GameObject sound = Find("CanvasTopBar").transform.GetChild(0).GetChild(0).gameObject;
        Assert.Same(sound.GetComponent<ButtonTransition>().pressed, sound.GetComponent<Image>().sprite);
        // Muting writes Volume 0 and sets the listener to 0. Unmuting restores the slider level
        // (0.5), not full volume.
        Do("wait 4.2", "tap SoundButton", "wait 0.4");
        Assert.Equal(0, Pref("Volume"));
        Assert.Equal(0f, AudioListener.volume);
        Assert.Same(sound.GetComponent<ButtonTransition>().unpressed, sound.GetComponent<Image>().sprite);
        Do("tap SoundButton", "wait 0.4");
        Assert.Equal(1, Pref("Volume"));
        Assert.Equal(0.5f, AudioListener.volume);
    }

    [Fact]
    public void J04_settings_sliders_and_toggles_write_their_prefs_and_the_buy_button_gives_way_to_the_ads_toggle()
    {
        Do("wait 4.2", "tap SettingButton", "wait 0.4", "slide VolumeSlider 0.8", "slide SensitivitySlider 7.5");
        Assert.Equal("80 %", Get<Text>("VolumeText").text);
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("VolumeSlider"));
        Assert.Equal(0.8f, AudioListener.volume);
        // A slide past the end shows "100 %", so the slider clamps 1.5 to 1.
        Do("slide VolumeSlider 1.5");
        Assert.Equal("100 %", Get<Text>("VolumeText").text);
        Assert.Equal("7.5", Get<Text>("SensitivityText").text);
        Assert.Equal(7.5f, PlayerPrefs.GetFloat("Sensitivity"));
        // While muted, moving the volume slider still stores VolumeSlider but leaves the listener
        // at 0.
        Do("tap SoundButton", "wait 0.4", "slide VolumeSlider 0.3");
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("VolumeSlider"));

        Assert.True(Find("AdsBuyButton"));
        Assert.False(Find("AdsToggle"));
        // Setting no_ads directly is enough. After 0.1 s the settings panel swaps AdsBuyButton for
        // AdsToggle, whose toggle writes Ads 1; the blood toggle writes Blood 0.
        PlayerPrefs.SetInt("no_ads", 1);
        Do("wait 0.1", "toggle AdsToggle", "toggle BloodToggle");
        Assert.False(Find("AdsBuyButton"));
        Assert.Equal(1, Pref("Ads"));
        Assert.Equal(0, Pref("Blood"));
    }

    [Fact]
    public void J05_gun_selection_steps_through_the_guns_and_buys_one_with_coins()
    {
        // Gun1 counts as purchased from the start. Gun2 costs 25000, so 30000 leaves 5000, which
        // is shown in the Coins text. Gun3 at 35000 is unaffordable and shows
        // YouHaveNoCoinsMessage without spending.
        PlayerPrefs.SetInt("TotalCoins", 30000);
        Do("wait 4.2", "tap PlayButton", "wait 0.4");
        Assert.True(Find("Gun1") && Find("GunNextButton") && Find("NextGunButton"));
        Assert.False(Find("PreviousGunButton"));
        Assert.Equal(1, Pref("Gun1Purchased"));
        Do("tap NextGunButton", "wait 0.4");
        Assert.Equal(1, Pref("GunIndex"));
        Assert.True(Find("Gun2") && Find("Gun2BuyButton") && Find("PreviousGunButton"));
        Assert.False(Find("Gun1") || Find("GunNextButton") || Find("DamageUpgrade"));
        Do("tap Gun2BuyButton", "wait 0.4");
        Assert.Equal(5000, Pref("TotalCoins"));
        Assert.Equal(1, Pref("Gun2Purchased"));
        Assert.True(Find("GunNextButton") && Find("DamageUpgrade"));
        Assert.False(Find("Gun2BuyButton"));
        Assert.Equal("Coins: 5000", Get<Text>("Coins").text);
        Do("tap NextGunButton", "wait 0.4", "tap Gun3BuyButton", "wait 0.4");
        Assert.True(Find("YouHaveNoCoinsMessage"));
        Assert.Equal(0, Pref("Gun3Purchased"));
        Assert.Equal(5000, Pref("TotalCoins"));
        // Four more steps from GunIndex 1 reach index 5, the sixth and last gun, where
        // NextGunButton is removed.
        for (int i = 0; i < 4; i++) Do("tap NextGunButton", "wait 0.4");
        Assert.Equal(5, Pref("GunIndex"));
        Assert.False(Find("NextGunButton"));
    }

    [Fact]
    public void J05_each_gun_costs_its_price_and_one_coin_less_buys_nothing()
    {
        // Prices of Gun2 to Gun6 in order. Each gun is tried with one coin short and then with the
        // exact price, which must leave TotalCoins at exactly 0.
        int[] prices = { 25000, 35000, 45000, 55000, 70000 };
        Do("wait 4.2", "tap PlayButton", "wait 0.4");
        for (int n = 2; n <= 6; n++)
        {
            Do("tap NextGunButton", "wait 0.4");
            PlayerPrefs.SetInt("TotalCoins", prices[n - 2] - 1);
            Do("tap Gun" + n + "BuyButton", "wait 0.4");
            Assert.Equal(0, Pref("Gun" + n + "Purchased"));
            PlayerPrefs.SetInt("TotalCoins", prices[n - 2]);
            Do("tap Gun" + n + "BuyButton", "wait 0.4");
            Assert.Equal(1, Pref("Gun" + n + "Purchased"));
            Assert.Equal(0, Pref("TotalCoins"));
        }
    }

    [Fact]
    public void J06_an_upgrade_raises_the_gun_pref_for_coins_and_the_gun_applies_it_in_play()
    {
        // A damage upgrade costs 5000 (12000 to 7000) and shows "Damage 1 / 4". The first magazine
        // upgrade leaves 2000, and the second is refused with the no-coins message.
        PlayerPrefs.SetInt("TotalCoins", 12000);
        Do("wait 4.2", "tap PlayButton", "wait 0.4", "tap DamageUpgrade", "wait 0.4");
        Assert.Equal(1, Pref("Gun1Damage"));
        Assert.Equal(7000, Pref("TotalCoins"));
        Assert.Equal("Damage 1 / 4", Find("DamageUpgrade").transform.GetChild(0).GetComponent<Text>().text);
        Do("tap MagazineUpgrade", "wait 0.4", "tap MagazineUpgrade", "wait 0.4");
        Assert.Equal(1, Pref("Gun1Magazine"));
        Assert.True(Find("YouHaveNoCoinsMessage"));
        Assert.Equal(2000, Pref("TotalCoins"));
        // Range already at 4, the maximum shown as "/ 4", takes no coins: 9000 stays and the level
        // stays 4.
        PlayerPrefs.SetInt("Gun1Range", 4);
        PlayerPrefs.SetInt("TotalCoins", 9000);
        Do("tap RangeUpgrade", "wait 0.4");
        Assert.Equal(4, Pref("Gun1Range"));
        Assert.Equal(9000, Pref("TotalCoins"));

        Do("tap BackButton", "wait 0.4");
        Mission(1, 2);
        // In the mission, Gun1's stats come from the Gun lookups at the stored upgrade levels:
        // damage 1, magazine 1, range 4 and stability 0.
        Do("tap SwitchButton");
        Gun gun = Player.CurrentGun;
        Assert.Equal("Gun1", gun.name);
        Assert.Equal(Gun.GetDamage(1), gun.caliber);
        Assert.Equal(Gun.GetMagazine(1), gun.maxAmmo);
        Assert.Equal(Gun.GetRange(4), gun.range);
        Assert.Equal(Gun.GetStability(0), gun.stability);
    }

    [Fact]
    public void J07_level_and_wave_selection_open_the_unlocked_waves_and_brief_the_mission()
    {
        // GunIndex 2 with Gun3Purchased lets GunNextButton pass the gun screen. It also makes
        // SelectedGun show Gun3 on the mission panel.
        PlayerPrefs.SetInt("GunIndex", 2);
        PlayerPrefs.SetInt("Gun3Purchased", 1);
        Do("wait 4.2", "tap PlayButton", "wait 0.4", "tap GunNextButton", "wait 0.4");
        Assert.True(Find("Level1") && Find("NextLevelButton"));
        Assert.False(Find("PreviousLevelButton"));
        Assert.False(Get<ButtonTransition>("Wave 1").locked);
        Assert.True(Get<ButtonTransition>("Wave 2").locked);
        Do("tap NextLevelButton", "wait 0.4");
        Assert.Equal(1, Pref("Level"));
        Assert.Equal("Scene 2", PlayerPrefs.GetString("SceneName"));
        Assert.True(Find("Level2"));
        Assert.True(Get<ButtonTransition>("Wave 1").locked);
        // Level2 progress 2 unlocks Waves 1 to 3 and leaves Wave 4 locked. The panel only rereads
        // it after leaving and re-entering level 2, hence the previous and next taps.
        PlayerPrefs.SetInt("Level2", 2);
        Do("tap PreviousLevelButton", "wait 0.4", "tap NextLevelButton", "wait 0.4");
        Assert.False(Get<ButtonTransition>("Wave 3").locked);
        Assert.True(Get<ButtonTransition>("Wave 4").locked);
        Do("tap Wave 3", "wait 0.4");
        Assert.Equal(2, Pref("WaveIndex"));
        Assert.True(Find("MissionPanel"));
        Assert.Equal("- Clear all the enemy in the area.", Get<Text>("Brief").text);
        Assert.Equal("Gun3", Get<Image>("SelectedGun").sprite.name);
        // WaveIndex 4 is the fifth wave, whose brief differs. The brief text follows the pref
        // after one frame.
        PlayerPrefs.SetInt("WaveIndex", 4);
        Do("wait 0.1");
        Assert.Equal("- Destroy Ardina.", Get<Text>("Brief").text);
    }

    [Fact]
    public void J08_start_game_shows_the_loading_panel_then_the_interstitial_and_loads_the_scene()
    {
        Select(1, 1);
        // The loading panel is fetched while inactive. Its bar is preset to 0.7 to show that Start
        // Game resets it to 0.
        Image bar = ScreenManager.GetChild("Canvas", "LoadingPanel").GetComponent<Loading>().loadingBar;
        bar.fillAmount = 0.7f;
        Do("tap StartGame", "wait 0.4");
        Assert.True(Find("LoadingPanel"));
        Assert.Equal(0f, bar.fillAmount);
        Assert.True(AdsIntegration.Instance.IsInterstitialLoaded());
        // At about 1.9 s the interstitial is shown, and ReturnCode is 0 for a start from the menu.
        // By 3.0 s loading shows 90 % but MainMenu is still active; Scene 1 with its HUD follows
        // by 5.0 s.
        Do("wait 1.5");
        Assert.Contains("Interstitial shown: interstitial-unit", log.ToString());
        Assert.Equal(0, Pref("ReturnCode"));
        Do("wait 1.1");
        Assert.Equal("90 %", Get<Text>("LoadingText").text);
        Assert.Equal(0.9f, Get<Image>("LoadingBar").fillAmount, 3);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Do("wait 2");
        Assert.Equal("Scene 1", SceneManager.GetActiveScene().name);
        Assert.True(Find("HudPanel"));
    }

    [Fact]
    public void J08_without_ads_start_game_loads_the_scene_directly_and_the_ads_toggle_brings_them_back()
    {
        PlayerPrefs.SetInt("no_ads", 1);
        // The log is cleared before restarting so the banner check sees only this run. With no_ads
        // set, no banner or interstitial appears.
        log.GetStringBuilder().Clear();
        Restart(true);
        Assert.DoesNotContain("Banner shown: banner-unit", log.ToString());
        Select(1, 1);
        Do("tap StartGame", "wait 6");
        Assert.DoesNotContain("Interstitial shown: interstitial-unit", log.ToString());
        Assert.Equal("Scene 1", SceneManager.GetActiveScene().name);
        // Ads 1 brings the ads back on the next run even though no_ads stays 1.
        PlayerPrefs.SetInt("Ads", 1);
        Restart(true);
        Assert.Contains("Banner shown: banner-unit", log.ToString());
        Assert.True(AdsIntegration.Instance.IsInterstitialLoaded());
    }

    [Fact]
    public void J09_the_store_buys_coins_and_removes_ads_only_when_paid_and_restores_an_owned_ads_removal()
    {
        // Without GoogleIAB.pays the purchase gives nothing. With it, 20000 plus 50000 gives 70000
        // coins, and the ads purchase sets no_ads, hides the banner and shows AdsToggle.
        Do("wait 4.2", "tap StoreButton", "wait 0.4", "tap coins_10000", "wait 0.4");
        Assert.Equal(0, Pref("TotalCoins"));
        GoogleIAB.pays = true;
        Do("tap coins_20000", "wait 0.4", "tap coins_50000", "wait 0.4");
        Assert.Equal(70000, Pref("TotalCoins"));
        Do("tap BackButton", "wait 0.4", "tap SettingButton", "wait 0.4", "tap AdsBuyButton", "wait 0.4");
        Assert.Equal(1, Pref("no_ads"));
        Assert.Contains("Banner hidden", log.ToString());
        Do("wait 0.1");
        Assert.True(Find("AdsToggle"));

        // Restart(false) keeps the plugin's purchase state, so the owned ads removal is restored
        // into the emptied prefs. Coin packs are not restored.
        PlayerPrefs.DeleteAll();
        Restart(false);
        Do("wait 0.1");
        Assert.Equal(1, Pref("no_ads"));
        Assert.Equal(0, Pref("TotalCoins"));
    }

    [Fact]
    public void J10_rate_and_more_open_the_store_address_or_the_configured_links()
    {
        // With goPlayStore on, rate opens the market details for the bundle id and more searches
        // the market for the company name. With it off, both open the configured Link addresses.
        Do("wait 4.2", "tap RateButton", "tap MoreButton", "wait 0.4");
        Assert.Contains("OpenURL: market://details?id=" + Application.bundleIdentifier, log.ToString());
        Assert.Contains("OpenURL: market://search?q=" + Application.companyName, log.ToString());
        Link.Instance.goPlayStore = false;
        Do("tap RateButton", "tap MoreButton", "wait 0.4");
        Assert.Contains("OpenURL: " + Link.Instance.rate, log.ToString());
        Assert.Contains("OpenURL: " + Link.Instance.more, log.ToString());
    }

    [Fact]
    public void J11_a_facebook_share_logs_in_first_and_pays_the_reward_once_then_fifteen()
    {
        int posts = 0;
        // The first share logs in, posts and pays 500 coins. The second pays 15, giving 515, and
        // both posts raise PostSucceeded.
        FacebookIntegration.Instance.PostSucceeded += (sender, e) => posts++;
        Do("wait 4.2", "tap FacebookButton", "wait 0.4");
        Assert.True(FacebookAndroid.isSessionValid());
        Assert.Contains("Facebook share: contentURL=https://example.com/rate", log.ToString());
        Assert.Equal(500, Pref("TotalCoins"));
        Do("tap FacebookButton", "wait 0.4");
        Assert.Equal(515, Pref("TotalCoins"));
        Assert.Equal(2, posts);
    }

    [Fact]
    public void J12_yes_on_the_exit_panel_quits_and_saves_the_prefs()
    {
        // The prefs file is deleted first, so finding "Volume" in it proves the quit path saved
        // the prefs.
        File.Delete(PlayerPrefs.path);
        Do("wait 4.2", "tap ExitButton", "wait 0.4", "tap YesButton", "wait 0.4");
        Assert.True(Engine.quit);
        Assert.Contains("Volume", File.ReadAllText(PlayerPrefs.path));
    }

    [Fact]
    public void J13_the_ad_script_requests_and_shows_a_banner_and_an_interstitial_and_reports_failures()
    {
        // These messages come from the start-up that the harness runs before the test body.
        Assert.Contains("Banner shown: banner-unit", log.ToString());
        Assert.Contains("HandleAdLoaded event received.", log.ToString());
        Assert.Contains("Banner shown: menu-banner-unit", log.ToString());
        Assert.Contains("HandleInterstitialLoaded event received.", log.ToString());
        Assert.Contains("Interstitial shown: menu-interstitial-unit", log.ToString());
        Assert.Contains("HandleInterstitialClosed event received", log.ToString());
        // A second ad script without unit ids logs both load failures. It must not try to show an
        // interstitial that never loaded.
        new GameObject("Failing").AddComponent<MoodyGoogleAdmobScript>();
        Do("wait 0.1");
        Assert.Contains("HandleFailedToReceiveAd event received with message: No ad unit id", log.ToString());
        Assert.Contains("HandleInterstitialFailedToLoad event received with message: No ad unit id", log.ToString());
        Assert.DoesNotContain("Interstitial is not ready yet.", log.ToString());
        // Entering a mission hides the shared banner and destroys the menu-only banner and
        // interstitial, while the main interstitial stays loaded.
        Mission(1, 2);
        Assert.Contains("Banner hidden: banner-unit", log.ToString());
        Assert.Contains("Banner destroyed: menu-banner-unit", log.ToString());
        Assert.Contains("Interstitial destroyed: menu-interstitial-unit", log.ToString());
        Assert.True(AdsIntegration.Instance.IsInterstitialLoaded());
    }

    [Fact]
    public void J14_analytics_gets_the_menu_screen_the_gameplay_screen_and_an_event_every_five_seconds()
    {
        Assert.Contains("Analytics screen: MainMenu", log.ToString());
        Mission(1, 2);
        Assert.Contains("Analytics screen: Scene 1 | Level: 2 | Total Enemy: 3", log.ToString());
        // Five seconds of play log an event with the kill count. The trailing "(1)" is part of the
        // expected text.
        Do("wait 5");
        Assert.Contains("Analytics event: Scene 1 | Level: 2 | Total Enemy: 3 | Killed: 0 (1)", log.ToString());
    }

    [Fact]
    public void J34_developer_keys_unlock_give_coins_clear_the_prefs_and_s_saves_a_screenshot()
    {
        // The screenshot folder is emptied first, so exactly one png after key S proves a single
        // save.
        string folder = Get<Screenshot>("MainMenu").path;
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Do("key I");
        Assert.Equal(new[] { 4, 4, 1, 4 }, new[] { Pref("Level3"), Pref("WaveIndex"), Pref("Level"), Pref("Tutorial") });
        Do("key Space");
        Assert.Equal(100000, Pref("TotalCoins"));
        Do("key S");
        Assert.Single(Directory.GetFiles(folder, "*.png"));
        Do("key Delete");
        Assert.False(PlayerPrefs.HasKey("TotalCoins") || PlayerPrefs.HasKey("Volume"));
    }
}
