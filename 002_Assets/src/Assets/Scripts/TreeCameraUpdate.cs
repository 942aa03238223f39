/*
 * Publishes this camera's right and up axes as global shader vectors, once.
 */
using UnityEngine;

public class TreeCameraUpdate : MonoBehaviour 
{
	public void Start () 
	{
		Shader.SetGlobalVector("_CameraRight",transform.right);
		Shader.SetGlobalVector("_CameraUp",   transform.up);
	}
}
