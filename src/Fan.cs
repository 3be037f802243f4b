/*
 * Marker component with no behaviour; Enemy reacts to the Fan tag.
 */
using UnityEngine;

public class Fan : MonoBehaviour {
}
