/*
 * Inspector data for one player setup: anchors, path points, level time, grenades.
 */
using UnityEngine;

public class PlayerPosition : MonoBehaviour
{
  public GameObject editorPosition;
  public GameObject cameraPosition;
  public GameObject[] paths;
  public float levelTime;
  public int grenades = 1;
}
