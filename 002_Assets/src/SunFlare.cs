/*
 * Exposes the transform of the most recently awoken instance through the static t.
 */
using UnityEngine;

public class SunFlare : MonoBehaviour {
	public static Transform t;
	
	public void Awake() {
		t = transform;
	}
}
