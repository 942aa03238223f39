/*
 * Removes its own game object as soon as the component wakes.
 */
using UnityEngine;

public class MapIcon : MonoBehaviour
{
	public void Awake()
	{
		Destroy(gameObject);
	}
}
