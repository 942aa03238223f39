/*
 * Keeps the hangar shadow matched to the player's current plane. When PlayerPlanes.currentPlane
 * changes, it waits two frames, sets the plane's shadow texture and moves the shadow under the
 * main bone's parent at a fixed height.
 */
using UnityEngine;
using System.Collections;

public class PlaneShadowHangar : MonoBehaviour {
  private GameObject plane = null;
  private Renderer r = null;

  public void Awake () {
    r = GetComponent<Renderer> ();
  }

	public void Update () {
	  // Only a change of plane starts the coroutine, so it runs once per switch.
	  if (plane == PlayerPlanes.currentPlane) return;
    plane = PlayerPlanes.currentPlane;
    StartCoroutine (UpdateLater ());
	}

  public IEnumerator UpdateLater () {
    yield return null;
    yield return null;
    if (plane != null) {
      PlaneBody plane = this.plane.GetComponent<PlaneBody> ();
      if (plane != null) {
        r.material.mainTexture = plane.shadow;
        if (plane.mainBone != null) {
          // hangar - work around
          Vector3 pos = plane.mainBone.parent.position;
          pos.y = 20.05f;
          transform.position = pos;
          r.enabled = true;
        }
      }
    }
  }
}
