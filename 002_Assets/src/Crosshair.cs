/*
 * Positions a single crosshair object for the player's plane in one of three modes: bombing,
 * diving or forward aim. Setup, which creates the crosshair from a resource prefab if needed,
 * picks the mode, material and starting pose and parents the crosshair to the plane. Update then
 * repositions it every frame in bomb and dive modes relative to the plane camera.
 */
using UnityEngine;

// bombing crosshair
public class Crosshair : MonoBehaviour
{
	public PlaneBody myPlane;

	public static Crosshair instance;
	/// <summary>
	/// Shared shortcut to the crosshair's transform, set in Awake.
	/// </summary>
	public static Transform t;						//	cross hair referencing it's transform


	private bool isBomb = false;
	private bool isDive = false;

	/// <summary>
	/// Subtracted per unit of height in the bomb lead distance computed in Update.
	/// </summary>
	public float hMul = 1.1f;

	public Material[] mat;
	
	private Renderer _renderer;

	public void Awake()
	{
		_renderer = GetComponent<Renderer>();
		instance = this;
		t = transform;
		if (myPlane != null)
		{
			Setup(myPlane, false, false);
		}
	}

	/// <summary>
	/// Relies on the prefab's Awake assigning instance during Instantiate. A null plane stores the
	/// flags but leaves the crosshair unplaced, and Update then does nothing.
	/// </summary>
	public static void Setup(PlaneBody p, bool bomb, bool dive)
	{
		// force create from prefab if missing
		if (instance == null) {
			Instantiate(Resources.Load("Crosshair"));
		}

		instance.isBomb = bomb;					// is this for bombing?
		instance.isDive = dive;
		instance.myPlane = p;
		
		if (p == null)
			return;

		// The mode picks the material slot: bomb uses 0, forward aim uses 1 and dive uses 2, so
		// mat needs at least three entries.
		if (instance.isBomb)
		{
			instance.transform.position = p.transform.position + p.transform.forward * 40f - Vector3.up * 40f;
			instance._renderer.material = instance.mat[0];
		}
		else if (instance.isDive)
		{
			instance.transform.position = p.transform.position + p.transform.forward * 60f;
			instance._renderer.material = instance.mat[2];
		}
		else
		{
			instance.transform.position = p.transform.position + p.transform.forward * 200f;
			instance._renderer.material = instance.mat[1];
		}
		
		instance.transform.LookAt(p.transform.position);

		// Parenting makes the crosshair follow the plane between updates in forward-aim mode.
		instance.transform.parent = p.transform;
	}

	public void Update()
	{
		if (isBomb && myPlane != null)
		{
			float h = myPlane.GetH();
			
			// Lead distance ahead of the plane for the bomb impact. For example, with h=50 and
			// speed 100, the square-root term is sqrt(200/200)=1, so the distance is 100 − 1.1×50
			// = 45.
			float dist = myPlane.speed * Mathf.Sqrt((4*h)/200f) - hMul * h;
			
			Vector3 dif = myPlane.transform.position + myPlane.transform.forward * dist;
			// The target point is moved down to ground level, h below the plane.
			dif.y = myPlane.transform.position.y - h;
			Vector3 targetDir = (dif - PlaneCamera.t.position).normalized;

			// The crosshair is drawn 30 units from the camera toward the impact point, facing like
			// the camera, then lowered 1.2 along its own up axis.
			instance.transform.position = PlaneCamera.t.position + targetDir * 30f;
			instance.transform.rotation = PlaneCamera.t.rotation;
			instance.transform.position -= instance.transform.up * 1.2f;
		}
		else if (isDive && myPlane != null)
		{
			RaycastHit hit = new RaycastHit();
			// Marks where the plane's nose line meets the ground within 2000 units; without a hit,
			// the crosshair keeps its last position.
			if(Physics.Raycast(myPlane.transform.position, myPlane.transform.forward, out hit, 2000, AIPilot.groundLayerMask))
			{
				Vector3 dif = hit.point;
				Vector3 targetDir = (dif - PlaneCamera.t.position).normalized;
				instance.transform.position = PlaneCamera.t.position + targetDir * 60f;
				instance.transform.rotation = PlaneCamera.t.rotation;
			}
		}
	}
}
