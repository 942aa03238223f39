/*
 * After an optional delay, moves parentObject, or this object's parent when none is set, to this
 * position, then destroys this object.
 */
using UnityEngine;
using System.Collections;

public class ChangeParentPosition : MonoBehaviour {

	public GameObject parentObject=null;
	public float delay=0;

	// Use this for initialization
	public void Start () {
		StartCoroutine(StartYielded());
	}
	IEnumerator StartYielded()
	{
		if( delay > 0 )
			yield return new WaitForSeconds(delay);

		if( parentObject != null )
		{
			parentObject.transform.position = this.transform.position;
		}
		else
		{
			this.transform.parent.position = this.transform.position;
		}

		Destroy(this.gameObject);
	}
}
