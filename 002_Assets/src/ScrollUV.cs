/*
 * Scrolls the renderer's material texture offset each frame by speed times frame time, starting
 * from the material's existing offset.
 */
using UnityEngine;

public class ScrollUV : MonoBehaviour 
{
	Material mat;

	public  Vector2 speed = Vector2.zero;

	Vector2 offset = Vector2.zero;

	public void Start ()
	{
		mat = GetComponent<Renderer>().material;

		offset = mat.mainTextureOffset;
	}

	public void Update ()
	{
		offset += speed * Time.deltaTime;

		mat.mainTextureOffset = offset;
	}
}
