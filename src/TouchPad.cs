/*
 * Turns drags on this UI element into player aim. OnDrag stores the latest pointer delta, and
 * Update passes it once, scaled by TouchSensMult, to Player.Aim.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class TouchPad : MonoBehaviour, IDragHandler {
	private Player player;
  public float TouchSensMult = 0.05f;
  Vector2 dragDelta;

	// Use this for initialization
	void Start () {
    player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
  }

  // Update is called once per frame
  void Update () {
    // No Player in MainMenu
    if (SceneManager.GetActiveScene().name != "MainMenu" && !player) {
      player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
    }

    if (player) {
      player.Aim(dragDelta * TouchSensMult);

      // Clearing stops one drag event from turning the view again on later frames.
      dragDelta = Vector2.zero;
    }
  }

  public void OnDrag (PointerEventData data) {
    // Only the last delta of a frame is kept; earlier drag events in that frame are overwritten.
    dragDelta = data.delta;
  }
}
