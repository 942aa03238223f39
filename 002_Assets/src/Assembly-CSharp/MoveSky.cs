/*
 * Keeps this object at the plane camera's position each late frame, when one is set.
 */
using UnityEngine;

public class MoveSky : MonoBehaviour {

    public void LateUpdate()
    {
        if (PlaneCamera.t != null)
        {
            transform.position = PlaneCamera.t.position;
        }
    }

}
