/*
 * Drives the base camera rig: the pivot eases toward a target position, the child cam sits at
 * -zoom on local z, and drag and zoom input turn it and change its distance. Limits differ between
 * the inside and outside views. Targets and limits are static, so LookAtPlane and UpdateViewParams
 * steer the single instance. A pending target zoom, the lock counter or LookDownC each suspend
 * input.
 */
using UnityEngine;
using System.Collections;

public class BaseCamera : MonoBehaviour
{
	static Vector3 newPos;
	static Quaternion newRot;

	static float newZoom = 100f; //negative = no lerp zoom
	static float viewV = 12f; //2nd angle for camera view!
    static float zoom = 100f;

    public static int zoomMax = 200;
    public static int zoomMin = 70;
    public static int zoomHMax = 15;
    public static int zoomHMin = 10;

    public bool screenshots;
	public Transform cam;

	public static BaseCamera instance;

	bool blockView;
	/// <summary>
	/// Input is ignored while this is above zero, so each IncreaseCameraLock must be paired with a
	/// DecreaseCameraLock.
	/// </summary>
	int lockCameraCounter;

	public static void IncreaseCameraLock()
	{
		if (instance)
			instance.lockCameraCounter++;
	}

	public static void DecreaseCameraLock()
	{
		if (instance)
		{
			if (instance.lockCameraCounter > 0) instance.lockCameraCounter--;
			else Debug.LogError("Invalid counter");
		}
	}

    static float viewMin = 6f;

    public GameObject inside;
    public GameObject outside;
    public float switchZoom = 17f;

	/// <summary>
	/// Frames during which Update reapplies the clamps without input. UpdateViewParams sets it to
	/// 30 so the new limits take effect.
	/// </summary>
	static int changeView;


    // Use this for initialization
    public void Awake()
    {
        instance = this;
        newPos = transform.position;
        viewV = transform.localEulerAngles.x;
        PlaneCamera.t = cam;
    }

	public static void LookAtPlane(Transform t, float z)
	{
		newPos = t.position;
		newRot = t.rotation;
		newZoom = z;
		instance.LookDown();
	}

	public void LookDown()
	{
		StartCoroutine(LookDownC());
	}

	public IEnumerator LookDownC()
	{
		// For 1.5 seconds the rotation eases toward newRot while input is blocked. viewV is then
		// read again so dragging continues from the new pitch.
		blockView = true;
		float timeout = 1.5f;
		while(timeout > 0)
		{
			transform.rotation = Quaternion.Lerp(transform.rotation, newRot, Time.deltaTime * 2);
			timeout -= Time.deltaTime;
			yield return null;
		}
		viewV = transform.localEulerAngles.x;
		blockView = false;
	}

    public static void UpdateViewParams()
    {
        if (!instance.inside.activeSelf) return;

        // Larger plane zoom values tighten the limits. For example, a zoom of 18 gives a minimum
        // pitch of 25 and a minimum distance of 12. Above 20, the minimum and maximum distance are
        // both 15.
        if (PlayerPlanes.planeBody && PlayerPlanes.planeBody.zoom > 20f)
        {
            viewMin = 45f;
            zoomHMin = 15;
        }
        else if (PlayerPlanes.planeBody && PlayerPlanes.planeBody.zoom > 15f)
        {
            viewMin = 25f;
            zoomHMin = 12;
        }
        else
        {
            viewMin = 6f;
            zoomHMin = 10;
        }
        changeView = 30;
    }

    // Update is called once per frame
    public void Update()
	{
		float delta = Time.deltaTime * 2;
		transform.position = Vector3.Lerp(transform.position, newPos, delta);
		Vector3 pos = Vector3.zero;
		if (newZoom > 0)
		{
			// Moves zoom a fraction delta of the remaining gap each frame, about 3% at 60 fps.
			// Until it is within 0.3, when newZoom becomes -1, it returns before handling input.
			zoom = zoom * (1f - delta) + newZoom * delta;
            pos = cam.localPosition;
            pos.z = -zoom;
            cam.localPosition = pos;
            if (Mathf.Abs(zoom - newZoom) < 0.3f) newZoom = -1;
            inside.SetActive(zoom <= switchZoom);
            outside.SetActive(zoom > switchZoom);
			return;
		}
		if (lockCameraCounter > 0 || blockView) return;

        if((MUI_Input.drag && !MUI_Scroll.IsAnyScrollingInBoundary()) || changeView > 0)
        {
            transform.Rotate(0, MUI_Input.vDrag.x / 3f, 0, Space.World);
            if (inside.activeSelf)
            {
                viewV = Mathf.Clamp(viewV - MUI_Input.vDrag.y / 3f, viewMin, 70f);
            }
            else
            {
                viewV = Mathf.Clamp(viewV - MUI_Input.vDrag.y / 3f, 0f, 25f);
            }

            Vector3 rot = transform.localEulerAngles;
            rot.x = viewV;
            transform.localEulerAngles = rot;
        }
		
		if(MUI_Input.zoom || changeView > 0)
		{
            // The change scales with distance. Zoom 100 with zoomVal 0.5 becomes 90, which is then
            // clamped to the current mode's range.
            if (screenshots)
                zoom = Mathf.Clamp(zoom - 0.2f * MUI_Input.zoomVal * zoom, 1.0f, 50f);
            else if (inside.activeSelf)
                zoom = Mathf.Clamp(zoom - 0.2f * MUI_Input.zoomVal * zoom, zoomHMin, zoomHMax);
            else
                zoom = Mathf.Clamp(zoom - 0.2f * MUI_Input.zoomVal * zoom, zoomMin, zoomMax);

            pos = cam.localPosition;
			pos.z = -zoom;
			cam.localPosition = pos;

            changeView--;
        }
    }
}
