/*
 * Spawns smoke effects on a plane and lets them outlive it. Awake registers the component as its
 * parent PlaneBody's smoke, or destroys it when it has no parent. Smoke1 and Smoke2 each spawn one
 * effect parented to the plane, Attach moves them to another transform, and Detatch releases
 * everything into the world.
 */
using UnityEngine;
using System.Collections;

public class PlaneSmoke : MonoBehaviour
{
	public bool bomber;
	
	public void Awake()
	{
		if (transform.parent == null) {
			Destroy(gameObject);
			return ;
		}
		
		PlaneBody p = transform.parent.GetComponent<PlaneBody>();
		
		if (p != null)
			p.smoke = this;
	}
	
	FX_Effect fx1;
	
	public void Smoke1()
	{
		if (fx1 != null)
			return;
		
		// Half the time mirrors the emitter to the plane's other side.
		if (Random.Range(0, 2) > 0) {
			
			Vector3 v = transform.localPosition;
			v.x = v.x * -1.0f;
			transform.localPosition =  v;
		}
		
		// Adds 0 or 1 to the enum value to pick one of two adjacent effects.
		int i = Random.Range (0, 2);
		
		fx1 = FX_Manager.Get(eFX.smoke_White + i, transform.position);
		
		if (fx1 != null) {
			fx1.transform.parent = transform.parent;
			fx1.transform.localRotation = Quaternion.identity;
		}
	}
	
	FX_Effect fx2;
	
	public void Smoke2()
	{
		if (fx2 != null)
			return;
		
		// Always mirrors, so the second smoke starts on the opposite side.
		Vector3 v = transform.localPosition;
		v.x = v.x * -1.0f;
		transform.localPosition =  v;
		
		if (bomber)
			fx2 = FX_Manager.Get(eFX.smoke_BlackFireBomber1 + Random.Range(0, 2), transform.position);
		else
			fx2 = FX_Manager.Get(eFX.smoke_BlackFire, transform.position);
		
		if (fx2 != null) {
			fx2.transform.parent = transform.parent;
			fx2.transform.localRotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// Attach the specified t.
	/// </summary>
	/// <param name="t">tranform of plane</param>
	public void Attach(Transform t)
	{
		transform.parent = t;
		
		if (fx1 != null)
			fx1.transform.parent = t;
		
		if (fx2 != null)
			fx2.transform.parent = t;
	}
	
	/// <summary>
	/// Detatch this instance.
	/// </summary>
	public IEnumerator Detatch()
	{
		// ready lets this run once; after two seconds the effects are hidden and the emitter
		// destroyed.
		if (!ready)
			yield break;
		
		ready = false;
		
		transform.parent = null;
		
		if (fx1 != null)
			fx1.transform.parent = null;
		if (fx2 != null)
			fx2.transform.parent = null;
			
		yield return new WaitForSeconds(2.0f);
		
		if( fx1 != null )
			fx1.Hide();
		if( fx2 != null )
			fx2.Hide();
		
		Destroy(gameObject);
	}
	
	bool ready = true;
}
