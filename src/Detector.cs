/*
 * Each frame, casts a 10-unit ray forward from a short-lived object that is destroyed after life
 * seconds. Before the Tutorial key exists, it only reveals the first two children of a hit object
 * tagged Vechicle. Once the key exists, a hit on an Enemy, Tank or Drone goes to that target's Die
 * method with damage 100 within 5 units and 0 otherwise. Drones always take a fixed 250.
 */
using UnityEngine;

public class Detector : MonoBehaviour {

    public float life;

    // Use this for initialization
    void Start () {
        Destroy(gameObject, life);
    }
	
	// Update is called once per frame
	void Update () {
        RaycastHit hit;

        // Only the first collider within 10 units counts. With no hit, the frame only draws the
        // debug ray.
        if (Physics.Raycast(transform.position, transform.forward , out hit, 10.0f))
        {
            if (!PlayerPrefs.HasKey("Tutorial"))
            {
                if (hit.transform.tag == "Vechicle")
                {
                    hit.transform.GetChild(0).gameObject.SetActive(true);
                    hit.transform.GetChild(1).gameObject.SetActive(true);
                }
                return;
            }
            else
            {
                GameObject enemy = null;

                // The checks run in order: Enemy (searched up the parents), then Tank, then Drone
                // on the hit itself. A later match replaces an earlier one.
                if (hit.transform.GetComponentInParent<Enemy>())
                {
                    enemy = hit.transform.GetComponentInParent<Enemy>().gameObject;
                }
                
                if (hit.transform.GetComponent<Tank>())
                {
                    enemy = hit.transform.GetComponent<Tank>().gameObject;
                }

                if (hit.transform.GetComponent<Drone>())
                {
                    enemy = hit.transform.GetComponent<Drone>().gameObject;
                }

                if (enemy)
                {
                    int caliber = 0;

                    float distance = Vector3.Distance(transform.position, enemy.transform.position);

                    // Example: an enemy 3 units away takes 100, and one 7 units away takes 0. The
                    // distance is measured to the enemy object's position, not to the hit point.
                    if (distance < 5.0f)
                    {
                        caliber = 100;
                    }

                    if (enemy.GetComponent<Tank>())
                    {
                        enemy.GetComponent<Tank>().Die(hit.transform, caliber);
                    }

                    if (enemy.GetComponent<Enemy>())
                    {
                        enemy.GetComponent<Enemy>().Die(hit.transform, caliber);
                    }

                    if (enemy.GetComponent<Drone>())
                    {
                        // The drone gets 250 whatever the distance, and its first child is
                        // switched on after each hit.
                        enemy.GetComponent<Drone>().Die(hit.transform, 250);
                        enemy.transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
            }
        }

        Debug.DrawRay(transform.position, transform.forward * 10, Color.red);
    }
}
