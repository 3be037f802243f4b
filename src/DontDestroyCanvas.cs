/*
 * Keeps one canvas alive across scene loads and drives a target health bar on it. A later copy's
 * Awake turns on the first child of ScreenManager's instance, switches the kept canvas to
 * screen-space camera mode and then destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class DontDestroyCanvas : MonoBehaviour {

    public GameObject rootPanel;
    public GameObject healthBar;
    public GameObject level;

    public static DontDestroyCanvas Instance = null;

    // Use this for initialization
    void Awake()
    {
        if (Instance)
        {
            ScreenManager.Instance.transform.GetChild(0).gameObject.SetActive(true);

            Instance.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    public void Show()
    {
        rootPanel.SetActive(true);
    }

    public void Hide()
    {
        rootPanel.SetActive(false);
    }

    public void TraceHealth(GameObject enemy)
    {
        if (enemy.GetComponent<Enemy>())
        {
            // Health is read on a 0 to 100 scale, so 40 health gives a fill of 0.4. Only Enemy
            // targets also update the level text, and Enemy is checked first, so it wins when a
            // target has more than one of these components.
            healthBar.GetComponent<Image>().fillAmount = enemy.GetComponent<Enemy>().health / 100.0f;
            level.GetComponent<Text>().text = "LEVEL " + enemy.GetComponent<Enemy>().level;
        }
        else if(enemy.GetComponent<Drone>())
        {
            healthBar.GetComponent<Image>().fillAmount = enemy.GetComponent<Drone>().health / 100.0f;
        }
        else if(enemy.GetComponent<Tank>())
        {
            healthBar.GetComponent<Image>().fillAmount = enemy.GetComponent<Tank>().health / 100.0f;
        }
    }
}
