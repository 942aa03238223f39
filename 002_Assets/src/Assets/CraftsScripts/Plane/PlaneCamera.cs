/*
 * Drives a chase camera that follows one target through a hidden pivot and aims at the crosshair.
 * Awake stores the component in the static instance, which every static method dereferences.
 * InitPivot places the pivot ahead of the target, and each LateUpdate moves the camera toward it
 * by the distance the target travelled since the previous frame, then adds look-back offsets and
 * shake. Missile view and bomb mode replace this path with fixed placements, while static fields
 * let other scripts request shake, field-of-view changes and a missile to follow.
 */
using UnityEngine;

public class PlaneCamera : MonoBehaviour
{
	// current pivot target
	public Transform target;
	public float rotateSpeed = 50.0f;
	public float dump = 5.0f;
	public float zoom = 15.0f;
	public float vOffset = 3.0f;
	public static float		currentFOV = 60.0f;
	public static Missile	missile = null;		// missile for missile view
	/// <summary>
	/// Frames of shake left; MakeShake spends one per call and indexes shakeT with the decremented
	/// count.
	/// </summary>
	public static int		shake = 0;
	float		fov = 65.0f;
	public static bool		bomb = false;
	public GameObject	missileViewButton;		// missile view button
	public GameObject	missileViewOffButton;	// missile view off button
	
	float 		speedMul = 1.0f;
	Vector3 	lastPos = Vector3.zero;
	/// <summary>
	/// Offset added at the end of the previous LateUpdate, subtracted again at the start so offsets
	/// never pile up in the follow position.
	/// </summary>
	Vector3 	lastOffset = Vector3.zero;
	public static Transform t;
	public static PlaneCamera instance;
	bool missileView = false;
	public static Vector3 worldOffset = Vector3.zero;
	
	/// <summary>
	/// Pitch steps read from the highest used index down to 0, so the amplitude shrinks as a shake
	/// ends.
	/// </summary>
	public int[] shakeT = new int[] {-1, 1, -2, 3, -5, 6, -7, 8, -9, 9,-9,9,-9};
	
	public void Awake()
	{
		instance = this;
		t = transform;
		
		if (target != null)
			InitPivot();
		
		missileViewButton.SetActive(false);
	}
	
	/// <summary>
	/// Shake specified times.
	/// </summary>
	/// <param name="i">times of shaking</param>
	public static void Shake(int i)
	{
		// A running shake is only lengthened when the request exceeds the remaining frames by more
		// than one: with shake 5, Shake(6) is ignored and Shake(7) is taken.
		if (i > shake + 1)
			shake = i;
	}
		
	public static bool IsMissileView()
	{
		return instance.missileView;
	}
	
	/// <summary>
	/// Toggle missile view(camera into missile) mode.
	/// </summary>
	public void MissileViewOnOff()
	{
		// Turning on needs a missile from SetMissile, otherwise nothing happens; turning off drops
		// the missile and rebuilds the pivot so the chase view resumes.
		if (!missileView) {
			if (missile != null)
				missileView = true;
		}
		else {
			missileView = false;
			missile = null;
			missileViewButton.SetActive(false);
			
			if (target != null)
				InitPivot();
		}
	}

	/// <summary>
	/// Sets the missile view.
	/// </summary>
	/// <param name="m">missile that camera is going follow</param>
	public static void SetMissile(Missile m)
	{
		missile = m;
		
		if (instance.missileViewButton != null)
			instance.missileViewButton.SetActive(true);
	}

	/// <summary>
	/// Sets the target.
	/// </summary>
	/// <param name="target">Target.</param>
	/// <param name="zoom">Zoom.</param>
	public static void SetTarget(Transform target, float zoom)
	{
		// Leaves missile view first, through the off button's Click handler while it is showing,
		// otherwise directly.
		if (instance.missileView) {
			if (instance.missileViewOffButton.activeInHierarchy)
				instance.missileViewOffButton.SendMessage("Click");
			else
				instance.MissileViewOnOff();
		}
			
		instance.target = target;		
		instance.zoom = zoom;
		instance.InitPivot();
	}
	
	/// <summary>
	/// Determines if is player the specified target.
	/// </summary>
	/// <returns><c>true</c> if is player the specified target; otherwise, <c>false</c>.</returns>
	/// <param name="target">Target.</param>
	public static bool IsPlayer(Transform target)
	{
		return (instance != null && instance.target == target);
	}
	
	/// <summary>
	/// Set the camera to look back.
	/// </summary>
	public static void LookBack()
	{
		// x is a yaw in degrees and z a push along the target's forward axis; LateUpdate eases
		// offset toward this while newOffset decays to zero, so the view swings round and back.
		instance.newOffset = new Vector3(180.0f, 0.0f, 2.0f * instance.zoom);
	}
	
	public static void BombView()
	{
	}
	
	/// <summary>
	/// Set Field Of View.
	/// </summary>
	/// <param name="fov">Fov.</param>
	public static void SetFOV(float fov)
	{
		instance.fov = fov;
	}
	
	/// <summary>
	/// Sets the minimum of Field Of View.
	/// </summary>
	/// <param name="fov">Fov.</param>
	public static void SetFOVMin(float fov)
	{
		// Keeps the smaller value, so it narrows the view but never widens it.
		instance.fov = Mathf.Min(fov, instance.fov);
	}

	public void InitPivot()
	{
		if ( target == null )
		   return;

		// The pivot object is created once; later calls only reposition and reparent it.
		if (pivotC == null)
			pivotC = new GameObject().transform;

		// The pivot rides 50 units ahead of and vOffset above the target as its child.
		pivotC.position = target.position + target.forward * 50.0f + target.up * vOffset;
		pivotC.rotation = target.rotation;
		pivotC.parent = target;
		
		lastPos = target.position ;

		transform.position =  target.position - target.forward * zoom + Vector3.up * 10.0f  ;
		transform.LookAt(target.position +  target.forward *   250.0f);
		lastOffset = Vector3.zero;
		speedMul = 1.0f;
	}
	
	public static void SetBomb(bool b)
	{
		bomb = b;
		
		if (!b)
			instance.InitPivot();
	}
	Transform pivotC;
	
	public void LateUpdate()
	{
		// The camera sits 60 units behind and 35 above the missile; once the missile is cleared
		// the camera holds still until missile view is turned off.
		if (missileView) {
			if (missile == null)
				return ;
			
			transform.position =  missile.transform.position -
				missile.transform.forward * 60.0f + Vector3.up * 35.0f ;
			transform.LookAt(missile.transform);
			
			if (!missile.gameObject.activeSelf)
				missile = null;
			
			return ;
		}
		else if (missile != null && !missile.gameObject.activeSelf) {
			missile = null;
			missileViewButton.SetActive(false);
		}
		
		if (pivotC == null)
			return ;
		
		transform.position -= lastOffset;
		
		if (target == null)
			return;
		
		// The camera stays fixed 15 units behind the target, aimed along the crosshair shifted by
		// PlaneSteering.bombViewY, with no follow step or offsets.
		if (bomb) {
			fov = Mathf.Lerp(fov, 65.0f, Time.deltaTime * 2.0f);
			GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, fov, Time.deltaTime * 2.0f);
			currentFOV = GetComponent<Camera>().fieldOfView;
			lastOffset = Vector3.zero;
			transform.position = target.position - target.forward * 15.0f ;
			transform.LookAt(Crosshair.t.position + Crosshair.t.up * (PlaneSteering.bombViewY - 0.4f) * -5.0f);
			
			if( Crosshair.t != null )
				Crosshair.t.localScale =  10.0f * Vector3.one * Mathf.Min(1.0f,currentFOV / 65.0f);
			
			MakeShake();
			return;
		}
		
		GetComponent<Camera>().fieldOfView = Mathf.Lerp(GetComponent<Camera>().fieldOfView, fov, Time.deltaTime * 2.0f);
		
		if( Crosshair.t != null )
			Crosshair.t.localScale =  10.0f * Vector3.one * Mathf.Min(1.0f,currentFOV / 65.0f);
		
		currentFOV = GetComponent<Camera>().fieldOfView;
		
		// fov relaxes toward 65, so SetFOV and SetFOVMin only zoom for a while.
		fov = Mathf.Lerp(fov, 65.0f, Time.deltaTime * 2.0f);
		
		Vector3 dir = target.position - lastPos;
		float speed = dir.magnitude;
		lastPos = target.position;
		
		Vector3 pDir = (pivotC.position - transform.position);
		float d = pDir.magnitude;
		pDir /= d;
		
		float speedF = 0.07f * Time.deltaTime;
		
		// Keeps the pivot distance in a band: beyond zoom+65 the multiplier grows by 0.07 per
		// second, under zoom+50 it shrinks.
		if (d > zoom + 65.0f)
			speedMul += speedF;
		else if (d < zoom + 50.0f)
			speedMul -= speedF;
		
		Vector3 angle = target.localEulerAngles;
		// Roll narrows the range: at 40 degrees speedF is 0.125, clamping speedMul to 0.875
		// through 0.9875, while level flight allows 1.0 through 1.05.
		speedF = Mathf.Abs(ClampAngle(angle.z)) / 320.0f;
		speedMul = Mathf.Clamp(speedMul, 1.0f - speedF, 1.05f - speedF / 2.0f);
		
		transform.position += speed * speedMul * pDir;
		
		PlaneBody p = PlaneSteering.GetPlane();
		
		if (p != null) {
			
			Vector3 dir2 = transform.position - p.transform.position;
			float d2 = p.zoom * 0.6f;
			
			// Inside 0.6 of the player plane's zoom, a plane lying ahead of the camera pushes it
			// out to that radius; otherwise the camera eases to a point above the plane.
			if (dir2.sqrMagnitude < d2 * d2) {
				if (Vector3.Dot(dir2, transform.forward) < 0.0f)
					transform.position = p.transform.position + dir2.normalized * d2;
				else {
					
					transform.position = Vector3.Lerp(transform.position, p.transform.position - p.transform.forward + p.transform.up * p.zoom * 0.7f, Time.deltaTime * 4.0f);
				}
			}
		}
		
		transform.LookAt(Crosshair.t.position);
		// offset.x turns the view as yaw after aiming.
		transform.Rotate(0.0f, offset.x, 0.0f);
		
		offset = Vector3.Lerp(offset, newOffset, Time.deltaTime * 8.0f);
		
		newOffset = Vector3.Lerp(newOffset, Vector3.zero, Time.deltaTime * 8.0f);
		
		// Only y and z shift the position, along the target's axes.
		lastOffset = offset.z * target.forward  +  offset.y * target.up;
		
		transform.position += lastOffset;
		
		MakeShake();
	}
	public void MakeShake()
	{
		if (shake < 1)
			return;
		
		shake--;
		// Scaled by fov/65: a step of -9 at a field of view of 65 pitches by -0.72 degrees.
		transform.Rotate(shakeT[shake] * 0.08f * fov / 65.0f, 0.0f, 0.0f);
	}
	
	public float ClampAngle(float a) {
		// Maps Euler angles from 0..360 to -180..180, so 350 becomes -10.
		return a > 180.0f ? a - 360.0f : a;
	}
	
	Vector3 offset;
	Vector3 newOffset;
}
