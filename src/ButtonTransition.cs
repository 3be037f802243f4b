/*
 * Holds per-button settings: an id, press timings, normal and locked sprite pairs, click sounds
 * and dependent objects. No behaviour is defined here.
 */
using UnityEngine;

public class ButtonTransition : MonoBehaviour {

    public string id;
    public bool useTransition;
    public float transitionDelay = 0.2f;
    public float triggerDelay = 0.15f;
    public Sprite unpressed;
    public Sprite pressed;

    public bool locked;
    public Sprite lockedUnpressed;
    public Sprite lockedPressed;

    public bool useAudio;
    public AudioClip clickAudio;
    public AudioClip lockedClickedAudio;

    public GameObject[] dependencies;
}
