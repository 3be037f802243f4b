/*
 * Drives the player character in a wave-based shooter. It walks the character between a wave's
 * path points with a NavMeshAgent and switches between a follow camera (cam) and a close aiming
 * camera (closeCam). Each frame it casts a ray from the current gun to track a target and lock
 * onto heads, and it fires, reloads, zooms, throws grenades and swaps guns. Almost every action
 * branches on whether the PlayerPrefs key "Tutorial" exists: while it is absent, the tutorial
 * field advances one stage per completed action and reveals HUD buttons one by one. HUD objects
 * are looked up by name under "HudPanel" on each use, and delayed steps use Invoke with
 * method-name strings, so renaming those methods breaks the delayed calls.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class Player : MonoBehaviour {
    private Vector3 position;
    private Quaternion rotation;
    private NavMeshAgent agent;
    private Animator anim;
    private AudioSource audioSrc;
    /// <summary>
    /// Update and LateUpdate do nothing until this and Game.Started are both true; Start sets it at
    /// its end.
    /// </summary>
    public bool isActive;
    /// <summary>
    /// Die subtracts damage from this and the HUD bar shows health / 100, so 100 is a full bar.
    /// </summary>
    public int health;
    public bool isAlive = true;
    public AudioClip damageAudio;
    public AudioClip switchAudio;
    /// <summary>
    /// Path points of the current wave, copied from its PlayerPosition in Start; index selects the
    /// one the agent walks to.
    /// </summary>
    private GameObject[] paths;
    private int index;
    /// <summary>
    /// When true the player starts at the wave's editor position and runs to paths[index]; when
    /// false it is placed directly on a path point.
    /// </summary>
    public bool editorPosition = true;
    /// <summary>
    /// Only read when editorPosition is false: picks a random starting point instead of index 0.
    /// </summary>
    public bool randomPosition;
    public bool loopPath;
    public bool patrol;
    /// <summary>
    /// True while running to a path point; Update clears it on arrival within 1 unit, and
    /// LateUpdate uses it to pick the camera distance.
    /// </summary>
    private bool moving = false;
    /// <summary>
    /// While set, Update stops re-issuing the agent's destination each frame.
    /// </summary>
    private bool freeze = false;
    private bool isCrouched = false;
    /// <summary>
    /// Time.time after which the next automatic shot may happen; Start seeds it with the gun's fire
    /// rate.
    /// </summary>
    private float nextFire = 0.1f;
    /// <summary>
    /// Default gun; while its object is active, CurrentGun returns it instead of any entry of guns.
    /// </summary>
    public Gun gun;
    public Gun[] guns;
    /// <summary>
    /// Read from PlayerPrefs "GunIndex" in Awake, 0 when that key is absent; advanced by SwitchGun
    /// through purchased guns only.
    /// </summary>
    private int gunIndex;
    /// <summary>
    /// Set by ActivateFire and cleared by DeactivateFire or an empty magazine; Update fires
    /// repeatedly while it is true.
    /// </summary>
    private bool canFire = false;
    private GameObject target;
    public GameObject grenade;
    public Transform thrower;
    public Camera cam;
    public Camera closeCam;
    public Transform lookAt;
    public float sensitivity = 1.0f;
    /// <summary>
    /// Set by the delayed Aim() once the player stands still; makes the agent face rangePoint and
    /// closeCam look at it.
    /// </summary>
    private bool aiming = false;
    /// <summary>
    /// True once a live head has stayed under the gun ray longer than the gun's stability; a locked
    /// shot deals 100 damage.
    /// </summary>
    private bool locked = false;
    private float lockTime;
    public float lockDelay = 2.0f;
    /// <summary>
    /// One entry per wave, indexed by PlayerPrefs "WaveIndex"; each must carry a PlayerPosition
    /// component.
    /// </summary>
    public GameObject[] waves;
    /// <summary>
    /// Gates HandleCamera, so look input is ignored until the tutorial pan hint appears or the
    /// tutorial is already done.
    /// </summary>
    private bool inputControl = false;
    private Tutorial tutorial;
    private bool zooming = false;
    /// <summary>
    /// Field-of-view targets for closeCam by zoom level; index 0 is the unzoomed view, and Update
    /// eases toward fovs[zoomIndex].
    /// </summary>
    public int[] fovs;
    private int zoomIndex;
    /// <summary>
    /// Set by NormalSpecialEffect; while true, Update eases Time.timeScale back to 1.
    /// </summary>
    private bool normalEffect = false;
    private int grenades = 1;
    /// <summary>
    /// Point at the gun's range straight ahead of cam, recomputed each Update and used for aiming
    /// and closeCam.
    /// </summary>
    private Vector3 rangePoint;
    private Vector3 camPosTemp;
    /// <summary>
    /// The setter does not clamp, and Update indexes fovs with this value every frame, so callers
    /// must keep it within fovs' indices.
    /// </summary>
    public int ZoomIndex
    {
        get { return zoomIndex; }
        set { zoomIndex = value; }
    }
    /// <summary>
    /// Slow-motion effect for a locked kill: jumps to zoom level 1 (fovs needs at least two
    /// entries), drops time to 0.1 and the audio pitch to 0.5. Invoke runs on scaled time, so the 2
    /// s ExitZoom arrives later in real time while time is slowed. Update restores timeScale.
    /// </summary>
    public void NormalSpecialEffect()
    {
        zoomIndex = 1;
        Invoke("ExitZoom", 2.0f);
        audioSrc.pitch = 0.5f;
        Time.timeScale = 0.1f;
        normalEffect = true;
    }
    /// <summary>
    /// Steps one zoom level in from the current one and mirrors the level on the scope's slider;
    /// from level 0 this gives level 1.
    /// </summary>
    public void EnterZoom()
    {
        zooming = true;
        ZoomIn();
        ShowScope();
        audioSrc.pitch = 1f;
        ScreenManager.GetChild("HudPanel", "Scope").GetComponentInChildren<Slider>().value = zoomIndex;
    }
    public void ExitZoom()
    {
        zooming = false;
        HideScope();
        zoomIndex = 0;
        ScreenManager.GetChild("HudPanel", "Scope").GetComponentInChildren<Slider>().value = zoomIndex;
    }
    /// <summary>
    /// EnterZoom and ExitZoom set zooming themselves, so after EnterZoom the second check sees true
    /// and does not undo it.
    /// </summary>
    public void Zoom()
    {
        zooming = !zooming;
        if (zooming)
        {
            EnterZoom();
        }
        if (!zooming)
        {
            ExitZoom();
        }
    }
    /// <summary>
    /// Clamps at the last fovs index. With 4 entries, 2 becomes 3, and 3 becomes 4, which is
    /// clamped back to 3.
    /// </summary>
    public void ZoomIn()
    {
        zoomIndex++;
        if (zoomIndex >= fovs.Length - 1)
        {
            zoomIndex = fovs.Length - 1;
        }
    }
    public void ZoomOut()
    {
        zoomIndex--;
        if (zoomIndex <= 0)
        {
            zoomIndex = 0;
        }
    }


    /// <summary>
    /// Does no bounds check; Next and Previous keep index inside paths.
    /// </summary>
    public GameObject TargetPath {
        get
        {
            return paths[index];
        }
    }

    public bool Moving {
        get { return moving; }
        set
        {
            moving = value;
        }
    }

    /// <summary>
    /// If the default gun is inactive, guns must be non-empty and gunIndex valid, or this indexing
    /// throws.
    /// </summary>
    public Gun CurrentGun
    {
        get {
            return gun.gameObject.activeSelf ? gun : guns[gunIndex];
        }
    }

    public bool IsCrouched {
        get { return isCrouched; }
    }

    /// <summary>
    /// Caches components before Start uses them; the stored position and rotation are read here
    /// from the scene placement.
    /// </summary>
    private void Awake() {
        position = transform.position;
        rotation = transform.rotation;
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        audioSrc = GetComponent<AudioSource>();
        gunIndex = PlayerPrefs.GetInt("GunIndex");
    }

    // Use this for initialization
    private void Start () {
        // The agent is off while the transform is placed directly, and it is turned back on below,
        // so it starts from the new spot.
        OnGamePlay();
        agent.enabled = false;
        // Every wave lookup reads "WaveIndex" again, so that key must name a valid entry of waves
        // before Start runs.
        paths = waves[PlayerPrefs.GetInt("WaveIndex")].GetComponent<PlayerPosition>().paths;
        transform.position = waves[PlayerPrefs.GetInt("WaveIndex")].GetComponent<PlayerPosition>().editorPosition.transform.position;
        Camera.main.transform.position = waves[PlayerPrefs.GetInt("WaveIndex")].GetComponent<PlayerPosition>().cameraPosition.transform.position;
        Camera.main.transform.rotation = waves[PlayerPrefs.GetInt("WaveIndex")].GetComponent<PlayerPosition>().cameraPosition.transform.rotation;
        grenades = waves[PlayerPrefs.GetInt("WaveIndex")].GetComponent<PlayerPosition>().grenades;
        // Random.Range with ints excludes the upper bound, so randomIndex lies in
        // 0..paths.Length-1; without randomPosition the index stays at its value, 0 at first.
        if (!editorPosition) {
            int randomIndex = Random.Range(0, paths.Length);
            index = randomPosition ? randomIndex : index;
            transform.position = paths[index].transform.position;
        }
        else {
            // Starting at the editor position means running to paths[index]; setting moving lets
            // Update crouch the player on arrival.
            CrouchRun();
            moving = true;
        }
        // Only the extra guns are hidden; enabling the default gun makes CurrentGun resolve to it
        // for the fireRate read below.
        HideAllGuns();
        ActivateDefaultGun();
        agent.enabled = true;
        nextFire = CurrentGun.fireRate;
        // A first run, with no tutorial key, hides the whole combat HUD and starts the Pan stage
        // after 3 s. Later runs show the normal HUD with no tutorial stage.
        if (!PlayerPrefs.HasKey("Tutorial")) {
            HideCrouchButton();
            HideStandButton();
            HideFireButton();
            HideNextButton();
            HidePreviousButton();
            HideReloadButton();
            HideGrenadeButton();
            HideSwitchButton();
            HideCrosshair();
            Invoke("ShowPan", 3.0f);
        }
        else {
            HideCrouchButton();
            HideStandButton();
            HideFireButton();
            HideGrenadeButton();
            HideNextButton();
            HidePreviousButton();
            ShowSwitchButton();
            ShowZoomButton();
            tutorial = Tutorial.None;
            inputControl = true;
            ShowCrosshair();
            ScreenManager.GetChild("HudPanel", "PauseButton").SetActive(true);
            ExitZoom();
        }
        isActive = true;
    }

    public void SetTutorial(Tutorial tutorial)
    {
        this.tutorial = tutorial;
    }

    // Update is called once per frame
    private void Update() {
        // These keys are read before the game-state check, so they act even when Game.Started or
        // isActive is false.
        if (Input.GetKeyDown(KeyCode.T))
        {
            ThrowGrenade();
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            SwitchGun();
        }
        if (Game.Started && isActive) {
            if (isAlive) {
                // The grenade count text is rewritten every frame, so Throw only has to change the
                // number.
                ScreenManager.GetChild("HudPanel", "GrenadeButton").transform.GetChild(0).GetComponent<Text>().text = grenades.ToString();
                rangePoint = cam.transform.position + cam.transform.forward * CurrentGun.range;
                if (aiming) {
                    agent.transform.LookAt(rangePoint);
                }
                if (!freeze)
                {
                    // The destination is re-issued every frame, so a new index from Next or
                    // Previous redirects the agent on the next frame.
                    agent.SetDestination(paths[index].transform.position);
                }
                if (moving) {
                    // Arrival within 1 unit stops the run, copies the point's rotation and
                    // crouches; Crouch resets the animator, which clears Run.
                    float distance = Vector3.Distance(transform.position, paths[index].transform.position);
                    if (distance < 1.0f)
                    {
                        moving = false;
                        transform.rotation = paths[index].transform.rotation;
                        Crouch();
                    }
                }
            }
            
            RaycastHit hit;
            // The gun ray is cast even after death, because it sits outside the isAlive block.
            if (Physics.Raycast(CurrentGun.raySource.transform.position, CurrentGun.raySource.transform.forward, out hit, CurrentGun.range)) {
                Drone drone = hit.transform.GetComponent<Drone>();
                // Enemies are found through parents, so hitting a child collider such as a head
                // counts; drones and tanks must be hit on their own transform. When several match,
                // the later checks win: tank over enemy over drone.
                Enemy enemy = hit.transform.GetComponentInParent<Enemy>();
                Tank tank = hit.transform.GetComponent<Tank>();
                if (enemy != null || drone != null || tank != null)
                {
                    GameObject tar = null;
                    bool alive = false;
                    if (drone != null)
                    {
                        tar = drone.gameObject;
                        alive = drone.isAlive;
                    }
                    if (enemy != null)
                    {
                        tar = enemy.gameObject;
                        alive = enemy.isAlive;
                    }
                    if (tank != null)
                    {
                        tar = tank.gameObject;
                        alive = tank.isAlive;
                    }


                    GameObject part = hit.transform.gameObject;
                    DontDestroyCanvas.Instance.Show();
                    ScreenManager.GetChild("HudPanel", "Crosshair").GetComponent<Image>().color = Color.white;
                    DontDestroyCanvas.Instance.TraceHealth(tar);

                    // A lock needs a live target and a collider tagged "Head". Before the tutorial
                    // is done, every stage except Precision returns from Update here, so that
                    // frame also skips auto-fire, the FOV ease and the time-scale recovery.
                    if (tar != null && alive && part.tag == "Head")
                    {
                        if (!PlayerPrefs.HasKey("Tutorial"))
                        {
                            if (tutorial != Tutorial.Precision)
                            {
                                return;
                            }
                        }
                        // lockTime grows by frame time while the head stays under the ray. With
                        // stability 0.5 at 60 fps, the lock comes after about 30 frames. If
                        // lockTime equals stability exactly, neither branch runs and the previous
                        // state stays.
                        lockTime += Time.deltaTime;
                        if (lockTime > CurrentGun.stability)
                        {
                            locked = true;
                            ScreenManager.GetChild("HudPanel", "Crosshair").GetComponent<Image>().color = Color.green;
                            if (!PlayerPrefs.HasKey("Tutorial"))
                            {
                                if (tutorial == Tutorial.Precision)
                                {
                                    ShowFireButton();
                                }
                            }
                        }
                        else if (lockTime < CurrentGun.stability)
                        {
                            locked = false;
                            ScreenManager.GetChild("HudPanel", "Crosshair").GetComponent<Image>().color = Color.red;
                            if (!PlayerPrefs.HasKey("Tutorial"))
                            {
                                if (tutorial == Tutorial.Precision)
                                {
                                    HideFireButton();
                                }
                            }
                        }
                    }
                    else {
                        DontDestroyCanvas.Instance.Show();
                        ScreenManager.GetChild("HudPanel", "Crosshair").GetComponent<Image>().color = Color.white;
                        lockTime = 0;
                        locked = false;
                        if (!PlayerPrefs.HasKey("Tutorial"))
                        {
                            if (tutorial == Tutorial.Precision)
                            {
                                HideFireButton();
                            }
                        }
                    }
                }
                else {
                    target = null;
                    DontDestroyCanvas.Instance.Hide();
                    ScreenManager.GetChild("HudPanel", "Crosshair").GetComponent<Image>().color = Color.white;
                    lockTime = 0;
                    locked = false;
                    DontDestroyCanvas.Instance.Hide();
                }
            }
            else {
                DontDestroyCanvas.Instance.Hide();
                ScreenManager.GetChild("HudPanel", "Crosshair").GetComponent<Image>().color = Color.white;
                lockTime = 0;
                locked = false;
            }
            // DrawRay only shows in the editor's Scene view; these rays visualise the body, gun
            // and main-camera directions.
            Debug.DrawRay(transform.position, transform.forward * CurrentGun.range, Color.yellow);
            Debug.DrawRay(CurrentGun.raySource.transform.position, CurrentGun.raySource.transform.forward * CurrentGun.range, Color.red);
            if (Camera.main) {
                Debug.DrawRay(Camera.main.transform.position, Camera.main.transform.forward * CurrentGun.range, Color.blue);
            }
            // Auto-fire fires at most once per fireRate seconds. With fireRate 0.2 and a shot at
            // Time.time 10.05, the next shot can come after 10.25.
            if (canFire && Time.time > nextFire) {
                nextFire = Time.time + CurrentGun.fireRate;
                Fire();
            }
            // Lerp with 5 * deltaTime covers about 8% of the remaining FOV gap per frame at 60
            // fps, so zoom changes ease in rather than snap.
            closeCam.fieldOfView = Mathf.Lerp(closeCam.fieldOfView, fovs[zoomIndex], Time.deltaTime * 5.0f);
            if (normalEffect)
            {
                // deltaTime is scaled, so recovery starts slowly: at 0.1 and 60 fps the first step
                // is only about 0.0075. Lerp never quite reaches 1, which is why 0.98 snaps it and
                // ends the effect.
                Time.timeScale = Mathf.Lerp(Time.timeScale, 1.0f, Time.deltaTime * 5.0f);
                if (Time.timeScale >= 0.98f)
                {
                    Time.timeScale = 1.0f;
                    normalEffect = false;
                }
            }
        }
    }

    private bool GrenadesAvailable()
    {
        return grenades > 0;
    }

    /// <summary>
    /// Runs after Update's movement so the camera follows the character's position for this frame.
    /// </summary>
    private void LateUpdate() {
        if (Game.Started && isActive) {
            if (!aiming) {
                if (moving) {
                    // While running, the follow camera sits 3 units behind and 2 above the
                    // character and looks at lookAt; when stopped it sits 2 units behind.
                    Vector3 offset = transform.position + transform.forward * -3.0f;
                    offset.y = transform.position.y + 2.0f;
                    cam.transform.position = Vector3.Slerp(cam.transform.position, offset, Time.deltaTime * 24.0f);
                    cam.transform.rotation = Quaternion.Slerp(cam.transform.rotation, transform.rotation, Time.deltaTime * 24.0f);
                    cam.transform.LookAt(lookAt);
                }
                else {
                    Vector3 offset = transform.position + transform.forward * -2.0f;
                    offset.y = transform.position.y + 2.0f;
                    cam.transform.position = Vector3.Slerp(cam.transform.position, offset, Time.deltaTime * 24.0f);
                    cam.transform.rotation = Quaternion.Slerp(cam.transform.rotation, transform.rotation, Time.deltaTime * 24.0f);
                    // Repeats every stopped frame until aiming turns on, so several Aim calls may
                    // be queued; each one only takes effect if the player is still not moving.
                    Invoke("Aim", 0.5f);
                }
            }
            else {
                // While aiming, only closeCam is steered; the follow camera keeps its last pose.
                closeCam.transform.LookAt(rangePoint);
            }
        }
    }

    /// <summary>
    /// Moves closeCam 5 units per second toward the fifth child of the object tagged "Player"; it
    /// needs repeated calls, and that object must have at least five children.
    /// </summary>
    public void QuicCamEffect()
    {
        Vector3 target = GameObject.FindWithTag("Player").transform.GetChild(4).position;
        closeCam.transform.position = Vector3.MoveTowards(closeCam.transform.position, target, Time.deltaTime * 5.0f);
    }

    public void ActivateFire() {
        canFire = true;
    }

    public void DeactivateFire() {
        canFire = false;
    }

    /// <summary>
    /// Starts the Pan stage: the hand hint appears, and look input is enabled 2 s later.
    /// </summary>
    private void ShowPan() {
        ScreenManager.GetChild("HudPanel", "HandBG").SetActive(true);
        tutorial = Tutorial.Pan;
        Invoke("InputControl", 2.0f);
        ScreenManager.GetChild("HudPanel", "PauseButton").SetActive(true);
    }

    private void InputControl() {
        inputControl = true;
    }

    /// <summary>
    /// Last look input passed to Aim(Vector2); HandleCamera applies it each time it is called.
    /// </summary>
    Vector2 mouseInput;

    public void Aim(Vector2 input) {
        mouseInput = input;
    }

    /// <summary>
    /// Rotates the follow camera by input * sensitivity degrees per second; positive Y pitches up
    /// because it is negated. During Pan, any call after input is enabled advances to Stand, even
    /// with zero input.
    /// </summary>
    public void HandleCamera() {
        if (inputControl) {
            float mouseX = (mouseInput.x * sensitivity);
            float mouseY = (mouseInput.y * sensitivity);
            cam.transform.eulerAngles += new Vector3(-mouseY * Time.deltaTime, mouseX * Time.deltaTime, 0);
            if (!PlayerPrefs.HasKey("Tutorial"))
            {
                if (tutorial == Tutorial.Pan)
                {
                    ScreenManager.GetChild("HudPanel", "HandBG").SetActive(false);
                    tutorial = Tutorial.Stand;
                    ShowStandButton().transform.GetChild(1).gameObject.SetActive(true);
                    ShowStandButton().transform.GetChild(2).gameObject.SetActive(true);
                    ShowCrosshair();
                }
            }
        }
    }

    public void Next() {
        index++;
        // At the last path point the index is clamped there, or, when loopPath is set, wraps to
        // 0 only once it passes the last point.
        if (index >= paths.Length - 1) {
            index = loopPath ? index % paths.Length : paths.Length - 1;
            if (!loopPath)
            {
                ScreenManager.GetChild("HudPanel", "NextButton").SetActive(false);
                ScreenManager.GetChild("HudPanel", "PreviousButton").SetActive(true);
            }
        }
        else
        {
            ScreenManager.GetChild("HudPanel", "NextButton").SetActive(true);
            ScreenManager.GetChild("HudPanel", "PreviousButton").SetActive(true);
        }
        // Each move clears aiming and starts a crouched run; Update crouches the player again once
        // it reaches the new point.
        aiming = false;
        moving = true;
        CrouchRun();
        UnAim();
        // Before the tutorial is done, a step forward during MoveNext moves the tutorial on to
        // MoveBack.
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            if (tutorial == Tutorial.MoveNext)
            {
                tutorial = Tutorial.MoveBack;
                ShowPreviousButton().transform.GetChild(1).gameObject.SetActive(true);
                ShowPreviousButton().transform.GetChild(2).gameObject.SetActive(true);
            }
        }
    }

    public void Previous() {
        index--;
        // Mirrors Next: at or below 0 the index clamps to 0, or, when loopPath is set, wraps to
        // the last point only once it passes 0.
        if (index <= 0) {
            index = loopPath ? (index + paths.Length) % paths.Length : 0;
            if (!loopPath)
            {
                ScreenManager.GetChild("HudPanel", "NextButton").SetActive(true);
                ScreenManager.GetChild("HudPanel", "PreviousButton").SetActive(false);
            }
        }
        else
        {
            ScreenManager.GetChild("HudPanel", "NextButton").SetActive(true);
            ScreenManager.GetChild("HudPanel", "PreviousButton").SetActive(true);
        }
        aiming = false;
        moving = true;
        CrouchRun();
        UnAim();
        // Before the tutorial is done, a step back during MoveBack begins the Precision stage and
        // turns on a crosshair child.
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            if (tutorial == Tutorial.MoveBack)
            {
                tutorial = Tutorial.Precision;
                ScreenManager.GetChild("HudPanel", "Crosshair").transform.GetChild(1).gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Clears every animation state; Crouch and Fire call this before setting their own state.
    /// </summary>
    public void ResetAnimator() {
        anim.SetBool("Run", false);
        anim.SetBool("Crouch", false);
        anim.SetBool("Hide", false);
        anim.SetBool("Fire", false);
        anim.SetInteger("HideDir", 0);
    }

    /// <summary>
    /// Switches to the close camera aimed at rangePoint. With the tutorial done it shows the combat
    /// buttons, and zoom only for scoped guns. During the tutorial, Stand advances to Fire, or the
    /// fire button stays hidden during Precision until a lock shows it.
    /// </summary>
    public void Stand() {
        closeCam.transform.LookAt(rangePoint);
        anim.SetBool("Crouch", false);
        closeCam.enabled = true;
        cam.enabled = false;
        if (PlayerPrefs.HasKey("Tutorial"))
        {
            ShowCrouchButton();
            HideStandButton();
            ShowFireButton();
            if (GrenadesAvailable())
            {
                ShowGrenadeButton();
            }
            if (CurrentGun.hasScope)
            {
                ShowZoomButton();
            }
            else
            {
                HideZoomButton();
            }
            HideReloadButton();
            HideNextButton();
            HidePreviousButton();
        }
        else if (tutorial == Tutorial.Stand)
        {
            tutorial = Tutorial.Fire;
            ShowFireButton().transform.GetChild(1).gameObject.SetActive(true);
            ShowFireButton().transform.GetChild(2).gameObject.SetActive(true);
        }
        else if (tutorial == Tutorial.Precision)
        {
            HideFireButton();
        }
        isCrouched = false;
    }

    /// <summary>
    /// safeX on the current path point selects the side. HideDir cycles 0 to -1 (hide), then -1 to
    /// -2 (unhide), then -2 back to -1. Any other pairing, such as safeX 1 with HideDir -1 or safeX
    /// 0, changes nothing.
    /// </summary>
    public void ToggleHide() {
        int safeDir = paths[index].GetComponent<PositionInfo>().safeX;
        int animDir = anim.GetInteger("HideDir");
        if (safeDir == -1) {
            if (animDir == 0) {
                HideToLeft();
            }
            else if (animDir == -1) {
                UnHideFromLeft();
            }
            else if (animDir == -2) {
                HideToLeft();
            }
        }
        else if (safeDir == 1) {
            if (animDir == 0) {
                HideToRight();
            }
            else if (animDir == 1) {
                UnHideFromRight();
            }
            else if (animDir == 2) {
                HideToRight();
            }
        }
    }

    public void HideToLeft() {
        anim.SetBool("Hide", true);
        anim.SetInteger("HideDir", -1);
    }

    public void UnHideFromLeft() {
        anim.SetBool("Hide", true);
        anim.SetInteger("HideDir", -2);
    }

    public void HideToRight() {
        anim.SetBool("Hide", true);
        anim.SetInteger("HideDir", 1);
    }

    public void UnHideFromRight() {
        anim.SetBool("Hide", true);
        anim.SetInteger("HideDir", 2);
    }

    /// <summary>
    /// Puts the player in cover with the follow camera. With the tutorial done, Next and Previous
    /// follow the position in the path. With a single point, index 0 hits the first branch, so both
    /// buttons are hidden. Reload appears only if the magazine is not full and clips remain.
    /// </summary>
    public void Crouch() {
        ResetAnimator();
        anim.SetBool("Crouch", true);
        aiming = false;
        closeCam.enabled = false;
        cam.enabled = true;
        if (PlayerPrefs.HasKey("Tutorial"))
        {
            HideCrouchButton();
            ShowStandButton();
            HideFireButton();
            HideGrenadeButton();
            HideZoomButton();
            HideScope();
            if (index >= paths.Length - 1)
            {
                ScreenManager.GetChild("HudPanel", "NextButton").SetActive(false);
                if (paths.Length > 1)
                {
                    ScreenManager.GetChild("HudPanel", "PreviousButton").SetActive(true);
                }
                else
                {
                    ScreenManager.GetChild("HudPanel", "PreviousButton").SetActive(false);
                }
            }
            else if (index <= 0)
            {
                ScreenManager.GetChild("HudPanel", "PreviousButton").SetActive(false);
                if (paths.Length > 1)
                {
                    ScreenManager.GetChild("HudPanel", "NextButton").SetActive(true);
                }
                else
                {
                    ScreenManager.GetChild("HudPanel", "NextButton").SetActive(false);
                }
            }
            else
            {
                ScreenManager.GetChild("HudPanel", "NextButton").SetActive(true);
                ScreenManager.GetChild("HudPanel", "PreviousButton").SetActive(true);
            }
            if (CurrentGun.ammo < CurrentGun.maxAmmo && CurrentGun.clip > 0)
            {
                ScreenManager.GetChild("HudPanel", "ReloadButton").SetActive(true);
            }
        }
        else if (tutorial == Tutorial.Crouch)
        {
            ShowReloadButton().transform.GetChild(1).gameObject.SetActive(true);
            ShowReloadButton().transform.GetChild(2).gameObject.SetActive(true);
            tutorial = Tutorial.Reload;
        }
        else if (tutorial == Tutorial.Precision)
        {
            ShowStandButton();
        }
        isCrouched = true;
    }

    /// <summary>
    /// Running hides closeCam and, once the tutorial is done, the combat buttons, so the player
    /// cannot stand, fire or reload mid-run.
    /// </summary>
    public void CrouchRun() {
        anim.SetBool("Crouch", true);
        anim.SetBool("Run", true);
        closeCam.enabled = false;
        if (PlayerPrefs.HasKey("Tutorial"))
        {
            ScreenManager.GetChild("HudPanel", "CrouchButton").SetActive(false);
            ScreenManager.GetChild("HudPanel", "StandButton").SetActive(false);
            ScreenManager.GetChild("HudPanel", "FireButton").SetActive(false);
            ScreenManager.GetChild("HudPanel", "ReloadButton").SetActive(false);
        }
        isCrouched = false;
    }

    /// <summary>
    /// UI input stays off for the 2.12 s reload animation; ReloadAmmo turns it back on after
    /// refilling.
    /// </summary>
    public void Reload() {
        DontDestroyEventSystem.Instance.Deactivate();
        anim.SetTrigger("Reload");
        Invoke("ReloadAmmo", 2.12f);
        HideReloadButton();
    }

    public void Fire() {
        ResetAnimator();
        anim.SetBool("Fire", true);
        StartFire();
    }

    /// <summary>
    /// Each shot with ammo alerts every Enemy in the scene, and snipers are also told separately.
    /// An empty magazine makes this a no-op.
    /// </summary>
    private void StartFire() {
        if (CurrentGun.ammo > 0) {
            audioSrc.clip = CurrentGun.fireAudio;
            audioSrc.PlayOneShot (audioSrc.clip);
            Instantiate (CurrentGun.fireEffect, CurrentGun.barrel.transform.position, CurrentGun.barrel.transform.rotation);
            var enemies = FindObjectsOfType<Enemy>();
            if (enemies.Length > 0)
            {
                for (int i = 0; i < enemies.Length; i++)
                {
                    enemies[i].Alert();
                    if (enemies[i].isSniper)
                    {
                        enemies[i].AlertSniper();
                    }
                }
            }
            // During the Zoom stage, shots only count when zoomed. An unzoomed shot returns before
            // the ray; a zoomed one moves to GunSwitch and stops firing.
            if (!PlayerPrefs.HasKey("Tutorial"))
            {
                if (tutorial == Tutorial.Zoom && !zooming)
                {
                    return;
                }
                else if (tutorial == Tutorial.Zoom && zooming)
                {
                    tutorial = Tutorial.GunSwitch;
                    ShowSwitchButton().transform.GetChild(1).gameObject.SetActive(true);
                    ShowSwitchButton().transform.GetChild(2).gameObject.SetActive(true);
                    ExitZoom();
                    HideFireButton();
                    UnFire();
                    DeactivateFire();
                    return;
                }
            }
            RaycastHit hit;
            if (Physics.Raycast (CurrentGun.raySource.transform.position, CurrentGun.raySource.transform.forward, out hit, CurrentGun.range)) {
                if (hit.transform.GetComponentInParent<Enemy>()) {
                    var e = hit.transform.GetComponentInParent<Enemy>().gameObject;
                    // A gun without a scope cannot hurt a sniper; the early return also skips the
                    // ammo decrement.
                    if (!CurrentGun.hasScope && e.GetComponent<Enemy>().isSniper)
                    {
                        Invoke ("UnFire", 0.23f);
                        return;
                    }
                    // Shooting the last live non-boss enemy sends a special bullet at the hit part
                    // instead of dealing damage, with a brief stand and a crouch 0.23 s later. The
                    // return skips the ammo decrement. In the Precision stage this kill finishes
                    // the tutorial by setting the "Tutorial" key.
                    if (GamePlay.IsLastEnemy () && e.GetComponent<Enemy> ().isAlive && !e.GetComponent<Enemy> ().isBoss) {
                        if (!PlayerPrefs.HasKey("Tutorial"))
                        {
                            if (tutorial != Tutorial.Precision)
                            {
                                return;
                            }
                        }
                        canFire = false;
                        e.GetComponent<Enemy> ().Aiming = false;
                        GameObject temp = Instantiate (CurrentGun.specialBullet, CurrentGun.barrel.transform.position, CurrentGun.barrel.transform.rotation);
                        temp.GetComponent<SpecialBullet> ().SetTarget (hit.transform.gameObject, e);
                        Stand ();
                        ScreenManager.GetChild ("HudPanel", "FireButton").SetActive (false);
                        Invoke ("Crouch", 0.23f);
                        HideScope ();
                        if (!PlayerPrefs.HasKey("Tutorial"))
                        {
                            if (tutorial == Tutorial.Precision)
                            {
                                tutorial = Tutorial.None;
                                ScreenManager.GetChild("HudPanel", "Crosshair").transform.GetChild(1).gameObject.SetActive(false);
                                PlayerPrefs.SetInt("Tutorial", 1);
                            }
                        }
                        return;
                    }
                    else if (locked && !GamePlay.IsLastEnemy () && e.GetComponent<Enemy> ().isAlive && !e.GetComponent<Enemy> ().isBoss) {
                        if (!PlayerPrefs.HasKey("Tutorial"))
                        {
                            if (tutorial != Tutorial.Precision)
                            {
                                return;
                            }
                        }
                        if (!zooming)
                        {
                            NormalSpecialEffect();
                        }
                    }
                    if (e && e.GetComponent<Enemy>()) {
                        // Enemy level replaces the gun's caliber as damage: level 1 takes 30, down
                        // to 10 at level 5, and other levels keep the gun's caliber. A level 3
                        // enemy hit without a lock takes 20; a locked shot takes 100 instead.
                        int lvl = e.GetComponent<Enemy>().level;
                        int calliber = CurrentGun.caliber;
                        if (lvl == 1) {
                            calliber = 30;
                        }
                        else if (lvl == 2) {
                            calliber = 25;
                        }
                        else if (lvl == 3) {
                            calliber = 20;
                        }
                        else if (lvl == 4) {
                            calliber = 15;
                        }
                        else if (lvl == 5) {
                            calliber = 10;
                        }
                        if (locked && !GamePlay.IsLastEnemy () && e.GetComponent<Enemy> ().isAlive && !e.GetComponent<Enemy> ().isBoss) {
                            calliber = 100;
                        }
                        e.GetComponent<Enemy> ().Die (hit.transform, calliber);
                        if (e.GetComponent<Enemy> ().isBoss) {
                            // A boss is knocked back: its velocities are zeroed, then it is pushed
                            // 500 along the barrel and 1000 upward, with the agent off during the
                            // push and restored afterward.
                            var wasEnabled = e.GetComponent<NavMeshAgent> ().enabled;
                            e.GetComponent<Rigidbody> ().velocity = Vector3.zero;
                            e.GetComponent<Rigidbody> ().angularVelocity = Vector3.zero;
                            e.GetComponent<NavMeshAgent> ().enabled = false;
                            e.GetComponent<Rigidbody> ().AddForce (CurrentGun.barrel.transform.forward * 500);
                            e.GetComponent<Rigidbody> ().AddForce (0, 1000, 0);
                            e.GetComponent<NavMeshAgent> ().enabled = wasEnabled;
                        }
                    }
                }
                // Drones and tanks always take 30, regardless of the gun or a lock.
                if (hit.transform.GetComponent<Drone> ()) {
                    hit.transform.GetComponent<Drone> ().Die (hit.transform, 30);
                }
                if (hit.transform.GetComponent<Tank> ()) {
                    hit.transform.GetComponent<Tank> ().Die (hit.transform, 30);
                }
            }
            Invoke ("UnFire", 0.23f);
            // Ammo is spent only once the tutorial is done, so tutorial shots are free.
            if (PlayerPrefs.HasKey("Tutorial"))
            {
                CurrentGun.ammo--;
            }
            // An empty magazine shows the reload message and stops auto-fire, whether or not the
            // tutorial is done.
            if (CurrentGun.ammo <= 0) {
                ScreenManager.GetChild ("HudPanel", "ReloadMessage").GetComponent<Deactivator>().Activate();
                canFire = false;
                // Once the tutorial is finished, an empty magazine queues zoom exit and crouch
                // after 2 s, and a reload at 2.5 s if clips remain. Only then is the event system
                // off, until ReloadAmmo turns it back on.
                if (PlayerPrefs.HasKey("Tutorial"))
                {
                    Invoke("ExitZoom", 2.0f);
                    Invoke("Crouch", 2.0f);
                    if (CurrentGun.clip > 0)
                    {
                        DontDestroyEventSystem.Instance.Deactivate();
                        Invoke("Reload", 2.5f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Refills the magazine from the spare clip pool. With maxAmmo 30, ammo 12 and clip 10, it adds
    /// 10, leaving ammo 22 and clip 0. With clip 40 it adds 18, leaving ammo 30 and clip 22.
    /// </summary>
    private void ReloadAmmo() {
        int empty = CurrentGun.maxAmmo - CurrentGun.ammo;
        int reloadAmount = CurrentGun.clip >= empty ? empty : CurrentGun.clip;
        CurrentGun.ammo += reloadAmount;
        CurrentGun.clip -= reloadAmount;
        DontDestroyEventSystem.Instance.Activate();
        // The Reload stage stands the player and shows the zoom hint 0.5 s later.
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            if (tutorial == Tutorial.Reload)
            {
                Stand();
                Invoke("PerformZoomTut", 0.5f);
            }
        }
    }

    private void PerformZoomTut()
    {
        ShowZoomButton().transform.GetChild(1).gameObject.SetActive(true);
        ShowZoomButton().transform.GetChild(2).gameObject.SetActive(true);
        ShowFireButton();
        tutorial = Tutorial.Zoom;
    }

    private void UnFire() {
        anim.SetBool("Fire", false);
    }

    /// <summary>
    /// Ignored once dead. mustDie deals 100, otherwise the caliber. Health 65 gives a HUD fill of
    /// 0.65; at zero or below, health is clamped to 0, the death animation and sound play, and the
    /// wave is reported failed.
    /// </summary>
    public void Die(bool mustDie, int calliber) {
        if (isAlive) {
            if (PlayerPrefs.GetInt("Blood") == 1) {
                Instantiate(CurrentGun.damageEffect, transform.position, Quaternion.identity);
            }
            health -= mustDie ? 100 : calliber;
            print("Health: " + health);
            if (health <= 0) {
                health = 0;
                anim.SetTrigger("Die");
                isAlive = false;
                audioSrc.clip = damageAudio;
                audioSrc.Play();
                GameObject.Find ("GamePlay").GetComponent<GamePlay>().WaveFailed();
            }
            ScreenManager.GetChild ("HudPanel", "Health").GetComponent<Image>().fillAmount = health / 100.0f;
        }
    }

    /// <summary>
    /// Casts from the main camera up to the gun's range and returns the root object of whatever it
    /// hits, or null.
    /// </summary>
    public GameObject GetRayCast() {
        RaycastHit hit;
        if (Physics.Raycast (Camera.main.transform.position, Camera.main.transform.forward, out hit, CurrentGun.range)) {
            return hit.transform.root.gameObject;
        }
        return null;
    }

    /// <summary>
    /// Parameterless overload that LateUpdate's delayed call reaches; it does nothing if a run
    /// started in the meantime.
    /// </summary>
    private void Aim() {
        if (!moving) {
            aiming = true;
        }
    }

    public void UnAim() {
        aiming = false;
    }

    /// <summary>
    /// Stops the agent and, through freeze, stops Update from giving it a destination; Unfreeze
    /// undoes both.
    /// </summary>
    public void Freeze() {
        freeze = true;
        agent.Stop();
    }

    public void Unfreeze() {
        freeze = false;
        agent.Resume();
    }

    public void FarCamera() {
        aiming = false;
        closeCam.enabled = false;
        cam.enabled = true;
    }

    /// <summary>
    /// Same camera switch as Stand, without the HUD or tutorial changes.
    /// </summary>
    public void NearCamera() {
        closeCam.transform.LookAt(rangePoint);
        anim.SetBool("Crouch", false);
        closeCam.enabled = true;
        cam.enabled = false;
    }

    /// <summary>
    /// These helpers toggle one HUD child and return it, so tutorial steps can turn on the hint
    /// children of the button they show.
    /// </summary>
    public GameObject ShowStandButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "StandButton");
        btn.SetActive(true);
        return btn;
    }

    public GameObject ShowFireButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "FireButton");
        btn.SetActive(true);
        return btn;
    }

    public GameObject ShowSwitchButton()
    {
        GameObject btn = ScreenManager.GetChild("HudPanel", "SwitchButton");
        btn.SetActive(true);
        return btn;
    }

    public GameObject ShowGrenadeButton()
    {
        GameObject btn = ScreenManager.GetChild("HudPanel", "GrenadeButton");
        btn.SetActive(true);
        return btn;
    }

    public GameObject ShowZoomButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "ZoomButton");
        btn.SetActive(true);
        return btn;
    }

    public GameObject ShowScope() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "Scope");
        btn.SetActive(true);
        return btn;
    }

    public GameObject ShowCrouchButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "CrouchButton");
        btn.SetActive(true);
        return btn;
    }

    public GameObject ShowReloadButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "ReloadButton");
        btn.SetActive(true);
        return btn;
    }

    public GameObject ShowNextButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "NextButton");
        btn.SetActive(true);
        return btn;
    }

    public GameObject ShowPreviousButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "PreviousButton");
        btn.SetActive(true);
        return btn;
    }

    public GameObject HideStandButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "StandButton");
        btn.SetActive(false);
        return btn;
    }

    public GameObject HideFireButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "FireButton");
        btn.SetActive(false);
        return btn;
    }

    public GameObject HideSwitchButton()
    {
        GameObject btn = ScreenManager.GetChild("HudPanel", "SwitchButton");
        btn.SetActive(false);
        return btn;
    }

    public GameObject HideGrenadeButton()
    {
        GameObject btn = ScreenManager.GetChild("HudPanel", "GrenadeButton");
        btn.SetActive(false);
        return btn;
    }

    public GameObject HideZoomButton()
    {
        GameObject btn = ScreenManager.GetChild("HudPanel", "ZoomButton");
        btn.SetActive(false);
        return btn;
    }

    public GameObject HideScope()
    {
        GameObject btn = ScreenManager.GetChild("HudPanel", "Scope");
        btn.SetActive(false);
        return btn;
    }

    public GameObject HideCrouchButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "CrouchButton");
        btn.SetActive(false);
        return btn;
    }

    public GameObject HideReloadButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "ReloadButton");
        btn.SetActive(false);
        return btn;
    }

    public GameObject HideNextButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "NextButton");
        btn.SetActive(false);
        return btn;
    }

    public GameObject HidePreviousButton() {
        GameObject btn = ScreenManager.GetChild("HudPanel", "PreviousButton");
        btn.SetActive(false);
        return btn;
    }

    /// <summary>
    /// Shows the HUD panel and fills the health bar; Start calls this first.
    /// </summary>
    public void OnGamePlay() {
        ScreenManager.SetActive("Canvas", "HudPanel");
        ScreenManager.GetChild ("HudPanel", "Health").GetComponent<Image>().fillAmount = 1;
    }

    /// <summary>
    /// Only the extra guns are hidden; the default gun's state is left alone.
    /// </summary>
    private void HideAllGuns ()
    {
        if (guns.Length > 0)
        {
            for (int i = 0; i < guns.Length; i++)
            {
                guns[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Upgrade runs on every activation, and the crosshair sprite follows the gun.
    /// </summary>
    private void ActivateCurrentGun ()
    {
        guns[gunIndex].gameObject.SetActive(true);
        guns[gunIndex].Upgrade();
        ScreenManager.GetChild("HudPanel", "Crosshair").GetComponent<Image>().sprite = guns[gunIndex].crosshair;
    }

    public void ActivateDefaultGun()
    {
        gun.gameObject.SetActive(true);
        ScreenManager.GetChild("HudPanel", "Crosshair").GetComponent<Image>().sprite = gun.crosshair;
    }

    /// <summary>
    /// Steps gunIndex forward, wrapping, for at most guns.Length steps and stops at the first gun
    /// whose "Gun{n}Purchased" key is 1. With three guns, index 0 and only gun 3 bought, it checks
    /// Gun2 and then picks Gun3. If none are bought, the index returns to its start. The default
    /// gun is not hidden, so while it is active CurrentGun still returns it.
    /// </summary>
    public void SwitchGun()
    {
        if (guns.Length > 0)
        {
            for (int i = 0; i < guns.Length; i++)
            {
                gunIndex++;
                if (gunIndex > guns.Length - 1)
                {
                    gunIndex = 0;
                }
                string purchased = "Gun" + (gunIndex + 1) + "Purchased";
                if (PlayerPrefs.GetInt(purchased) == 1)
                {
                    HideAllGuns();
                    ActivateCurrentGun();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Toggles between the default gun and guns[gunIndex]. Meshes are hidden now and the new
    /// current gun's meshes are shown 0.7 s later. Switching to an extra gun hides zoom and leaves
    /// any zoom; switching back shows zoom only when standing with the tutorial done.
    /// </summary>
    public void PickNextGun ()
    {
        HideGuns();
        Invoke("ShowGuns", 0.7f);
        if (gun.gameObject.activeSelf)
        {
            HideAllGuns();
            ActivateCurrentGun();
            HideZoomButton();
            if (zooming)
            {
                ExitZoom();
            }
        }
        else if (!gun.gameObject.activeSelf)
        {
            HideAllGuns();
            ActivateDefaultGun();
            if (!isCrouched)
            {
                if (PlayerPrefs.HasKey("Tutorial"))
                {
                    ShowZoomButton();
                }
            }
        }
        anim.SetTrigger("Switch");
        audioSrc.PlayOneShot(switchAudio);
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            // The GunSwitch stage advances to the grenade stage and shows the grenade hint.
            if (tutorial == Tutorial.GunSwitch)
            {
                tutorial = Tutorial.Grennade;
                ShowGrenadeButton().transform.GetChild(1).gameObject.SetActive(true);
                ShowGrenadeButton().transform.GetChild(2).gameObject.SetActive(true);
            }
        }
    }

    private void HideGuns()
    {
        CustomHelper.SetMeshRenderers(CurrentGun.gameObject, false);
        CustomHelper.SetMeshRenderers(gun.gameObject, false);
    }

    private void ShowGuns()
    {
        CustomHelper.SetMeshRenderers(CurrentGun.gameObject, true);
        CustomHelper.SetMeshRenderers(gun.gameObject, true);
    }

    private void ShowCrosshair()
    {
        ScreenManager.GetChild("HudPanel", "Crosshair").SetActive(true);
    }

    private void HideCrosshair()
    {
        ScreenManager.GetChild("HudPanel", "Crosshair").SetActive(false);
    }

    /// <summary>
    /// The projectile is spawned 0.75 s after the throw animation starts, in Throw.
    /// </summary>
    public void ThrowGrenade ()
    {
        anim.SetTrigger("Grenade");
        Invoke("Throw", 0.75f);
    }

    /// <summary>
    /// The grenade leaves closeCam with a 20 impulse along its view. The count drops by one, and
    /// the button hides at zero; during the grenade stage this moves on to MoveNext and crouches.
    /// </summary>
    private void Throw()
    {
        GameObject temp = Instantiate(grenade, closeCam.transform.position, closeCam.transform.rotation);
        temp.GetComponent<Rigidbody>().AddForce(closeCam.transform.forward * 20.0f, ForceMode.Impulse);
        grenades--;
        if (grenades <= 0)
        {
            HideGrenadeButton();
        }
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
            if (tutorial == Tutorial.Grennade)
            {
                tutorial = Tutorial.MoveNext;
                ShowNextButton().transform.GetChild(1).gameObject.SetActive(true);
                ShowNextButton().transform.GetChild(2).gameObject.SetActive(true);
                Crouch();
            }
        }
    }
}
