/*
 * Draws an aiming mark pointing from the camera toward the steering aim target.
 */
using UnityEngine;

public class CrosshairAim : MonoBehaviour
{
	Renderer r;
	
	public void Start()
	{
		r = GetComponent<Renderer>();
		transform.localScale = new Vector3(5,3,3) * 0.7f;
	}
	
	public void LateUpdate()
	{
		if(r.enabled && PlaneSteering.aimTarget==null)
		{
			r.enabled = false;
			return;
		}
		// The name message appears only when the mark goes from hidden to shown, and only if the
		// target has a PlaneBody.
		if(PlaneSteering.aimTarget==null)return;
		if(!r.enabled)
		{
			PlaneBody plane = PlaneSteering.aimTarget.GetComponent<PlaneBody>();
			if(plane!=null)Message.Show(Trl.Get("tAimed")+"\n"+plane.GetPlaneNameShort(), 2.0f);
		}
		r.enabled = true;
		
		transform.position = PlaneCamera.t.position;
		transform.LookAt(PlaneSteering.aimTarget.transform);
		// Places the mark 50 units from the camera along the line to the target.
		transform.position+=transform.forward*50.0f;
	}
}
