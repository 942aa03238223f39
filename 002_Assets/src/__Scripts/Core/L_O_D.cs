/*
 * Switches an object between high- and low-detail children by squared distance to the camera. The
 * check runs every 0.32 seconds after a random start delay, so objects do not all check in the
 * same frame.
 */
using UnityEngine;

public class L_O_D : MonoBehaviour
{
	//----------------------------------------
	public GameObject hiRes;
	public GameObject lowRes;
	public float distLOD = 500;
	public float distHideAll = 2000;
	public bool warningOnMissingLOD = true;

	public static bool off;
	public static float mul = 1;
	//----------------------------------------
	public void Start()
	{
		if(off)return;
		if(warningOnMissingLOD)
		{
			if(hiRes == null)
				Debug.LogError("Missiong hi res lod in object " + gameObject.name);
			if(lowRes == null)
				Debug.LogError("Missiong low res lod in object " + gameObject.name);
		}
		StartCoroutine(Idle());
	}

	//----------------------------------------
	public System.Collections.IEnumerator Idle()
	{
		// The limits are squared in place to match sqrMagnitude, so Idle must run only once. For
		// example, 500 becomes 250000; at 600 units d is 360000, so the low-res child shows. Past
		// 2000 units both children are hidden.
		distLOD *= distLOD;
		distHideAll *= distHideAll;
		yield return new WaitForSeconds(Random.Range(0, 0.3f));
		while(true)
		{
			float d;
			if(PlaneCamera.t != null)
				d = (PlaneCamera.t.position - transform.position).sqrMagnitude;
			else 
				d = transform.position.sqrMagnitude / mul;

			if(hiRes != null)
				hiRes.SetActive(d < distLOD);
			if(lowRes != null)
				lowRes.SetActive((d > distLOD && d < distHideAll));

			yield return new WaitForSeconds(0.32f);
		};
	}

	//---------------------------------------
	public void SetCloseLOD()
	{
		// The next Idle check resets both children from distance.
		if(hiRes != null)hiRes.SetActive(true);
		if(lowRes != null)lowRes.SetActive(false);
	}
}
