/*
 * Projects a shadow onto the ground below a point 10 units ahead of the player plane each frame,
 * hiding it when there is no plane or no ground within 100 units.
 */
using UnityEngine;

public class PlaneShadow : MonoBehaviour
{
	Renderer r;
	
	public void Awake()
	{
		r = GetComponent<Renderer>();
	}
	
	float scaleX = 1.0f;
	public void Start()
	{
		Vector3 v = transform.localEulerAngles;
		v.x = 90.0f;
		transform.localEulerAngles =  v;
		
		scaleX = transform.localScale.x;
	}
	
	
	public void LateUpdate()
	{
		if (PlaneSteering.GetPlane() == null) {
			r.enabled = false;
			return ;
		}
		
		Transform p = PlaneSteering.GetPlane().transform;
		Vector3 v = p.position + p.forward * 10.0f;
		
		RaycastHit hit = new RaycastHit();
		
		if (Physics.Raycast(v, -Vector3.up, out hit, 100.0f, AIPilot.groundLayerMask)) {
			transform.position = hit.point;
			transform.LookAt(hit.point + hit.normal);
			// Faces the ground normal, then lifts one unit above the hit point.
			transform.position += Vector3.up ;
			
			r.enabled = true;
			
			Vector3 rot = transform.localEulerAngles;
			rot.y = p.localEulerAngles.y + 180.0f;
			transform.localEulerAngles =  rot;
			
			// Roll narrows the shadow: 45 or 315 degrees gives half width, 90 gives zero.
			float l = p.localEulerAngles.z;
			if (l > 180.0f)
				l = 360.0f - l;
			l /= 90.0f;
			
			Vector3 sc = transform.localScale;
			sc.x = scaleX * (1.0f - l);
			transform.localScale = sc;
		}
		else
			r.enabled = false;
	}
}
