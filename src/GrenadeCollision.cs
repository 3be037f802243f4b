using UnityEngine;

/// <summary>
/// Grenade collision.
/// Instantiate explosion on collision.
/// </summary>

public class GrenadeCollision : MonoBehaviour
{
    #region references
    //Grenade explosion.
    public GameObject explosion;
    //Enemy detector for grenade.
    public GameObject detector;
    #endregion                                          

    //Explodes on any collision.
    void OnCollisionEnter(Collision collision)
    {
    //Instantiate explosion effect at for each grenade throw.
        Instantiate(explosion, transform.position, Quaternion.identity);
    //Instantiate enemy detector for each grenade throw.
        Instantiate(detector, transform.position, Quaternion.identity); 
    //Grenade will self destroy after explosion collision.
        Destroy(gameObject);
    }
}
