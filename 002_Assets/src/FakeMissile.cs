using UnityEngine;

/// <summary>
/// Moves a missile model toward its parent and hides it near the end.
/// </summary>
public class FakeMissile : MonoBehaviour
{
	Renderer r;
	public float speed = 700.0f;
	public float delay = 0.2f;
	
	public void Awake()
	{
		r = GetComponent<Renderer>();
	}
	
	public void OnEnable()
	{
		// Starts speed*delay ahead: 700*0.2 = 140 units, so it hides below z 38 after about 0.15
		// s.
		transform.localPosition = new Vector3(0,0,speed*delay);
		r.enabled = true;
	}
	
	public void Update()
	{
		Vector3 v = transform.localPosition;
		v.z-=speed*Time.deltaTime;
		transform.localPosition = v;
		
		if(transform.localPosition.z<38.0f)
		{
			r.enabled = false;
		}
	}
}
