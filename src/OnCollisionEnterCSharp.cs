using UnityEngine;

public class OnCollisionEnterCSharp : MonoBehaviour {
	public OnCollisionEnterCSharp () {}

	private void OnCollisionEnter (UnityEngine.Collision collision) {
		if (collision.transform.GetComponentInParent<Player>()
				&& !collision.transform.GetComponentInParent<Player>().IsCrouched) {
			collision.transform.GetComponentInParent<Player>().Die(true, 100);
		}

	}
}
