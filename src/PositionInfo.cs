/*
 * Stores one inspector-set integer, safeX, on its GameObject.
 */
using UnityEngine;

public class PositionInfo : MonoBehaviour {
  public int safeX;
}
