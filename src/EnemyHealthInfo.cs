using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Enemy health info manager, checks current status of AI, If enemy is not dead then the info panel will be enabled.
/// </summary>

public class EnemyHealthInfo : MonoBehaviour
{

    //References.
    public GameObject rootPanel;
    public GameObject healthBar;

    //Shows the info panel.
    public void Show()
    {
        rootPanel.SetActive(true);
    }

    //Hides the info panel.
    public void Hide()
    {
        rootPanel.SetActive(false);
    }

    //Checks for health and reduces health bar for each hit.
    public void TraceHealth(GameObject enemy, float damage)
    {
        healthBar.GetComponent<Image>().fillAmount -= damage;

        if (healthBar.GetComponent<Image>().fillAmount <= 0)
        {
            rootPanel.SetActive(false);
        }
    }
}
