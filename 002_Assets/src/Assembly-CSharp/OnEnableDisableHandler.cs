/*
 * Writes a debug log line whenever this component is enabled or disabled.
 */
using UnityEngine;

public class OnEnableDisableHandler : MonoBehaviour
{
	void OnEnable ()
	{
		Debug.Log("OnEnable");
	}
	
	void OnDisable()
	{
		Debug.Log("OnDisable");
	}
}
