/*
 * Runs a slow-motion bullet shot. Start spawns the fire effect and drops timeScale to 0.01. While
 * targeted, the bullet steers at the root's Head, the effect camera eases through the transforms
 * waypoints, and timeScale recovers toward 1. A hit on a living Enemy hides the bullet, kills root
 * and switches Update to a real-time countdown that restores timeScale and destroys the camera and
 * bullet.
 */
using UnityEngine;

public class SpecialBullet : MonoBehaviour {
  public GameObject fireEffect;
  public Camera effectCam;
  public Transform[] transforms;
  int index;
  GameObject actual;
  GameObject root;
  bool hasTarget;
  bool invoked;
  /// <summary>
  /// Counted down with unscaledDeltaTime, so this is real seconds even while time is slowed.
  /// </summary>
  float destroyTime = 3f;

  /// <summary>
  /// Must run before the first Update, since both branches of Update dereference root.
  /// </summary>
  public void SetTarget (GameObject actual, GameObject root) {
    this.actual = actual;
    this.root = root;
    hasTarget = true;
  }

  void Start () {
    Instantiate(fireEffect, transform.position, Quaternion.identity);
    Time.timeScale = 0.01f;
  }

  void Update () {
    // The speed is 10 units per scaled second, so at timeScale 0.01 the bullet moves 0.1 units per
    // real second.
    transform.position += transform.forward * 10f * Time.deltaTime;
    if (hasTarget) {
      print("HasTarget");
      transform.LookAt(root.GetComponentInChildren<Head>().transform);
      effectCam.transform.position = Vector3.Slerp(effectCam.transform.position, transforms[index].position, Time.deltaTime * 1f);
      effectCam.transform.rotation = Quaternion.Slerp(effectCam.transform.rotation, transforms[index].rotation, Time.deltaTime * 1f);

      float distance = Vector3.Distance(effectCam.transform.position, transforms[index].position);
      // The waypoint advances within 1 unit, and the clamp keeps the camera on the last waypoint.
      if (distance < 1f) {
        index++;
        if (index > transforms.Length - 1) { index = transforms.Length - 1; }
      }

      // deltaTime is scaled, so recovery speeds up as timeScale rises.
      Time.timeScale = Mathf.Lerp(Time.timeScale, 1f, Time.deltaTime * 2f);
      if (Time.timeScale > 0.9f) {
        print("Invoke NullParent");
        // The invoked flag schedules NullParent once; the Invoke delay counts in scaled time.
        if (!invoked) {
          Invoke("NullParent", 2f);
          invoked = true;
        }
      }
    }
    else {
      // timeScale is 0.1 after the hit, so unscaled time keeps this 3-second countdown from being
      // stretched tenfold.
      destroyTime -= Time.unscaledDeltaTime;
      effectCam.transform.LookAt(root.GetComponentInChildren<Head>().transform);
      if (destroyTime < 0f) {
        print("destroyTime < 0f");
        Time.timeScale = 1f;
        Destroy(effectCam.gameObject);
        Destroy(gameObject);
      }
    }
  }

  void NullParent() {
    print("NullParent");
    effectCam.transform.parent = null;
  }

  void OnCollisionEnter (Collision collision) {
    print("OnCollisionEnter");
    // Only a living Enemy counts; clearing hasTarget switches Update to its countdown branch.
    if (collision.transform.GetComponentInParent<Enemy>() && collision.transform.GetComponentInParent<Enemy>().isAlive) {
      hasTarget = false;
      MeshRenderer[] renderers = GetComponentsInChildren<MeshRenderer>();
      for (int i = 0; i < renderers.Length; i++) {
        renderers[i].enabled = false;
      }

      GetComponent<CapsuleCollider>().enabled = false;
      // Die receives 100 as its damage; if root has no Enemy, the static Enemy.canAim is set
      // instead.
      if (root.GetComponent<Enemy>()) {
        root.GetComponent<Enemy>().Die(collision.transform, 100);
      }

      if (!root.GetComponent<Enemy>()) {
        Enemy.canAim = true;
      }
      Time.timeScale = 0.1f;
    }
  }
}
