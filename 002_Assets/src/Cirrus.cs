/*
 * Gives the object a random yaw and registers it as GraphicQuality.cirrus.
 */
using UnityEngine;

public class Cirrus: MonoBehaviour {
	public void Awake() {
        Vector3 v = transform.localEulerAngles;
        v.y = UnityEngine.Random.Range(0, 360f);
        transform.localEulerAngles = v;

        GraphicQuality.cirrus = gameObject;
	}
}
