/*
 * Each frame, turns this object toward a point ahead of closeCam, at the current gun's range,
 * reached through the object tagged "Player".
 */
using UnityEngine;

public class HandScript : MonoBehaviour
{
    public GameObject closeCam;


    private void Update()
    {
        transform.LookAt(closeCam.transform.position + closeCam.transform.forward * GameObject.FindWithTag("Player").GetComponent<Player>().CurrentGun.range);
    }
}
