/*
 * Drives an enemy tank that drives along its paths and shells the player. Once Game.Started is
 * set, Update moves it until it reaches the next path point and fires a cannon prefab on a timer.
 * Die subtracts damage and, when health runs out, adds coins and score to PlayerPrefs and counts
 * the kill. While no Tutorial key exists, the kill also advances the tutorial to the crouch step.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
 
public class Tank : MonoBehaviour {
  public GameObject[] paths;
  /// <summary>
  /// This stays 0, so the tank goes from paths[0] to paths[1] and paths needs at least two entries.
  /// </summary>
  int index;
	public float speed;

	public GameObject Player {
    get { return GameObject.FindWithTag("Player"); }
  }

	bool alert;
	bool reached;
  /// <summary>
  /// The first shot comes 10 seconds after level load, then one every fireRate seconds.
  /// </summary>
  float nextTime = 10;
  public float fireRate;
  public Transform barrel;
  public GameObject cannon;
  public int health;
  public GameObject smoke;
  public int coins;
  public int score;
  public bool isAlive = true;
	
	void Start () {
		transform.position = paths[index].transform.position;
    transform.rotation = paths[index].transform.rotation;
    transform.LookAt(paths[index + 1].transform);
	}

	void Update () {
    if (Game.Started && isAlive)
    {
  		if(!reached){
  			transform.position = Vector3.MoveTowards(transform.position, paths[index+1].transform.position, speed * Time.deltaTime);
  		}

  		float distance = Vector3.Distance(transform.position, paths[index + 1].transform.position);

  		// reached latches; after it is set, movement stops for good.
  		if (distance < 1f) {
  			reached = true;      
  		}

      // Only one shot per frame is fired. With fireRate 3 and play starting at 20 s, shots come on
      // consecutive frames as nextTime goes 10→13→16→19→22, four in all.
      if (Time.timeSinceLevelLoad > nextTime) {
        nextTime += fireRate;
        GameObject newCannon = Instantiate(cannon, barrel.transform.position, barrel.transform.rotation);
        // The shot aims within ±2 units of the player on x, 1 unit above and 2 units short on z.
        Vector3 target = new Vector3(this.Player.transform.position.x + Random.Range(-2f,2f), this.Player.transform.position.y + 1f, this.Player.transform.position.z - 2f);
        newCannon.transform.LookAt(target);
      }
    }
	}

  public void Die (Transform hit, int caliber) {
    // Once dead, further hits are ignored, so coins and score are paid only once.
    if (isAlive)
    {
      health -= caliber;
      if (health <= 0)
      {
        Instantiate(smoke, hit.transform.position, Quaternion.identity);
        // Health is clamped so overkill damage never leaves it negative.
        health = 0;
        DontDestroyCanvas.Instance.Hide();
        isAlive = false;
        PlayerPrefs.SetInt("CurrentCoins", PlayerPrefs.GetInt("CurrentCoins") + coins);
        PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + coins);
        PlayerPrefs.SetInt("CurrentScore", PlayerPrefs.GetInt("CurrentScore") + score);
        // TotalScore keeps the best CurrentScore seen.
        if (PlayerPrefs.GetInt("CurrentScore") > PlayerPrefs.GetInt("TotalScore")) {
          PlayerPrefs.SetInt("TotalScore", PlayerPrefs.GetInt("CurrentScore"));
        }
        GamePlay.Killed++;
        // A missing Tutorial key means the tutorial is still running.
        if (!PlayerPrefs.HasKey("Tutorial"))
        {
          GameObject.FindWithTag("Player").GetComponent<Player>().DeactivateFire();
          GameObject.FindWithTag("Player").GetComponent<Player>().HideFireButton();
          Invoke("NextTutorial", 1f);
        }
        // During the tutorial the wreck stays until NextTutorial has run.
        Destroy(gameObject, PlayerPrefs.HasKey("Tutorial") ? 0f : 1.5f);
      }
    }
  }

  /// <summary>
  /// Hides the fire button and its children 1 and 2, turns on children 1 and 2 of the crouch button
  /// and sets the tutorial step to Crouch.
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
