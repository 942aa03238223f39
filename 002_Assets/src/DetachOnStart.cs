using UnityEngine;

/// <summary>
/// Unparents its object at start and, if destroyTime is positive, destroys it after that many
/// seconds.
/// </summary>
public class DetachOnStart : MonoBehaviour {

	public float destroyTime = -1.0f;
	
	public void Start () {
	
		transform.parent = null; // detach from parent
		
		if(destroyTime>0.0f)
		{
			Destroy(gameObject, destroyTime);
		}
	}
}
