/*
 * Shows an integer preference each frame as pre, value, post, plus " / maxLevel" when maxLevel is
 * non-empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class TracePref : MonoBehaviour
{
  public string pre, data, post, maxLevel;

  void Update() {
    GetComponent<Text>().text = pre + PlayerPrefs.GetInt(data) + post + (maxLevel.Length > 0 ? " / " + maxLevel : string.Empty);
  }
}
