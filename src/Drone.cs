/*
 * Flies a drone from the first path point toward the second, fires rockets from random barrels at
 * the player, and handles its death. Update runs only while Game.Started is set and the drone is
 * alive. Reaching the second point snaps the drone back to the first and resets the shot count, so
 * it repeats the same leg. Die subtracts damage, and at zero it pays coins and score into
 * PlayerPrefs, counts the kill and, before the Tutorial key exists, moves the tutorial on to
 * crouching.
 */
using UnityEngine;

public class Drone : MonoBehaviour {

    /// <summary>
    /// index stays 0 in this class, so paths needs at least two entries: paths[0] is the start and
    /// paths[1] the target.
    /// </summary>
    private int index = 0;
    public GameObject[] paths;
    public float speed;
    public GameObject[] barrels;
    /// <summary>
    /// Time.time must pass 5 before the first shot; after that, a shot is due every fireRate
    /// seconds.
    /// </summary>
    private float nextFire = 5.0f;
    public float fireRate = 5.0f;
    public GameObject rocket;
    public int health;
    private int fireCount = 0;
    public int maxFires;
    public GameObject smoke;
    public int score;
    public int coins;
    public bool isAlive = true;

    void Start()
    {
        transform.position = paths[index].transform.position;
        transform.rotation = paths[index].transform.rotation;
    }

    void Update()
    {
        if (Game.Started && isAlive)
        {
            transform.position = Vector3.MoveTowards(transform.position, paths[index + 1].transform.position, Time.deltaTime * speed);
            float distance = Vector3.Distance(transform.position, paths[index + 1].transform.position);

            // Within 1 unit of the target, the drone jumps back to the start and its rigidbody
            // motion is cleared, so physics cannot carry it off the path.
            if (distance < 1)
            {
                transform.position = paths[index].transform.position;
                transform.rotation = paths[index].transform.rotation;
                fireCount = 0;
                GetComponent<Rigidbody>().velocity = Vector3.zero;
                GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            }

            if (Time.time > nextFire)
            {
                nextFire = Time.time + fireRate;
                // The counter rises even when no rocket is fired. With maxFires 3, ticks 1 to 3
                // fire and tick 4 onward is skipped until the next loop resets the count.
                fireCount++;

                if (fireCount > maxFires)
                {
                    return;
                }

                // The rocket starts at a random barrel and faces along that same barrel.
                Transform barrel = barrels[Random.Range(0, barrels.Length)].transform;
                GameObject bullet = Instantiate(rocket, barrel.position, barrel.rotation);

                if (GameObject.FindWithTag("Player"))
                {
                    Vector3 orient = GameObject.FindWithTag("Player").transform.position;

                    // The aim point is the player's position shifted on x by up to 5 units left or
                    // right, so rockets scatter around the player. With no player found, the
                    // rocket keeps the barrel's facing.
                    int direction = Random.Range(0, 2);
                    orient.x += direction == 0 ? Random.Range(-5f, 0f) : Random.Range(0f, 5f);

                    bullet.transform.LookAt(orient);
                }
            }
        }
    }

    public void Die(Transform hit, int caliber)
    {
        if (isAlive)
        {
            health -= caliber;

            if (health <= 0)
            {
                Instantiate(smoke, hit.transform.position, Quaternion.identity);

                // Health is clamped to 0 and isAlive is cleared, so later Die calls do nothing and
                // Update stops moving and firing.
                health = 0;
                DontDestroyCanvas.Instance.Hide();
                isAlive = false;

                PlayerPrefs.SetInt("CurrentCoins", PlayerPrefs.GetInt("CurrentCoins") + coins);
                PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + coins);

                PlayerPrefs.SetInt("CurrentScore", PlayerPrefs.GetInt("CurrentScore") + score);

                // TotalScore keeps the highest CurrentScore seen.
                if (PlayerPrefs.GetInt("CurrentScore") > PlayerPrefs.GetInt("TotalScore"))
                {
                    PlayerPrefs.SetInt("TotalScore", PlayerPrefs.GetInt("CurrentScore"));
                }

                GamePlay.Killed++;

                // A missing Tutorial key means the tutorial is running: firing stops, the fire
                // button is hidden and NextTutorial runs one second later.
                if (!PlayerPrefs.HasKey("Tutorial"))
                {
                    GameObject.FindWithTag("Player").GetComponent<Player>().DeactivateFire();
                    GameObject.FindWithTag("Player").GetComponent<Player>().HideFireButton();
                    Invoke("NextTutorial", 1.0f);
                }

                // During the tutorial the wreck stays until NextTutorial has run.
                Destroy(gameObject, PlayerPrefs.HasKey("Tutorial") ? 0f : 1.5f);
            }
        }
    }

    /// <summary>
    /// Hides the fire button and its two hint children, shows the crouch button's two hint children
    /// and sets the player's tutorial step to Crouch.
    /// </summary>
    void NextTutorial()
    {
        ScreenManager.GetChild("HudPanel", "FireButton").transform.GetChild(1).gameObject.SetActive(false);
        ScreenManager.GetChild("HudPanel", "FireButton").transform.GetChild(2).gameObject.SetActive(false);
        ScreenManager.GetChild("HudPanel", "FireButton").gameObject.SetActive(false);
        GameObject.FindWithTag("Player").GetComponent<Player>().ShowCrouchButton().transform.GetChild(1).gameObject.SetActive(true);
        GameObject.FindWithTag("Player").GetComponent<Player>().ShowCrouchButton().transform.GetChild(2).gameObject.SetActive(true);
        GameObject.FindWithTag("Player").GetComponent<Player>().SetTutorial(Tutorial.Crouch);
    }
}
