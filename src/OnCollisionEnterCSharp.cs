/*
 * When any part of a player hits this collider while not crouched, calls Die(true, 100) on the
 * Player found in the hit object's parents.
 */
using UnityEngine;

public class OnCollisionEnterCSharp : MonoBehaviour {
	private void OnCollisionEnter (Collision collision) {
		if (collision.transform.GetComponentInParent<Player>()
				&& !collision.transform.GetComponentInParent<Player>().IsCrouched) {
			collision.transform.GetComponentInParent<Player>().Die(true, 100);
		}

	}
}
