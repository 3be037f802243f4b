/*
 * Plays missions in the game scenes through the harness commands and checks the player, enemies,
 * HUD, prefs and time scale. Most tests call Mission, which leaves the player at the first cover
 * point with the tutorial marked done unless asked otherwise. The enemy standing at x 0, z 20 is
 * used as the usual target. Some tests call game methods directly, such as Die, ToggleHide or
 * Previous, to reach a state without playing to it. Restart(true) within a test starts a new run
 * with the prefs kept, so later parts of a test can depend on progress made earlier.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayTests : Harness
{
    /// <summary>
    /// Returns the Text child of a named holder under HudPanel, found through
    /// ScreenManager.GetChild.
    /// </summary>
    static Text Hud(string holder) { return ScreenManager.GetChild("HudPanel", holder).transform.FindChild("Text").GetComponent<Text>(); }
    /// <summary>
    /// Finds an enemy by its exact x and z position. First throws if none stands there, so it only
    /// works for enemies that have not moved yet.
    /// </summary>
    static Enemy At(float x, float z) { return Enemies.First(e => e.transform.position.x == x && e.transform.position.z == z); }

    [Fact]
    public void J15_a_wave_starts_with_its_enemies_the_hud_and_the_player_at_the_first_cover_point()
    {
        // A stale CurrentScore must be reset to 0 at wave start. Wave 1 has 2 enemies, 100 rounds
        // loaded with 200 in the clip, and a timer starting at 02:5x.
        PlayerPrefs.SetInt("CurrentScore", 7);
        Mission(1, 1, false);
        Assert.Equal(2, GamePlay.TotalEnemy);
        Assert.True(Find("Wave1"));
        Assert.False(Find("Wave2"));
        Assert.Equal(0, Pref("CurrentScore"));
        Assert.Equal("100 / 200", Hud("BulletHolder").text);
        Assert.StartsWith("02:5", Hud("TimeHolder").text);
        Assert.Equal(5.5f, Player.sensitivity);
        Assert.Equal(0f, Vector3.Distance(Player.transform.position, Vector3.zero), 2);
        Assert.True(Player.IsCrouched);

        // Wave 2 has 3 enemies and a timer starting at 01:2x. Crouched in cover, only the cover
        // controls show, not fire, zoom or previous.
        Restart(true);
        Mission(1, 2);
        Assert.Equal(3, GamePlay.TotalEnemy);
        Assert.StartsWith("01:2", Hud("TimeHolder").text);
        Assert.True(Find("SwitchButton") && Find("StandButton") && Find("PauseButton") && Find("Crosshair"));
        Assert.False(Find("FireButton") || Find("ZoomButton") || Find("PreviousButton"));
    }

    [Fact]
    public void J16_next_and_previous_run_to_the_cover_point_and_crouch_there()
    {
        Mission(1, 2);
        // During the run the player stands. After 1.5 s the player crouches at the cover point at
        // x 6, and both move buttons are offered.
        Do("tap NextButton", "wait 0.2");
        Assert.True(Player.Moving);
        Assert.False(Player.IsCrouched);
        Do("wait 1.5");
        Assert.Equal(0f, Vector3.Distance(Player.transform.position, new Vector3(6f, 0f, 0f)), 2);
        Assert.True(Player.IsCrouched && Player.GetComponent<Animator>().GetBool("Crouch"));
        Assert.True(Find("NextButton") && Find("PreviousButton"));
        // From the last point Next is removed, and back at the first point Previous is removed.
        Do("tap NextButton", "wait 1.5");
        Assert.False(Find("NextButton"));
        Do("tap PreviousButton", "wait 1.5", "tap PreviousButton", "wait 1.5");
        Assert.Equal(0f, Vector3.Distance(Player.transform.position, Vector3.zero), 2);
        Assert.False(Find("PreviousButton"));
        Assert.True(Find("NextButton"));

        // loopPath is set on the player and the run continues. The player is still expected to
        // reach x 12 and to get back to the origin with Previous.
        Player.loopPath = true;
        Do("tap NextButton", "wait 1.5", "tap NextButton", "wait 2");
        Assert.Equal(0f, Vector3.Distance(Player.transform.position, new Vector3(12f, 0f, 0f)), 2);
        Do("tap PreviousButton", "wait 1.5", "tap PreviousButton", "wait 2");
        Assert.Equal(0f, Vector3.Distance(Player.transform.position, Vector3.zero), 2);
    }

    [Fact]
    public void J17_a_drag_on_the_touch_pad_turns_the_camera_by_drag_times_sensitivity()
    {
        Mission(1, 2);
        Transform cam = Player.cam.transform;
        float yaw = cam.eulerAngles.y, pitch = cam.eulerAngles.x;
        // The rotation per axis is drag times 0.05 times sensitivity divided by 30. For 600 px at
        // sensitivity 5.5 that gives 600 × 0.05 × 5.5 / 30 = 0.55 degrees of yaw. The downward
        // drag of 300 raises the x angle by 0.275 degrees.
        Do("drag 600 -300");
        Assert.Equal(yaw + 600 * 0.05f * 5.5f / 30f, cam.eulerAngles.y, 2);
        Assert.Equal(pitch + 300 * 0.05f * 5.5f / 30f, cam.eulerAngles.x, 2);
    }

    [Fact]
    public void J18_stand_and_crouch_switch_the_camera_and_the_combat_buttons()
    {
        Mission(1, 2);
        // Standing switches to the close camera and offers the combat buttons. Crouching restores
        // the far camera with the cover buttons.
        Do("tap StandButton");
        Assert.True(Player.closeCam.enabled);
        Assert.False(Player.cam.enabled);
        Assert.False(Player.IsCrouched);
        Assert.True(Find("FireButton") && Find("CrouchButton") && Find("GrenadeButton") && Find("ZoomButton"));
        Assert.False(Find("StandButton") || Find("ReloadButton") || Find("NextButton"));
        Do("tap CrouchButton");
        Assert.True(Player.cam.enabled && Player.IsCrouched);
        Assert.True(Find("StandButton") && Find("NextButton"));
        Assert.False(Find("FireButton") || Find("CrouchButton") || Find("GrenadeButton") || Find("ZoomButton") || Find("ReloadButton"));
    }

    [Fact]
    public void J19_holding_fire_shoots_at_the_fire_rate_for_the_damage_of_the_enemy_level_and_alerts_every_enemy()
    {
        Mission(1, 1);
        Enemy ledge = At(0f, 20f), behind = At(0f, 30f);
        // Holding fire for 0.5 s fires 3 shots. Each shot costs a level-0 enemy 30 health, so 100
        // - 90 = 10 is left, and the shot also sets the enemy behind it running.
        Do("tap StandButton", "down FireButton", "wait 0.5", "up FireButton");
        int shots = 100 - Player.CurrentGun.ammo;
        Assert.Equal(3, shots);
        Assert.Equal(100 - 30 * shots, ledge.health);
        Assert.True(behind.GetComponent<Animator>().GetBool("Run"));
        Assert.Equal("97 / 200", Hud("BulletHolder").text);
    }

    [Fact]
    public void J19_the_damage_table_by_enemy_level_and_the_gun_caliber_for_other_levels()
    {
        Mission(1, 1);
        Enemy ledge = At(0f, 20f);
        // Damage per shot indexed by the enemy's level: levels 0 and 1 take 30, then 25, 20, 15
        // and 10 for level 5.
        int[] damage = { 30, 30, 25, 20, 15, 10 };
        for (int level = 0; level <= 5; level++)
        {
            ledge.level = level;
            ledge.health = 100;
            // A single down and up is one shot. The 0.3 s wait lets the fire interval pass before
            // the next level is tried.
            Do("tap StandButton", "down FireButton", "up FireButton", "wait 0.3");
            Assert.Equal(100 - damage[level], ledge.health);
        }
    }

    [Fact]
    public void J19_a_head_held_in_the_sights_past_the_stability_locks_for_a_hundred_in_slow_motion_and_a_sniper_needs_a_scope()
    {
        Mission(1, 2);
        Enemy soldier = At(0f, 20f);
        // The crosshair turns from red to green after 2.5 s of holding the head in sight. A shot
        // then kills the wave 2 soldier outright and slows time below 0.5, and time is back at 1 a
        // second later.
        Assert.Equal(Color.red, Get<Image>("Crosshair").color);
        Do("wait 2.5");
        Assert.Equal(Color.green, Get<Image>("Crosshair").color);
        Do("tap StandButton", "down FireButton", "up FireButton");
        Assert.False(soldier.isAlive);
        Assert.True(Time.timeScale < 0.5f);
        Do("wait 1");
        Assert.Equal(1f, Time.timeScale);

        Restart(true);
        PlayerPrefs.SetInt("GunIndex", 1);
        PlayerPrefs.SetInt("Gun2Purchased", 1);
        Mission(1, 2);
        soldier = At(0f, 20f);
        // Marked as a sniper, the soldier takes no damage from the unscoped Gun2. After switching
        // back to Gun1 the same shot hurts it.
        soldier.isSniper = true;
        Do("tap SwitchButton", "tap StandButton", "down FireButton", "up FireButton", "wait 0.7");
        Assert.Equal(100, soldier.health);
        Do("tap SwitchButton", "down FireButton", "up FireButton");
        Assert.True(soldier.health < 100);
    }

    [Fact]
    public void J20_reload_moves_ammo_from_the_clip_after_two_seconds_and_blocks_input_meanwhile()
    {
        Mission(1, 1);
        // Three shots leave 97 rounds. Reloading disables the EventSystem, so the Stand tap during
        // the reload only logs "Input is blocked".
        Do("tap StandButton", "down FireButton", "wait 0.5", "up FireButton", "tap CrouchButton", "tap ReloadButton");
        Assert.False(Find("ReloadButton"));
        Assert.False(Get<EventSystem>("EventSystem").enabled);
        Do("tap StandButton", "wait 2");
        Assert.Contains("Input is blocked", log.ToString());
        // After 2 s the ammo is still 97. By 2.2 s it is 100 and the clip is 200 - 3 = 197.
        Assert.Equal(97, Player.CurrentGun.ammo);
        Do("wait 0.2");
        Assert.Equal(100, Player.CurrentGun.ammo);
        Assert.Equal(197, Player.CurrentGun.clip);
        Assert.True(Get<EventSystem>("EventSystem").enabled);
    }

    [Fact]
    public void J20_a_reload_moves_what_the_clip_holds_and_an_empty_magazine_reloads_by_itself()
    {
        Mission(1, 1);
        Gun gun = Player.CurrentGun;
        // With 10 loaded and 3 in the clip, a reload moves only what the clip holds, giving 13 and
        // 0.
        gun.ammo = 10;
        gun.clip = 3;
        Do("tap StandButton", "tap CrouchButton", "tap ReloadButton", "wait 2.2");
        Assert.Equal(13, gun.ammo);
        Assert.Equal(0, gun.clip);
        // Firing the last round starts a reload by itself: ReloadMessage shows and input is
        // blocked. The player is crouched 2 s later. After it ends, 100 loaded leaves 140 - 100 =
        // 40 in the clip.
        gun.ammo = 1;
        gun.clip = 140;
        Do("tap StandButton", "down FireButton", "wait 0.3");
        Assert.Equal(0, gun.ammo);
        Assert.True(Find("ReloadMessage"));
        Assert.False(Get<EventSystem>("EventSystem").enabled);
        Do("wait 2");
        Assert.True(Player.IsCrouched);
        Do("wait 2.7");
        Assert.Equal(100, gun.ammo);
        Assert.Equal(40, gun.clip);
        Assert.False(Find("ReloadMessage"));

        // With an empty clip, running dry starts no reload, so input stays enabled and the pause
        // button works.
        gun.ammo = 1;
        gun.clip = 0;
        Do("tap StandButton", "down FireButton", "wait 0.3", "up FireButton");
        Assert.Equal(0, gun.ammo);
        Assert.True(Get<EventSystem>("EventSystem").enabled);
        Do("tap PauseButton");
        Assert.True(Find("PausedPanel"));
    }

    [Fact]
    public void J21_the_scope_zooms_in_and_out_and_the_slider_sets_the_zoom()
    {
        PlayerPrefs.SetInt("GunIndex", 2);
        PlayerPrefs.SetInt("Gun3Purchased", 1);
        Mission(1, 2);
        // Opening the scope sets zoom index 1. Two taps of ZoomIn only reach index 2, so 2 is the
        // highest index.
        Do("tap SwitchButton", "tap StandButton", "tap ZoomButton");
        Assert.True(Find("Scope"));
        Assert.Equal(1, Player.ZoomIndex);
        Do("tap ZoomInButton", "tap ZoomInButton");
        Assert.Equal(2, Player.ZoomIndex);
        Do("tap ZoomOutButton");
        Assert.Equal(1, Player.ZoomIndex);
        // A slider value of 5 maps to zoom index 2 and a field of view of 15 without throwing.
        // Closing the scope resets the index to 0.
        Do("slide ZoomSlider 5", "wait 1.5");
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Equal(2, Player.ZoomIndex);
        Assert.Equal(15f, Player.closeCam.fieldOfView, 0);
        Do("tap ZoomButton");
        Assert.False(Find("Scope"));
        Assert.Equal(0, Player.ZoomIndex);
    }

    [Fact]
    public void J22_switch_toggles_the_default_and_the_selected_gun_and_key_c_cycles_the_purchased_guns()
    {
        PlayerPrefs.SetInt("GunIndex", 2);
        PlayerPrefs.SetInt("Gun3Purchased", 1);
        PlayerPrefs.SetInt("Gun5Purchased", 1);
        PlayerPrefs.SetInt("Gun1Purchased", 1);
        Mission(1, 2);
        // Switch toggles between Gun1 and the selected Gun3, which has no upgrades (damage level
        // 0), no scope and its own crosshair sprite.
        Assert.Equal("Gun1", Player.CurrentGun.name);
        Do("tap StandButton", "tap SwitchButton");
        Assert.Equal("Gun3", Player.CurrentGun.name);
        Assert.False(Find("Gun1") || Find("ZoomButton"));
        Assert.Equal(Gun.GetDamage(0), Player.CurrentGun.caliber);
        Assert.Same(Player.CurrentGun.crosshair, Get<Image>("Crosshair").sprite);
        Do("tap SwitchButton");
        Assert.Equal("Gun1", Player.CurrentGun.name);
        Assert.True(Player.CurrentGun.hasScope && Find("ZoomButton"));
        // Key C moves through the purchased guns: from Gun1 it goes to Gun5 and then back to Gun1.
        Do("key C");
        Assert.Equal("Gun5", Player.CurrentGun.name);
        Do("key C");
        Assert.Equal("Gun1", Player.CurrentGun.name);
    }

    [Fact]
    public void J23_a_grenade_flies_explodes_on_contact_and_its_detector_kills_the_enemy_near_it()
    {
        Mission(1, 2);
        Do("tap StandButton");
        Assert.Equal("2", Find("GrenadeButton").transform.GetChild(0).GetComponent<Text>().text);
        // The grenade object appears between 0.7 and 0.9 s after the tap. About 2.5 s later it has
        // killed the soldier at z 20, and the counter shows 2 going to 1.
        Do("tap GrenadeButton", "wait 0.7");
        Assert.False(Find("Grenade(Clone)"));
        Do("wait 0.2");
        Assert.True(Find("Grenade(Clone)"));
        Do("wait 2.5");
        Assert.False(At(0f, 20f).isAlive);
        Assert.Equal(1, GamePlay.Killed);
        Assert.Equal("1", Find("GrenadeButton").transform.GetChild(0).GetComponent<Text>().text);
        // A second after key T the grenade button is gone.
        Do("key T", "wait 1");
        Assert.False(Find("GrenadeButton"));
    }

    [Fact]
    public void J24_enemies_patrol_are_alerted_by_a_shot_take_cover_and_shoot_at_a_standing_player()
    {
        Mission(1, 2);
        Enemy patrol = Enemies.First(e => e.patrol);
        Enemy sniper = Enemies.First(e => e.isSniper);
        Vector3 start = patrol.transform.position;
        // A patrolling enemy moves on its own. A shot alerts it, so it runs at NavMeshAgent speed
        // 4 and within 1.4 s has cost the standing player 20 health, shown as a 0.8 fill.
        Do("wait 1");
        Assert.NotEqual(start, patrol.transform.position);
        Do("tap StandButton", "down FireButton", "up FireButton");
        Assert.True(patrol.GetComponent<Animator>().GetBool("Run"));
        Assert.Equal(4f, patrol.GetComponent<NavMeshAgent>().speed);
        Do("wait 1.4");
        Assert.Equal(80, Player.health);
        Assert.Equal(0.8f, Get<Image>("Health").fillAmount);
        // While crouched the player takes no damage. After 10 s the patrol has taken cover
        // crouched and stopped patrolling.
        Do("tap CrouchButton", "wait 4");
        Assert.Equal(80, Player.health);
        Do("wait 6");
        Assert.True(patrol.GetComponent<Animator>().GetBool("Crouch"));
        Assert.False(patrol.patrol);
    }

    [Fact]
    public void J24_a_soldier_in_cover_aims_and_fires_for_two_a_sniper_tracks_the_head_and_fans_lasers_and_nearness_work()
    {
        Mission(1, 2);
        Enemy sniper = Enemies.First(e => e.isSniper);
        Do("tap StandButton", "down FireButton", "up FireButton", "wait 0.2");
        Transform head = Player.GetComponentInChildren<Head>().transform;
        Transform weapon = sniper.GetComponentInChildren<Weapon>().transform;
        // The sniper's weapon points at the player's head: the point one head distance along the
        // weapon's forward lies within 0.01 of the head.
        Assert.True(Vector3.Distance(weapon.position + weapon.forward * Vector3.Distance(weapon.position, head.position), head.position) < 0.01f);
        // With the sniper dead, the loop waits up to 25 s for another hit. The expected loss is a
        // multiple of 2.
        sniper.Die(sniper.transform, 1000);
        int health = Player.health;
        for (int i = 0; i < 50 && Player.health == health; i++) Do("wait 0.5");
        Assert.True(Player.health < health);
        Assert.Equal(0, (health - Player.health) % 2);

        Restart(true);
        Mission(1, 2);
        Enemy patrol = Enemies.First(e => e.patrol);
        // Moving to the third cover point brings the player near the patrol. Within 4 s it starts
        // running while less than 5 units away.
        Do("tap NextButton", "wait 1.5", "tap NextButton", "wait 1.5");
        Assert.False(patrol.GetComponent<Animator>().GetBool("Run"));
        for (int i = 0; i < 40 && !patrol.GetComponent<Animator>().GetBool("Run"); i++) Do("wait 0.1");
        Assert.True(patrol.GetComponent<Animator>().GetBool("Run"));
        Assert.True(Vector3.Distance(patrol.transform.position, Player.transform.position) < 5f);

        Restart(true);
        PlayerPrefs.SetInt("Tutorial", 1);
        Select(1, 3);
        // Waits until Scene 1 becomes active, for at most 10 s.
        Do("tap StartGame");
        for (int i = 0; i < 100 && SceneManager.GetActiveScene().name != "Scene 1"; i++) Do("wait 0.1");
        Do("wait 0.1");
        Enemy laser = Enemies.First(e => e.laser), walker = Enemies.First(e => e.patrol);
        LineRenderer line = laser.GetComponent<LineRenderer>();
        // The laser line ends at the barrel plus range along its forward. The walking enemy dies
        // at the fan within 2 s and counts as a kill.
        Assert.Equal(laser.barrel.position + laser.barrel.forward * laser.range, line.positions[1]);
        Assert.True(walker.isAlive);
        Do("wait 2");
        Assert.False(walker.isAlive);
        Assert.True(Vector3.Distance(walker.transform.position, Find("Fan").transform.position) < 1.5f);
        Assert.Equal(1, GamePlay.Killed);
    }

    [Fact]
    public void J24_the_boss_walks_its_path_takes_a_knock_back_closes_in_when_near_hits_for_ten_and_breaks_off()
    {
        // The level 2 boss starts at 400 health, and a hit costs it 10 and knocks it upward. Its
        // hits on the player come in steps of 10.
        Mission(2, 5);
        Enemy boss = Enemies.First(e => e.isBoss);
        Vector3 start = boss.transform.position;
        Do("wait 0.5");
        Assert.NotEqual(start, boss.transform.position);
        Do("tap StandButton", "down FireButton");
        for (int i = 0; i < 40 && boss.health == 400; i++) Do("wait 0.1");
        Do("up FireButton");
        Assert.Equal(390, boss.health);
        Assert.True(boss.GetComponent<Rigidbody>().velocity.y > 0f);
        Assert.True(Player.health < 100);
        Assert.Equal(0, Player.health % 10);

        Do("tap CrouchButton");
        System.Func<float> distance = () => Vector3.Distance(boss.transform.position, Player.transform.position);
        // Once within 5 units the boss aims while closing in. When aiming ends it is under 3 units
        // away, and a second later it has backed off past 3.5.
        for (int i = 0; i < 100 && distance() >= 5f; i++) Do("wait 0.1");
        float near = distance();
        Do("wait 0.5");
        Assert.True(boss.Aiming);
        Assert.True(distance() < near);
        for (int i = 0; i < 50 && boss.Aiming; i++) Do("wait 0.1");
        Assert.False(boss.Aiming);
        Assert.True(distance() < 3f);
        Do("wait 1");
        Assert.True(distance() > 3.5f);

        Restart(true);
        Mission(2, 5);
        boss = Enemies.First(e => e.isBoss);
        GameObject point = boss.TargetPath;
        // Placing the boss 2 units from the player makes it pick a different path target.
        boss.transform.position = Player.transform.position + new Vector3(0f, 0f, 2f);
        Do("wait 0.2");
        Assert.True(distance() < 3f);
        Assert.NotSame(point, boss.TargetPath);
    }

    [Fact]
    public void J25_a_dead_enemy_pays_its_coins_and_score_counts_as_killed_bleeds_and_is_removed_four_seconds_later()
    {
        PlayerPrefs.SetInt("TotalCoins", 1000);
        PlayerPrefs.SetInt("TotalScore", 150);
        Mission(1, 2);
        Enemy soldier = At(0f, 20f);
        Assert.True(Find("EnemyHealth"));
        // The soldier is shown at level 2 with a full bar. Killing it pays 100 coins (1000 to
        // 1100) and 200 score, and TotalScore ends at 200 rather than 150 + 200.
        Assert.Equal("LEVEL 2", Get<Text>("Level").text);
        Assert.Equal(1f, Get<Image>("HealthBar").fillAmount);
        Do("wait 2.5", "tap StandButton", "down FireButton", "up FireButton");
        Assert.False(soldier.isAlive);
        Assert.True(Find("Blood(Clone)"));
        Assert.Equal(0f, Get<Image>("HealthBar").fillAmount);
        Assert.Equal(new[] { 100, 1100, 200, 200 }, new[] { Pref("CurrentCoins"), Pref("TotalCoins"), Pref("CurrentScore"), Pref("TotalScore") });
        Assert.Equal(1, GamePlay.Killed);
        // The body still exists 3.8 s after death and is gone 5.3 s after, together with its
        // blood.
        Do("tap CrouchButton", "wait 3.8");
        Assert.True(soldier);
        Do("wait 1.5");
        Assert.False(soldier);
        Assert.False(Find("Blood(Clone)"));
        // With Blood 0 a hit spawns no blood. The sniper is expected at 50 health after a 10
        // damage call.
        PlayerPrefs.SetInt("Blood", 0);
        Enemy sniper = Enemies.First(e => e.isSniper);
        sniper.Die(sniper.transform, 10);
        Assert.Equal(50, sniper.health);
        Assert.False(Find("Blood(Clone)"));
    }

    [Fact]
    public void J26_the_drone_flies_its_path_fires_rockets_and_dies_to_smoke_and_rewards()
    {
        // The wave 5 drone moves and has launched a rocket within 0.5 s. Held fire kills it within
        // 8 s, leaving smoke, 300 coins, 500 score and one kill.
        Mission(1, 5);
        Drone drone = Find("Drone").GetComponent<Drone>();
        Vector3 start = drone.transform.position;
        Do("wait 0.5");
        Assert.NotEqual(start, drone.transform.position);
        Assert.Contains(Object.FindObjectsOfType<Rigidbody>(), r => r.name == "Rocket(Clone)");
        Do("tap StandButton", "down FireButton");
        for (int i = 0; i < 40 && drone.isAlive; i++) Do("wait 0.2");
        Assert.False(drone.isAlive);
        Assert.True(Find("Smoke(Clone)"));
        Assert.Equal(300, Pref("TotalCoins"));
        Assert.Equal(500, Pref("CurrentScore"));
        Assert.Equal(1, GamePlay.Killed);
        Do("wait 0.1");
        Assert.False(drone);
    }

    [Fact]
    public void J26_the_drone_neither_flies_nor_fires_while_the_game_is_paused()
    {
        Mission(1, 5);
        Transform drone = Find("Drone").transform;
        Vector3 start = drone.position;
        // While paused the drone neither moves nor launches rockets. It moves again after resume.
        Do("tap PauseButton", "wait 6");
        Assert.Equal(start, drone.position);
        Assert.DoesNotContain(Object.FindObjectsOfType<Rigidbody>(), r => r.name == "Rocket(Clone)");
        Do("tap ResumeButton", "wait 0.5");
        Assert.NotEqual(start, drone.position);
    }

    [Fact]
    public void J27_the_tank_drives_to_its_point_fires_shells_from_ten_seconds_and_dies_to_smoke_and_rewards()
    {
        Mission(4, 5);
        Tank tank = Find("Tank").GetComponent<Tank>();
        Assert.False(Find("Shell(Clone)"));
        // After 3 s the tank stands with z between 28 and 29. A shell exists by 7.5 s, and 1.2 s
        // of fire kill it for 400 coins and 800 score.
        Do("wait 3");
        Assert.InRange(tank.transform.position.z, 28f, 29f);
        Do("wait 4.5");
        Assert.True(Find("Shell(Clone)"));
        Do("tap StandButton", "down FireButton", "wait 1.2");
        Assert.False(tank.isAlive);
        Assert.True(Find("Smoke(Clone)"));
        Assert.Equal(new[] { 400, 800, 1 }, new[] { Pref("TotalCoins"), Pref("CurrentScore"), GamePlay.Killed });
    }

    [Fact]
    public void J28_hits_empty_the_health_bar_a_rocket_kills_a_standing_player_only_and_death_fails_the_wave()
    {
        Mission(1, 5);
        // Die(false, 25) costs 25 health, leaving a 0.75 fill. A rocket over the crouched player
        // does nothing; over the standing player it kills.
        Player.Die(false, 25);
        Assert.Equal(0.75f, Get<Image>("Health").fillAmount);
        GameObject rocket = Find("Drone").GetComponent<Drone>().rocket;
        Object.Instantiate(rocket, Player.transform.position + Vector3.up, Quaternion.identity);
        Do("wait 0.1");
        Assert.Equal(75, Player.health);
        Do("tap StandButton");
        Object.Instantiate(rocket, Player.transform.position + Vector3.up, Quaternion.identity);
        Do("wait 0.1");
        Assert.Equal(0, Player.health);
        Assert.False(Player.isAlive);
        Assert.Equal(0f, Get<Image>("Health").fillAmount);
        Assert.True(Find("WaveFailedMessage"));
        // WaveFailedMessage is followed 2.6 s later by its panel.
        Do("wait 2.6");
        Assert.True(Find("WaveFailedPanel"));
    }

    [Fact]
    public void J29_a_cleared_wave_shows_its_message_then_the_panel_unlocks_the_next_wave_and_next_mission_opens_the_levels()
    {
        Mission(1, 1);
        // Level1 is reset to 0. Clearing both wave 1 enemies raises it to 1 and, after 2.6 s, sets
        // ReturnCode 1 for the menu. NextMissionButton then opens level selection with Wave 2
        // unlocked.
        PlayerPrefs.SetInt("Level1", 0);
        Do("tap StandButton", "down FireButton");
        for (int i = 0; i < 60 && !Find("WaveCompletedMessage"); i++) Do("wait 0.5");
        Assert.Equal(2, GamePlay.Killed);
        Assert.Equal(1, Pref("Level1"));
        Do("wait 2.6");
        Assert.Equal(1, Pref("ReturnCode"));
        Assert.True(Find("WaveCompletedPanel"));
        Do("tap NextMissionButton", "wait 6");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(Find("LevelSelectionPanel"));
        Assert.False(Get<ButtonTransition>("Wave 2").locked);
    }

    [Fact]
    public void J29_clearing_the_fifth_wave_opens_the_next_level_a_replay_keeps_its_progress_and_an_older_wave_unlocks_nothing()
    {
        // Run 0 starts without level 2 progress, and run 1 sets Level2 to 2 before replaying.
        // Clearing wave 5 sets Level1 to 4 and Level to index 1. Level2 goes from unset to 0 in
        // run 0, while its 2 is kept in run 1.
        for (int run = 0; run < 2; run++)
        {
            if (run == 1)
            {
                PlayerPrefs.SetInt("Level2", 2);
                Restart(true);
            }
            Mission(1, 5);
            // Killing every enemy and the drone through Die clears the wave at once.
            foreach (Enemy e in Enemies) e.Die(e.transform, 1000);
            Find("Drone").GetComponent<Drone>().Die(Player.transform, 1000);
            Do("wait 0.1");
            Assert.Equal(4, Pref("Level1"));
            Assert.Equal(run * 2, Pref("Level2"));
            Assert.Equal(1, Pref("Level"));
        }

        Restart(true);
        Mission(1, 2);
        // With Level1 already at 3, clearing wave 2 leaves it at 3.
        PlayerPrefs.SetInt("Level1", 3);
        foreach (Enemy e in Enemies) e.Die(e.transform, 1000);
        Do("wait 0.1");
        Assert.Equal(3, Pref("Level1"));
    }

    [Fact]
    public void J30_the_timer_running_out_shows_the_time_out_message_then_its_panel()
    {
        Mission(1, 2);
        // The timeout message is absent after 87.5 s in the mission and present after 96 s, when
        // the game is also stopped. Its panel follows 2.6 s later.
        Do("wait 80");
        Assert.False(Find("TimeOutMessage"));
        Do("wait 8.5");
        Assert.True(Find("TimeOutMessage"));
        Assert.False(Game.Started);
        Do("wait 2.6");
        Assert.True(Find("TimeOutPanel"));
    }

    [Fact]
    public void J31_pause_resume_restart_and_menu_buttons()
    {
        Mission(1, 2);
        // Pause stops the game and hides the minimap until Resume. Restart destroys the old player
        // and reloads the scene through the loading panel. Menu returns to MainMenu.
        Do("tap PauseButton");
        Assert.True(Find("PausedPanel"));
        Assert.False(Find("MiniMap") || Game.Started);
        Do("tap ResumeButton", "wait 0.4");
        Assert.True(Find("HudPanel") && Find("MiniMap") && Game.Started);
        Player before = Player;
        Do("tap PauseButton", "tap RestartButton", "wait 0.4");
        Assert.True(Find("LoadingPanel"));
        Do("wait 6");
        Assert.False(before);
        Assert.True(Player && Find("HudPanel"));
        Do("tap PauseButton", "tap MenuButton", "wait 4");
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.True(Find("MainMenuPanel"));
    }

    /// <summary>
    /// True when the button is active and its second child, the hint marker, is shown.
    /// </summary>
    static bool Hinted(string button) { return Find(button) && Find(button).transform.GetChild(1).gameObject.activeSelf; }

    [Fact]
    public void J32_the_first_run_tutorial_walks_its_steps_in_order_spends_no_ammo_and_then_writes_the_tutorial_pref()
    {
        Mission(1, 1, false);
        // A drag before 2.5 s shows nothing. After the hand hint appears, a drag moves the
        // tutorial on to the Stand step.
        Do("drag 2 0");
        Assert.False(Find("StandButton") || Find("HandBG") || Find("ZoomButton"));
        Do("wait 2.5");
        Assert.True(Find("HandBG"));
        Do("drag 2 0");
        Assert.True(Hinted("StandButton"));
        Do("tap StandButton");
        Assert.True(Hinted("FireButton"));
        Assert.False(Find("CrouchButton"));
        // Held fire for 2 s moves the hint on to Crouch. Each hinted button in turn then leads to
        // the next, and the fire and switch buttons stay hidden until their step.
        Do("down FireButton", "wait 2");
        Assert.True(Hinted("CrouchButton"));
        Assert.False(Find("FireButton"));
        Do("tap CrouchButton");
        Assert.True(Hinted("ReloadButton"));
        Do("tap ReloadButton", "wait 3");
        Assert.True(Hinted("ZoomButton"));
        Do("down FireButton", "wait 0.5");
        Assert.False(Find("SwitchButton"));
        Do("tap ZoomButton", "wait 0.3");
        Assert.True(Hinted("SwitchButton"));
        Do("tap SwitchButton");
        Assert.True(Hinted("GrenadeButton"));
        Do("tap GrenadeButton", "wait 1");
        Assert.True(Hinted("NextButton"));
        Do("tap NextButton", "wait 2");
        Assert.True(Hinted("PreviousButton"));
        Do("tap PreviousButton", "wait 2");
        Assert.True(Find("PrecisionHint"));
        // In the precision step the fire button returns only 3.5 s after standing. The first press
        // then writes the Tutorial pref, spends no round and removes the hints.
        Do("tap StandButton", "wait 1");
        Assert.False(Find("FireButton"));
        Do("wait 2.5");
        Assert.True(Find("FireButton"));
        Assert.False(PlayerPrefs.HasKey("Tutorial"));
        Do("down FireButton");
        Assert.Equal(1, Pref("Tutorial"));
        Assert.False(Find("PrecisionHint"));
        Assert.Equal(100, Player.CurrentGun.ammo);
        Do("wait 0.5");
        Assert.False(Find("Hint") || Find("Arrow"));

        // A later run with the tutorial done shows the combat buttons with no hints.
        Restart(true);
        Mission(1, 2);
        Do("tap StandButton");
        Assert.True(Find("FireButton") && Find("ZoomButton"));
        Assert.False(Find("Hint") || Find("Arrow"));
    }

    [Fact]
    public void J32_a_drone_or_a_tank_shot_before_the_tutorial_is_done_leads_on_to_the_crouch_step()
    {
        // Level 1 wave 5 has the drone and level 4 wave 5 the tank. Killing either during the fire
        // step leads on to Crouch.
        foreach (int level in new[] { 1, 4 })
        {
            Restart(true);
            Mission(level, 5, false);
            Do("wait 2.5", "drag 2 0", "tap StandButton", "down FireButton", "wait 3");
            Assert.Equal(1, GamePlay.Killed);
            Assert.False(Find("Drone") || Find("Tank"));
            Assert.True(Hinted("CrouchButton"));
            Do("tap CrouchButton");
            Assert.True(Hinted("ReloadButton"));
        }
    }

    [Fact]
    public void J33_the_last_enemy_gets_the_special_bullet_in_slow_motion_which_kills_it_and_then_goes()
    {
        Mission(1, 2);
        Enemy last = At(0f, 20f);
        // With every other enemy dead, the shot at the last one launches SpecialBullet. The enemy
        // keeps full health until the bullet lands, while time runs below 0.2.
        foreach (Enemy e in Enemies.Where(e => e != last)) e.Die(e.transform, 1000);
        Do("tap StandButton", "down FireButton", "up FireButton");
        GameObject bullet = Find("SpecialBullet(Clone)");
        Camera effect = bullet.GetComponentInChildren<Camera>();
        Assert.Equal(100, last.health);
        Do("wait 0.1");
        Assert.True(Time.timeScale < 0.2f);
        for (int i = 0; i < 40 && last.isAlive; i++) Do("wait 0.5");
        Assert.False(last.isAlive);
        Assert.True(bullet && effect);
        // About 3.1 s after the kill the bullet and its camera are gone, time is back at 1 and the
        // player crouches.
        Do("wait 3.1");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(bullet || effect);
        Assert.True(Player.IsCrouched);
    }

    [Fact]
    public void J35_timed_messages_blink_rotation_self_destruction_hands_save_paths_and_singletons_that_survive_a_reload()
    {
        Mission(1, 1);
        // The activated message hides the crosshair and stays on for between 1.9 and 2.1 s, after
        // which the crosshair returns.
        ScreenManager.GetChild("HudPanel", "ReloadMessage").GetComponent<Deactivator>().Activate();
        Assert.False(Find("Crosshair"));
        Do("wait 1.9");
        Assert.True(Find("ReloadMessage"));
        Do("wait 0.2");
        Assert.False(Find("ReloadMessage"));
        Assert.True(Find("Crosshair"));
        // The blinking hint's image is on at 0.1 s and off at 0.4 s after it is activated.
        GameObject hint = Find("Crosshair").transform.GetChild(1).gameObject;
        hint.SetActive(true);
        Do("wait 0.1");
        Assert.True(hint.GetComponent<Image>().enabled);
        Do("wait 0.3");
        Assert.False(hint.GetComponent<Image>().enabled);
        Transform fan = Find("Fan").transform;
        // The fan turns 180 degrees in 0.5 s.
        float turned = fan.eulerAngles.y;
        Do("wait 0.5");
        Assert.Equal((turned + 180f) % 360f, fan.eulerAngles.y, 0);
        // A fire effect spawned during firing is removed within 0.3 s.
        Player.ActivateFire();
        Do("wait 0.04");
        Player.DeactivateFire();
        GameObject effect = Find("FireEffect(Clone)");
        Assert.True(effect);
        Do("wait 0.3");
        Assert.False(effect);
        Transform hands = Find("Hands").transform;
        Transform close = Player.closeCam.transform;
        // The hands point at the spot range units ahead of the close camera.
        Assert.True(Vector3.Distance(hands.forward, (close.position + close.forward * Player.CurrentGun.range - hands.position).normalized) < 0.01f);

        // The save path is the parent of persistentDataPath on Android, a Documents folder beside
        // the folder above dataPath on iPhone, and the parent of dataPath elsewhere.
        Application.platform = RuntimePlatform.Android;
        Application.persistentDataPath = "/data/game/files";
        Assert.Equal("/data/game/save.dat", Game.GetSavePath("save.dat"));
        Application.platform = RuntimePlatform.IPhonePlayer;
        Application.dataPath = "/var/app/Game.app/Data";
        Assert.Equal("/var/app/Documents/save.dat", Game.GetSavePath("save.dat"));
        Application.platform = RuntimePlatform.LinuxPlayer;
        Application.dataPath = "/opt/game/Game_Data";
        Assert.Equal("/opt/game/save.dat", Game.GetSavePath("save.dat"));

        // After loading Scene 1 again, each persistent singleton exists once, and HudPanel is
        // shown while the first ScreenManager child is not.
        SceneManager.LoadScene("Scene 1");
        Do("wait 0.1");
        Assert.Single(Object.FindObjectsOfType<DontDestroyTransitionManager>());
        Assert.Single(Object.FindObjectsOfType<DontDestroyEventSystem>());
        Assert.Single(Object.FindObjectsOfType<DontDestroyCanvas>());
        Assert.Single(Object.FindObjectsOfType<ScreenManager>());
        Assert.True(ScreenManager.Instance.transform.GetChild(0).gameObject.activeSelf == false && Find("HudPanel"));
    }

    [Fact]
    public void J36_public_calls_hide_and_peek_freeze_cameras_quick_effect_ray_enemy_calls_pause_and_the_health_info_panel()
    {
        Mission(1, 2);
        Animator anim = Player.GetComponent<Animator>();
        int[] dirs = new int[3];
        // Three toggles give HideDir -1, -2 and -1. After the move to the next cover the next
        // toggle gives 1.
        for (int i = 0; i < 3; i++) { Player.ToggleHide(); dirs[i] = anim.GetInteger("HideDir"); }
        Assert.Equal(new[] { -1, -2, -1 }, dirs);
        Assert.Equal("Wave2", Player.GetRayCast().name);
        // While frozen, a Next tap moves nothing. Once unfrozen, the pending move reaches x 6.
        Player.Freeze();
        Do("tap NextButton", "wait 1");
        Assert.Equal(0f, Player.transform.position.x, 2);
        Player.Unfreeze();
        Do("wait 1.5");
        Assert.Equal(6f, Player.transform.position.x, 2);
        Player.ToggleHide();
        Assert.Equal(1, anim.GetInteger("HideDir"));
        Player.NearCamera();
        Assert.True(Player.closeCam.enabled && !Player.cam.enabled);
        Player.FarCamera();
        Assert.True(Player.cam.enabled && !Player.closeCam.enabled);
        Vector3 close = Player.closeCam.transform.position, target = Player.transform.GetChild(4).position;
        // QuicCamEffect moves the close camera 5 / 30 units nearer to the player's fifth child.
        Player.QuicCamEffect();
        Assert.Equal(Vector3.Distance(close, target) - 5f / 30f, Vector3.Distance(Player.closeCam.transform.position, target), 3);

        Enemy walker = Enemies.First(e => e.patrol);
        GameObject point = walker.TargetPath;
        // Previous twice returns the walker to its starting path target. UnAlert restores patrol
        // at speed 3.
        walker.Previous();
        Assert.NotSame(point, walker.TargetPath);
        walker.Previous();
        Assert.Same(point, walker.TargetPath);
        walker.Alert();
        walker.UnAlert();
        Assert.True(walker.patrol && walker.GetComponent<Animator>().GetBool("Patrol"));
        Assert.Equal(3f, walker.GetComponent<NavMeshAgent>().speed);
        walker.Throw();
        Assert.True(walker.GetComponent<Animator>().GetBool("Throw"));

        Game.Pause();
        Assert.Equal(0f, Time.timeScale);
        Game.Release();
        Assert.Equal(1f, Time.timeScale);

        EnemyHealthInfo info = ScreenManager.GetChild("HudPanel", "EnemyHealth").GetComponent<EnemyHealthInfo>();
        info.Show();
        info.healthBar.GetComponent<Image>().fillAmount = 1f;
        // TraceHealth with 0.25 lowers the fill from 1 to 0.75 and keeps the panel shown. Tracing
        // a further 0.75 empties it and hides the panel.
        info.TraceHealth(walker.gameObject, 0.25f);
        Assert.Equal(0.75f, info.healthBar.GetComponent<Image>().fillAmount);
        Assert.True(info.rootPanel.activeSelf);
        info.TraceHealth(walker.gameObject, 0.75f);
        Assert.False(info.rootPanel.activeSelf);
        info.Show();
        Assert.True(info.rootPanel.activeSelf);
        info.Hide();
        Assert.False(info.rootPanel.activeSelf);
    }
}
