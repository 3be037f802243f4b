/*
 * Spins its object each frame at per-axis speeds, in degrees per second.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
	public float speedX;
	public float speedY;
	public float speedZ;

	void Update() {
		transform.Rotate(speedX * Time.deltaTime, speedY * Time.deltaTime, speedZ * Time.deltaTime);
	}
}
