/*
 * Keeps one event system across scene loads and destroys later copies in Awake. Other code can
 * turn UI input off and on by enabling or disabling its EventSystem.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DontDestroyEventSystem : MonoBehaviour {

    public static DontDestroyEventSystem Instance = null;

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

    public void Deactivate()
    {
        GetComponent<EventSystem>().enabled = false;
    }

    public void Activate()
    {
        GetComponent<EventSystem>().enabled = true;
    }
}
