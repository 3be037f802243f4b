/*
 * Schedules its GameObject's destruction time seconds after Start.
 */
using UnityEngine;

public class SelfDestructor : MonoBehaviour {
	public float time;

	void Start() {
		Destroy (gameObject, time);
	}
}
