/*
 * Keeps one persistent holder of forest and base location prefabs indexed by Player.GetNation(),
 * so each array needs one entry per nation.
 */
using UnityEngine;

public class BaseLocation : MonoBehaviour
{
	public GameObject [] forestPrefab;
	public GameObject [] locationPrefab;

	public static BaseLocation instance;

	public void Awake()
	{
		if(instance != null)
		{
			// Removes only this component from a duplicate and leaves its GameObject in place.
			Destroy(this);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public static GameObject GetForestPrefab()
	{
		return instance.forestPrefab[Player.GetNation()];
	}

	public static GameObject GetBaseLocationPrefab()
	{
		return instance.locationPrefab[Player.GetNation()];
	}
}
