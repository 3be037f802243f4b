/*
 * Keeps the first instance alive across scene loads and destroys any later copy in Awake.
 */
using UnityEngine;

public class DontDestroyTransitionManager : MonoBehaviour {

    public static DontDestroyTransitionManager Instance = null;

    // Use this for initialization
    void Awake () {
	   if (Instance)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
	}
}
