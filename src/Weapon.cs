using UnityEngine;

/// <summary>
/// Marker component for an enemy's weapon; Enemy finds it among its children and turns it toward the player.
/// </summary>
public class Weapon : MonoBehaviour {
}
