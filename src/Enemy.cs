/*
 * Runs one AI enemy that follows a NavMeshAgent along the paths points. When the player comes near
 * or damages it, the enemy becomes alert, runs, takes cover and then cycles between aiming and
 * pausing, or stands still and aims if it is a sniper. While aiming it fires on a fireRate timer:
 * each shot raycasts from the barrel with random spread and damages an uncrouched player. The
 * alert, aiming, patrol and index fields are shared state that Update, the Invoke-scheduled
 * callbacks and the public hooks all read and change. Awake caches components before Start and
 * Update use them, and nothing in Update runs until Game.Started is true.
 */
using UnityEngine;
using UnityEngine.AI;
using Prime31;

/// <summary>
/// AI Enemy Manager, handles the patrol method, shooting, taking damage and dying.
/// </summary>

public class Enemy : MonoBehaviour
{
    public static bool canAim = true;

    /// <summary>
    /// Spawn pose captured in Awake.
    /// </summary>
    Vector3 position;
    Quaternion rotation;
    ///<summary>
    /// Current AI patrol path point.
    ///</summary>
    public GameObject TargetPath
    {
        get
        {
            // Next and Previous keep index within 0..paths.Length-1, so this read is valid
            // whenever paths is non-empty.
            return paths[index];
        }
    }
    /// <summary>
    /// When false, Start moves the enemy onto a path point instead of keeping its placement in the
    /// scene.
    /// </summary>
    public bool editorPosition = true;
    /// <summary>
    /// Maximum distance for the shot raycast, the laser beam and the debug ray.
    /// </summary>
    public float range = 50f;
    public bool isAlive = true;
    /// <summary>
    /// Time.time after which the next shot may fire. For example, a shot at 3.0 s with fireRate 0.8
    /// blocks the next one until 3.8 s.
    /// </summary>
    float nextFire = 1f;
    public float fireRate = 0.8f;
    private NavMeshAgent agent;
    private Animator anim;
    private AudioSource audioSrc;
    /// <summary>
    /// Latch that lets the proximity check in Update raise Alert only once; UnAlert re-arms it.
    /// </summary>
    bool calculating = true;
    public float BulletSpread = 10;

    //Called before Start, initalization for references.
    void Awake()
    {
        position = transform.position;
        rotation = transform.rotation;
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animator>();
        audioSrc = GetComponent<AudioSource>();
        // Builds a two-point beam whose end is moved every frame in LateUpdate.
        if (laser)
        {
            LineRenderer lr = gameObject.AddComponent<LineRenderer>();
            lr.material = new Material(Shader.Find("Particles/Additive"));
            lr.material.SetColor("_TintColor", Color.red);
            lr.widthMultiplier = 0.009f;
            lr.numPositions = 2;
            // Both gradient keys use the same alpha, so the beam is fully opaque along its length.
            float alpha = 1.0f;
            Gradient gradient = new Gradient();
            gradient.SetKeys(
        new GradientColorKey[] { new GradientColorKey(Color.yellow, 0.0f), new GradientColorKey(Color.red, 1.0f) },
        new GradientAlphaKey[] { new GradientAlphaKey(alpha, 0.0f), new GradientAlphaKey(alpha, 1.0f) }
    );
            lr.colorGradient = gradient;
            lr.useWorldSpace = true;
        }
    }

    public void AlertSniper()
    {
        // Only opens the fire gate in Update; it does not change alert or the path.
        aiming = true;   
    }

    //Called after awake, also begin patrol method for AI.
    void Start()
    {
        if (!editorPosition)
        {
            // With randomPosition the start point is random; otherwise the current index, which
            // starts at 0, is kept.
            int randomIndex = Random.Range(0, paths.Length);
            index = randomPosition ? randomIndex : index;
            transform.position = paths[index].transform.position;
        }
        if (patrol)
        {
            Patrol();
        }
        if (isSniper)
        {
            // Snipers hold their position, so their agent is switched off.
            agent.enabled = false;
        }
    }

    void UnAlertBoss()
    {
        // Clearing both alert and bossAlert lets the boss proximity check in Update start a new
        // alert cycle.
        bossAlert = false;
        alert = false;
        agent.Resume();
        aiming = false;
    }

    #region Fields

    //Patrol path points.
    public GameObject[] paths;
    /// <summary>
    /// Path point the agent is heading to.
    /// </summary>
    private int index;
    /// <summary>
    /// loopPath wraps from one end of paths to the other; without it the enemy stops at the end
    /// point and its animator is reset.
    /// </summary>
    public bool randomPosition, loopPath, patrol;
    /// <summary>
    /// These type flags choose branches in Update, the damage in StartFire and the handling in Die.
    /// </summary>
    public bool laser, isSniper, isBoss, isDrone;
    //Gun Barrel for spawning bullets.
    public Transform barrel;
    //Fire Effect prefab to be spawned.
    public GameObject fireEffect;
    //Fire Sfx to be played.
    public AudioClip fireAudio;
    //Hit Sfx to be played.
    public AudioClip hitAudio;
    //Bullet prefab to be spawned. 
    public GameObject bullet;
    //Special bullet prefab to be spawned.
    public GameObject specialBullet;
    //Damage effect prefab for damage dealt.
    public GameObject damageEffect;

    /// <summary>
    /// Blood effect used for bosses in place of damageEffect.
    /// </summary>
    public GameObject bossDamage;
    //Enemy will be killed if health goes to zero.
    public int health;
    //Player will loose more hp for specific Enemy type.
    public int damage;

    //Enemy changes its position a while after taking cover.
    public bool attackFromDiffLoc;
    //Determines if AI is alert or not.
    private bool alert;
    //Determines if AI is aiming or not.
    private bool aiming;
    //Determines if AI is firing or not.
    private bool isFiring;

    public int score, coins, level;

    /// <summary>
    /// While true, Update does not fire; Unlock clears it.
    /// </summary>
    private bool headshot;
    private float headshotTime;
    /// <summary>
    /// Stops a boss that stays close from rescheduling UnAlertBoss every frame.
    /// </summary>
    private bool bossAlert;
    #endregion
    //Called once per frame.
    void Update()
    {
        // Unity's bool conversion of GameObject gives true when an object tagged Player exists.
        bool playerFound = GameObject.FindWithTag("Player");
        if (Game.Started)
        {
            if (isAlive)
            {
                // A calm boss walks its path. An alert boss turns toward the player's head and
                // creeps forward at 1 unit per second by moving its transform directly.
                if (isBoss)
                {
                    if (!alert)
                    {
                        agent.SetDestination(paths[index].transform.position);
                        float distance = Vector3.Distance(transform.position, paths[index].transform.position);
                        // Being within 1 unit of the point counts as arrival.
                        if (distance < 1)
                        {
                            Next();
                        }
                    }
                    else
                    {
                        transform.LookAt(GameObject.FindWithTag("Player").transform.GetComponentInChildren<Head>().transform.position);
                        transform.position += transform.forward * 1f * Time.deltaTime;
                        aiming = true;
                    }
                    float playerDistance = Vector3.Distance(transform.position, GameObject.FindWithTag("Player").transform.position);
                    print(playerDistance);
                    // The first time the player comes within 5 units, the boss stops, turns alert
                    // and schedules a 10 s calm-down.
                    if (playerDistance < 5)
                    {
                        if (!bossAlert)
                        {
                            agent.Stop();
                            alert = true;
                            bossAlert = true;
                            Invoke("UnAlertBoss", 10f);
                        }
                        // Inside 3 units an alerted boss breaks off and moves on to its next path
                        // point instead of closing in further; once it has, alert is off, so it
                        // moves on only one point.
                        if (playerDistance < 3f && alert)
                        {
                            Next();
                            agent.Resume();
                            alert = false;
                            aiming = false;
                        }
                    }
                }
                // An alert non-boss that reaches a point takes cover and stops patrolling.
                // ChangePosition can resume patrol 10 s later, and Next has already moved index so
                // the agent heads for the following point.
                if (patrol && !isBoss)
                {
                    agent.SetDestination(paths[index].transform.position);
                    float distance = Vector3.Distance(transform.position, paths[index].transform.position);
                    if (distance < 1)
                    {
                        if (alert)
                        {
                            patrol = false;
                            Crouch();
                            agent.Stop();
                            if (attackFromDiffLoc)
                                Invoke("ChangePosition", 10);
                        }
                        Next();
                    }
                }

                // Scene-view visualisation of the shot direction.
                Debug.DrawRay(barrel.transform.position, barrel.transform.forward * range, Color.red);

                // Fires at most once per fireRate while aiming. Fire only starts the animation;
                // the shot itself follows in StartFire.
                if (aiming && !headshot && Time.time > nextFire)
                {
                    nextFire = Time.time + fireRate;
                    Fire();
                }

                // Bosses skip the sniper tracking and the proximity alert below.
                if (isBoss)
                    return;

                if (isSniper)
                {
                    // Snipers re-aim both the weapon and the barrel at the player's head every
                    // frame.
                    GetComponentInChildren<Weapon>().transform.LookAt(GameObject.FindWithTag("Player").GetComponentInChildren<Head>().transform);
                    barrel.transform.LookAt(GameObject.FindWithTag("Player").GetComponentInChildren<Head>().transform);
                }
                else if (playerFound)
                {
                    float distancePlayer = Vector3.Distance(agent.transform.position, GameObject.FindWithTag("Player").transform.position);
                    // The player coming within 5 units alerts a non-sniper once until UnAlert.
                    if (distancePlayer < 5 && calculating)
                    {
                        calculating = false;
                        Alert();
                    }
                }
            }
        }
    }

    void LateUpdate()
    {
        if (Game.Started)
        {
            // Runs after Update, so the beam follows the barrel pose set this frame.
            if (laser)
            {
                GetComponent<LineRenderer>().SetPosition(0, barrel.transform.position);
                GetComponent<LineRenderer>().SetPosition(1, barrel.transform.position + barrel.transform.forward * range);
                RaycastHit hit;
                // The beam is shortened to the hit point only when the ray hits part of the
                // player; misses and other hits leave it at full range.
                if (Physics.Raycast(barrel.transform.position, barrel.transform.forward, out hit, range))
                {
                    if (hit.transform.GetComponentInParent<Player>())
                    {
                        GetComponent<LineRenderer>().SetPosition(1, hit.point);
                    }
                    else
                    {
                        GetComponent<LineRenderer>().SetPosition(1, barrel.transform.position + barrel.transform.forward * range);
                    }
                }
            }
        }
    }
        
    void Unlock()
    {
        // Clearing headshot lets Update fire again.
        headshot = false;
    }
    //Whenever called, AI decides which point it goes to next.
    public void Next()
    {
        // For example, with 3 paths and index 2, index becomes 3, which is past the end, so it
        // wraps to 0 when loopPath is set and otherwise stays at 2 with the animator reset.
        index++;
        if (index > paths.Length - 1)
        {
            index = loopPath ? 0 : paths.Length - 1;
            if (!loopPath)
                ResetAnimator();
        }
        if (!isSniper)
        {
            // Snipers keep aiming while moving between points; other enemies stop.
            aiming = false;
        }
    }
    //Whenever called, AI decides which point it goes to previously.
    public void Previous()
    {
        index--;
        if (index < 0)
        {
            // Mirror of Next: index -1 becomes the last point when looping, otherwise 0.
            index = loopPath ? paths.Length - 1 : 0;
            if (!loopPath)
                ResetAnimator();
        }
        if (!isSniper)
        {
            aiming = false;
        }
    }
    #region Animation Methods

    public void ResetAnimator()
    {
        // Clears these movement, cover and firing flags together so none lingers from an earlier
        // state.
        anim.SetBool("Patrol", false);
        anim.SetBool("Run", false);
        anim.SetBool("Crouch", false);
        anim.SetBool("Aim", false);
        anim.SetBool("Fire", false);
    }

    public void Patrol()
    {
        anim.SetBool("Patrol", true);
    }

    public void Run()
    {
        anim.SetBool("Run", true);
    }

    public void Crouch()
    {
        // Enters cover facing the player's head, then starts the aim cycle after a random 4–15 s.
        anim.SetBool("Crouch", true);
        if (!isSniper)
        {
            aiming = false;
        }
        transform.LookAt(GameObject.FindWithTag("Player").GetComponentInChildren<Head>().transform);
        GetComponentInChildren<Weapon>().transform.LookAt(GameObject.FindWithTag("Player").GetComponentInChildren<Head>().transform);
        Invoke("Aim", Random.Range(4f, 15f));
    }

    public void Aim()
    {
        // Setting aiming opens the fire gate in Update for non-snipers.
        anim.SetBool("Aim", true);
        transform.LookAt(GameObject.FindWithTag("Player").GetComponentInChildren<Head>().transform);
        GetComponentInChildren<Weapon>().transform.LookAt(GameObject.FindWithTag("Player").GetComponentInChildren<Head>().transform);
        if (!isSniper)
        {
            aiming = true;
        }
        // Aim and UnAim reschedule each other until UnAlert or death cancels the loop.
        Invoke("UnAim", Random.Range(0.7f, 2f));
    }

    public void UnAim()
    {
        // Ends an aim window of 0.7–2 s; the next one starts 5 s later.
        anim.SetBool("Aim", false);
        transform.LookAt(GameObject.FindWithTag("Player").GetComponentInChildren<Head>().transform);
        if (!isSniper)
        {
            aiming = false;
        }
        Invoke("Aim", 5f);
    }

    public void Fire()
    {
        anim.SetBool("Fire", true);
        // The actual shot happens 0.5 s after the animation starts.
        Invoke("StartFire", 0.5f);
    }

    public void Throw()
    {
        anim.SetBool("Throw", true);
    }

    void StartFire()
    {
        audioSrc.clip = fireAudio;
        audioSrc.Play();
        Instantiate(fireEffect, barrel.transform.position, barrel.transform.rotation);
        // The bullet prefab is visual only; damage comes from the raycast below.
        Instantiate(bullet, barrel.transform.position, barrel.transform.rotation);

        if (GameObject.FindWithTag("Player"))
        {
            // The barrel is turned toward the head just before the raycast, so spread is measured
            // around that line.
            barrel.transform.LookAt(GameObject.FindWithTag("Player").GetComponentInChildren<Head>().transform);
        }
        GameObject target = GetRayCast();
        if (target)
        {
            print(target.name + " " + target.tag);
            // A crouched player takes no damage from this shot.
            if (target.GetComponent<Player>() && !target.GetComponent<Player>().IsCrouched)
            {
                // Sniper is checked first, so the damage is 20 for snipers, 10 for bosses and 2
                // for other enemies.
                target.GetComponent<Player>().Die(false, isSniper ? 20 : isBoss ? 10 : 2);
            }
        }
        Invoke("UnFire", anim.GetCurrentAnimatorClipInfo(0).Length);
    }

    void UnFire()
    {
        anim.SetBool("Fire", false);
    }

    void NormalizeSpeed()
    {
        // Restores normal playback after Die slows the death animation to 0.6 for 1 s.
        anim.speed = 1f;
    }

    public void Die(Transform hit, int caliber)
    {
        // Hits on a dead enemy are ignored.
        if (isAlive)
        {
            // Blood effects appear only when the Blood setting is 1.
            if (PlayerPrefs.GetInt("Blood") == 1)
            {
                if (!isBoss)
                {
                    Instantiate(damageEffect, hit.transform.position, Quaternion.identity);
                }
                else
                {
                    Instantiate(bossDamage, hit.transform.position, Quaternion.identity);
                }
            }
            // For example, health 5 hit with caliber 2 drops to 3, so the enemy survives and Alert
            // runs.
            health -= caliber;
            print(health);
            if (health <= 0)
            {
                if (isBoss)
                {
                    Instantiate(damageEffect, GetComponentInChildren<Head>().transform.position, Quaternion.identity);
                }
                // Clamped so overkill does not leave negative health.
                health = 0;
                // Shots, aim cycles and alerts queued while alive do not run on the body.
                CancelInvoke();

                DontDestroyCanvas.Instance.Hide();

                if (laser)
                {
                    GetComponent<LineRenderer>().enabled = false;
                }
                anim.SetTrigger("Die");
                anim.speed = 0.6f;
                Invoke("NormalizeSpeed", 1);
                isAlive = false;
                audioSrc.clip = hitAudio;
                audioSrc.Play();
                // Coins go to both the round total and the lifetime total. The score adds to the
                // round total, and TotalScore keeps the best, so CurrentScore 120 against
                // TotalScore 100 raises TotalScore to 120.
                PlayerPrefs.SetInt("CurrentCoins", PlayerPrefs.GetInt("CurrentCoins") + coins);
                PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + coins);
                PlayerPrefs.SetInt("CurrentScore", PlayerPrefs.GetInt("CurrentScore") + score);
                if (PlayerPrefs.GetInt("CurrentScore") > PlayerPrefs.GetInt("TotalScore"))
                {
                    PlayerPrefs.SetInt("TotalScore", PlayerPrefs.GetInt("CurrentScore"));
                }
                if (isBoss)
                {
                    // Freezes the boss body so physics does not move it while it dies.
                    GetComponent<Rigidbody>().isKinematic = true;
                    GetComponent<Rigidbody>().velocity = Vector3.zero;
                    GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                }
                alert = false;
                patrol = false;
                // A sniper's agent was disabled in Start, so it is not stopped here.
                if (!isSniper)
                    agent.Stop();
                // GamePlay compares Killed against TotalEnemy to detect that the area is clear.
                GamePlay.Killed++;
                // Before the tutorial is done, the first kill locks the player's firing and moves
                // on to the crouch step 1 s later.
                if (!PlayerPrefs.HasKey("Tutorial"))
                {
                    GameObject.FindWithTag("Player").GetComponent<Player>().DeactivateFire();
                    GameObject.FindWithTag("Player").GetComponent<Player>().HideFireButton();
                    Invoke("NextTutorial", 1);
                }
                // The 4 s delay leaves room for the death animation and for the NextTutorial call,
                // which was scheduled after CancelInvoke.
                Destroy(gameObject, 4);
                return;
            }
            // A hit the enemy survives alerts it; this does nothing if it is already alert.
            Alert();
        }
    }

    void NextTutorial()
    {
        // Hides the fire button and its two hint children, then shows the crouch button hints and
        // switches the player to the crouch step.
        ScreenManager.GetChild("HudPanel", "FireButton").transform.GetChild(1).gameObject.SetActive(false);
        ScreenManager.GetChild("HudPanel", "FireButton").transform.GetChild(2).gameObject.SetActive(false);
        ScreenManager.GetChild("HudPanel", "FireButton").gameObject.SetActive(false);
        GameObject.FindWithTag("Player").GetComponent<Player>().ShowCrouchButton().transform.GetChild(1).gameObject.SetActive(true);
        GameObject.FindWithTag("Player").GetComponent<Player>().ShowCrouchButton().transform.GetChild(2).gameObject.SetActive(true);
        GameObject.FindWithTag("Player").GetComponent<Player>().SetTutorial(Tutorial.Crouch);
    }

    public GameObject GetRayCast()
    {
        RaycastHit hit;
        // The direction is forward plus a per-axis jitter of ±BulletSpread, with Offset added on x
        // and y, all scaled by 0.001. With BulletSpread 10 each axis deviates by at most 0.01 from
        // forward.
        if (Physics.Raycast(barrel.transform.position, barrel.transform.forward + new Vector3(Random.Range(-BulletSpread, BulletSpread) + Offset.x, Random.Range(-BulletSpread, BulletSpread) + Offset.y, Random.Range(-BulletSpread, BulletSpread)) * 0.001f, out hit, range))
        {
            if (hit.transform.GetComponentInParent<Player>())
            {
                // Returns the object that holds the Player component, even when a child collider
                // was hit.
                return hit.transform.GetComponentInParent<Player>().gameObject;
            }
        }
        return null;
    }
    /// <summary>
    /// Constant aim bias. For example, Offset.x 5 shifts the direction by 0.005 on x.
    /// </summary>
    public Vector2 Offset;
    #endregion

    //AI becomes alert and starts running.
    public void Alert()
    {
        // Acts only on the change from calm to alert.
        if (!alert)
        {
            alert = true;
            if (isBoss)
            {
                // Bosses calm down on their own after 3 s.
                Invoke("UnAlertBoss", 3f);
            }
            if (!isBoss)
            {
                // Non-bosses run at speed 4 and advance to the next point after 5–6 s; arriving
                // there while alert triggers the cover branch in Update.
                agent.speed = 4;
                Run();
                Invoke("Next", Random.Range(5f, 6f));
            }
        }
    }
    //Enemy will return to normal.
    public void UnAlert()
    {
        // Returns to walking patrol at speed 3, stops the aim cycle and re-arms the proximity
        // check.
        alert = false;
        patrol = true;
        agent.speed = 3;
        ResetAnimator();
        Patrol();
        agent.Resume();
        CancelInvoke("Aim");
        CancelInvoke("UnAim");
        calculating = true;
    }

    public bool Aiming
    {
        get
        {
            return aiming;
        }
        set
        {
            aiming = value;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "Fan")
        {
            // Damage of 10000 kills any enemy with at most that much health in a single call.
            Die(collision.transform, 10000);
        }
    }

    void ChangePosition()
    {
        // Leaves cover and runs toward the current path point; Update's patrol branch takes over
        // from here.
        patrol = true;
        agent.Resume();
        ResetAnimator();
        Run();
    }
}
