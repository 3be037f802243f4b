// Builds the game's scenes in code, in place of the Unity editor's scene files: only the objects that the scripts look up by
// name or tag or hold in their fields, with the components and children the scripts read. Art and sound are blank
// placeholders (named sprites and clips with nothing in them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each scene is built by a lambda that Register hands to Engine.AddScene, so nothing here runs
/// until that scene loads. The events dictionary and the prefab fields are static, so they outlive
/// any single scene build and are shared with Program, whose Change looks sliders and toggles up in
/// events by their GameObject.
/// </summary>
public static class Scenes
{
    /// <summary>The events a scene wires to its sliders and toggles (their onValueChanged).</summary>
    public static readonly Dictionary<GameObject, Action> events = new Dictionary<GameObject, Action>();

    /// <summary>
    /// Prefab cache fields. Prefab builds each one the first time its field tests false, and later
    /// level loads reuse it. Builders read some of these fields while they run, so the order inside
    /// Prefabs matters.
    /// </summary>
    static GameObject bullet, fireEffect, blood, bossBlood, smoke, explosion, detector, grenade, rocket, shell, special;

    public static void Register()
    {
        // The menu gets the shared UI plus the menu-only objects; levels get the shared UI without
        // them and then Play for their gameplay objects.
        Engine.AddScene("MainMenu", () => Common(true));
        for (int level = 1; level <= 5; level++)
        {
            // The for loop has one variable shared by all its iterations. Without this copy, every
            // lambda would read level after the loop ends (6), so loading "Scene 1" would call
            // Play(6).
            int number = level;
            // Scene names have a space, "Scene 1" to "Scene 5", and each level scene first builds
            // the same UI that the menu uses.
            Engine.AddScene("Scene " + number, () => { Common(false); Play(number); });
        }
    }

    static GameObject Node(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f, bool active = true)
    {
        GameObject go = new GameObject(name);
        // The parent is set before the local position and rotation, so x, y and z are relative to
        // the parent. A null parent leaves the node at the root.
        if (parent) go.transform.parent = parent.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localRotation = Quaternion.identity;
        go.SetActive(active);
        return go;
    }

    static T Add<T>(GameObject go, Action<T> set = null) where T : Component
    {
        // The setter runs right after AddComponent and before the component is returned, so
        // callers can both fill fields and keep a typed reference in one call.
        T c = go.AddComponent<T>();
        if (set != null) set(c);
        return c;
    }

    /// <summary>
    /// Each call makes a new, distinct object even for a repeated name. A button's unpressed sprite
    /// is the Image's own sprite, while its pressed and locked sprites are new ones.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }
    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static GameObject Picture(string name, GameObject parent, bool active = true)
    {
        GameObject go = Node(name, parent, active: active);
        Add<Image>(go, i => i.sprite = Art(name));
        return go;
    }

    static Text Label(GameObject parent, string name, string text = "", bool active = true)
    {
        // Returns the Text component rather than its GameObject, which is why callers add further
        // components through .gameObject.
        return Add<Text>(Node(name, parent, active: active), t => t.text = text);
    }

    // Menu buttons play a press transition with sound; the game's buttons act at once.
    static GameObject Button(GameObject parent, string name, string id = null, bool transition = true)
    {
        // With no id, the ButtonTransition id is the node name. Passing transition false turns off
        // both the press transition and its audio.
        GameObject go = Picture(name, parent);
        Add<Button>(go);
        ButtonTransition t = Add<ButtonTransition>(go, b =>
        {
            b.id = id ?? name;
            b.useTransition = transition;
            b.useAudio = transition;
            b.unpressed = go.GetComponent<Image>().sprite;
            b.pressed = Art(name + " pressed");
            b.lockedUnpressed = Art(name + " locked");
            b.lockedPressed = Art(name + " locked pressed");
            b.clickAudio = Clip("click");
            b.lockedClickedAudio = Clip("locked click");
        });
        return go;
    }

    // A game button: child 0 its text, children 1 and 2 the tutorial hints.
    static GameObject GameButton(GameObject hud, string name, string id)
    {
        GameObject go = Button(hud, name, id, false);
        Label(go, "Text");
        Picture("Hint", go);
        Picture("Arrow", go);
        // FirstPress is added last, after the text and hint children exist on the button.
        Add<FirstPress>(go);
        return go;
    }

    static GameObject Message(GameObject parent, string name, string text, GameObject trigger)
    {
        // Messages start inactive and get a two-second Deactivator. A null trigger, as for
        // ReloadMessage, gives the Deactivator nothing to pass on to.
        GameObject go = Picture(name, parent, false);
        Label(go, "Text", text);
        Add<Deactivator>(go, d => { d.lifeTime = 2f; d.trigger = trigger; });
        return go;
    }

    static void Common(bool menu)
    {
        GameObject screens = Node("ScreenManager", null);
        Node("MenuBackground", screens);
        // ScreenManager names its canvas, splash and first panel as strings that must match the
        // node names created below, so renaming one of those nodes means changing the string too.
        // Only the menu scene runs the splash.
        Add<ScreenManager>(screens, s => { s.isSplash = menu; s.lifeTime = 4f; s.canvas = "Canvas"; s.splash = "SplashPanel"; s.trigger = "MainMenuPanel"; });

        GameObject canvas = Node("Canvas", null);
        Add<Canvas>(canvas);
        // The same DontDestroyCanvas later gets the enemy health panel, bar and level label, which
        // Hud fills in once those children exist.
        DontDestroyCanvas health = Add<DontDestroyCanvas>(canvas);
        // Every panel starts inactive under the one "Canvas" node.
        Func<string, GameObject> panel = name => Picture(name, canvas, false);

        panel("SplashPanel");
        GameObject main = panel("MainMenuPanel");
        // Program taps a button by its node name, and since no id is given the ButtonTransition id
        // equals that name too.
        foreach (string name in new[] { "PlayButton", "SettingButton", "StoreButton", "ExitButton", "RateButton", "MoreButton", "FacebookButton" })
            Button(main, name);

        GameObject gunPanel = panel("GunSelectionPanel");
        Add<Escape>(gunPanel, e => e.panel = "MainMenuPanel");
        Message(gunPanel, "YouHaveNoCoinsMessage", "You have no coins", null);
        // maxLevel is empty for the coin counter, while upgrade labels below pass "4".
        Add<TracePref>(Label(gunPanel, "Coins").gameObject, p => { p.pre = "Coins: "; p.data = "TotalCoins"; p.post = ""; p.maxLevel = ""; });
        GameObject[] guns = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            int n = i + 1;
            GameObject gun = guns[i] = Picture("Gun" + n, gunPanel);
            // Gun1 gets no buy button, which fits its initValue of 1 for the purchased key. Guns 2
            // to 6 start at 0 with a buy button.
            GameObject buy = n > 1 ? Button(gun, "Gun" + n + "BuyButton") : null;
            GameObject next = Button(gun, "GunNextButton");
            GameObject[] upgrades = new[] { "Range", "Damage", "Stability", "Magazine" }.Select(kind =>
            {
                // All four upgrade buttons share the id "UpgradeButton" and differ only by node
                // name. These names repeat on every gun, so a lookup by name cannot tell them
                // apart.
                GameObject up = Button(gun, kind + "Upgrade", "UpgradeButton");
                // The key is "Gun" + number + kind, for example Gun3Damage. It is built the same
                // way as the rangeData, damageData, stabilityData and magazineData keys that Gun
                // gives each of the player's guns.
                Add<Upgrade>(up, u => { u.data = "Gun" + n + kind; u.price = 5000; });
                Add<TracePref>(Label(up, "Text").gameObject, p => { p.pre = kind + " "; p.data = "Gun" + n + kind; p.post = ""; p.maxLevel = "4"; });
                return up;
            }).ToArray();
            Add<CheckGunBuy>(gun, c => { c.data = "Gun" + n + "Purchased"; c.initValue = n == 1 ? 1 : 0; c.buyButton = buy; c.nextButton = next; c.upgrades = upgrades; });
        }
        GameObject previousGun = Button(gunPanel, "PreviousGunButton"), nextGun = Button(gunPanel, "NextGunButton");
        // One array instance is shared by both arrows' dependencies.
        previousGun.GetComponent<ButtonTransition>().dependencies = nextGun.GetComponent<ButtonTransition>().dependencies = new[] { gunPanel };
        Button(gunPanel, "BackButton");
        Add<GunInfo>(gunPanel, g => { g.guns = guns; g.previousGunButton = previousGun; g.nextGunButton = nextGun; });

        GameObject levelPanel = panel("LevelSelectionPanel");
        Add<Escape>(levelPanel, e => e.panel = "GunSelectionPanel");
        GameObject[] levels = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            int n = i + 1;
            levels[i] = Picture("Level" + n, levelPanel);
            // Wave button names contain a space ("Wave 3"). Program joins every word after the
            // command, so "tap Wave 3" still finds it.
            for (int w = 1; w <= 5; w++) Button(levels[i], "Wave " + w);
            // Level1 starts at 0 and levels 2 to 5 at -1.
            Add<WaveUnlocking>(levels[i], u => { u.data = "Level" + n; u.initValue = n == 1 ? 0 : -1; });
        }
        GameObject previousLevel = Button(levelPanel, "PreviousLevelButton"), nextLevel = Button(levelPanel, "NextLevelButton");
        previousLevel.GetComponent<ButtonTransition>().dependencies = nextLevel.GetComponent<ButtonTransition>().dependencies = new[] { levelPanel };
        Button(levelPanel, "BackButton");
        // nextLevlButton is the field name as LevelInfo declares it.
        Add<LevelInfo>(levelPanel, l => { l.levels = levels; l.previousLevelButton = previousLevel; l.nextLevlButton = nextLevel; });

        GameObject mission = panel("MissionPanel");
        Add<Escape>(mission, e => e.panel = "LevelSelectionPanel");
        Add<BriefUpdate>(Label(mission, "Brief").gameObject);
        // Sprite index i holds "Gun" + (i + 1), so index 0 is Gun1.
        Add<SetSelectedGun>(Picture("SelectedGun", mission), s => s.guns = Enumerable.Range(1, 6).Select(n => Art("Gun" + n)).ToArray());
        Button(mission, "StartGame");
        Button(mission, "BackButton");

        GameObject setting = panel("SettingPanel");
        Add<Escape>(setting, e => e.panel = "MainMenuPanel");
        // Volume runs from 0 to 1 and sensitivity from 1 to 10.
        Slider volume = Add<Slider>(Node("VolumeSlider", setting), v => { v.minValue = 0f; v.maxValue = 1f; });
        Slider sensitivity = Add<Slider>(Node("SensitivitySlider", setting), v => { v.minValue = 1f; v.maxValue = 10f; });
        Text volumeText = Label(setting, "VolumeText"), sensitivityText = Label(setting, "SensitivityText");
        Toggle ads = Add<Toggle>(Node("AdsToggle", setting)), bloodToggle = Add<Toggle>(Node("BloodToggle", setting));
        GameObject adsBuy = Button(setting, "AdsBuyButton");
        Button(setting, "BackButton");
        SliderHandler sliders = Add<SliderHandler>(setting, s => { s.volumeSlider = volume; s.volumeText = volumeText; s.sensitivitySlider = sensitivity; s.sensitivityText = sensitivityText; });
        ToggleHandler toggles = Add<ToggleHandler>(setting, t => { t.adsToggle = ads; t.bloodToggle = bloodToggle; });
        Add<CheckBuy>(setting, c => { c.toggle = ads.gameObject; c.button = adsBuy; });
        // Program.Change sets the control's value and then calls the handler stored here. A slider
        // or toggle without an entry is reported as missing.
        events[volume.gameObject] = sliders.OnVolumeChanged;
        events[sensitivity.gameObject] = sliders.OnSensitivityChanged;
        events[ads.gameObject] = toggles.OnValueChangedAds;
        events[bloodToggle.gameObject] = toggles.OnValueChangedBlood;

        GameObject store = panel("InAppPurchasePanel");
        Add<Escape>(store, e => e.panel = "MainMenuPanel");
        // The pack number is put before four zeros, so pack 1 gives "coins_10000" and pack 5 gives
        // "coins_50000".
        for (int pack = 1; pack <= 5; pack++) Button(store, "coins_" + pack + "0000");
        Button(store, "BackButton");

        GameObject exit = panel("ExitPanel");
        Button(exit, "YesButton");
        Button(exit, "NoButton");

        GameObject loading = panel("LoadingPanel");
        Image bar = Picture("LoadingBar", loading).GetComponent<Image>();
        Text loadingText = Label(loading, "LoadingText");
        Slider loadingSlider = Add<Slider>(Node("LoadingSlider", loading));
        Add<Loading>(loading, l => { l.loadingBar = bar; l.loadingText = loadingText; l.loadingSlider = loadingSlider; });

        GameObject hud = panel("HudPanel");
        GameObject paused = panel("PausedPanel"), completed = panel("WaveCompletedPanel"), failed = panel("WaveFailedPanel"), timeOut = panel("TimeOutPanel");
        // Only the pause panel gets ResumeButton and only the completed panel gets
        // NextMissionButton. All four panels get a RestartButton and a MenuButton with the same
        // names.
        foreach (GameObject end in new[] { paused, completed, failed, timeOut })
        {
            if (end == paused) Button(end, "ResumeButton");
            if (end == completed) Button(end, "NextMissionButton");
            Button(end, "RestartButton");
            Button(end, "MenuButton");
        }
        // This runs for the menu too, so every scene carries the same HUD. It also fills the zoom
        // slider into the settings SliderHandler and the health panel into the canvas.
        Hud(hud, sliders, health, completed, failed, timeOut);

        if (menu)
        {
            GameObject topCanvas = Node("CanvasTopBar", null);
            Add<Canvas>(topCanvas);
            GameObject topBar = Node("TopBar", topCanvas, active: false);
            GameObject sound = Button(topBar, "SoundButton");
            Add<TracePref>(Label(topBar, "Coins").gameObject, p => { p.pre = "Coins: "; p.data = "TotalCoins"; p.post = ""; p.maxLevel = ""; });
            GameObject game = Node("MainMenu", null);
            Add<MainMenu>(game);
            // Initialization takes the volume slider and text built in the settings panel, so this
            // has to follow that panel.
            Add<Initialization>(game, i => { i.soundButton = sound; i.volumeSlider = volume; i.volumeText = volumeText; i.musics = new[] { Clip("music") }; });
            Add<Developer>(game);
            // The trailing separator lets file names be appended straight onto the path.
            Add<Screenshot>(game, s => s.path = Path.Combine(AppContext.BaseDirectory, "Screenshots") + Path.DirectorySeparatorChar);
            Add<MoodyGoogleAdmobScript>(Node("GoogleAdmob", null), m => { m.Banner_Id = "menu-banner-unit"; m.Interstitial_Id = "menu-interstitial-unit"; });
        }

        // The event system, transition manager, ads, purchase, Facebook, link and analytics
        // objects are built in every scene, menu and levels alike. Program.Press needs the
        // TransitionManager for clicks, and Blocked needs an enabled EventSystem.
        GameObject eventSystem = Node("EventSystem", null);
        Add<EventSystem>(eventSystem);
        Add<DontDestroyEventSystem>(eventSystem);
        GameObject transitions = Node("TransitionManager", null);
        Add<AudioSource>(transitions);
        Add<TransitionManager>(transitions);
        Add<DontDestroyTransitionManager>(transitions);
        GameObject adsObject = Node("AdsIntegration", null);
        AdsIntegration adsIntegration = Add<AdsIntegration>(adsObject, a => { a.bannerId = "banner-unit"; a.interstitialId = "interstitial-unit"; });
        // The InterstitialClosed component gets the AdsIntegration on the same node.
        Add<InterstitialClosed>(adsObject, c => c.ads = adsIntegration);
        Add<InAppPurchase>(Node("InAppPurchase", null), p => p.key = "billing-public-key");
        Add<FacebookIntegration>(Node("FacebookIntegration", null), f =>
        {
            f.facebookTitle = "Cover shooter";
            f.description = "Clear the area, wave by wave.";
            f.iconURL = "https://example.com/icon.png";
            f.rateUsLink = "https://example.com/rate";
            f.coinData = "TotalCoins";
            f.coinReward = 500;
        });
        Add<Link>(Node("Link", null), l => { l.rate = "https://example.com/rate"; l.more = "https://example.com/more"; l.goPlayStore = true; });
        Add<GoogleAnalyticsV3>(Node("GoogleAnalytics", null));
    }

    static void Hud(GameObject hud, SliderHandler sliders, DontDestroyCanvas health, GameObject completed, GameObject failed, GameObject timeOut)
    {
        Label(Node("BulletHolder", hud), "Text");
        Label(Node("TimeHolder", hud), "Text");
        Picture("Health", hud);
        GameObject crosshair = Picture("Crosshair", hud);
        Picture("Dot", crosshair);
        Add<Blink>(Picture("PrecisionHint", crosshair, false));
        Picture("HandBG", hud, false);
        // PauseButton and ZoomButton start inactive. Passing false makes their presses act at
        // once, with no transition or sound.
        Button(hud, "PauseButton", null, false).SetActive(false);
        GameButton(hud, "NextButton", "MoveNextButton");
        GameButton(hud, "PreviousButton", "MoveBackButton");
        GameObject stand = GameButton(hud, "StandButton", "StandButton"), crouch = GameButton(hud, "CrouchButton", "CrouchButton");
        GameObject fire = GameButton(hud, "FireButton", "FireButton");
        // Only FireButton gets a ClickHold, so it is the one button that Program's down and up
        // commands accept. The ClickHold also holds the crouch button.
        Add<ClickHold>(fire, c => { c.fireButton = fire.GetComponent<Button>(); c.crouchButton = crouch.GetComponent<Button>(); });
        // Stand and crouch each name the other and the fire button as dependencies.
        stand.GetComponent<ButtonTransition>().dependencies = new[] { crouch, fire };
        crouch.GetComponent<ButtonTransition>().dependencies = new[] { stand, fire };
        foreach (string name in new[] { "ReloadButton", "GrenadeButton", "SwitchButton" }) GameButton(hud, name, name);
        GameButton(hud, "ZoomButton", "ZoomButton").SetActive(false);
        GameObject scope = Picture("Scope", hud, false);
        // The zoom slider runs from 0 to 2 and is wired through events like the settings sliders.
        Slider zoom = Add<Slider>(Node("ZoomSlider", scope), z => { z.minValue = 0f; z.maxValue = 2f; });
        Button(scope, "ZoomInButton", null, false);
        Button(scope, "ZoomOutButton", null, false);
        sliders.zoomSlider = zoom;
        events[zoom.gameObject] = sliders.OnZoomSliderChanged;
        GameObject enemyHealth = Picture("EnemyHealth", hud, false);
        GameObject bar = Picture("HealthBar", enemyHealth);
        // These fields are filled on the DontDestroyCanvas from Common. EnemyHealthInfo gets the
        // same panel and bar.
        health.rootPanel = enemyHealth;
        health.healthBar = bar;
        health.level = Label(enemyHealth, "Level").gameObject;
        Add<EnemyHealthInfo>(enemyHealth, e => { e.rootPanel = enemyHealth; e.healthBar = bar; });
        // Program.Drag finds this TouchPad by type and reports "Nothing to drag here" when none
        // exists.
        Add<TouchPad>(Picture("TouchPad", hud));
        Message(hud, "ReloadMessage", "Reloading", null);
        // Each end message hands its panel as the Deactivator trigger.
        Message(hud, "WaveCompletedMessage", "Wave completed", completed);
        Message(hud, "WaveFailedMessage", "Wave failed", failed);
        Message(hud, "TimeOutMessage", "Time out", timeOut);
    }

    static GameObject Prefab(ref GameObject cache, string name, Action<GameObject> build)
    {
        // The field is passed by ref, so the built object is stored back into the static field. A
        // later call returns it without building again.
        if (!cache)
        {
            cache = Node(name, null);
            build(cache);
            // The object is handed to Engine.Prefab only after the builder has added its
            // components and children.
            Engine.Prefab(cache);
        }
        return cache;
    }

    /// <summary>
    /// Returns a builder rather than doing any work, so Prefab can run it only when the cache is
    /// empty.
    /// </summary>
    static Action<GameObject> Lasting(float time) { return go => Add<SelfDestructor>(go, s => s.time = time); }

    static void Projectile(GameObject go, float push, float radius)
    {
        Add<Rigidbody>(go, r => r.mass = 1f);
        // Push is along local z, 30 for rockets and 40 for shells.
        Add<ConstantForce>(go, f => f.relativeForce = new Vector3(0f, 0f, push));
        Add<CapsuleCollider>(go, c => c.radius = radius);
        Add<OnCollisionEnterCSharp>(go);
        Add<SelfDestructor>(go, s => s.time = 4f);
    }

    static void Prefabs()
    {
        Prefab(ref bullet, "Bullet", Lasting(0.5f));
        Prefab(ref fireEffect, "FireEffect", Lasting(0.2f));
        Prefab(ref blood, "Blood", Lasting(1f));
        Prefab(ref bossBlood, "BossBlood", Lasting(1f));
        Prefab(ref smoke, "Smoke", Lasting(5f));
        Prefab(ref explosion, "Explosion", Lasting(2f));
        // Explosion and detector are built before grenade because the grenade builder copies both
        // fields while it runs. If it came first it would copy whatever those fields held at that
        // moment.
        Prefab(ref detector, "Detector", go => Add<Detector>(go, d => d.life = 0.5f));
        Prefab(ref grenade, "Grenade", go =>
        {
            Add<MeshRenderer>(go);
            Add<Rigidbody>(go, r => r.mass = 2f);
            Add<CapsuleCollider>(go, c => c.radius = 0.4f);
            Add<GrenadeCollision>(go, g => { g.explosion = explosion; g.detector = detector; });
            Add<SelfDestructor>(go, s => s.time = 8f);
        });
        // Rocket and shell are built here, before Drone and Tank copy these fields into their
        // components.
        Prefab(ref rocket, "Rocket", go => Projectile(go, 30f, 0.2f));
        Prefab(ref shell, "Shell", go => Projectile(go, 40f, 0.2f));
        // SpecialBullet copies fireEffect, which is already built at this point.
        Prefab(ref special, "SpecialBullet", go =>
        {
            Add<MeshRenderer>(go);
            Add<Rigidbody>(go, r => r.isKinematic = true);
            Add<CapsuleCollider>(go, c => c.radius = 0.1f);
            // EffectCam and the two waypoints are children of the bullet, set behind it and
            // slightly to the side in its local space.
            Camera effectCam = Add<Camera>(Node("EffectCam", go, 0.5f, 0.3f, -2f));
            Transform[] points = { Node("Waypoint1", go, 0.6f, 0.3f, -1.5f).transform, Node("Waypoint2", go, 0.3f, 0.2f, -0.8f).transform };
            Add<SpecialBullet>(go, s => { s.fireEffect = fireEffect; s.effectCam = effectCam; s.transforms = points; });
        });
    }

    static void Play(int level)
    {
        // Prefabs has to run first, because Soldier, Drone, Tank and Gun copy the prefab fields as
        // they are built.
        Prefabs();
        GameObject cam = Node("Main Camera", null);
        cam.tag = "MainCamera";
        Add<Camera>(cam);
        GameObject radar = Node("Radar", null);
        GameObject radarCanvas = Node("CanvasRadar", null);
        Add<Canvas>(radarCanvas);
        Picture("MiniMap", radarCanvas);

        GameObject points = Node("Points", null);
        Func<float, float, float, GameObject> point = (x, y, z) => Node("Point", points, x, y, z);
        // The start point (0, 0, -6) is the same spot where Player places its node.
        GameObject start = point(0f, 0f, -6f), cameraStart = point(0f, 2f, -9f);
        GameObject[] covers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            // i = 0 gives side -1 and x 0, i = 1 gives side 1 and x 6, and i = 2 gives side -1 and
            // x 12.
            int side = i % 2 == 0 ? -1 : 1;
            covers[i] = point(6f * i, 0f, 0f);
            Add<PositionInfo>(covers[i], p => p.safeX = side);
        }

        GameObject[] waves = new GameObject[5];
        for (int k = 0; k < 5; k++)
        {
            waves[k] = Node("Wave" + (k + 1), null, active: false);
            // The first wave gets one grenade and every later wave gets two. Each wave has 90
            // seconds.
            int grenades = k == 0 ? 1 : 2;
            Add<PlayerPosition>(waves[k], p => { p.editorPosition = start; p.cameraPosition = cameraStart; p.paths = covers; p.levelTime = 90f; p.grenades = grenades; });
        }
        // Waves 1 to 4 are the same in every level. Only wave 5 differs: levels 1 and 3 add a
        // drone, levels 2 and 5 a boss soldier, and level 4 a tank.
        Soldier(waves[0], 0f, 0.5f, 20f, 1, null);
        Soldier(waves[0], 0f, 0f, 30f, 1, null);
        Soldier(waves[1], 0f, 0f, 20f, 2, null);
        // The point calls inside a setter run when Soldier invokes it, so patrol points are
        // created during that Soldier call.
        Soldier(waves[1], -4f, 0f, 26f, 2, e => Patrol(e, true, point(-4f, 0f, 26f), point(14f, 0f, 4f)));
        Soldier(waves[1], -8f, 4f, 30f, 3, e => { e.isSniper = true; e.health = 60; });
        Soldier(waves[2], 0f, 0f, 20f, 3, null);
        Soldier(waves[2], 6f, 0f, 20f, 3, e => e.laser = true);
        Soldier(waves[2], 10f, 0f, 30f, 3, e => Patrol(e, false, point(10f, 0f, 30f), point(4f, 0f, 28f)));
        Soldier(waves[3], 0f, 0f, 20f, 4, null);
        Soldier(waves[3], 8f, 4f, 30f, 4, e => { e.isSniper = true; e.health = 60; });
        Soldier(waves[3], 12f, 0f, 20f, 5, null);
        Soldier(waves[4], 6f, 0f, 20f, 5, null);
        if (level == 1 || level == 3) Drone(waves[4], point(-3f, 2f, 25f), point(3f, 2f, 25f));
        if (level == 2 || level == 5) Soldier(waves[4], -3f, 0f, 22f, 5, e =>
        {
            Patrol(e, true, point(-3f, 0f, 22f), point(3f, 0f, 3f));
            e.isBoss = true;
            e.health = 400;
            // These GetComponent calls find the agent and body that Soldier added before it ran
            // the setter. The boss's body is made non-kinematic with mass 20 and drag 4, and its
            // speed drops from 3 to 2.
            e.GetComponent<NavMeshAgent>().speed = 2f;
            Rigidbody body = e.GetComponent<Rigidbody>();
            body.isKinematic = false;
            body.mass = 20f;
            body.drag = 4f;
        });
        if (level == 4) Tank(waves[4], point(0f, 1f, 40f), point(0f, 1f, 28f));

        // GamePlay gets the same waves array the Player gets below. Radar is an empty node.
        Add<GamePlay>(Node("GamePlay", null), g => { g.waves = waves; g.radar = radar; });
        Player(waves, cam.GetComponent<Camera>());

        // The Fan node sits at (4, 0, 28) with the "Fan" tag and a one-unit collider.
        GameObject fan = Node("Fan", null, 4f, 0f, 28f);
        fan.tag = "Fan";
        Add<Fan>(fan);
        Add<Rotation>(fan, r => r.speedY = 360f);
        Add<CapsuleCollider>(fan, c => c.radius = 1f);
    }

    static void Patrol(Enemy e, bool loop, params GameObject[] path)
    {
        e.paths = path;
        e.patrol = true;
        e.loopPath = loop;
        // attackFromDiffLoc simply follows loop.
        e.attackFromDiffLoc = loop;
    }

    // A soldier faces the player, with colliders on its feet, body and head, a Head and a Weapon with its barrel.
    static void Soldier(GameObject wave, float x, float y, float z, int level, Action<Enemy> set)
    {
        GameObject go = Node("Soldier", wave, x, y, z);
        // A rotation of 180 degrees about y turns the soldier's forward to -z. That faces the
        // player at z = -6 from spawns at z 20 to 30.
        go.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Add<NavMeshAgent>(go, a => a.speed = 3f);
        Add<Animator>(go);
        Add<AudioSource>(go);
        Add<Rigidbody>(go, r => r.isKinematic = true);
        Add<CapsuleCollider>(go);
        Add<CapsuleCollider>(Node("Body", go, 0f, 1.2f, 0f), c => c.radius = 0.6f);
        GameObject head = Node("Head", go, 0f, 2f, 0f);
        head.tag = "Head";
        Add<Head>(head);
        Add<CapsuleCollider>(head, c => c.radius = 0.25f);
        GameObject weapon = Node("Weapon", go, 0.3f, 1.5f, 0.4f);
        Add<Weapon>(weapon);
        Transform barrel = Node("Barrel", weapon, 0f, 0f, 0.5f).transform;
        Enemy enemy = Add<Enemy>(go, e =>
        {
            // By default a soldier's path holds only itself. Patrol replaces it.
            e.paths = new[] { go };
            e.barrel = barrel;
            e.fireEffect = fireEffect;
            e.bullet = bullet;
            e.damageEffect = blood;
            e.bossDamage = bossBlood;
            e.fireAudio = Clip("enemy fire");
            e.hitAudio = Clip("enemy hit");
            e.health = 100;
            e.damage = 2;
            e.level = level;
            // Score and coins scale with level, so level 3 gives 300 score and 150 coins.
            e.score = 100 * level;
            e.coins = 50 * level;
        });
        // The setter runs after the defaults, so its health, sniper or patrol values override
        // them.
        if (set != null) set(enemy);
    }

    static void Drone(GameObject wave, params GameObject[] path)
    {
        // The drone's start position matches the first point of the path it is given.
        GameObject go = Node("Drone", wave, -3f, 2f, 25f);
        Add<Rigidbody>(go, r => r.isKinematic = true);
        Add<CapsuleCollider>(go, c => c.radius = 1f);
        Node("Smoke", go, active: false);
        GameObject[] barrels = { Node("BarrelLeft", go, -0.5f, -0.3f, 0f), Node("BarrelRight", go, 0.5f, -0.3f, 0f) };
        Add<Drone>(go, d =>
        {
            d.paths = path;
            d.speed = 1.5f;
            d.barrels = barrels;
            d.fireRate = 5f;
            d.rocket = rocket;
            d.health = 90;
            d.maxFires = 2;
            d.smoke = smoke;
            d.score = 500;
            d.coins = 300;
        });
    }

    static void Tank(GameObject wave, params GameObject[] path)
    {
        GameObject go = Node("Tank", wave, 0f, 1f, 40f);
        // The tag string is used exactly as spelled here.
        go.tag = "Vechicle";
        Add<CapsuleCollider>(go, c => c.radius = 1.5f);
        Node("Track", go, active: false);
        Node("Turret", go, active: false);
        // The barrel sits two units ahead of the tank in its local z.
        Transform barrel = Node("Barrel", go, 0f, 0.5f, 2f).transform;
        Add<Tank>(go, t =>
        {
            t.paths = path;
            t.speed = 2f;
            t.fireRate = 4f;
            t.barrel = barrel;
            t.cannon = shell;
            t.health = 150;
            t.smoke = smoke;
            t.coins = 400;
            t.score = 800;
        });
    }

    static Gun Gun(GameObject parent, string name, float fireRate, bool scope, int number)
    {
        GameObject go = Node(name, parent);
        Add<MeshRenderer>(go);
        GameObject raySource = Node("RaySource", go);
        Transform barrel = Node("Barrel", go, 0f, -0.1f, 0.6f).transform;
        return Add<Gun>(go, g =>
        {
            g.barrel = barrel;
            g.raySource = raySource;
            g.specialBullet = special;
            g.fireEffect = fireEffect;
            g.damageEffect = blood;
            g.fireAudio = Clip(name + " fire");
            g.specialFireAudio = Clip("special fire");
            g.crosshair = Art(name + " crosshair");
            g.fireRate = fireRate;
            g.hasScope = scope;
            g.range = 50f;
            g.caliber = 30;
            g.stability = 3f;
            g.clip = 200;
            // The chained assignment sets both maxAmmo and ammo to 100, while clip is 200.
            g.maxAmmo = g.ammo = 100;
            // These keys match the ones that the gun panel's Upgrade and TracePref components use
            // for the same gun number.
            g.rangeData = "Gun" + number + "Range";
            g.damageData = "Gun" + number + "Damage";
            g.stabilityData = "Gun" + number + "Stability";
            g.magazineData = "Gun" + number + "Magazine";
        });
    }

    static void Player(GameObject[] waves, Camera cam)
    {
        GameObject go = Node("Player", null, 0f, 0f, -6f);
        go.tag = "Player";
        Add<NavMeshAgent>(go, a => a.speed = 5f);
        Add<Animator>(go);
        Add<AudioSource>(go);
        Add<CapsuleCollider>(go);
        GameObject head = Node("Head", go, 0f, 1.7f, 0f);
        Add<Head>(head);
        Add<CapsuleCollider>(head, c => c.radius = 0.3f);
        Add<CapsuleCollider>(Node("Body", go, 0f, 1f, 0f));
        GameObject close = Node("CloseCam", go, 0f, 2f, 0.8f);
        // The close camera starts disabled. The guns and the hands hang under it, so they move
        // with it.
        Camera closeCam = Add<Camera>(close, c => c.enabled = false);
        GameObject lookAt = Node("LookAt", go, 0f, 1.5f, 3f);
        Node("QuickCamTarget", go, 0f, 2.2f, 1.5f);
        GameObject thrower = Node("Thrower", go, 0.3f, 1.5f, 0.5f);
        Add<HandScript>(Node("Hands", close, 0f, -0.3f, 0.3f), h => h.closeCam = close);
        // The default gun is the free first gun, with a scope: hiding all the guns hides it too when the player switches.
        // Every gun starts at level 0 of Gun.Upgrade's tables.
        float[] rates = { 0.2f, 0.15f, 0.6f, 0.1f, 0.1f, 0.8f };
        // Indices 0, 2 and 5 have scopes, so Gun1, Gun3 and Gun6 are scoped. The fire rates are
        // taken from rates by the same index, so Gun3 gets 0.6.
        Gun[] guns = Enumerable.Range(0, 6).Select(i => Gun(close, "Gun" + (i + 1), rates[i], i == 0 || i == 2 || i == 5, i + 1)).ToArray();
        Add<Player>(go, p =>
        {
            p.health = 100;
            p.damageAudio = Clip("player hit");
            p.switchAudio = Clip("switch");
            // The player starts with the same Gun1 instance that is stored as element 0 of guns.
            p.gun = guns[0];
            p.guns = guns;
            p.grenade = grenade;
            p.thrower = thrower.transform;
            p.cam = cam;
            p.closeCam = closeCam;
            p.lookAt = lookAt.transform;
            p.waves = waves;
            // The player gets three field-of-view values.
            p.fovs = new[] { 60, 35, 15 };
        });
    }
}
