/*
 * Pointer down and up handlers that start and stop firing on the Player component of the object
 * tagged Player, which is looked up again on each event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ClickHold : MonoBehaviour {

    public Button fireButton;
    public Button crouchButton;

    public void OnPointerDown()
    {
        GameObject.FindWithTag("Player").GetComponent<Player>().ActivateFire();
    }

    public void OnPointerUp()
    {
        GameObject.FindWithTag("Player").GetComponent<Player>().DeactivateFire();
    }
}
