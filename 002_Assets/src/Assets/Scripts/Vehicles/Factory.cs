using UnityEngine;

// Marks an objective factory (TownVehicle adds it to the building it spawns).
// Task reads count (live factories) and max (the most seen at once this mission) for factory, airfield and aa tasks.
public class Factory : MonoBehaviour
{
	public static int count = 0;
	public static int max = 0;

	public void Awake()
	{
		// the first factory after all others are gone starts a new mission's tally
		if (count <= 0)
		{
			count = 0;
			max = 0;
		}
		count++;
		if (count > max) max = count;
	}

	public void OnDestroy()
	{
		count--;
	}
}
